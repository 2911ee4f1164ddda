/*
 * Stamps the trial text across a rectangle: the whole bitmap for a photo, or a print-page area
 * sized from the photo's pixel size. The text is bold, half-transparent white with a dark outline,
 * and slanted. Both public overloads end in the private Draw. It builds the text as a path at size
 * 100 and scales it to 80% of the diagonal, but no taller than half the shorter side. It then
 * turns the text and centres it on the rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>Stamps the photos of a trial copy.</summary>
	public static class Watermarker
	{
		public const string TEXT = "PopArtBooth trial";

		public static void Draw(Bitmap img)
		{
			using (Graphics graphics = Graphics.FromImage(img))
			{
				Draw(graphics, new RectangleF(0, 0, img.Width, img.Height));
			}
		}

		/// <summary>On a print page (hundredths of an inch), where FormMain prints the photo.</summary>
		public static void Draw(Graphics graphics, int width, int height)
		{
			RectangleF page = graphics.VisibleClipBounds;
			if (page.Width < 1)
			{
				// Mono gives a printer's page no visible bounds: the default paper stands in.
				System.Drawing.Printing.PaperSize paper = new System.Drawing.Printing.PrinterSettings().DefaultPageSettings.PaperSize;
				page = new RectangleF(0, 0, paper.Width, paper.Height);
			}
			// Dividing by 0.96 turns a width of 960 into 1000 page units.
			float w = width / 0.96f;
			float h = height / 0.96f;
			// Fits the photo inside the page less 100 units on each side and never enlarges it. A
			// page of 850 x 1100 and a photo of 1000 x 750 give min(1, 0.65, 1.2) = 0.65, an area
			// of 650 x 487.5.
			float scale = Math.Min(1f, Math.Min((page.Width - 200) / w, (page.Height - 200) / h));
			Draw(graphics, new RectangleF(100, 100, w * scale, h * scale));
		}

		static void Draw(Graphics graphics, RectangleF rect)
		{
			float width = rect.Width;
			float height = rect.Height;
			if (width < 1 || height < 1)
			{
				return;
			}
			// Saved so the smoothing mode set below does not stay on the caller's Graphics.
			GraphicsState state = graphics.Save();
			try
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// Slanted along the diagonal, filling 80% of it.
				double diagonal = Math.Sqrt((double)width * width + (double)height * height);
				float angle = (float)(-Math.Atan2(height, width) * 180 / Math.PI);

				using (GraphicsPath path = new GraphicsPath())
				using (FontFamily family = new FontFamily(Fonts.ArialFontFamilyName))
				using (StringFormat format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center))
				{
					path.AddString(TEXT, family, (int)FontStyle.Bold, 100f, new PointF(0, 0), format);
					RectangleF bounds = path.GetBounds();
					if (bounds.Width <= 0 || bounds.Height <= 0)
					{
						return;
					}
					float scale = (float)(diagonal * 0.8 / bounds.Width);
					scale = Math.Min(scale, Math.Min(width, height) * 0.5f / bounds.Height);

					using (Matrix matrix = new Matrix())
					{
						matrix.Translate(rect.X + width / 2f, rect.Y + height / 2f);
						matrix.Rotate(angle);
						matrix.Scale(scale, scale);
						// These calls prepend, so points take them last to first: the text's
						// centre moves to the origin, is scaled, is rotated, and is then moved to
						// the rectangle's centre.
						matrix.Translate(-(bounds.X + bounds.Width / 2f), -(bounds.Y + bounds.Height / 2f));
						path.Transform(matrix);
					}

					using (SolidBrush brush = new SolidBrush(Color.FromArgb(110, Color.White)))
					using (Pen pen = new Pen(Color.FromArgb(110, Color.Black), Math.Max(1f, Math.Min(width, height) / 300f)))
					{
						graphics.FillPath(brush, path);
						graphics.DrawPath(pen, path);
					}
				}
			}
			finally
			{
				graphics.Restore(state);
			}
		}
	}
}
