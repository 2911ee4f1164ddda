/*
 * A drop-down list of font family names in which each entry is drawn in its own face. The list
 * fills itself from the installed families the first time its handle is created or a font is set
 * or picked at random, whichever comes first, and it keeps any selection made before that.
 * Selection changes are passed on through SelectedFontChanged, and the selected name becomes a
 * FontFamily, with a generic sans-serif fallback.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>A list of font family names, each drawn in its own font; the installed ones without items.</summary>
	public class FontControl : ComboBox
	{
		public event EventHandler SelectedFontChanged;

		public FontControl()
		{
			// Owner-drawn variable height means that OnMeasureItem and OnDrawItem below decide
			// each row's height and look.
			DrawMode = DrawMode.OwnerDrawVariable;
			DropDownStyle = ComboBoxStyle.DropDownList;
			ItemHeight = 16;
			MaxDropDownItems = 16;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// A list that already holds items is not filled again.
			if (Items.Count == 0)
				FillInstalledFonts();
		}

		private void FillInstalledFonts()
		{
			// The selection is read before filling and restored after it by name, with case
			// ignored.
			string selected = SelectedItem as string;
			BeginUpdate();
			using (InstalledFontCollection installed = new InstalledFontCollection())
			{
				foreach (FontFamily family in installed.Families)
				{
					// Families without a regular style are left out, and so are names already
					// listed, so no name appears twice.
					if (family.IsStyleAvailable(FontStyle.Regular) && !Items.Contains(family.Name))
						Items.Add(family.Name);
				}
			}
			EndUpdate();
			if (selected != null)
				SetFont(selected);
		}

		/// <summary>Generic sans-serif when the chosen one is not installed or none is chosen.</summary>
		public FontFamily SelectedFontFamily
		{
			get
			{
				string name = SelectedItem as string;
				if (!string.IsNullOrEmpty(name))
				{
					// A name added by SetFont that is not installed makes the FontFamily
					// constructor throw ArgumentException, and control then falls through to the
					// generic family.
					try
					{
						return new FontFamily(name);
					}
					catch (ArgumentException)
					{
					}
				}
				return FontFamily.GenericSansSerif;
			}
		}

		/// <summary>A name the list lacks is added to it.</summary>
		public void SetFont(string familyName)
		{
			if (string.IsNullOrEmpty(familyName))
				return;
			// Filling first means a name that is already among the installed families gets
			// selected instead of being added again.
			if (Items.Count == 0)
				FillInstalledFonts();
			for (int i = 0; i < Items.Count; i++)
			{
				// Case is ignored, so "arial" selects a listed "Arial". Setting SelectedIndex
				// raises SelectedFontChanged through OnSelectedIndexChanged.
				if (string.Equals(Items[i] as string, familyName, StringComparison.OrdinalIgnoreCase))
				{
					SelectedIndex = i;
					return;
				}
			}
			// Items.Add returns the new item's index, so the appended name becomes the selection.
			SelectedIndex = Items.Add(familyName);
		}

		/// <summary>symbolFonts false leaves out symbol fonts.</summary>
		public FontFamily RandomFontFamily(Random rand, bool symbolFonts)
		{
			if (Items.Count == 0)
				FillInstalledFonts();
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			foreach (object item in Items)
			{
				string name = item as string;
				if (name == null)
					continue;
				// Symbol fonts are recognised only by name: when symbolFonts is false, a family
				// whose lower-cased name contains symbol, dings or marlett is skipped.
				string lower = name.ToLowerInvariant();
				if (!symbolFonts && (lower.Contains("symbol") || lower.Contains("dings") || lower.Contains("marlett")))
					continue;
				names.Add(name);
			}
			if (names.Count == 0)
				return FontFamily.GenericSansSerif;
			try
			{
				// rand.Next(names.Count) gives an index from 0 to Count - 1. A listed name that is
				// not installed falls back to generic sans-serif.
				return new FontFamily(names[rand.Next(names.Count)]);
			}
			catch (ArgumentException)
			{
				return FontFamily.GenericSansSerif;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			Utility.RaiseEvent(this, SelectedFontChanged);
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			// Every row gets the fixed ItemHeight of 16, whatever font it is drawn in.
			e.ItemHeight = ItemHeight;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < Items.Count)
			{
				string name = Items[e.Index] as string ?? Items[e.Index].ToString();
				Font font = null;
				// The closed box shows the name in the list's own font.
				if ((e.State & DrawItemState.ComboBoxEdit) == 0)
					font = Fonts.GetFont(name, Math.Max(6f, ItemHeight * 0.6f), FontStyle.Regular, GraphicsUnit.Pixel);
				// A face that cannot be made leaves font null, and the text is then drawn in the
				// control's own Font.
				TextRenderer.DrawText(e.Graphics, name, font ?? Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
				// Only the font made here is disposed; the control's Font is left alone.
				if (font != null)
					font.Dispose();
			}
			e.DrawFocusRectangle();
		}
	}
}
