/*
 * Scans every pixel once, counting red, green and blue values into three 256-entry histograms, and
 * clears IsGrayscale at any pixel whose three channels differ; alpha is neither counted nor
 * compared.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>The histograms of the red, green and blue channels, and whether the image is grey.</summary>
	public class ImageStatistics
	{
		/// <summary>Values[v] pixels have the value v.</summary>
		public class Channel
		{
			public int[] Values = new int[256];
		}

		public Channel Red { get; private set; }
		public Channel Green { get; private set; }
		public Channel Blue { get; private set; }

		public bool IsGrayscale { get; private set; }

		public unsafe ImageStatistics(Bitmap img)
		{
			Red = new Channel();
			Green = new Channel();
			Blue = new Channel();
			// Starts true and can only be cleared, so it stays true only when every pixel has
			// equal red, green and blue.
			IsGrayscale = true;
			int w = img.Width;
			int h = img.Height;
			int[] red = Red.Values, green = Green.Values, blue = Blue.Values;

			BitmapData data = img.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* p = (byte*)data.Scan0 + y * data.Stride;
				for (int x = 0; x < w; x++, p += 4)
				{
					red[p[2]]++;
					green[p[1]]++;
					blue[p[0]]++;
					if (p[0] != p[1] || p[1] != p[2])
						IsGrayscale = false;
				}
			}
			img.UnlockBits(data);
		}
	}
}
