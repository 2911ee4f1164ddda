/*
 * Paints a read-out for one colour: a square swatch at the left, and to its right the decimal R G
 * B values on the upper half and the hex code on the lower half. The colour is set as a COLORREF
 * number and each change repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FotoviewLibrary.Controls
{
	/// <summary>The floating read-out of a colour being picked from the screen.</summary>
	public class ColorPick : UserControl
	{
		private long colorRef;

		public ColorPick()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BorderStyle = BorderStyle.FixedSingle;
			Size = new Size(184, 60);
		}

		/// <summary>A COLORREF: red in the low byte.</summary>
		public long color
		{
			get { return colorRef; }
			set { colorRef = value; Invalidate(); }
		}

		private Color Color
		{
			// Red is bits 0–7, green 8–15 and blue 16–23: 0x336699 gives R 153, G 102, B 51.
			get { return Color.FromArgb((int)(colorRef & 0xFF), (int)((colorRef >> 8) & 0xFF), (int)((colorRef >> 16) & 0xFF)); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color c = Color;
			// The swatch is a square four pixels in from the edges, as tall as the client area
			// less 8.
			Rectangle swatch = new Rectangle(4, 4, ClientSize.Height - 8, ClientSize.Height - 8);
			using (SolidBrush brush = new SolidBrush(c))
				e.Graphics.FillRectangle(brush, swatch);
			e.Graphics.DrawRectangle(Pens.Black, swatch);
			int half = ClientSize.Height / 2;
			// The text column starts 6 pixels past the swatch and its height is split in two for
			// the two lines.
			Rectangle line1 = new Rectangle(swatch.Right + 6, 0, ClientSize.Width - swatch.Right - 8, half);
			Rectangle line2 = new Rectangle(line1.Left, half, line1.Width, ClientSize.Height - half);
			TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine;
			TextRenderer.DrawText(e.Graphics, "R " + c.R + "  G " + c.G + "  B " + c.B, Font, line1, ForeColor, flags);
			TextRenderer.DrawText(e.Graphics, "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"), Font, line2, ForeColor, flags);
		}
	}
}
