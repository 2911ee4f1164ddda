using System;
using System.Drawing;
using System.Drawing.Text;

namespace FotoviewLibrary
{
	/// <summary>
	/// Creates fonts, fits them to boxes and measures text.
	/// </summary>
	public static class Fonts
	{
		static string arialFontFamilyName;

		/// <summary>
		/// "Arial" when it is installed, otherwise the name of the generic sans-serif family.
		/// </summary>
		public static string ArialFontFamilyName
		{
			get
			{
				if (arialFontFamilyName == null)
				{
					arialFontFamilyName = FontFamily.GenericSansSerif.Name;
					using (InstalledFontCollection installed = new InstalledFontCollection())
					{
						foreach (FontFamily family in installed.Families)
						{
							if (string.Equals(family.Name, "Arial", StringComparison.OrdinalIgnoreCase))
							{
								arialFontFamilyName = family.Name;
								break;
							}
						}
					}
				}
				return arialFontFamilyName;
			}
		}

		/// <summary>
		/// Arial, or the sans-serif stand-in, of size points.
		/// </summary>
		public static Font GetArialFont(int size)
		{
			return new Font(ArialFontFamilyName, size);
		}

		/// <summary>
		/// A font of the family, size, style and unit, or null when it cannot be made, such as
		/// for a size of 0.
		/// </summary>
		public static Font GetFont(string familyName, float size, FontStyle fontStyle, GraphicsUnit unit)
		{
			try
			{
				return new Font(familyName, size, fontStyle, unit);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The largest pixel-sized font of the family and style in which text fits in width
		/// less margin on both sides, and in height; null when even a 1-pixel font does not fit
		/// or the font cannot be made.
		/// </summary>
		public static Font GetFont(string familyName, FontStyle fontStyle, int width, int margin, float height, string text)
		{
			float maxWidth = width - 2 * margin;
			if (maxWidth < 1 || height < 1)
				return null;

			// Binary search on whole pixel sizes from 1 to the box height.
			int low = 0;
			int high = (int)height;
			while (low < high)
			{
				int size = (low + high + 1) / 2;
				if (Fits(familyName, fontStyle, size, text, maxWidth, height))
					low = size;
				else
					high = size - 1;
			}
			return low == 0 ? null : GetFont(familyName, low, fontStyle, GraphicsUnit.Pixel);
		}

		static bool Fits(string familyName, FontStyle fontStyle, int size, string text, float maxWidth, float maxHeight)
		{
			using (Font font = GetFont(familyName, size, fontStyle, GraphicsUnit.Pixel))
			{
				if (font == null)
					return false;
				Size measured = MeasureString(font, text);
				return measured.Width <= maxWidth && measured.Height <= maxHeight;
			}
		}

		/// <summary>
		/// Width and height in pixels, rounded up, of text drawn in font without wrapping.
		/// </summary>
		public static Size MeasureString(Font font, string text)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
				SizeF size = g.MeasureString(text, font);
				return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
			}
		}

		/// <summary>
		/// A string format with the horizontal and vertical alignment.
		/// </summary>
		public static StringFormat GetStringFormat(StringAlignment alignment, StringAlignment lineAlignment)
		{
			StringFormat format = new StringFormat();
			format.Alignment = alignment;
			format.LineAlignment = lineAlignment;
			return format;
		}
	}
}
