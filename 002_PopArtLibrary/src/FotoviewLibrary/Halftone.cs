/*
 * Splits the image into square cells of Int1 pixels, measures each cell's mean brightness, and
 * draws one square or round dot per cell in Color1, either on a clone of the original or on a new
 * image filled with Color2. The dot's area follows the cell's darkness, and Bool1 turns
 * antialiasing on. The finished image goes to ApplyBrush with the original.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Dot screen: each cell of Int1 pixels gets a dot whose area grows with its darkness.</summary>
	public class Halftone : Filter
	{
		public Halftone()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.DotSize, 8, 2, 200, LanguageItem.Pixels, "px"),
				null, null, null, null, null,
				new BoolParameter(LanguageItem.Antialias, true, LanguageItem.Antialias),
				new BoolParameter(LanguageItem.Transparency, false, LanguageItem.Transparency),
				null, null, null,
				new ColorParameter(LanguageItem.DotColor, Color.Black, LanguageItem.Foreground),
				new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.background_color),
				null, null, null, null,
				new ListParameter(LanguageItem.Shape, 1, LanguageItem.shape_type, "", LanguageItem.Square, LanguageItem.Rounded),
				null, null);
		}

		public override IFilter Clone()
		{
			return info.Clone(new Halftone());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			return Apply(srcImg, srcImg);
		}

		/// <summary>The dots of img over orgImg (Bool2) or over Color2.</summary>
		public new unsafe Bitmap Apply(Bitmap img, Bitmap orgImg)
		{
			int w = img.Width;
			int h = img.Height;
			// Max keeps the step at least 1 so the cell loops always advance.
			int size = Math.Max(1, info.Int1);

			Bitmap dstImg = info.Bool2 ? MyImage.Clone(orgImg) : MyImage.NewImage(img, info.Color2);
			BitmapData data = img.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (SolidBrush brush = new SolidBrush(info.Color1))
			{
				g.SmoothingMode = info.Bool1 ? SmoothingMode.AntiAlias : SmoothingMode.None;
				for (int top = 0; top < h; top += size)
				{
					for (int left = 0; left < w; left += size)
					{
						// Cells at the right and bottom edges may be smaller; xb and yb stop them
						// at the image, while the dot centre still assumes a full cell.
						int xb = Math.Min(w, left + size), yb = Math.Min(h, top + size);
						int sum = 0;
						for (int y = top; y < yb; y++)
						{
							byte* p = (byte*)data.Scan0 + y * data.Stride + left * 4;
							for (int x = left; x < xb; x++, p += 4)
								sum += (p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000;
						}
						// Mean brightness over the pixels actually in the cell; a cell averaging
						// 191.25 gives darkness 0.25.
						double darkness = 1 - sum / 255.0 / ((xb - left) * (yb - top));
						float cx = left + size / 2f;
						float cy = top + size / 2f;
						if (info.List1 == 0)
						{
							// The side scales with the square root, so the area is size² ×
							// darkness: size 8 and darkness 0.25 give a 4 × 4 square, a quarter of
							// the cell.
							float side = (float)(size * Math.Sqrt(darkness));
							g.FillRectangle(brush, cx - side / 2, cy - side / 2, side, side);
						}
						else
						{
							// At full darkness the circle reaches the corners of the cell.
							float r = (float)(size / Math.Sqrt(2) * Math.Sqrt(darkness));
							g.FillEllipse(brush, cx - r, cy - r, 2 * r, 2 * r);
						}
					}
				}
			}
			img.UnlockBits(data);
			return ApplyBrush(orgImg, dstImg);
		}
	}
}
