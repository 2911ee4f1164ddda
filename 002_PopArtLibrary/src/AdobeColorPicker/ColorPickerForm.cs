using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ColorSpace;
using FotoviewLibrary;

namespace AdobeColorPicker
{
	/// <summary>
	/// The colour dialog: a square of saturation (across) and brightness (up) for the hue chosen
	/// on the bar beside it, the hue, saturation and brightness and the red, green and blue values
	/// as numbers, the hex code, and the new colour beside the one the dialog started with.
	/// PrimaryColor is the chosen colour.
	/// </summary>
	public class ColorPickerForm : Form
	{
		private PictureBox picSaturationBrightness;
		private PictureBox picHue;
		private Panel panelNew;
		private Panel panelOld;
		private Label lblH;
		private Label lblS;
		private Label lblB;
		private Label lblRed;
		private Label lblGreen;
		private Label lblBlue;
		private Label lblHex;
		private NumericUpDown nudH;
		private NumericUpDown nudS;
		private NumericUpDown nudB;
		private NumericUpDown nudRed;
		private NumericUpDown nudGreen;
		private NumericUpDown nudBlue;
		private TextBox txtHex;
		private Button btnOK;
		private Button btnCancel;

		private const int SQUARE = 256;
		/// <summary>Hue in degrees (0..360), saturation and brightness (0..1) of the colour.</summary>
		private double hue, saturation, brightness;
		private Color color = Color.Black;
		private bool updating;
		private Bitmap squareImg;
		private double squareHue = -1;

