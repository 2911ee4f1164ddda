/*
 * Fills a grid of squares, Int1 pixels on a side, each with a single colour. With Bool1 the colour
 * is the mean of all four channels over the square; otherwise it is the square's centre pixel.
 * Squares cut by the image border use only the part inside it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Squares of Int1 pixels of one colour; Bool1 the average, Bool2 centres the grid.</summary>
	public class Pixelate : Filter
	{
		public Pixelate()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.SquareSize, 10, 2, 200, LanguageItem.Pixels, "px"), null,
				new BoolParameter(LanguageItem.smooth, false, LanguageItem.SmoothImage),
				new BoolParameter(LanguageItem.centered, false, LanguageItem.centered));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Pixelate());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int size = Math.Max(1, info.Int1);
			bool average = info.Bool1;
			// With Bool2 the grid shifts so the leftover pixels split between both edges. For
			// width 105 and size 10, the remainder 5 gives x0 = -5 / 2 = -2, so the first column
			// is 8 pixels wide and the last 7. A width divisible by the size gives 0.
			int x0 = info.Bool2 ? -((size - w % size) % size) / 2 : 0;
			int y0 = info.Bool2 ? -((size - h % size) % size) / 2 : 0;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* src = (byte*)srcData.Scan0;
			byte* dst = (byte*)dstData.Scan0;
			byte* c = stackalloc byte[4];

			for (int top = y0; top < h; top += size)
			{
				int ya = Math.Max(0, top), yb = Math.Min(h, top + size);
				for (int left = x0; left < w; left += size)
				{
					int xa = Math.Max(0, left), xb = Math.Min(w, left + size);
					if (average)
					{
						// n counts only the pixels inside the image, so a partial square is
						// divided by its own area.
						int n = (xb - xa) * (yb - ya);
						for (int k = 0; k < 4; k++)
						{
							int sum = 0;
							for (int y = ya; y < yb; y++)
								for (int x = xa; x < xb; x++)
									sum += src[y * srcData.Stride + x * 4 + k];
							c[k] = (byte)(sum / n);
						}
					}
					else
					{
						// The middle of the clipped square always lies inside it.
						byte* p = src + (ya + yb) / 2 * srcData.Stride + (xa + xb) / 2 * 4;
						for (int k = 0; k < 4; k++)
							c[k] = p[k];
					}
					for (int y = ya; y < yb; y++)
					{
						byte* d = dst + y * dstData.Stride + xa * 4;
						for (int x = xa; x < xb; x++, d += 4)
						{
							d[0] = c[0];
							d[1] = c[1];
							d[2] = c[2];
							d[3] = c[3];
						}
					}
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
