/*
 * Multiplies each pixel's red, green and blue by a 3 × 3 matrix built from the angle Int1, rounds
 * the results and passes them through Utility.ClampToByte into a new image, keeps alpha, and
 * passes source and result to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Rotates the colours by Int1 degrees around the grey axis, keeping brightness.</summary>
	public class Hue : Filter
	{
		public Hue()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.idHue, 0, -180, 180, LanguageItem.Degrees, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Hue());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			double a = info.Int1 * Math.PI / 180;
			double cos = Math.Cos(a);
			double sin = Math.Sin(a);
			// Rows for red, green and blue; columns weigh red, green and blue of the source.
			double[,] m =
			{
				{ 0.213 + cos * 0.787 - sin * 0.213, 0.715 - cos * 0.715 - sin * 0.715, 0.072 - cos * 0.072 + sin * 0.928 },
				{ 0.213 - cos * 0.213 + sin * 0.143, 0.715 + cos * 0.285 + sin * 0.140, 0.072 - cos * 0.072 - sin * 0.283 },
				{ 0.213 - cos * 0.213 - sin * 0.787, 0.715 - cos * 0.715 + sin * 0.715, 0.072 + cos * 0.928 + sin * 0.072 }
			};

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					int r = s[2], g = s[1], b = s[0];
					// The 0.5 is added before the cast, which truncates towards zero; saturated
					// colours such as the red above land outside 0 to 255.
					d[2] = Utility.ClampToByte((int)(m[0, 0] * r + m[0, 1] * g + m[0, 2] * b + 0.5));
					d[1] = Utility.ClampToByte((int)(m[1, 0] * r + m[1, 1] * g + m[1, 2] * b + 0.5));
					d[0] = Utility.ClampToByte((int)(m[2, 0] * r + m[2, 1] * g + m[2, 2] * b + 0.5));
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
