/*
 * Builds a two-panel poster from a cropped strip of the image. Each panel has a flat-colour
 * background made of rotated bars. A threshold of the strip is drawn over the top panel and a
 * threshold of its mirror over the bottom panel, with white keyed out so the bars show through.
 * Int1 sets the threshold level, and Bool1 first runs an edge-preserving blur on the strip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using FotoviewLibrary;


namespace PopArtLibrary
{
	public class BrooklynBridge1 : Filter
	{
		public override void Init()
		{
			effectType = EffectType.sfBrooklyn;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.step, LanguageItem.stepTip),
				null,
				null,
				null,
				new BoolParameter(LanguageItem.modeOf, false, LanguageItem.modeOfTip),
				null,
				null,
				new ColorParameter(Color.FromArgb(192, 0, 0), LanguageItem.color3),
				new ColorParameter(Color.FromArgb(255, 0, 96), LanguageItem.color4),
				new ColorParameter(Color.FromArgb(255, 255, 96), LanguageItem.color5),
				new ColorParameter(Color.FromArgb(0, 128, 255), LanguageItem.color6),
				new ColorParameter(Color.FromArgb(0, 0, 128), LanguageItem.color7));
		}

		public override IFilter Clone()
		{
			return info.Clone(new BrooklynBridge1());
		}
		public override int GetParamCount()
		{
			return 20;
		}

		/// <summary>
		/// The 20 presets step the threshold level as Int1 = 50 + 5 * index, from 50 to 145.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 50 + 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}


		/// <summary>
		/// A single blur instance is kept per filter and reused by every Apply.
		/// </summary>
		EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
		public BrooklynBridge1()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap subImg;
			Graphics g;
			int x, y, w, h, r;
			// Crops a strip based on aspect ratio. Portrait, square, and widths up to 1.5h take a
			// centred band 7w/12 tall (1200x1600 gives h = 700 at y = 450). Widths over 2h take a
			// centred crop 2h wide, and everything else uses the whole image.
			if (srcImg.Height >= srcImg.Width)
			{
				h = 7 * srcImg.Width / 12;
				y = (srcImg.Height - h) / 2;
				subImg = srcImg.Clone(new Rectangle(0, y, srcImg.Width, h), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			}
			else
			{
				if (srcImg.Width > 2 * srcImg.Height)
				{
					w = 2 * srcImg.Height;
					x = (srcImg.Width - w) / 2;
					subImg = srcImg.Clone(new Rectangle(x, 0, w, srcImg.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				}
				else
				{
					if (srcImg.Width > 3 * srcImg.Height / 2)
					{
						subImg = (Bitmap)srcImg.Clone();
					}
					else
					{
						h = 7 * srcImg.Width / 12;
						r = (srcImg.Height - h) / 2;
						subImg = srcImg.Clone(new Rectangle(0, r, srcImg.Width, h), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
					}
				}
			}
			int iw = subImg.Width;
			int ih = subImg.Height;
			Bitmap img1 = MyImage.NewImage(srcImg, iw, ih);
			Bitmap img2 = MyImage.NewImage(srcImg, iw, ih);
			Bitmap img = MyImage.NewImage(srcImg, iw, ih * 2);
			// From here on, ih is the full two-panel height, and the geometry below scales to it.
			ih *= 2;

			SolidBrush brush = new SolidBrush(info.Color3);
			// Shapes are laid out on a 270-unit reference square; expressions such as iw*18/w
			// convert reference units to pixels using integer division.
			w = 270;
			h = 270;
			g = Graphics.FromImage(img1);
			g.Clear(info.Color1);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			brush.Color = info.Color3;
			g.TranslateTransform((float)(iw * 18 / w), ih / 2);
			g.RotateTransform(-86);
			g.FillRectangle(brush, 0, 0, (h / 2 - 18) * ih / h, iw * 242 / w);
			g.ResetTransform();
			g.Dispose();
			g = Graphics.FromImage(img2);
			g.Clear(info.Color1);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			brush.Color = info.Color2;
			g.TranslateTransform((float)(iw * 18 / w), 0);
			g.RotateTransform(4);
			g.FillRectangle(brush, 0, 0, iw * 242 / w, ih);
			g.ResetTransform();
			g.TranslateTransform((float)(iw * 18 / w), 0);
			g.RotateTransform(-86);
			g.FillRectangle(brush, 0, 0, ih, iw * 242 / w);
			g.ResetTransform();
			g.SmoothingMode = SmoothingMode.None;
			brush.Color = info.Color4;
			// This unrotated block covers the upper half of the second panel image and is drawn
			// after the bars, so it sits over them.
			g.FillRectangle(brush, iw * 18 / w, 0, iw * 210 / w, ih /2 + 1);
			g.Dispose();
			brush.Dispose();
			g = Graphics.FromImage(img);
			g.Clear(info.Color1);
			// img1 fills the top panel and img2 the bottom panel.
			g.DrawImageUnscaled(img1, 0, 0);
			g.DrawImageUnscaled(img2, 0, img1.Height);
			Utility.DisposeImage(ref img1);
			Utility.DisposeImage(ref img2);
			if (info.Bool1)
			{
				edgePreservingBlur.Apply(ref subImg);
			}
			Threshold thr = new Threshold();
			thr.info.Int1 = info.Int1;
			thr.info.Color1 = info.Color5;
			Bitmap bmp = thr.Apply(subImg);

			ImageAttributes ia = new ImageAttributes();
			ia.SetColorKey(Color.White, Color.White);
			// White in the threshold output is transparent here. The source rectangle drops max(1,
			// width/800) columns, so the rest is stretched slightly to the panel width.
			g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height),
				0, 0, bmp.Width - Math.Max(1, bmp.Width / 800), bmp.Height, GraphicsUnit.Pixel, ia);
			// The strip is mirrored for the lower panel, which is then thresholded in Color2.
			subImg.RotateFlip(RotateFlipType.RotateNoneFlipX);

			Utility.DisposeImage(ref bmp);

			thr.info.Color1 = info.Color2;
			bmp = thr.Apply(subImg);
			g.DrawImage(bmp, new Rectangle(0, bmp.Height, bmp.Width, bmp.Height),
				0, 0, bmp.Width - Math.Max(1, bmp.Width / 800), bmp.Height, GraphicsUnit.Pixel, ia);
			Utility.DisposeImage(ref bmp);
			ia.Dispose();
			ia = null;
			g.Dispose();
			g = null;
			Utility.DisposeImage(ref subImg);
			return ApplyBrush(srcImg, img);		
		}
	}



}
