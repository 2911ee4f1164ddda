/*
 * Blurs each pixel towards the image centre by averaging sixteen samples taken on the line between
 * the pixel and the centre, then passes the result through ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Zoom blur towards the centre over Int1 / 2 percent of each pixel's distance from it.</summary>
	public class RadialBlur : Filter
	{
		private const int SAMPLES = 16;

		public RadialBlur(int amount)
		{
			Init();
			info.Int1 = amount;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Amount, 50, 0, 100, LanguageItem.Percent, "%"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new RadialBlur(info.Int1));
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			double cx = w / 2.0;
			double cy = h / 2.0;
			// Int1 = 50 gives 0.25, so the farthest sample lies a quarter of the way to the
			// centre.
			double strength = info.Int1 / 200.0;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* src = (byte*)srcData.Scan0;

			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					int b0 = 0, b1 = 0, b2 = 0, b3 = 0;
					for (int k = 0; k < SAMPLES; k++)
					{
						// k = 0 gives f = 1, the pixel itself; with strength 0.25, k = 15 gives f
						// = 0.75.
						double f = 1 - strength * k / (SAMPLES - 1);
						int sx = Utility.Clamp((int)(cx + (x - cx) * f), 0, w - 1);
						int sy = Utility.Clamp((int)(cy + (y - cy) * f), 0, h - 1);
						byte* p = src + sy * srcData.Stride + sx * 4;
						b0 += p[0];
						b1 += p[1];
						b2 += p[2];
						b3 += p[3];
					}
					// Sixteen bytes add up to at most 4080, so the int sums cannot overflow; the
					// division truncates.
					d[0] = (byte)(b0 / SAMPLES);
					d[1] = (byte)(b1 / SAMPLES);
					d[2] = (byte)(b2 / SAMPLES);
					d[3] = (byte)(b3 / SAMPLES);
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
