/*
 * For each pixel, computes a position t along the direction given by the angle, remaps it between
 * the two position parameters, blends Color1 towards Color2 by t, and combines that colour with
 * the pixel by the chosen mix mode. It works in place on a clone of the source, changing red,
 * green and blue but not alpha, and then passes source and result to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A two-colour gradient over the image, mixed with each pixel by List1.</summary>
	public class Gradient : Filter
	{
		/// <summary>
		/// effectType is stored before Init because Init reads it to choose the default colour and
		/// mix mode.
		/// </summary>
		public Gradient(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override void Init()
		{
			// The Holga exposure darkens towards the right; the others lay black over white.
			bool exposure = effectType == EffectType.PopArt_Holga_Exposure;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Angle, 0, 0, 360, LanguageItem.Degrees, ""),
				null, null, null, null, null,
				null, null, null, null, null,
				new ColorParameter(LanguageItem.Color1, Color.White, LanguageItem.Color1),
				new ColorParameter(LanguageItem.Color2, exposure ? Color.FromArgb(40, 40, 40) : Color.Black, LanguageItem.Color2),
				null, null, null, null,
				new ListParameter(LanguageItem.COLOR_MODE, exposure ? 3 : 0, LanguageItem.MIX_MODE_TOOLTIP, "",
					LanguageItem.NORMAL, LanguageItem.ADD, LanguageItem.SCREEN, LanguageItem.MULTIPLY),
				new ListParameter(LanguageItem.Position, 0, 0, 100, LanguageItem.Position, "%"),
				new ListParameter(LanguageItem.Position, 100, 0, 100, LanguageItem.Position, "%"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Gradient(effectType));
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			Color c1 = info.Color1;
			Color c2 = info.Color2;
			int mode = info.List1;
			double start = info.List2 / 100.0;
			double end = info.List3 / 100.0;
			double a = info.Int1 * Math.PI / 180;
			double dx = Math.Cos(a), dy = Math.Sin(a);
			// Length is the extent of the image along the direction, so t runs from about 0 to 1
			// across it; at angle 0 it equals w and t rises left to right, at 90 degrees top to
			// bottom.
			double length = Math.Max(1e-6, Math.Abs(w * dx) + Math.Abs(h * dy));

			Bitmap dstImg = MyImage.Clone(srcImg);
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* p = (byte*)data.Scan0 + y * data.Stride;
				for (int x = 0; x < w; x++, p += 4)
				{
					double t = ((x + 0.5 - w / 2.0) * dx + (y + 0.5 - h / 2.0) * dy) / length + 0.5;
					// With start and end equal, the gradient becomes a hard step at that position.
					t = end != start ? (t - start) / (end - start) : (t < start ? 0 : 1);
					t = Math.Max(0, Math.Min(1, t));
					p[2] = Mix(p[2], (int)(c1.R + (c2.R - c1.R) * t), mode);
					p[1] = Mix(p[1], (int)(c1.G + (c2.G - c1.G) * t), mode);
					p[0] = Mix(p[0], (int)(c1.B + (c2.B - c1.B) * t), mode);
				}
			}
			dstImg.UnlockBits(data);
			return ApplyBrush(srcImg, dstImg);
		}

		/// <summary>0 the gradient, 1 the sum, 2 screen, 3 the product.</summary>
		private static byte Mix(int image, int gradient, int mode)
		{
			switch (mode)
			{
				case 1: return Utility.Byte(image + gradient);
				// Screen: image and gradient both 128 give 255 - 127 × 127 / 255 = 192, while
				// multiply below gives 64.
				case 2: return (byte)(255 - (255 - image) * (255 - gradient) / 255);
				case 3: return (byte)(image * gradient / 255);
				default: return (byte)gradient;
			}
		}
	}
}
