/*
 * Builds a 256-entry lookup table from the gamma parameter and maps the blue, green and red bytes
 * of every pixel through it into a new image, copying alpha unchanged; source and result then go
 * to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>v becomes 255 * (v / 255) ^ (100 / Int1).</summary>
	public class GammaCorrection : Filter
	{
		public GammaCorrection()
			: this(100)
		{
		}

		public GammaCorrection(int gamma)
		{
			Init();
			info.Int1 = gamma;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Gamma, 100, 10, 500, LanguageItem.LightSensitivity, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new GammaCorrection());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Int1 100 gives power 1 and leaves values as they are; Int1 200 gives power 0.5, so
			// 64 becomes 128, and Int1 50 gives power 2, so 128 becomes 64. Max keeps zero and
			// negative settings from dividing by zero or flipping the curve.
			double power = 100.0 / Math.Max(1, info.Int1);
			byte[] table = new byte[256];
			for (int i = 0; i < 256; i++)
				table[i] = (byte)(255 * Math.Pow(i / 255.0, power) + 0.5);

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					d[0] = table[s[0]];
					d[1] = table[s[1]];
					d[2] = table[s[2]];
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
