/*
 * Converts each pixel to HSL with ColorSpaceConverter, adds Int1 to the hue, converts back and
 * writes the result into a new image with the source alpha, then passes source and result to
 * ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ColorSpace;

namespace FotoviewLibrary
{
	/// <summary>Turns the hue by Int1 degrees in HSL.</summary>
	public class HSLCorrection : Filter
	{
		public HSLCorrection()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.HueChange, 0, -180, 180, LanguageItem.idHue, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new HSLCorrection());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int shift = info.Int1;
			// One RGB instance serves every pixel: HSL2RGB receives it, and its Red, Green and
			// Blue are read straight after each call.
			RGB rgb = new RGB();

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// Bytes lie in blue, green, red, alpha order in a 32bppArgb lock, so s[2] is
					// red.
					HSL hsl = ColorSpaceConverter.RGB2HSL(s[2], s[1], s[0]);
					hsl.H += shift;
					ColorSpaceConverter.HSL2RGB(hsl, rgb);
					d[0] = rgb.Blue;
					d[1] = rgb.Green;
					d[2] = rgb.Red;
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
