/*
 * Font helpers for the drawing code: a cached name for Arial or its fallback, font creation that
 * returns null instead of throwing, and fitting text into a box. The fitting GetFont runs a binary
 * search over pixel sizes and calls Fits for each try. Fits builds the candidate through the
 * null-returning GetFont and measures it with MeasureString.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace FotoviewLibrary
{
	public static class Fonts
	{
		static string arialFontFamilyName;

		/// <summary>"Arial" when installed, otherwise the generic sans-serif family.</summary>
		public static string ArialFontFamilyName
		{
			get
			{
				// The lookup runs once. Later calls return the cached name, which is the generic
				// sans-serif name when no Arial family is installed.
				if (arialFontFamilyName == null)
				{
					arialFontFamilyName = FontFamily.GenericSansSerif.Name;
					using (InstalledFontCollection installed = new InstalledFontCollection())
					{
						foreach (FontFamily family in installed.Families)
						{
							if (string.Equals(family.Name, "Arial", StringComparison.OrdinalIgnoreCase))
							{
								// The installed family's own spelling is kept rather than the
								// literal.
								arialFontFamilyName = family.Name;
								break;
							}
						}
					}
				}
				return arialFontFamilyName;
			}
		}

		public static Font GetArialFont(int size)
		{
			return new Font(ArialFontFamilyName, size);
		}

		/// <summary>Null when the font cannot be made, such as for a size of 0.</summary>
		public static Font GetFont(string familyName, float size, FontStyle fontStyle, GraphicsUnit unit)
		{
			try
			{
				return new Font(familyName, size, fontStyle, unit);
			}
			catch (Exception)
			{
				// Any failure of the Font constructor, such as a size of 0, ends here.
				return null;
			}
		}

		/// <summary>The largest pixel-sized font in which text fits; null when none does.</summary>
		public static Font GetFont(string familyName, FontStyle fontStyle, int width, int margin, float height, string text)
		{
			// The margin is taken from both sides: a width of 100 with a margin of 5 leaves 90
			// pixels for the text.
			float maxWidth = width - 2 * margin;
			if (maxWidth < 1 || height < 1)
				return null;

			int low = 0;
			int high = (int)height;
			while (low < high)
			{
				// Rounding the middle up keeps low = size from looping forever: with low 9 and
				// high 10 the try is 10, not 9. For a height of 20 the tries start at 10, then go
				// to 15 or 5. The search ends on the largest size that fits, as long as no larger
				// size fits where a smaller one fails.
				int size = (low + high + 1) / 2;
				if (Fits(familyName, fontStyle, size, text, maxWidth, height))
					low = size;
				else
					high = size - 1;
			}
			// Low stays 0 only when not even size 1 fits.
			return low == 0 ? null : GetFont(familyName, low, fontStyle, GraphicsUnit.Pixel);
		}

		static bool Fits(string familyName, FontStyle fontStyle, int size, string text, float maxWidth, float maxHeight)
		{
			using (Font font = GetFont(familyName, size, fontStyle, GraphicsUnit.Pixel))
			{
				// A size the constructor rejects counts as not fitting, so the search moves lower.
				if (font == null)
					return false;
				Size measured = MeasureString(font, text);
				return measured.Width <= maxWidth && measured.Height <= maxHeight;
			}
		}

		/// <summary>In pixels, rounded up, without wrapping.</summary>
		public static Size MeasureString(Font font, string text)
		{
			// A 1 by 1 bitmap supplies a Graphics to measure with, without any window.
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
				SizeF size = g.MeasureString(text, font);
				// Rounding up turns a measured 12.1 into 13, so a size accepted here is never
				// short by a fraction of a pixel.
				return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
			}
		}

		public static StringFormat GetStringFormat(StringAlignment alignment, StringAlignment lineAlignment)
		{
			// The caller owns the returned StringFormat and has to dispose it.
			StringFormat format = new StringFormat();
			format.Alignment = alignment;
			format.LineAlignment = lineAlignment;
			return format;
		}
	}
}