		public ColorPickerForm(Color color, StaticVariables staticVariables)
		{
			InitializeComponent();
			picHue.Image = HueImage();
			Init(staticVariables, color);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.picSaturationBrightness = new System.Windows.Forms.PictureBox();
			this.picHue = new System.Windows.Forms.PictureBox();
			this.panelNew = new System.Windows.Forms.Panel();
			this.panelOld = new System.Windows.Forms.Panel();
			this.lblH = new System.Windows.Forms.Label();
			this.lblS = new System.Windows.Forms.Label();
			this.lblB = new System.Windows.Forms.Label();
			this.lblRed = new System.Windows.Forms.Label();
			this.lblGreen = new System.Windows.Forms.Label();
			this.lblBlue = new System.Windows.Forms.Label();
			this.lblHex = new System.Windows.Forms.Label();
			this.nudH = new System.Windows.Forms.NumericUpDown();
			this.nudS = new System.Windows.Forms.NumericUpDown();
			this.nudB = new System.Windows.Forms.NumericUpDown();
			this.nudRed = new System.Windows.Forms.NumericUpDown();
			this.nudGreen = new System.Windows.Forms.NumericUpDown();
			this.nudBlue = new System.Windows.Forms.NumericUpDown();
			this.txtHex = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.picSaturationBrightness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picHue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudH)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudS)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudGreen)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudBlue)).BeginInit();
			this.SuspendLayout();
			// 
			// picSaturationBrightness
			// 
			this.picSaturationBrightness.Cursor = System.Windows.Forms.Cursors.Cross;
			this.picSaturationBrightness.Location = new System.Drawing.Point(8, 8);
			this.picSaturationBrightness.Name = "picSaturationBrightness";
			this.picSaturationBrightness.Size = new System.Drawing.Size(256, 256);
			this.picSaturationBrightness.TabIndex = 0;
			this.picSaturationBrightness.TabStop = false;
			this.picSaturationBrightness.Paint += new System.Windows.Forms.PaintEventHandler(this.picSaturationBrightness_Paint);
			this.picSaturationBrightness.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSaturationBrightness_MouseDown);
			this.picSaturationBrightness.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picSaturationBrightness_MouseMove);
			// 
			// picHue
			// 
			this.picHue.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picHue.Location = new System.Drawing.Point(272, 8);
			this.picHue.Name = "picHue";
			this.picHue.Size = new System.Drawing.Size(20, 256);
			this.picHue.TabIndex = 1;
			this.picHue.TabStop = false;
			this.picHue.Paint += new System.Windows.Forms.PaintEventHandler(this.picHue_Paint);
			this.picHue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picHue_MouseDown);
			this.picHue.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picHue_MouseMove);
			// 
			// panelNew
			// 
			this.panelNew.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelNew.Location = new System.Drawing.Point(304, 8);
			this.panelNew.Name = "panelNew";
			this.panelNew.Size = new System.Drawing.Size(120, 28);
			this.panelNew.TabIndex = 2;
			// 
			// panelOld
			// 
			this.panelOld.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelOld.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panelOld.Location = new System.Drawing.Point(304, 35);
			this.panelOld.Name = "panelOld";
			this.panelOld.Size = new System.Drawing.Size(120, 28);
			this.panelOld.TabIndex = 3;
			this.panelOld.Click += new System.EventHandler(this.panelOld_Click);
			// 
			// lblH
			// 
			this.lblH.Location = new System.Drawing.Point(304, 76);
			this.lblH.Name = "lblH";
			this.lblH.Size = new System.Drawing.Size(24, 20);
			this.lblH.TabIndex = 4;
			this.lblH.Text = "H";
			this.lblH.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudH
			// 
			this.nudH.Location = new System.Drawing.Point(328, 76);
			this.nudH.Maximum = new decimal(new int[] { 359, 0, 0, 0 });
			this.nudH.Name = "nudH";
			this.nudH.Size = new System.Drawing.Size(56, 20);
			this.nudH.TabIndex = 5;
			this.nudH.ValueChanged += new System.EventHandler(this.nudHSB_ValueChanged);
			// 
			// lblS
			// 
			this.lblS.Location = new System.Drawing.Point(304, 100);
			this.lblS.Name = "lblS";
			this.lblS.Size = new System.Drawing.Size(24, 20);
			this.lblS.TabIndex = 6;
			this.lblS.Text = "S";
			this.lblS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudS
			// 
			this.nudS.Location = new System.Drawing.Point(328, 100);
			this.nudS.Name = "nudS";
			this.nudS.Size = new System.Drawing.Size(56, 20);
			this.nudS.TabIndex = 7;
			this.nudS.ValueChanged += new System.EventHandler(this.nudHSB_ValueChanged);
			// 
			// lblB
			// 
			this.lblB.Location = new System.Drawing.Point(304, 124);
			this.lblB.Name = "lblB";
			this.lblB.Size = new System.Drawing.Size(24, 20);
			this.lblB.TabIndex = 8;
			this.lblB.Text = "B";
			this.lblB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudB
			// 
			this.nudB.Location = new System.Drawing.Point(328, 124);
			this.nudB.Name = "nudB";
			this.nudB.Size = new System.Drawing.Size(56, 20);
			this.nudB.TabIndex = 9;
			this.nudB.ValueChanged += new System.EventHandler(this.nudHSB_ValueChanged);
			// 
			// lblRed
			// 
			this.lblRed.Location = new System.Drawing.Point(304, 156);
			this.lblRed.Name = "lblRed";
			this.lblRed.Size = new System.Drawing.Size(24, 20);
			this.lblRed.TabIndex = 10;
			this.lblRed.Text = "R";
			this.lblRed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudRed
			// 
			this.nudRed.Location = new System.Drawing.Point(328, 156);
			this.nudRed.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.nudRed.Name = "nudRed";
			this.nudRed.Size = new System.Drawing.Size(56, 20);
			this.nudRed.TabIndex = 11;
			this.nudRed.ValueChanged += new System.EventHandler(this.nudRGB_ValueChanged);
			// 
			// lblGreen
			// 
			this.lblGreen.Location = new System.Drawing.Point(304, 180);
			this.lblGreen.Name = "lblGreen";
			this.lblGreen.Size = new System.Drawing.Size(24, 20);
			this.lblGreen.TabIndex = 12;
			this.lblGreen.Text = "G";
			this.lblGreen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudGreen
			// 
			this.nudGreen.Location = new System.Drawing.Point(328, 180);
			this.nudGreen.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.nudGreen.Name = "nudGreen";
			this.nudGreen.Size = new System.Drawing.Size(56, 20);
			this.nudGreen.TabIndex = 13;
			this.nudGreen.ValueChanged += new System.EventHandler(this.nudRGB_ValueChanged);
			// 
			// lblBlue
			// 
			this.lblBlue.Location = new System.Drawing.Point(304, 204);
			this.lblBlue.Name = "lblBlue";
			this.lblBlue.Size = new System.Drawing.Size(24, 20);
			this.lblBlue.TabIndex = 14;
			this.lblBlue.Text = "B";
			this.lblBlue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudBlue
			// 
			this.nudBlue.Location = new System.Drawing.Point(328, 204);
			this.nudBlue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.nudBlue.Name = "nudBlue";
			this.nudBlue.Size = new System.Drawing.Size(56, 20);
			this.nudBlue.TabIndex = 15;
			this.nudBlue.ValueChanged += new System.EventHandler(this.nudRGB_ValueChanged);
			// 
			// lblHex
			// 
			this.lblHex.Location = new System.Drawing.Point(304, 236);
			this.lblHex.Name = "lblHex";
			this.lblHex.Size = new System.Drawing.Size(24, 20);
			this.lblHex.TabIndex = 16;
			this.lblHex.Text = "#";
			this.lblHex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtHex
			// 
			this.txtHex.Location = new System.Drawing.Point(328, 236);
			this.txtHex.MaxLength = 6;
			this.txtHex.Name = "txtHex";
			this.txtHex.Size = new System.Drawing.Size(56, 20);
			this.txtHex.TabIndex = 17;
			this.txtHex.TextChanged += new System.EventHandler(this.txtHex_TextChanged);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(264, 276);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 18;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(348, 276);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 19;
			this.btnCancel.Text = "Cancel";
			// 
			// ColorPickerForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(436, 308);
			this.Controls.Add(this.picSaturationBrightness);
			this.Controls.Add(this.picHue);
			this.Controls.Add(this.panelNew);
			this.Controls.Add(this.panelOld);
			this.Controls.Add(this.lblH);
			this.Controls.Add(this.nudH);
			this.Controls.Add(this.lblS);
			this.Controls.Add(this.nudS);
			this.Controls.Add(this.lblB);
			this.Controls.Add(this.nudB);
			this.Controls.Add(this.lblRed);
			this.Controls.Add(this.nudRed);
			this.Controls.Add(this.lblGreen);
			this.Controls.Add(this.nudGreen);
			this.Controls.Add(this.lblBlue);
			this.Controls.Add(this.nudBlue);
			this.Controls.Add(this.lblHex);
			this.Controls.Add(this.txtHex);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ColorPickerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Color";
			((System.ComponentModel.ISupportInitialize)(this.picSaturationBrightness)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picHue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudH)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudS)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudGreen)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudBlue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Utility.DisposeImage(ref squareImg);
				if (picHue.Image != null)
					picHue.Image.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the texts in the program's language and starts from color, which is also shown as
		/// the old colour.
		/// </summary>
		public void Init(StaticVariables staticVariables, Color color)
		{
			int language = staticVariables != null ? staticVariables.language : (int)global::Language.English;
			Text = LP.Text(language, LanguageItem.CHOOSE_COLOR);
			btnCancel.Text = LP.Text(language, LanguageItem.Cancel);
			panelOld.BackColor = Color.FromArgb(255, color);
			SetColor(Color.FromArgb(255, color));
		}

		/// <summary>
		/// The chosen colour.
		/// </summary>
		public Color PrimaryColor
		{
			get { return color; }
		}

		#region Colour

		private void SetColor(Color newColor)
		{
			color = newColor;
			HSB hsb = ColorSpaceConverter.RGB2HSB(color.R, color.G, color.B);
			// A grey keeps the hue it had, so the square does not jump back to red.
			if (hsb.S > 0 && hsb.B > 0)
				hue = hsb.H;
			saturation = hsb.S;
			brightness = hsb.B;
			ShowColor(true);
		}

		private void SetHSB(double h, double s, double b)
		{
			hue = Math.Max(0, Math.Min(359.999, h));
			saturation = Math.Max(0, Math.Min(1, s));
			brightness = Math.Max(0, Math.Min(1, b));
			HSB hsb = new HSB();
			hsb.H = hue;
			hsb.S = saturation;
			hsb.B = brightness;
			color = ColorSpaceConverter.HSB2RGB(hsb);
			ShowColor(true);
		}

		/// <summary>
		/// Shows the colour in every control; hex false leaves the hex box as the user types it.
		/// </summary>
		private void ShowColor(bool hex)
		{
			updating = true;
			nudH.Value = (int)Math.Round(hue) % 360;
			nudS.Value = (int)Math.Round(saturation * 100);
			nudB.Value = (int)Math.Round(brightness * 100);
			nudRed.Value = color.R;
			nudGreen.Value = color.G;
			nudBlue.Value = color.B;
			if (hex)
				txtHex.Text = color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
			updating = false;
			panelNew.BackColor = color;
			picSaturationBrightness.Invalidate();
			picHue.Invalidate();
		}

		private void nudHSB_ValueChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			try
			{
				SetHSB((double)nudH.Value, (double)nudS.Value / 100, (double)nudB.Value / 100);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void nudRGB_ValueChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			try
			{
				SetColor(Color.FromArgb((int)nudRed.Value, (int)nudGreen.Value, (int)nudBlue.Value));
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void txtHex_TextChanged(object sender, EventArgs e)
		{
			if (updating || txtHex.Text.Length != 6)
				return;
			try
			{
				int rgb;
				if (!int.TryParse(txtHex.Text, System.Globalization.NumberStyles.HexNumber, null, out rgb))
					return;
				color = Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
				HSB hsb = ColorSpaceConverter.RGB2HSB(color.R, color.G, color.B);
				if (hsb.S > 0 && hsb.B > 0)
					hue = hsb.H;
				saturation = hsb.S;
				brightness = hsb.B;
				ShowColor(false);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void panelOld_Click(object sender, EventArgs e)
		{
			try
			{
				SetColor(panelOld.BackColor);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		#endregion

		#region Saturation and brightness square, hue bar

		/// <summary>
		/// The hue bar: red at the top, through the hues, back to red at the bottom.
		/// </summary>
		private static Bitmap HueImage()
		{
			Bitmap bitmap = new Bitmap(20, SQUARE, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				HSB hsb = new HSB();
				hsb.S = 1;
				hsb.B = 1;
				for (int y = 0; y < SQUARE; y++)
				{
					hsb.H = 360.0 * y / SQUARE;
					using (Pen pen = new Pen(ColorSpaceConverter.HSB2RGB(hsb)))
						g.DrawLine(pen, 0, y, 19, y);
				}
			}
			return bitmap;
		}

		/// <summary>
		/// The square for the current hue: saturation from 0 at the left to 1 at the right,
		/// brightness from 1 at the top to 0 at the bottom.
		/// </summary>
		private Bitmap SquareImage()
		{
			if (squareImg != null && squareHue == hue)
				return squareImg;
			Utility.DisposeImage(ref squareImg);
			squareImg = new Bitmap(SQUARE, SQUARE, PixelFormat.Format32bppArgb);
			HSB hsb = new HSB();
			hsb.H = hue;
			hsb.S = 1;
			hsb.B = 1;
			Color pure = ColorSpaceConverter.HSB2RGB(hsb);
			BitmapData data = squareImg.LockBits(new Rectangle(0, 0, SQUARE, SQUARE), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			unsafe
			{
				for (int y = 0; y < SQUARE; y++)
				{
					byte* p = (byte*)data.Scan0 + y * data.Stride;
					double b = 1.0 - (double)y / (SQUARE - 1);
					for (int x = 0; x < SQUARE; x++, p += 4)
					{
						double s = (double)x / (SQUARE - 1);
						// Brightness scales the mix of white and the pure hue.
						p[2] = (byte)(b * (255 - s * (255 - pure.R)) + 0.5);
						p[1] = (byte)(b * (255 - s * (255 - pure.G)) + 0.5);
						p[0] = (byte)(b * (255 - s * (255 - pure.B)) + 0.5);
						p[3] = 255;
					}
				}
			}
			squareImg.UnlockBits(data);
			squareHue = hue;
			return squareImg;
		}

		private void picSaturationBrightness_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawImageUnscaled(SquareImage(), 0, 0);
			int x = (int)Math.Round(saturation * (SQUARE - 1));
			int y = (int)Math.Round((1 - brightness) * (SQUARE - 1));
			using (Pen pen = new Pen(brightness > 0.5 && saturation < 0.5 ? Color.Black : Color.White))
				e.Graphics.DrawEllipse(pen, x - 5, y - 5, 10, 10);
		}

		private void picHue_Paint(object sender, PaintEventArgs e)
		{
			int y = (int)Math.Round(hue / 360.0 * SQUARE);
			e.Graphics.DrawRectangle(Pens.Black, 0, y - 2, picHue.Width - 1, 4);
			e.Graphics.DrawRectangle(Pens.White, 1, y - 1, picHue.Width - 3, 2);
		}

		private void PickSaturationBrightness(MouseEventArgs e)
		{
			SetHSB(hue, (double)e.X / (SQUARE - 1), 1.0 - (double)e.Y / (SQUARE - 1));
			picSaturationBrightness.Update();
		}

		private void PickHue(MouseEventArgs e)
		{
			SetHSB(360.0 * e.Y / SQUARE, saturation, brightness);
			picSaturationBrightness.Update();
		}

		private void picSaturationBrightness_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				PickSaturationBrightness(e);
		}

		private void picSaturationBrightness_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				PickSaturationBrightness(e);
		}

		private void picHue_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				PickHue(e);
		}

		private void picHue_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				PickHue(e);
		}

		#endregion
	}
}
