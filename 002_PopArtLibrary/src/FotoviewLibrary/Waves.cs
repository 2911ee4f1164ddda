/*
 * Displaces the picture with two sine waves. Every row shifts sideways by its own amount and every
 * column shifts up or down by its own amount, both precomputed. Each output pixel is then read
 * bilinearly from the shifted source position, and the result goes through ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Sine waves; amplitudes in tenths of a pixel, the edges repeat.</summary>
	public class Waves : Filter
	{
		public Waves(int div1, int div2, int amplitude1, int amplitude2)
		{
			Init();
			info.Int1 = div1;
			info.Int2 = div2;
			info.Int3 = amplitude1;
			info.Int4 = amplitude2;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return info.Clone(new Waves(info.Int1, info.Int2, info.Int3, info.Int4));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Divisors below 1 become 1; a divisor of 10 gives a wave period of about 63 pixels.
			double div1 = Math.Max(1, info.Int1);
			double div2 = Math.Max(1, info.Int2);
			// The value is in tenths of a pixel: an Int3 of 25 shifts rows by up to 2.5 pixels.
			double amplitude1 = info.Int3 / 10.0;
			double amplitude2 = info.Int4 / 10.0;

			double[] shiftX = new double[h];
			for (int y = 0; y < h; y++)
				shiftX[y] = amplitude1 * Math.Sin(y / div1);
			double[] shiftY = new double[w];
			for (int x = 0; x < w; x++)
				shiftY[x] = amplitude2 * Math.Sin(x / div2);

			Bitmap dstImg = MyImage.NewImage(srcImg, w, h);
			Rectangle rect = new Rectangle(0, 0, w, h);
			// Both images are locked as 32-bit ARGB, so each pixel is 4 bytes; the finally block
			// unlocks them even if sampling throws.
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					for (int y = 0; y < h; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						for (int x = 0; x < w; x++, dst += 4)
							ClampBilinear(w, h, x + shiftX[y], y + shiftY[x], dst, src, stride);
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
