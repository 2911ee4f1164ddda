/*
 * Shifts each pixel's blue, green and red by a random amount and keeps alpha, then hands the
 * source and result to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Random noise, Int1 percent strong (100 % is up to 64 levels); Bool1 makes it grey.</summary>
	public class AddNoise : Filter
	{
		public AddNoise()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Amount, 50, 0, 400, LanguageItem.Amount, "%"), null,
				new BoolParameter(LanguageItem.grayscale, false, LanguageItem.grayscale));
		}

		public override IFilter Clone()
		{
			return info.Clone(new AddNoise());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Converts percent to levels. The default 50 gives 50 * 64 / 100 = 32, so each channel
			// moves by -32..32; the maximum 400 gives 256.
			int amount = info.Int1 * 64 / 100;
			bool gray = info.Bool1;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// Next's upper bound is exclusive, hence amount + 1. One draw is used for
					// blue, and in grey mode it is reused for green and red, so the pixel shifts
					// with no colour cast.
					int n = rand.Next(-amount, amount + 1);
					for (int c = 0; c < 3; c++)
					{
						// ClampToByte holds the shifted value in 0..255, so noise near black or
						// white saturates instead of wrapping.
						d[c] = Utility.ClampToByte(s[c] + n);
						if (!gray)
							n = rand.Next(-amount, amount + 1);
					}
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
