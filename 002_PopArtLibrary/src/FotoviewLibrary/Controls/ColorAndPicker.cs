/*
 * Shows the current colour on a button that opens ColorPickerForm, and a pipette button that takes
 * a colour from the screen. Clicking the pipette captures the mouse. The next mouse-down anywhere
 * ends picking, and only a left click reads the pixel under it. Any change, from the dialog, the
 * picker or the Color setter, raises ColorChanged, but only when the colour differs from the
 * current one. Init should run before the dialog is opened, since the dialog is built with its
 * staticVariables.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AdobeColorPicker;

namespace FotoviewLibrary.Controls
{
	/// <summary>A colour button that opens the colour dialog, and a button that picks a colour from the screen.</summary>
	public class ColorAndPicker : UserControl
	{
		private Button btnColor;
		private Button btnPicker;
		private ToolTip toolTip;

		private StaticVariables staticVariables;
		private ColorPickerForm colorPickerForm;
		private Color color = Color.White;
		private bool colorButtonVisible = true;
		private bool picking;

		public event EventHandler ColorChanged;

		public ColorAndPicker()
		{
			InitializeComponent();
			LayoutButtons();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.btnColor = new System.Windows.Forms.Button();
			this.btnPicker = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip();
			this.SuspendLayout();
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.White;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor.Location = new System.Drawing.Point(0, 0);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(24, 24);
			this.btnColor.TabIndex = 0;
			this.btnColor.UseVisualStyleBackColor = false;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			this.btnColor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_KeyDown);
			// 
			// btnPicker
			// 
			this.btnPicker.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPicker.Location = new System.Drawing.Point(28, 0);
			this.btnPicker.Name = "btnPicker";
			this.btnPicker.Size = new System.Drawing.Size(24, 24);
			this.btnPicker.TabIndex = 1;
			this.btnPicker.Paint += new System.Windows.Forms.PaintEventHandler(this.btnPicker_Paint);
			this.btnPicker.Click += new System.EventHandler(this.btnPicker_Click);
			this.btnPicker.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPicker_MouseDown);
			this.btnPicker.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_KeyDown);
			// 
			// ColorAndPicker
			// 
			this.Controls.Add(this.btnColor);
			this.Controls.Add(this.btnPicker);
			this.Name = "ColorAndPicker";
			this.Size = new System.Drawing.Size(52, 24);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// The dialog form is created once and kept, so it is disposed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip.Dispose();
				if (colorPickerForm != null)
					colorPickerForm.Dispose();
			}
			base.Dispose(disposing);
		}

		public void Init(StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
			toolTip.SetToolTip(btnColor, LP.Text(staticVariables.language, LanguageItem.CHOOSE_COLOR));
			toolTip.SetToolTip(btnPicker, LP.Text(staticVariables.language, LanguageItem.Color));
		}

		public Color Color
		{
			get { return color; }
			set
			{
				// Setting the same colour again raises no event.
				if (value == color)
					return;
				color = value;
				btnColor.BackColor = color;
				Utility.RaiseEvent(this, ColorChanged);
			}
		}

		/// <summary>False shows only the picker button, at the left.</summary>
		public bool ColorButtonVisible
		{
			get { return colorButtonVisible; }
			set
			{
				colorButtonVisible = value;
				LayoutButtons();
			}
		}

		private void LayoutButtons()
		{
			btnColor.Visible = colorButtonVisible;
			// With both buttons visible the picker sits 24 + 4 = 28 pixels from the left, as in
			// the designer layout.
			btnPicker.Left = colorButtonVisible ? btnColor.Right + 4 : 0;
		}

		private void btnColor_Click(object sender, EventArgs e)
		{
			try
			{
				// The form is reused; Init resets it to the current colour on every open.
				if (colorPickerForm == null)
					colorPickerForm = new ColorPickerForm(color, staticVariables);
				colorPickerForm.Init(staticVariables, color);
				if (colorPickerForm.ShowDialog(FindForm()) == DialogResult.OK)
					Color = colorPickerForm.PrimaryColor;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		#region Picker

		/// <summary>The picker button keeps the mouse until the next click.</summary>
		private void btnPicker_Click(object sender, EventArgs e)
		{
			try
			{
				picking = true;
				// Capture sends the next mouse-down to this button even when the click lands
				// elsewhere on the screen.
				btnPicker.Capture = true;
				btnPicker.Cursor = Settings.CURSOR_COLORPICKER;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		/// <summary>A left click takes the screen colour under the mouse, any other button cancels.</summary>
		private void btnPicker_MouseDown(object sender, MouseEventArgs e)
		{
			if (!picking)
				return;
			// Picking ends before the button is checked, so a right click only cancels.
			picking = false;
			btnPicker.Capture = false;
			btnPicker.Cursor = Cursors.Default;
			if (e.Button != MouseButtons.Left)
				return;
			try
			{
				// e.Location is relative to the button and must be turned into screen coordinates
				// for the screen copy.
				Color = ScreenColor(btnPicker.PointToScreen(e.Location));
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		/// <summary>The opaque colour of the screen pixel at p.</summary>
		public static Color ScreenColor(Point p)
		{
			// Copies one screen pixel into a 1 by 1 bitmap and reads it back.
			using (Bitmap pixel = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(pixel))
					g.CopyFromScreen(p, Point.Empty, new Size(1, 1));
				// Alpha is forced to 255, so the result is always opaque.
				return Color.FromArgb(255, pixel.GetPixel(0, 0));
			}
		}

		/// <summary>A small pipette.</summary>
		private void btnPicker_Paint(object sender, PaintEventArgs e)
		{
			int w = btnPicker.ClientSize.Width;
			int h = btnPicker.ClientSize.Height;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// The stem runs from 30 %, 70 % to 70 %, 30 % of the button, with a 6-pixel dot on the
			// upper end. It turns grey when the control is disabled.
			using (Pen pen = new Pen(Enabled ? Color.Black : SystemColors.GrayText, 2))
				e.Graphics.DrawLine(pen, w * 3 / 10, h * 7 / 10, w * 7 / 10, h * 3 / 10);
			e.Graphics.FillEllipse(Enabled ? Brushes.Black : SystemBrushes.GrayText, w * 7 / 10 - 3, h * 3 / 10 - 3, 6, 6);
		}

		#endregion

		private void button_KeyDown(object sender, KeyEventArgs e)
		{
			// Passes key presses on the inner buttons to this control's own KeyDown handlers.
			OnKeyDown(e);
		}
	}
}
