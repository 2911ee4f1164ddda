/*
 * Sharpens by unsharp masking. The source is blurred with radius Int2, and each colour byte gains
 * Int1 percent of its difference from the blur. For NeonGlow and UNSHARPMASK, the brightness of
 * the result then tints Color1. The effect type, set in the constructor, picks the defaults and
 * whether a colour parameter exists.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Adds Int1 percent of the image less its blur; NeonGlow and UNSHARPMASK give one colour, Color1.</summary>
	public class UnsharpMask : Filter
	{
		public UnsharpMask(EffectType effectType)
		{
			// Set before Init, which reads it.
			this.effectType = effectType;
			Init();
		}

		public override void Init()
		{
			// Amount defaults to 100 % for NeonGlow and 50 % otherwise; radius defaults to 1 px
			// for Sharpen and 4 px otherwise.
			IntParameter amount = new IntParameter(LanguageItem.Amount, effectType == EffectType.NeonGlow ? 100 : 50, 0, 500, LanguageItem.Percent, "%");
			IntParameter radius = new IntParameter(LanguageItem.PROP_RADIUS, effectType == EffectType.Sharpen ? 1 : 4, 1, 250, LanguageItem.Pixels, "px");
			if (IsMono())
				info = new FilterInfo(effectType, false, false, true, amount, radius, null, null,
					new ColorParameter(LanguageItem.Color, Color.FromArgb(255, 128, 255), LanguageItem.Tint));
			else
				info = new FilterInfo(effectType, false, false, true, amount, radius);
		}

		public override IFilter Clone()
		{
			return info.Clone(new UnsharpMask(effectType));
		}

		private bool IsMono()
		{
			return effectType == EffectType.NeonGlow || effectType == EffectType.UNSHARPMASK;
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int amount = info.Int1;
			bool mono = IsMono();
			Color color = info.Color1;
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap blurImg = new GaussianBlur(info.Int2).Apply(srcImg);
			Bitmap dstImg = MyImage.NewImage(srcImg);
			Rectangle rect = new Rectangle(0, 0, w, h);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData blurData = blurImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* b = (byte*)blurData.Scan0 + y * blurData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, b += 4, d += 4)
				{
					for (int c = 0; c < 3; c++)
						d[c] = Utility.ClampToByte(s[c] + (s[c] - b[c]) * amount / 100);
					if (mono)
					{
						// Brightness comes from the sharpened bytes. Example: brightness 200 with
						// the default tint gives R 200, G 100, B 200.
						int l = (d[2] * 299 + d[1] * 587 + d[0] * 114) / 1000;
						d[2] = (byte)(color.R * l / 255);
						d[1] = (byte)(color.G * l / 255);
						d[0] = (byte)(color.B * l / 255);
					}
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			blurImg.UnlockBits(blurData);
			dstImg.UnlockBits(dstData);
			blurImg.Dispose();
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
