/*
 * Turns a centred disc of the image inside out along its radius, so the pixels at the rim appear
 * at the centre and the pixels at the centre appear at the rim. Afterwards it can crop to a square
 * (Bool1) and fill the background with Color1 when Bool2 is off.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class InsideOut : Filter
	{
		public override void Init()
		{
			effectType = EffectType.InsideOut;
			info = new FilterInfo(effectType, false, false, true,
				null, null, null, null,
				new BoolParameter(LanguageItem.Enabled, true, LanguageItem.Zoom),
				new BoolParameter(LanguageItem.NoTrans, true, LanguageItem.Transparency),
				null,
				new ColorParameter(LanguageItem.Color, Color.White, LanguageItem.Background),
				null,
				null,
				null,
				null);
		}

		public override IFilter Clone()
		{ return info.Clone(new InsideOut()); }

		#region Constructors etc
		public InsideOut()
		{
			Init();
		}
		#endregion

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			double srcX, srcY;
			double cx = width / 2.0, cy = height / 2.0;
			// The disc fits the shorter side. Pixels outside it are left as the new image provided
			// them.
			double radius = Math.Min(cx, cy);

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData bmDest = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData bmSrc = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int nPixelSize = 4, nOffset = bmSrc.Stride - width * nPixelSize;

			byte* src = (byte*)bmSrc.Scan0.ToPointer();
			byte* pSrc = src;
			byte* dst = (byte*)bmDest.Scan0.ToPointer();
			for (int y = 0; y < height; y++)
			{
				double dy = y - cy;
				for (int x = 0; x < width; x++)
				{
					double dx = x - cx;
					double r = MyMath.Pythagoras(dx, dy);
					if (r <= radius)
					{
						// A pixel at distance r samples the source at the same angle but at
						// distance radius - r, using clamped bicubic interpolation.
						double angle = Math.Atan2(dy, dx);
						double r2 = radius - r;
						srcX = cx + r2 * Math.Cos(angle);
						srcY = cy + r2 * Math.Sin(angle);
						Filter.ClampBicubic(width, height, srcX, srcY, dst, src, bmSrc.Stride);
						// Alpha fades over the last pixel before the edge, which smooths the
						// outline of the disc.
						if (r >= radius - 1)
						{
							double alphaFac = radius - r;
							*(dst + 3) = (byte)(alphaFac * *(dst + 3));
						}
					}
					pSrc += nOffset;
					dst += nOffset;
					pSrc += nPixelSize;
					dst += nPixelSize;
				}
			}
			dstImg.UnlockBits(bmDest);
			srcImg.UnlockBits(bmSrc);

			if (info.Bool1 || !info.Bool2)
			{
				int width2 = width;
				int height2 = height;
				if (info.Bool1)
				{
					width2 = Math.Min(width, height);
					height2 = width2;
				}
				Bitmap newBmp;
				if (info.Bool2)
					newBmp = MyImage.NewImage(dstImg, width2, height2);
				else
					newBmp = MyImage.NewImage(dstImg, width2, height2, info.Color1);
				Graphics g = Graphics.FromImage(newBmp);
				g.SmoothingMode = SmoothingMode.None;
				// Negative offsets centre the larger image in the crop. For 800x600 cropped to
				// 600x600, it is drawn at (-100, 0).
				g.DrawImage(dstImg, (width2 - width) / 2, (height2 - height) / 2);
				g.Dispose();
				g = null;
				Utility.DisposeImage(ref dstImg);
				dstImg = newBmp;
			}

			return ApplyBrush(srcImg, dstImg);
		}
	}
}
