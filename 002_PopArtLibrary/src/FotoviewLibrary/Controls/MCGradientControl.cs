/*
 * Shows a held MCGradient inside a small focusable button. A mouse-down, Space or Enter opens a
 * context menu that is rebuilt on every open. It has one entry per colour (up to five), an angle
 * submenu, a circular toggle, Random and, when a help delegate was given, Help. Each menu edit
 * changes the held gradient in place, repaints and raises MCGradientChanged. SetGradient and
 * RandomValues(Random) only repaint. Gradients pass in and out through new MCGradient instances,
 * and the control disposes its own one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AdobeColorPicker;
using ColorSpace;

namespace FotoviewLibrary.Controls
{
	/// <summary>A small button showing a gradient, whose menu edits it.</summary>
	public class MCGradientControl : UserControl
	{
		/// <summary>
		/// The menu never lists more colours than this table holds, even if the gradient has more.
		/// </summary>
		private static readonly LanguageItem[] colorItems = { LanguageItem.FirstColor, LanguageItem.SecondColor, LanguageItem.ThirdColor, LanguageItem.FourthColor, LanguageItem.FifthColor };

		private ContextMenuStrip menu;
		private ToolTip toolTip;
		private MCGradient gradient = new MCGradient();
		private StaticVariables staticVariables;
		private HelpDelegate helpDelegate;
		private ColorPickerForm colorPickerForm;
		private int language = (int)global::Language.English;

		public event EventHandler MCGradientChanged;

		public MCGradientControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			menu = new ContextMenuStrip();
			toolTip = new ToolTip();
			Size = new Size(22, 22);
			Cursor = Cursors.Hand;
			TabStop = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				menu.Dispose();
				toolTip.Dispose();
				gradient.Dispose();
				if (colorPickerForm != null)
					colorPickerForm.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Must run before the menu is used: it sets the language of the labels, the help delegate,
		/// and the staticVariables handed to the colour dialog.
		/// </summary>
		public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			language = staticVariables.language;
			toolTip.SetToolTip(this, LP.Name(language, EffectType.MCGradient));
		}

		public MCGradient GetGradient()
		{
			// Returns a new MCGradient built from the held one; the held one stays with the
			// control.
			return new MCGradient(gradient);
		}

		/// <summary>Null shows the default gradient.</summary>
		public void SetGradient(MCGradient mcGradient)
		{
			// The held gradient is disposed and replaced by one built from the argument, so the
			// caller keeps its own.
			gradient.Dispose();
			gradient = mcGradient != null ? new MCGradient(mcGradient) : new MCGradient();
			Invalidate();
		}

		public void RandomValues(Random rand)
		{
			// Two to five colours. One draw in three picks gradient type 1 or 2, the rest Linear.
			// The angle is a multiple of 45 from 0 to 315.
			gradient.Count = 2 + rand.Next(4);
			gradient.GradientType = rand.Next(3) == 0 ? (GradientType)(1 + rand.Next(2)) : GradientType.Linear;
			gradient.Angle = 45 * rand.Next(8);
			for (int i = 0; i < gradient.Count; i++)
				gradient.SetColor(i, PMS.RandomColor(rand));
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Leaves a 2-pixel frame for the focus border; nothing is drawn if the control is
			// under 5 pixels on a side.
			Rectangle rect = new Rectangle(2, 2, Width - 4, Height - 4);
			e.Graphics.Clear(BackColor);
			if (rect.Width > 0 && rect.Height > 0)
				gradient.Draw(e.Graphics, rect);
			e.Graphics.DrawRectangle(Focused ? SystemPens.Highlight : SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Taking focus first lets the highlighted border show while the menu is open.
			Focus();
			try
			{
				ShowMenu();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode != Keys.Space && e.KeyCode != Keys.Enter)
				return;
			try
			{
				ShowMenu();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		#region Menu

		private void ShowMenu()
		{
			// Disposes the swatch bitmaps made for the previous menu before its items are dropped.
			foreach (ToolStripItem old in menu.Items)
			{
				if (old.Image != null)
					old.Image.Dispose();
			}
			menu.Items.Clear();
			// Each colour item carries its index in Tag for colorItem_Click.
			for (int i = 0; i < Math.Min(gradient.Count, colorItems.Length); i++)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(LP.Text(language, colorItems[i]) + "...");
				item.Image = Swatch(GetColor(i));
				item.Tag = i;
				item.Click += new EventHandler(colorItem_Click);
				menu.Items.Add(item);
			}
			menu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem angles = new ToolStripMenuItem(LP.Text(language, LanguageItem.Angle));
			for (int angle = 0; angle < 360; angle += 45)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(angle + "°");
				// An angle is ticked only for a linear gradient at exactly that angle.
				item.Checked = gradient.GradientType == GradientType.Linear && gradient.Angle == angle;
				item.Tag = angle;
				item.Click += new EventHandler(angleItem_Click);
				angles.DropDownItems.Add(item);
			}
			menu.Items.Add(angles);

			ToolStripMenuItem circular = new ToolStripMenuItem(LP.Text(language, LanguageItem.CircularEffect));
			circular.Checked = gradient.GradientType != GradientType.Linear;
			circular.Click += new EventHandler(circular_Click);
			menu.Items.Add(circular);

			ToolStripMenuItem random = new ToolStripMenuItem(LP.Text(language, LanguageItem.Random));
			random.Click += new EventHandler(random_Click);
			menu.Items.Add(random);

			if (helpDelegate != null)
			{
				menu.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem help = new ToolStripMenuItem(LP.Text(language, LanguageItem.Help));
				help.Click += new EventHandler(help_Click);
				menu.Items.Add(help);
			}
			// Opens the menu just below the control.
			menu.Show(this, new Point(0, Height));
		}

		private void Changed()
		{
			Invalidate();
			Utility.RaiseEvent(this, MCGradientChanged);
		}

		private void colorItem_Click(object sender, EventArgs e)
		{
			try
			{
				int index = (int)((ToolStripItem)sender).Tag;
				Color color = GetColor(index);
				if (colorPickerForm == null)
					colorPickerForm = new ColorPickerForm(color, staticVariables);
				colorPickerForm.Init(staticVariables, color);
				if (colorPickerForm.ShowDialog(FindForm()) == DialogResult.OK)
				{
					gradient.SetColor(index, colorPickerForm.PrimaryColor);
					Changed();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void angleItem_Click(object sender, EventArgs e)
		{
			try
			{
				gradient.GradientType = GradientType.Linear;
				gradient.Angle = (int)((ToolStripItem)sender).Tag;
				Changed();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void circular_Click(object sender, EventArgs e)
		{
			try
			{
				// Toggles between the two circular types; from Linear it goes to CircularInside.
				gradient.GradientType = gradient.GradientType == GradientType.CircularInside ? GradientType.CircularOutside : GradientType.CircularInside;
				Changed();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void random_Click(object sender, EventArgs e)
		{
			try
			{
				// Uses the gradient's own RandomValues, not the RandomValues(Random) method above.
				gradient.RandomValues();
				Changed();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void help_Click(object sender, EventArgs e)
		{
			try
			{
				helpDelegate(EffectType.MCGradient);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		/// <summary>Read from the saved text, which starts with the colours "R,G,B" separated by '$'.</summary>
		private Color GetColor(int index)
		{
			// Index i takes the i-th '$' piece: "255,0,0$0,0,255…" with index 1 gives 0, 0, 255.
			string[] rgb = gradient.Save().Split('$')[index].Split(',');
			return Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
		}

		private static Bitmap Swatch(Color color)
		{
			// A 16 by 16 swatch with a grey outline. The menu item holding it keeps it until the
			// next ShowMenu disposes it.
			Bitmap swatch = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(swatch))
			{
				g.Clear(color);
				g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
			}
			return swatch;
		}

		#endregion
	}
}
