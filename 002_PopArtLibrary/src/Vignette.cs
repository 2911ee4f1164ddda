/*
 * Darkens the image toward its corners. It draws a white mask that fades to black outside a radius
 * set by Int1 as a percentage, softens the mask with a radial blur, then scales each pixel's
 * colour by the mask's brightness.
 */
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class Vignette : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Vignette;
			info = new FilterInfo(effectType, false, true, true,
				new IntParameter(LanguageItem.VignetteSize, 30, 0, 100, LanguageItem.Percent, "%"));
		}

		public override IFilter Clone()
		{ return info.Clone(new Vignette()); }

		#region Constructors etc
		public Vignette()
		{
			Init();
		}
		#endregion

		public override int GetParamCount()
		{
			return 15;
		}

		public override int GetParamMainIndex()
		{
			return 6;
		}

		public override void SetParam(int index)
		{
			// Presets run from 10 to 80 percent in steps of 5. The main preset, 6, is 40 percent.
			info.Int1 = 10 + index * 5;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bmp = MyImage.NewImage(srcImg, Color.White);
			int width = bmp.Width;
			int height = bmp.Height;

			float r = MyMath.Pythagoras(width, height) / 2.0f;
			// r is half the diagonal, r2 is where darkening starts and r3 is the width of the
			// fade. For 800x600 at 30 percent, r = 500, r2 = 350 and r3 = 120.
			float r2 = r * (100 - info.Int1) / 100.0f;
			float r3 = (r - r2) * 8 / 10.0f;
			float cx = width / 2, cy = height / 2;

			BitmapData bmDest = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int nPixelSize = 4, nOffset = bmDest.Stride - width * nPixelSize;
			unsafe
			{
				byte* p = (byte*)bmDest.Scan0.ToPointer();
				for (int y = 0; y < height; ++y)
				{
					for (int x = 0; x < width; ++x)
					{
						float r4 = MyMath.Pythagoras(x - cx, y - cy);
						if (r4 > r2)
						{
							float r5 = r4 - r2;
							byte c2 = 0;
							if (r5 < r3)
								c2 = (byte)(255 * (1 - r5 / r3));
							*(p + 2) = c2;
							*(p + 1) = c2;
							*p = c2;
						}
						p += nPixelSize;
					}
					p += nOffset;
				}
			}
			bmp.UnlockBits(bmDest);

			Bitmap bmp2 = new RadialBlur(50).Apply(bmp);
			Utility.DisposeImage(ref bmp);
			bmp = bmp2;

			Bitmap dstImg = (Bitmap)srcImg.Clone();
			bmDest = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData bmSrc = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			nOffset = bmDest.Stride - width * nPixelSize;
			unsafe
			{
				byte* dst = (byte*)bmDest.Scan0.ToPointer();
				byte* src = (byte*)bmSrc.Scan0.ToPointer();
				for (int y = 0; y < height; ++y)
				{
					for (int x = 0; x < width; ++x)
					{
						// Only the mask's red byte is read. Pure white leaves the pixel unchanged,
						// and alpha is never scaled.
						if (*(src + 2) < 255)
						{
							float alpha = *(src + 2) / 255.0f;
							*(dst + 2) = (byte)(alpha * *(dst + 2));
							*(dst + 1) = (byte)(alpha * *(dst + 1));
							*dst = (byte)(alpha * *dst);
						}
						dst += nPixelSize;
						src += nPixelSize;
					}
					dst += nOffset;
					src += nOffset;
				}
			}
			dstImg.UnlockBits(bmDest);
			bmp.UnlockBits(bmSrc);
			Utility.DisposeImage(ref bmp);

			return dstImg;
		}
	}
}
