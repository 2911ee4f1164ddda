/*
 * Holds the settings for one text and renders it into a rectangle. Draw moves the origin to the
 * rectangle's centre and turns it. It then paints an optional box sized by MeasureString, an
 * optional half-transparent black shadow and finally the text, and restores the Graphics state
 * afterwards. The copy constructor duplicates every setting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>Writes a text into a rectangle, turned, optionally on a box and with a shadow.</summary>
	public class TextTool
	{
		private Color textColor;
		private Color backgroundColor;
		private float angle;
		private string text = "";
		private string familyName = Fonts.ArialFontFamilyName;
		private int textSize = 24;
		private bool bold;
		private bool background;
		private bool dropShadow;
		private StringAlignment alignment = StringAlignment.Center;
		private StringAlignment lineAlignment = StringAlignment.Center;

		/// <summary>angle in degrees counter-clockwise.</summary>
		public TextTool(Color textColor, Color backgroundColor, float angle)
		{
			this.textColor = textColor;
			this.backgroundColor = backgroundColor;
			this.angle = angle;
		}

		public TextTool(TextTool textTool)
		{
			textColor = textTool.textColor;
			backgroundColor = textTool.backgroundColor;
			angle = textTool.angle;
			text = textTool.text;
			familyName = textTool.familyName;
			textSize = textTool.textSize;
			bold = textTool.bold;
			background = textTool.background;
			dropShadow = textTool.dropShadow;
			alignment = textTool.alignment;
			lineAlignment = textTool.lineAlignment;
		}

		/// <summary>
		/// Null becomes "", so Draw can read Length without a check.
		/// </summary>
		public string Text { get { return text; } set { text = value ?? ""; } }
		public string FamilyName { get { return familyName; } set { familyName = value; } }
		/// <summary>In pixels.</summary>
		public int TextSize { get { return textSize; } set { textSize = value; } }
		public bool Bold { get { return bold; } set { bold = value; } }
		public bool Background { get { return background; } set { background = value; } }
		public bool DropShadow { get { return dropShadow; } set { dropShadow = value; } }
		public StringAlignment Alignment { get { return alignment; } set { alignment = value; } }
		public StringAlignment LineAlignment { get { return lineAlignment; } set { lineAlignment = value; } }

		public void Draw(Graphics g, RectangleF rect)
		{
			// An empty text, a size of 0 or less, or a null font from Fonts.GetFont draws nothing.
			if (text.Length == 0 || textSize <= 0)
				return;
			Font font = Fonts.GetFont(familyName, textSize, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
			if (font == null)
				return;
			// Restoring this state at the end keeps the smoothing, text hint and transform set
			// here off the caller's Graphics.
			GraphicsState state = g.Save();
			using (font)
			using (StringFormat format = Fonts.GetStringFormat(alignment, lineAlignment))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				g.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
				// GDI+ turns clockwise for a positive angle with y pointing down, hence the minus
				// for a counter-clockwise angle.
				g.RotateTransform(-angle);
				// The rectangle is re-centred on the new origin so the text turns about the middle
				// of rect.
				RectangleF r = new RectangleF(-rect.Width / 2, -rect.Height / 2, rect.Width, rect.Height);

				if (background)
				{
					SizeF size = g.MeasureString(text, font, r.Size, format);
					// Example: a 24 px text gets a 6 px margin around its box.
					float margin = textSize / 4f;
					// Places the box where the format puts the text. Example: centred, with a
					// width of 200 and a text of 80, gives x = −100 + 60 = −40.
					float x = alignment == StringAlignment.Near ? r.X : alignment == StringAlignment.Far ? r.Right - size.Width : r.X + (r.Width - size.Width) / 2;
					float y = lineAlignment == StringAlignment.Near ? r.Y : lineAlignment == StringAlignment.Far ? r.Bottom - size.Height : r.Y + (r.Height - size.Height) / 2;
					using (SolidBrush brush = new SolidBrush(backgroundColor))
						g.FillRectangle(brush, x - margin, y - margin, size.Width + 2 * margin, size.Height + 2 * margin);
				}
				if (dropShadow)
				{
					// Example: a 24 px text is shadowed 2.4 px right and down; the offset is never
					// less than 1 px.
					float offset = System.Math.Max(1, textSize / 10f);
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
						g.DrawString(text, font, brush, new RectangleF(r.X + offset, r.Y + offset, r.Width, r.Height), format);
				}
				using (SolidBrush brush = new SolidBrush(textColor))
					g.DrawString(text, font, brush, r, format);
			}
			g.Restore(state);
		}
	}
}
