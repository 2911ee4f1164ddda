/*
 * Turns a copy of the image into pure black and white. Each pixel's luma is compared with a
 * threshold from a 4 × 4 matrix, with the image locked as 32-bit ARGB.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Black and white pixels by a repeating 4 × 4 Bayer matrix; alpha is kept.</summary>
	public class OrderedDithering : Filter
	{
		private static readonly int[,] matrix =
		{
			{ 0, 8, 2, 10 },
			{ 12, 4, 14, 6 },
			{ 3, 11, 1, 9 },
			{ 15, 7, 13, 5 }
		};

		public OrderedDithering()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return info.Clone(new OrderedDithering());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			Bitmap dstImg = MyImage.Clone(srcImg);
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					for (int y = 0; y < h; y++)
					{
						byte* p = (byte*)data.Scan0 + y * data.Stride;
						for (int x = 0; x < w; x++, p += 4)
						{
							// Thresholds 8, 24 … 248: gray 128 turns half the pixels white.
							int gray = (p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000;
							// y & 3 and x & 3 tile the matrix every four pixels, and each matrix
							// value v becomes the threshold v * 16 + 8.
							byte value = (byte)(gray >= matrix[y & 3, x & 3] * 16 + 8 ? 255 : 0);
							p[0] = p[1] = p[2] = value;
						}
					}
				}
			}
			finally
			{
				// Unlocking in finally releases the bits even if the loop throws.
				dstImg.UnlockBits(data);
			}
			return dstImg;
		}
	}
}
