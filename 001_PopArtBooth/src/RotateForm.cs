/*
 * A dialog that edits a RotateByAngle filter's angle, interpolation method, keep-size flag, fill
 * color and transparency, and shows the result live in a Preview control. The caller sets Image
 * and Filter, and Filter is read back when the dialog closes. Each control handler writes one
 * filter field and then calls preview.RefreshFilter. The fill color comes either from a picker
 * dialog or from sampling a screen pixel: btnPick starts a capture mode, MouseMove shows a
 * floating swatch, and MouseDown takes the pixel and ends the mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using FotoviewLibrary;
using FotoviewLibrary.Controls;

namespace PopArtBooth
{
	/// <summary>
	/// Summary description for RotateForm.
	/// </summary>
	public class RotateForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Cursor cursorColorPick;
		/// <summary>
		/// True while screen-pixel sampling is active. btnPick_Click sets it, and the next mouse
		/// press on the form clears it.
		/// </summary>
		private bool pickColor;

		private FotoviewLibrary.RotateByAngle filter;
		/// <summary>
		/// Raised while code sets controls, so their change handlers return without writing back
		/// into the filter.
		/// </summary>
		private bool updating;

		private System.Windows.Forms.Label lblAngle;
		private System.Windows.Forms.TextBox angleBox;
		private System.Windows.Forms.ComboBox methodCombo;
		private System.Windows.Forms.Label lblInterpolation;
		private System.Windows.Forms.CheckBox keepSizeCheck;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button btnColor;
		private System.Windows.Forms.Button btnPick;
		private FotoviewLibrary.Preview preview;
		private FotoviewLibrary.Controls.ColorPick colorPick;
		private System.Windows.Forms.CheckBox chkTransparent;

		/// <summary>
		/// Created once and reused by every color-button click.
		/// </summary>
		private AdobeColorPicker.ColorPickerForm colorPickerForm=new AdobeColorPicker.ColorPickerForm(Color.Black,FormMain.staticVariables);
		private System.ComponentModel.Container components = null;

		public RotateForm()
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);

			colorPick.BringToFront();
			Utility.GetIcon(FormMain.staticVariables,this,EffectType.ROTATEBYANGLE);
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;
		}

		//Import gdi32.dll Win32 API
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver,
 			string strDevice,
			string strOutput,
			IntPtr pData);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		/// <summary>
		/// Refilling the method list clears its selection, so the combo shows the filter's method
		/// only if the Filter setter runs after this.
		/// </summary>
		public void Init()
		{
			int ml = FormMain.staticVariables.language;		
			cancelButton.Text = LP.Text(ml, LanguageItem.Cancel);
			preview.Init(FormMain.staticVariables);
			lblAngle.Text = LP.Text(ml, LanguageItem.Angle);
			lblInterpolation.Text = LP.Text(ml, LanguageItem.Interpolation);
			keepSizeCheck.Text = LP.Text(ml, LanguageItem.KeepCanvasSize);
			chkTransparent.Text = LP.Text(ml, LanguageItem.Transparent);
			lblColor.Text = LP.Text(ml, LanguageItem.Color);
			Text = LP.Name(ml, EffectType.ROTATEBYANGLE);

			methodCombo.Items.Clear();
			methodCombo.Items.AddRange(new object[] {
										LP.Text(ml, LanguageItem.Method_NearestNeighbour),
										LP.Text(ml, LanguageItem.Method_Bilinear),
										LP.Text(ml, LanguageItem.Method_Bicubic)});
		}
		public IFilter Filter
		{
			get
			{
				return (IFilter)filter;
			}
			set
			{
				// Throws InvalidCastException for any filter that is not a RotateByAngle.
				filter = (RotateByAngle)value;
				updating = true;
				angleBox.Text = filter.Angle.ToString(NumberFormatInfo.InvariantInfo);
				// NearestNeighbor maps to 0, Bilinear to 1, and any other mode to 2, matching the
				// item order set in Init.
				methodCombo.SelectedIndex = filter.Method==System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor?0:filter.Method==System.Drawing.Drawing2D.InterpolationMode.Bilinear?1:2;
				keepSizeCheck.Checked = filter.KeepSize;
				btnColor.BackColor = filter.FillColor;
				chkTransparent.Checked = filter.Transparent;
				updating = false;
				// The preview holds this same filter object, so later field edits show up on
				// RefreshFilter without reassigning it.
				preview.Filter = (IFilter)filter;
				preview.RefreshFilter();
			}
		}
		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RotateForm));
			this.lblAngle = new System.Windows.Forms.Label();
			this.angleBox = new System.Windows.Forms.TextBox();
			this.methodCombo = new System.Windows.Forms.ComboBox();
			this.lblInterpolation = new System.Windows.Forms.Label();
			this.keepSizeCheck = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkTransparent = new System.Windows.Forms.CheckBox();
			this.lblColor = new System.Windows.Forms.Label();
			this.btnPick = new System.Windows.Forms.Button();
			this.btnColor = new System.Windows.Forms.Button();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.preview = new FotoviewLibrary.Preview();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblAngle
			// 
			this.lblAngle.AutoSize = true;
			this.lblAngle.Location = new System.Drawing.Point(12, 20);
			this.lblAngle.Name = "lblAngle";
			this.lblAngle.Size = new System.Drawing.Size(34, 13);
			this.lblAngle.TabIndex = 0;
			this.lblAngle.Text = "Angle";
			// 
			// angleBox
			// 
			this.angleBox.Location = new System.Drawing.Point(60, 16);
			this.angleBox.MaxLength = 6;
			this.angleBox.Name = "angleBox";
			this.angleBox.Size = new System.Drawing.Size(56, 20);
			this.angleBox.TabIndex = 1;
			this.angleBox.Text = "0.0";
			this.angleBox.TextChanged += new System.EventHandler(this.angleBox_TextChanged);
			// 
			// methodCombo
			// 
			this.methodCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.methodCombo.Items.AddRange(new object[] {
															 "Nearest neighbour",
															 "Bilinear",
															 "Bicubic"});
			this.methodCombo.Location = new System.Drawing.Point(212, 16);
			this.methodCombo.Name = "methodCombo";
			this.methodCombo.Size = new System.Drawing.Size(200, 21);
			this.methodCombo.TabIndex = 3;
			this.methodCombo.SelectedIndexChanged += new System.EventHandler(this.methodCombo_SelectedIndexChanged);
			// 
			// lblInterpolation
			// 
			this.lblInterpolation.AutoSize = true;
			this.lblInterpolation.Location = new System.Drawing.Point(136, 20);
			this.lblInterpolation.Name = "lblInterpolation";
			this.lblInterpolation.Size = new System.Drawing.Size(65, 13);
			this.lblInterpolation.TabIndex = 2;
			this.lblInterpolation.Text = "Interpolation";
			// 
			// keepSizeCheck
			// 
			this.keepSizeCheck.Location = new System.Drawing.Point(12, 48);
			this.keepSizeCheck.Name = "keepSizeCheck";
			this.keepSizeCheck.Size = new System.Drawing.Size(192, 20);
			this.keepSizeCheck.TabIndex = 4;
			this.keepSizeCheck.Text = "Keep canvas size";
			this.keepSizeCheck.CheckedChanged += new System.EventHandler(this.keepSizeCheck_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(80, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(436, 120);
			this.panel1.TabIndex = 58;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cancelButton.Location = new System.Drawing.Point(220, 96);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 64;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.okButton.Location = new System.Drawing.Point(136, 96);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 63;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkTransparent);
			this.groupBox1.Controls.Add(this.lblColor);
			this.groupBox1.Controls.Add(this.methodCombo);
			this.groupBox1.Controls.Add(this.angleBox);
			this.groupBox1.Controls.Add(this.lblInterpolation);
			this.groupBox1.Controls.Add(this.btnPick);
			this.groupBox1.Controls.Add(this.btnColor);
			this.groupBox1.Controls.Add(this.lblAngle);
			this.groupBox1.Controls.Add(this.keepSizeCheck);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 80);
			this.groupBox1.TabIndex = 62;
			this.groupBox1.TabStop = false;
			// 
			// chkTransparent
			// 
			this.chkTransparent.Location = new System.Drawing.Point(320, 48);
			this.chkTransparent.Name = "chkTransparent";
			this.chkTransparent.Size = new System.Drawing.Size(92, 20);
			this.chkTransparent.TabIndex = 80;
			this.chkTransparent.Text = "Transparent";
			this.chkTransparent.CheckedChanged += new System.EventHandler(this.chkTransparent_CheckedChanged);
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(212, 52);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(31, 13);
			this.lblColor.TabIndex = 61;
			this.lblColor.Text = "Color";
			// 
			// btnPick
			// 
			this.btnPick.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick.Image = ((System.Drawing.Image)(resources.GetObject("btnPick.Image")));
			this.btnPick.Location = new System.Drawing.Point(288, 48);
			this.btnPick.Name = "btnPick";
			this.btnPick.Size = new System.Drawing.Size(22, 22);
			this.btnPick.TabIndex = 60;
			this.btnPick.UseVisualStyleBackColor = false;
			this.btnPick.Click += new System.EventHandler(this.btnPick_Click);
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.White;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor.Location = new System.Drawing.Point(260, 48);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(22, 22);
			this.btnColor.TabIndex = 59;
			this.btnColor.UseVisualStyleBackColor = false;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(384, 92);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 62;
			this.colorPick.Visible = false;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(592, 388);
			this.preview.TabIndex = 61;
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 388);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(592, 128);
			this.panel2.TabIndex = 66;
			// 
			// RotateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 516);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RotateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Rotate by angle";
			this.Load += new System.EventHandler(this.RotateForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RotateForm_MouseDown);
			this.Resize += new System.EventHandler(this.RotateForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RotateForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region User Events

		private void btnColor_Click(object sender, System.EventArgs e)
		{
			if (updating==true)
				return;
			try
			{
				colorPickerForm.Init(FormMain.staticVariables, btnColor.BackColor);
				if(colorPickerForm.ShowDialog()==DialogResult.OK)
				{
					// The chained assignment keeps the button swatch and the filter color equal.
					filter.FillColor = btnColor.BackColor = colorPickerForm.PrimaryColor;
					preview.RefreshFilter();
				}
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this,exc);
			}
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.ROTATEBYANGLE);
		}

		private void methodCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating==true)
				return;
			try
			{
				// Index 0 maps to NearestNeighbor and 1 to Bilinear; every other index, including
				// -1, maps to Bicubic.
				filter.Method = methodCombo.SelectedIndex==0?System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:methodCombo.SelectedIndex==1?System.Drawing.Drawing2D.InterpolationMode.Bilinear:System.Drawing.Drawing2D.InterpolationMode.Bicubic;
				preview.RefreshFilter();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this,exc);
			}
		}

		private void keepSizeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating==true)
				return;
			filter.KeepSize = keepSizeCheck.Checked;
			preview.RefreshFilter();
		}

		private void angleBox_TextChanged(object sender, System.EventArgs e)
		{
			if (updating==true)
				return;
			// Skips the partial entries empty, "-" and "+" while the user is still typing.
			if (angleBox.Text.Length==0 || angleBox.Text=="-" || angleBox.Text=="+")
				return;
			try
			{
				// Invariant culture makes "." the decimal separator, matching the setter's
				// formatting; "12.5" becomes 12.5.
				filter.Angle = float.Parse(angleBox.Text,NumberFormatInfo.InvariantInfo);
				preview.RefreshFilter();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this,exc);
			}
		}

		private void RotateForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void ResizeForm()
		{
			if (WindowState==FormWindowState.Minimized)
				return;
			// Centers the button panel, e.g. (592 - 436) / 2 = 78.
			panel1.Left = (panel2.Width-panel1.Width)/2;
		}

		private void btnPick_Click(object sender, System.EventArgs e)
		{
			if (pickColor==false)
			{
				pickColor = true;
				// Capturing the mouse keeps mouse events coming to this form after the cursor
				// leaves it, so any screen pixel can be sampled.
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void RotateForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!pickColor) return;
			if( e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				try
				{
					IntPtr hDC = CreateDC("Display",null,null,IntPtr.Zero);
					Point pt = PointToScreen(new Point(e.X,e.Y));
					int argb = GetPixel(hDC,pt.X,pt.Y);
					DeleteDC(hDC);
					// GetPixel returns a COLORREF with red in the low byte, e.g. 0x00336699 gives
					// R=0x99, G=0x66, B=0x33.
					Color c = Color.FromArgb((argb & 0x000000FF),(argb & 0x0000FF00) >> 8,(argb & 0x00FF0000) >> 16);
					filter.FillColor = btnColor.BackColor = c;
					preview.RefreshFilter();
				}
				catch(Exception exc)
				{
					MyMsgBox.ErrorBoxDev(this,exc);
				}
			}
			// Any button press ends pick mode; only a left click takes a color.
			pickColor = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		private void RotateForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!pickColor) return;
			try
			{
				IntPtr hDC = CreateDC("Display",null,null,IntPtr.Zero);
				Point pt = PointToScreen(new Point(e.X,e.Y));
				int argb = GetPixel(hDC,pt.X,pt.Y);
				DeleteDC(hDC);	
				// Places the swatch 16 px right of and below the cursor, flipping it when it would
				// overflow, e.g. width 592, swatch 184, e.X 400: 416 > 408, so X = 400 - 184 - 16
				// = 200.
				colorPick.Location = new Point(e.X+16>this.ClientRectangle.Width-colorPick.Width?e.X-colorPick.Width-16:e.X+16,e.Y+16>this.ClientRectangle.Height-colorPick.Height?e.Y-colorPick.Height-20:e.Y+16);
				// Gets the raw GetPixel value, without the byte reordering that MouseDown does.
				colorPick.color = argb;
				colorPick.Visible = true;
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this,exc);
			}
		}

		private void preview_RandomValues(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// Setting the controls below would fire their handlers, so they are muted here and the
			// filter fields are written directly.
			updating = true;
			try
			{
				Random rnd = new Random();

				// Gives a whole angle from 0 to 360 degrees.
				filter.Angle = rnd.Next(361);
				angleBox.Text = filter.Angle.ToString();

				methodCombo.SelectedIndex = rnd.Next(3);
				filter.Method = methodCombo.SelectedIndex==0?System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:methodCombo.SelectedIndex==1?System.Drawing.Drawing2D.InterpolationMode.Bilinear:System.Drawing.Drawing2D.InterpolationMode.Bicubic;

				// An even or odd draw gives roughly equal odds for keeping the size.
				filter.KeepSize = keepSizeCheck.Checked = (rnd.Next(100)%2==0);
				filter.FillColor = btnColor.BackColor = ColorSpace.PMS.RandomColor(rnd);
				preview.RefreshFilter();
			}
			catch(Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this,exc);
			}
			// Runs whether or not an exception was caught, so the handlers are not left muted.
			updating = false;
			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void RotateForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reassigning runs the setter again, which reloads every control from the filter and
			// refreshes the preview.
			Filter = Filter;
		}

		private void chkTransparent_CheckedChanged(object sender, System.EventArgs e)
		{
			// There is no updating check, so this also runs during the Filter setter and writes
			// back the value just loaded.
			filter.Transparent = chkTransparent.Checked;
			preview.RefreshFilter();
		}
		
		#endregion
	}
}
