/*
 * Maps each pixel to one of two colours by its brightness, weighting red, green and blue by 299,
 * 587 and 114 per thousand. Inside [Int1, Int2] it takes Color2, otherwise Color1. The source
 * alpha is scaled by the chosen colour's alpha.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Brightness from Int1 up to Int2 becomes Color2, any other Color1.</summary>
	public class Threshold : Filter
	{
		public Threshold()
			: this(128)
		{
		}

		public Threshold(int level)
			: this(level, 255, Color.Black, Color.White)
		{
		}

		public Threshold(int level, int max, Color colorBelow, Color colorAbove)
		{
			// Init must run first, because it creates the info whose fields are set next.
			Init();
			info.Int1 = level;
			info.Int2 = max;
			info.Color1 = colorBelow;
			info.Color2 = colorAbove;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Threshold, LanguageItem.THLevel),
				new IntParameter(LanguageItem.Max, 255, 0, 255, LanguageItem.Max),
				null, null,
				new ColorParameter(LanguageItem.DarkColor, Color.Black, LanguageItem.Color1),
				new ColorParameter(LanguageItem.LightColor, Color.White, LanguageItem.Color2));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Threshold());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int level = info.Int1;
			int max = info.Int2;
			Color c1 = info.Color1;
			Color c2 = info.Color2;
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// Example: R 200, G 100, B 50 gives (59800 + 58700 + 5700) / 1000 = 124, below
					// the default level of 128, so Color1.
					int l = (s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000;
					Color c = (l >= level && l <= max) ? c2 : c1;
					d[0] = c.B;
					d[1] = c.G;
					d[2] = c.R;
					// Source alpha 200 with an opaque colour stays 200; a colour alpha of 0 makes
					// the pixel transparent.
					d[3] = (byte)(s[3] * c.A / 255);
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
