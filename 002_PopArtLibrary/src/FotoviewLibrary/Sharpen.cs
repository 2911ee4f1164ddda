/*
 * Sharpens the blue, green and red bytes of each pixel with the 3 × 3 kernel. It reads the source
 * and writes a new bitmap through locked 32-bit ARGB buffers, then passes both bitmaps to
 * ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>The 3 × 3 kernel 5 at the centre and -1 at the four direct neighbours.</summary>
	public class Sharpen : Filter
	{
		public override IFilter Clone()
		{
			return info.Clone(new Sharpen());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			int stride = srcData.Stride;

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * stride;
				// The rows above and below, the edge row itself at the border.
				byte* up = y > 0 ? s - stride : s;
				byte* down = y < h - 1 ? s + stride : s;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					int i = x * 4;
					int left = x > 0 ? i - 4 : i;
					int right = x < w - 1 ? i + 4 : i;
					// At an edge the missing neighbour is the pixel itself, which cancels one of
					// the 5. Example: centre 100 with neighbours 80 gives 500 − 320 = 180. Centre
					// 200 with neighbours 50 gives 800, clamped to 255.
					for (int c = 0; c < 3; c++)
						d[c] = Utility.ClampToByte(5 * s[i + c] - s[left + c] - s[right + c] - up[i + c] - down[i + c]);
					d[3] = s[i + 3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
