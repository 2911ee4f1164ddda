/*
 * Renders the source in one of two ways. The first is a grid of single characters from the text,
 * each drawn in the average colour of the cell it covers on a background of Color2. The second is
 * a relief of the text, lightened and darkened into a copy of the source. Apply builds the font
 * from the style flags and picks the mode from embossedText. It then blends the result back toward
 * the source by the opacity with Mix and finishes with ApplyBrush. Clone copies every text field
 * by hand onto the instance that info.Clone returns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace FotoviewLibrary
{
	/// <summary>Writes the picture with coloured letters, or raises the text from it as a relief.</summary>
	public class AsciiArt : Filter
	{
		private string text;
		private string familyName;
		private int textSize;
		private bool bold;
		private bool italic;
		private bool underline;
		private bool strikeout;
		private bool vertical;
		private bool embossedText;
		private bool repeatText;
		private int angle;
		private int textOpacity;

		public AsciiArt()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.AsciiArt;
			info = new FilterInfo(effectType, false, false, true);
			info.Color2 = Color.Black;
			text = "Pop Art ";
			familyName = Fonts.ArialFontFamilyName;
			textSize = 12;
			bold = true;
			italic = underline = strikeout = vertical = false;
			embossedText = false;
			repeatText = true;
			angle = 45;
			textOpacity = 100;
		}

		public override IFilter Clone()
		{
			AsciiArt asciiArt = (AsciiArt)info.Clone(new AsciiArt());
			asciiArt.text = text;
			asciiArt.familyName = familyName;
			asciiArt.textSize = textSize;
			asciiArt.bold = bold;
			asciiArt.italic = italic;
			asciiArt.underline = underline;
			asciiArt.strikeout = strikeout;
			asciiArt.vertical = vertical;
			asciiArt.embossedText = embossedText;
			asciiArt.repeatText = repeatText;
			asciiArt.angle = angle;
			asciiArt.textOpacity = textOpacity;
			return asciiArt;
		}

		#region Properties

		/// <summary>
		/// Null becomes the empty string, which Apply treats as nothing to draw.
		/// </summary>
		public string Text { get { return text; } set { text = value ?? ""; } }
		public string FamilyName { get { return familyName; } set { familyName = value; } }
		/// <summary>In pixels.</summary>
		public int TextSize { get { return textSize; } set { textSize = Utility.Clamp(value, 8, 2000); } }
		public bool Bold { get { return bold; } set { bold = value; } }
		public bool Italic { get { return italic; } set { italic = value; } }
		public bool Underline { get { return underline; } set { underline = value; } }
		public bool Strikeout { get { return strikeout; } set { strikeout = value; } }
		public bool Vertical { get { return vertical; } set { vertical = value; } }
		public bool EmbossedText { get { return embossedText; } set { embossedText = value; } }
		public bool RepeatText { get { return repeatText; } set { repeatText = value; } }
		/// <summary>Of embossed text, in degrees.</summary>
		public int Angle { get { return angle; } set { angle = value; } }
		/// <summary>In percent.</summary>
		public int Opacity { get { return textOpacity; } set { textOpacity = Utility.Clamp(value, 0, 100); } }

		#endregion

		public override Bitmap Apply(Bitmap srcImg)
		{
			FontStyle style = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0)
				| (underline ? FontStyle.Underline : 0) | (strikeout ? FontStyle.Strikeout : 0);
			Font font = Fonts.GetFont(familyName, textSize, style, GraphicsUnit.Pixel);
			// When the font can't be made or the text is empty, the result is an unchanged copy of
			// the source; any font that was made is disposed first.
			if (font == null || text.Length == 0)
			{
				if (font != null)
					font.Dispose();
				return MyImage.Clone(srcImg);
			}
			Bitmap dstImg;
			// The font is disposed once Letters or Emboss returns; Mix and ApplyBrush do not use
			// it.
			using (font)
			{
				dstImg = embossedText ? Emboss(srcImg, font) : Letters(srcImg, font);
			}
			// Mix runs before ApplyBrush, so the brush step sees the opacity-blended image.
			Mix(srcImg, dstImg, textOpacity);
			return ApplyBrush(srcImg, dstImg);
		}

		private unsafe Bitmap Letters(Bitmap srcImg, Font font)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// The background is Color2 forced opaque, which shows between the letters.
			Bitmap dstImg = MyImage.NewImage(srcImg, Color.FromArgb(255, info.Color2));
			// A line high and about a wide letter wide.
			Size letter = Fonts.MeasureString(font, "W");
			// Cells are smaller than a letter (80% of the width of W, 90% of the line height), so
			// neighbouring glyphs touch or overlap. A W measuring 11 px gives cellW = 8.
			int cellW = Math.Max(1, (int)(letter.Width * 0.8));
			int cellH = Math.Max(1, (int)(font.GetHeight() * 0.9));
			// Ceiling division gives a partial last column or row a letter too. For example, w =
			// 100 and cellW = 8 give 13 columns, the last covering 4 px.
			int columns = (w + cellW - 1) / cellW;
			int rows = (h + cellH - 1) / cellH;

			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				using (Graphics g = Graphics.FromImage(dstImg))
				using (SolidBrush brush = new SolidBrush(Color.Black))
				using (StringFormat format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center))
				{
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
					int k = 0;
					int cells = columns * rows;
					// Cells go row by row, or column by column when vertical. The order decides
					// which text letter each cell gets when repeating and which glyph lands on top
					// where they overlap.
					for (int n = 0; n < cells; n++)
					{
						int column = vertical ? n / rows : n % columns;
						int row = vertical ? n % rows : n / columns;
						int x0 = column * cellW, y0 = row * cellH;

						// Sums the BGR bytes of the cell's pixels, clipped to the image edges, to
						// get its mean colour.
						long r = 0, gr = 0, b = 0, count = 0;
						for (int y = y0; y < Math.Min(h, y0 + cellH); y++)
						{
							byte* p = (byte*)srcData.Scan0 + y * srcData.Stride + x0 * 4;
							for (int x = x0; x < Math.Min(w, x0 + cellW); x++, p += 4, count++)
							{
								b += p[0];
								gr += p[1];
								r += p[2];
							}
						}
						if (count == 0)
							continue;
						Color color = Color.FromArgb((int)(r / count), (int)(gr / count), (int)(b / count));

						char c;
						if (repeatText)
						{
							// k walks through the text and wraps to the start, so the letters
							// follow the visiting order.
							c = text[k];
							k = (k + 1) % text.Length;
						}
						else
						{
							// Otherwise the character is chosen by luma with weights 299/587/114.
							// Brightness 0..255 times the length / 256 stays below the length;
							// with the 8-character default, a grey of 128 picks index 4.
							int brightness = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
							c = text[brightness * text.Length / 256];
						}
						brush.Color = color;
						// The layout box is three cells wide and two high, centred on the cell, so
						// a centred glyph larger than its cell is not clipped.
						g.DrawString(c.ToString(), font, brush, new RectangleF(x0 - cellW, y0 - cellH / 2f, 3 * cellW, 2 * cellH), format);
					}
				}
			}
			finally
			{
				// Unlocks even when drawing throws, so the source bitmap is not left locked.
				srcImg.UnlockBits(srcData);
			}
			return dstImg;
		}

		/// <summary>The text raised from the picture, lit from the upper left.</summary>
		private unsafe Bitmap Emboss(Bitmap srcImg, Font font)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			Bitmap dstImg = MyImage.Clone(srcImg);
			using (Bitmap mask = new Bitmap(w, h, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(mask))
				using (StringFormat format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center))
				{
					// The mask is white text on black; only its blue byte is read later.
					g.Clear(Color.Black);
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
					if (vertical)
						format.FormatFlags = StringFormatFlags.DirectionVertical;
					// Rotating about the image centre turns the text by the angle,
					// counter-clockwise on screen because the angle is negated.
					g.TranslateTransform(w / 2f, h / 2f);
					g.RotateTransform(-angle);
					// The full diagonal is twice the distance from the centre to any corner.
					// Drawing over ±diagonal therefore covers the whole image at any rotation.
					float diagonal = MyMath.Pythagoras(w, h);
					if (repeatText)
					{
						float lineH = Math.Max(1, font.GetHeight() * 1.5f);
						string line = text;
						// Repeats the text until the line is twice the diagonal wide, stopping at
						// 10000 characters. The cap ends the loop even if the width never grows,
						// for example at a zero measured width.
						while (line.Length < 10000 && Fonts.MeasureString(font, line).Width < 2 * diagonal)
							line += " " + text;
						// Lines are 1.5 font heights apart and span -diagonal..diagonal in the
						// rotated frame.
						for (float y = -diagonal; y < diagonal; y += lineH)
							g.DrawString(line, font, Brushes.White, new RectangleF(-2 * diagonal, y, 4 * diagonal, lineH), format);
					}
					else
					{
						g.DrawString(text, font, Brushes.White, new RectangleF(-diagonal, -diagonal, 2 * diagonal, 2 * diagonal), format);
					}
				}

				// The relief: the text less its neighbour at the upper left.
				int depth = Math.Max(1, textSize / 20);
				BitmapData maskData = mask.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				for (int y = 0; y < h; y++)
				{
					byte* m = (byte*)maskData.Scan0 + y * maskData.Stride;
					byte* m2 = (byte*)maskData.Scan0 + Math.Max(0, y - depth) * maskData.Stride;
					byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
					for (int x = 0; x < w; x++, d += 4)
					{
						// This is the mask minus its neighbour depth pixels up and left. Glyph
						// edges facing the upper left get up to +255 and those facing the lower
						// right down to -255, while flat areas get 0. Halved, this lightens or
						// darkens by at most 127. Indices are clamped at the top and left borders.
						int relief = m[x * 4] - m2[Math.Max(0, x - depth) * 4];
						d[0] = Utility.Byte(d[0] + relief / 2);
						d[1] = Utility.Byte(d[1] + relief / 2);
						d[2] = Utility.Byte(d[2] + relief / 2);
					}
				}
				mask.UnlockBits(maskData);
				dstImg.UnlockBits(dstData);
			}
			return dstImg;
		}

		/// <summary>Opacity 100 keeps dstImg, 0 gives srcImg.</summary>
		private static unsafe void Mix(Bitmap srcImg, Bitmap dstImg, int opacity)
		{
			// The Opacity setter clamps to 0..100, so at 100 the letters are kept as drawn and no
			// pixels are touched.
			if (opacity >= 100)
				return;
			int w = srcImg.Width;
			int h = srcImg.Height;
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w * 4; x++)
					d[x] = (byte)(s[x] + (d[x] - s[x]) * opacity / 100);
			}
			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
		}
	}
}
