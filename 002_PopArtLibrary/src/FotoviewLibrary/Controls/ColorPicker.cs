/*
 * Paints a W by H grid of colour cells out of a fixed 20 by 20 store. A left click maps the mouse
 * to a cell and opens ColorPickerForm for it. On OK it stores the colour, records the cell in CX
 * and CY, repaints and raises ValuesChanged. SetColor changes the store without repainting or an
 * event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AdobeColorPicker;

namespace FotoviewLibrary.Controls
{
	/// <summary>A grid of colour cells; a click opens the colour dialog for the cell.</summary>
	public class ColorPicker : UserControl
	{
		private const int MAX = 20;
		/// <summary>
		/// Indexed [column, row]. Cells outside the current W and H keep their colours when the
		/// grid is made smaller.
		/// </summary>
		private Color[,] colors = new Color[MAX, MAX];
		private int w = 1;
		private int h = 1;
		private int cx;
		private int cy;
		private StaticVariables staticVariables;
		private ColorPickerForm colorPickerForm;

		public event EventHandler ValuesChanged;

		public ColorPicker()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(156, 156);
			for (int y = 0; y < MAX; y++)
				for (int x = 0; x < MAX; x++)
					colors[x, y] = Color.White;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && colorPickerForm != null)
				colorPickerForm.Dispose();
			base.Dispose(disposing);
		}

		public void Init(StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
		}

		public int W
		{
			get { return w; }
			// Clamped to 1 to 20, so the grid never has zero columns.
			set { w = Math.Max(1, Math.Min(MAX, value)); Invalidate(); }
		}

		public int H
		{
			get { return h; }
			set { h = Math.Max(1, Math.Min(MAX, value)); Invalidate(); }
		}

		/// <summary>The column of the cell last changed.</summary>
		public int CX
		{
			get { return cx; }
		}

		/// <summary>The row of the cell last changed.</summary>
		public int CY
		{
			get { return cy; }
		}

		public Color GetColor(int x, int y)
		{
			// x and y must lie within 0 to 19, or the array throws; they are not checked against W
			// and H.
			return colors[x, y];
		}

		/// <summary>RefreshColorPicker shows it.</summary>
		public void SetColor(Color color, int x, int y)
		{
			colors[x, y] = color;
		}

		public void RefreshColorPicker()
		{
			Invalidate();
		}

		private Rectangle CellRectangle(int x, int y)
		{
			Size size = ClientSize;
			// Integer edges tile the area with no gaps: width 156 and 5 columns give lefts 0, 31,
			// 62, 93, 124, and the last cell is 156 - 124 = 32 wide.
			int left = x * size.Width / w;
			int top = y * size.Height / h;
			return new Rectangle(left, top, (x + 1) * size.Width / w - left, (y + 1) * size.Height / h - top);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					Rectangle cell = CellRectangle(x, y);
					using (SolidBrush brush = new SolidBrush(colors[x, y]))
						e.Graphics.FillRectangle(brush, cell);
					// The border is drawn one pixel inside the cell so it stays within the cell's
					// own rectangle.
					e.Graphics.DrawRectangle(SystemPens.ControlDark, cell.Left, cell.Top, cell.Width - 1, cell.Height - 1);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			try
			{
				// Same division as the cell edges: x 100, 5 columns, width 156 gives 500 / 156 =
				// 3. The clamp covers the edge pixels, and Max(1, ...) avoids a divide by zero
				// when the control has no width.
				int x = Math.Max(0, Math.Min(w - 1, e.X * w / Math.Max(1, ClientSize.Width)));
				int y = Math.Max(0, Math.Min(h - 1, e.Y * h / Math.Max(1, ClientSize.Height)));
				if (colorPickerForm == null)
					colorPickerForm = new ColorPickerForm(colors[x, y], staticVariables);
				colorPickerForm.Init(staticVariables, colors[x, y]);
				if (colorPickerForm.ShowDialog(FindForm()) != DialogResult.OK)
					return;
				// CX and CY move only when the dialog returns OK.
				cx = x;
				cy = y;
				colors[x, y] = colorPickerForm.PrimaryColor;
				Invalidate();
				Utility.RaiseEvent(this, ValuesChanged);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}
	}
}
