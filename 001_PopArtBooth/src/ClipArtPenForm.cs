/*
 * Runs the settings dialog for a clip-art pen filter. Every control mirrors one property of the
 * ClipArtPen it is given: the Filter setter loads the controls, and each control handler writes
 * its value back to that same object and redraws the preview and the owner-drawn shape list. The
 * shared updating flag stops handlers from writing back while the code itself sets controls.
 * Colors come from swatch buttons, the pen dialog, or a screen eyedropper that reads pixels
 * through gdi32 while the form holds mouse capture. Init should run before Filter, because the
 * window title and labels read the language that Init stores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth {
	public class ClipArtPenForm : Form {
		/// <summary>
		/// Cursor shown while an eyedropper mode is armed, taken from the shared settings in the
		/// constructor.
		/// </summary>
		Cursor cursorColorPick;
		/// <summary>
		/// One eyedropper flag per swatch: 1 main color, 2 border, 3 shadow, 4 gap. MouseDown
		/// checks them in that order and then clears all four.
		/// </summary>
		bool pickColor1 = false, pickColor2 = false, pickColor3 = false, pickColor4 = false;

		/// <summary>
		/// A device context on the display lets GetPixel read any on-screen pixel, not only pixels
		/// inside this form.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		/// <summary>
		/// Returns a COLORREF with red in the low byte, green in the next byte and blue in the
		/// third.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		/// <summary>
		/// Stays -1 until Init copies the application language.
		/// </summary>
		private int language = -1;
		/// <summary>
		/// A single color dialog reused by all four swatch buttons through button_Click.
		/// </summary>
		AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, FormMain.staticVariables);

		/// <summary>
		/// The filter being edited. Handlers change this object in place, so the caller's instance
		/// carries the edits.
		/// </summary>
		private ClipArtPen clipartPen;
		/// <summary>
		/// Used only to paint the thumbnails in cmbMethod. It is built once, on the first Filter
		/// assignment, and reused after that.
		/// </summary>
		private Shape shape;
		/// <summary>
		/// While true, control event handlers return at once. This lets code set a control without
		/// the value being written back to the pen or triggering extra redraws.
		/// </summary>
		private bool updating = false;
		/// <summary>
		/// Pen style dialog, created on first use and kept for later clicks.
		/// </summary>
		private PenForm penForm = null;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.Preview preview;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.ComboBox cmbMethod;
		private System.Windows.Forms.Button btnPick1;
		private System.Windows.Forms.CheckBox chkAntialias;
		private System.Windows.Forms.Label lblTransparent;
		private System.Windows.Forms.ComboBox cmbOpacity;
		private FotoviewLibrary.MyTrackbar trackAngle;
		private FotoviewLibrary.MyTrackbar trackSpacing;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox chkRandomSpacing;
		private System.Windows.Forms.CheckBox chkRandomAngle;
		private System.Windows.Forms.CheckBox chkRandomColor;
		private FotoviewLibrary.MyTrackbar trackWidth;
		private FotoviewLibrary.MyTrackbar trackHeight;
		private System.Windows.Forms.CheckBox chkRandomSize;
		private System.Windows.Forms.CheckBox chkSymmetric;
		private FotoviewLibrary.MyTrackbar trackBorderWidth;
		private System.Windows.Forms.CheckBox chkRandomBorderColor;
		private System.Windows.Forms.Button btnPick2;
		private System.Windows.Forms.CheckBox chkFill;
		private System.Windows.Forms.CheckBox chkCurve;
		private System.Windows.Forms.TabPage tabPageOutline;
		private System.Windows.Forms.TabPage tabPageShadow;
		private System.Windows.Forms.CheckBox chkShadow;
		private System.Windows.Forms.Label lblShadowOpacity;
		private System.Windows.Forms.ComboBox cmbShadowOpacity;
		private System.Windows.Forms.Label lblOutlineColor;
		private FotoviewLibrary.MyTrackbar trackShadowX;
		private FotoviewLibrary.MyTrackbar trackShadowY;
		private System.Windows.Forms.Button btnBorderColor;
		private System.Windows.Forms.Button btnShadowColor;
		private System.Windows.Forms.Button btnPick3;
		private System.Windows.Forms.TabControl tabControlEffects;
		private System.Windows.Forms.PictureBox pictureBox1;
		private FotoviewLibrary.Controls.ColorPick colorPick;
		private System.Windows.Forms.CheckBox chkClipArt;
		private System.Windows.Forms.CheckBox chkRandomShape;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblLineStyle;
		private System.Windows.Forms.Button btnPen;
		private System.Windows.Forms.Button btnGapColor;
		private System.Windows.Forms.Button btnPick4;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Ranges set here run after InitializeComponent and replace the designer's Minimum of 1 on
		/// the angle, spacing, border and shadow sliders.
		/// </summary>
		public ClipArtPenForm() {
			InitializeComponent();

			// The color swatch is brought to front so it floats above the preview and the panels
			// while the eyedropper is active.
			new SortTabIndex().Sort(this);
			colorPick.BringToFront();

			Utility.SetWindowSize(this, 700, 600);
			Utility.InitTabControl(tabControlEffects);

			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;

			// size
			trackWidth.Minimum = 1;
			trackWidth.Maximum = 500;

			trackHeight.Minimum = 1;
			trackHeight.Maximum = 500;

			// border width
			trackBorderWidth.Minimum = 0;
			trackBorderWidth.Maximum = 100;

			// angle
			trackAngle.Minimum = 0;
			trackAngle.Maximum = 360;

			// spacing
			trackSpacing.Minimum = 0;
			trackSpacing.Maximum = 100;

			// Shadow X
			trackShadowX.Minimum = -200;
			trackShadowX.Maximum =  200;
			// Shadow Y
			trackShadowY.Minimum = -200;
			trackShadowY.Maximum =  200;

			// opacity
			for (int i = 0; i < 101; ++i) {
				cmbOpacity.Items.Add(i.ToString());
				cmbShadowOpacity.Items.Add(i.ToString());
			}
		}

		protected override void Dispose( bool disposing ) {
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClipArtPenForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkRandomShape = new System.Windows.Forms.CheckBox();
			this.chkClipArt = new System.Windows.Forms.CheckBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.chkSymmetric = new System.Windows.Forms.CheckBox();
			this.chkRandomSize = new System.Windows.Forms.CheckBox();
			this.trackWidth = new FotoviewLibrary.MyTrackbar();
			this.trackHeight = new FotoviewLibrary.MyTrackbar();
			this.chkRandomAngle = new System.Windows.Forms.CheckBox();
			this.trackAngle = new FotoviewLibrary.MyTrackbar();
			this.tabControlEffects = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.lblColor = new System.Windows.Forms.Label();
			this.lblTransparent = new System.Windows.Forms.Label();
			this.cmbOpacity = new System.Windows.Forms.ComboBox();
			this.chkAntialias = new System.Windows.Forms.CheckBox();
			this.chkCurve = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.chkRandomColor = new System.Windows.Forms.CheckBox();
			this.btnPick1 = new System.Windows.Forms.Button();
			this.tabPageOutline = new System.Windows.Forms.TabPage();
			this.btnGapColor = new System.Windows.Forms.Button();
			this.btnPick4 = new System.Windows.Forms.Button();
			this.lblLineStyle = new System.Windows.Forms.Label();
			this.btnPen = new System.Windows.Forms.Button();
			this.lblOutlineColor = new System.Windows.Forms.Label();
			this.chkFill = new System.Windows.Forms.CheckBox();
			this.btnBorderColor = new System.Windows.Forms.Button();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.chkRandomBorderColor = new System.Windows.Forms.CheckBox();
			this.trackBorderWidth = new FotoviewLibrary.MyTrackbar();
			this.tabPageShadow = new System.Windows.Forms.TabPage();
			this.btnShadowColor = new System.Windows.Forms.Button();
			this.btnPick3 = new System.Windows.Forms.Button();
			this.chkShadow = new System.Windows.Forms.CheckBox();
			this.lblShadowOpacity = new System.Windows.Forms.Label();
			this.cmbShadowOpacity = new System.Windows.Forms.ComboBox();
			this.trackShadowX = new FotoviewLibrary.MyTrackbar();
			this.trackShadowY = new FotoviewLibrary.MyTrackbar();
			this.cmbMethod = new System.Windows.Forms.ComboBox();
			this.chkRandomSpacing = new System.Windows.Forms.CheckBox();
			this.trackSpacing = new FotoviewLibrary.MyTrackbar();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.preview = new FotoviewLibrary.Preview();
			this.panel1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tabControlEffects.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageOutline.SuspendLayout();
			this.tabPageShadow.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox2);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(688, 276);
			this.panel1.TabIndex = 1;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkRandomShape);
			this.groupBox2.Controls.Add(this.chkClipArt);
			this.groupBox2.Controls.Add(this.pictureBox1);
			this.groupBox2.Controls.Add(this.chkSymmetric);
			this.groupBox2.Controls.Add(this.chkRandomSize);
			this.groupBox2.Controls.Add(this.trackWidth);
			this.groupBox2.Controls.Add(this.trackHeight);
			this.groupBox2.Controls.Add(this.chkRandomAngle);
			this.groupBox2.Controls.Add(this.trackAngle);
			this.groupBox2.Controls.Add(this.tabControlEffects);
			this.groupBox2.Controls.Add(this.cmbMethod);
			this.groupBox2.Controls.Add(this.chkRandomSpacing);
			this.groupBox2.Controls.Add(this.trackSpacing);
			this.groupBox2.Location = new System.Drawing.Point(8, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(672, 232);
			this.groupBox2.TabIndex = 12;
			this.groupBox2.TabStop = false;
			// 
			// chkRandomShape
			// 
			this.chkRandomShape.Location = new System.Drawing.Point(592, 108);
			this.chkRandomShape.Name = "chkRandomShape";
			this.chkRandomShape.Size = new System.Drawing.Size(72, 16);
			this.chkRandomShape.TabIndex = 117;
			this.chkRandomShape.Text = "Random";
			this.chkRandomShape.CheckedChanged += new System.EventHandler(this.chkRandomShape_CheckedChanged);
			// 
			// chkClipArt
			// 
			this.chkClipArt.Checked = true;
			this.chkClipArt.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkClipArt.Location = new System.Drawing.Point(536, 108);
			this.chkClipArt.Name = "chkClipArt";
			this.chkClipArt.Size = new System.Drawing.Size(52, 15);
			this.chkClipArt.TabIndex = 115;
			this.chkClipArt.Text = "Clip Art";
			this.chkClipArt.CheckedChanged += new System.EventHandler(this.chkClipArt_CheckedChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(364, 24);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(20, 32);
			this.pictureBox1.TabIndex = 114;
			this.pictureBox1.TabStop = false;
			// 
			// chkSymmetric
			// 
			this.chkSymmetric.Checked = true;
			this.chkSymmetric.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSymmetric.Location = new System.Drawing.Point(388, 32);
			this.chkSymmetric.Name = "chkSymmetric";
			this.chkSymmetric.Size = new System.Drawing.Size(16, 15);
			this.chkSymmetric.TabIndex = 99;
			this.chkSymmetric.CheckedChanged += new System.EventHandler(this.chkSymmetric_CheckedChanged);
			// 
			// chkRandomSize
			// 
			this.chkRandomSize.Location = new System.Drawing.Point(412, 28);
			this.chkRandomSize.Name = "chkRandomSize";
			this.chkRandomSize.Size = new System.Drawing.Size(116, 23);
			this.chkRandomSize.TabIndex = 98;
			this.chkRandomSize.Text = "Random Size";
			this.chkRandomSize.CheckedChanged += new System.EventHandler(this.chkRandomSize_CheckedChanged);
			// 
			// trackWidth
			// 
			this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackWidth.Location = new System.Drawing.Point(12, 16);
			this.trackWidth.Minimum = 1;
			this.trackWidth.Name = "trackWidth";
			this.trackWidth.Size = new System.Drawing.Size(348, 24);
			this.trackWidth.TabIndex = 96;
			this.trackWidth.Value = 1;
			this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
			// 
			// trackHeight
			// 
			this.trackHeight.GradientColor1 = System.Drawing.Color.Black;
			this.trackHeight.GradientColor2 = System.Drawing.Color.White;
			this.trackHeight.Location = new System.Drawing.Point(12, 44);
			this.trackHeight.Minimum = 1;
			this.trackHeight.Name = "trackHeight";
			this.trackHeight.Size = new System.Drawing.Size(348, 24);
			this.trackHeight.TabIndex = 94;
			this.trackHeight.Value = 1;
			this.trackHeight.ValueChanged += new System.EventHandler(this.trackHeight_ValueChanged);
			// 
			// chkRandomAngle
			// 
			this.chkRandomAngle.Location = new System.Drawing.Point(368, 100);
			this.chkRandomAngle.Name = "chkRandomAngle";
			this.chkRandomAngle.Size = new System.Drawing.Size(160, 20);
			this.chkRandomAngle.TabIndex = 92;
			this.chkRandomAngle.Text = "Random Angle";
			this.chkRandomAngle.CheckedChanged += new System.EventHandler(this.chkRandomAngle_CheckedChanged);
			// 
			// trackAngle
			// 
			this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
			this.trackAngle.GradientColor2 = System.Drawing.Color.White;
			this.trackAngle.Location = new System.Drawing.Point(12, 100);
			this.trackAngle.Minimum = 1;
			this.trackAngle.Name = "trackAngle";
			this.trackAngle.Size = new System.Drawing.Size(348, 24);
			this.trackAngle.TabIndex = 86;
			this.trackAngle.Value = 1;
			this.trackAngle.ValueChanged += new System.EventHandler(this.trackAngle_ValueChanged);
			// 
			// tabControlEffects
			// 
			this.tabControlEffects.Controls.Add(this.tabPageGeneral);
			this.tabControlEffects.Controls.Add(this.tabPageOutline);
			this.tabControlEffects.Controls.Add(this.tabPageShadow);
			this.tabControlEffects.Location = new System.Drawing.Point(8, 132);
			this.tabControlEffects.Name = "tabControlEffects";
			this.tabControlEffects.SelectedIndex = 0;
			this.tabControlEffects.Size = new System.Drawing.Size(656, 92);
			this.tabControlEffects.TabIndex = 63;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.lblColor);
			this.tabPageGeneral.Controls.Add(this.lblTransparent);
			this.tabPageGeneral.Controls.Add(this.cmbOpacity);
			this.tabPageGeneral.Controls.Add(this.chkAntialias);
			this.tabPageGeneral.Controls.Add(this.chkCurve);
			this.tabPageGeneral.Controls.Add(this.button1);
			this.tabPageGeneral.Controls.Add(this.chkRandomColor);
			this.tabPageGeneral.Controls.Add(this.btnPick1);
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(648, 66);
			this.tabPageGeneral.TabIndex = 3;
			this.tabPageGeneral.Text = "General";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(8, 12);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(31, 13);
			this.lblColor.TabIndex = 70;
			this.lblColor.Text = "Color";
			// 
			// lblTransparent
			// 
			this.lblTransparent.AutoSize = true;
			this.lblTransparent.Location = new System.Drawing.Point(8, 44);
			this.lblTransparent.Name = "lblTransparent";
			this.lblTransparent.Size = new System.Drawing.Size(43, 13);
			this.lblTransparent.TabIndex = 80;
			this.lblTransparent.Text = "Opacity";
			// 
			// cmbOpacity
			// 
			this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpacity.Location = new System.Drawing.Point(88, 40);
			this.cmbOpacity.Name = "cmbOpacity";
			this.cmbOpacity.Size = new System.Drawing.Size(44, 21);
			this.cmbOpacity.TabIndex = 81;
			this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
			// 
			// chkAntialias
			// 
			this.chkAntialias.AutoSize = true;
			this.chkAntialias.Checked = true;
			this.chkAntialias.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAntialias.Location = new System.Drawing.Point(524, 12);
			this.chkAntialias.Name = "chkAntialias";
			this.chkAntialias.Size = new System.Drawing.Size(65, 17);
			this.chkAntialias.TabIndex = 74;
			this.chkAntialias.Text = "Antialias";
			this.chkAntialias.CheckedChanged += new System.EventHandler(this.chkAntialias_CheckedChanged);
			// 
			// chkCurve
			// 
			this.chkCurve.AutoSize = true;
			this.chkCurve.Location = new System.Drawing.Point(296, 12);
			this.chkCurve.Name = "chkCurve";
			this.chkCurve.Size = new System.Drawing.Size(89, 17);
			this.chkCurve.TabIndex = 92;
			this.chkCurve.Text = "Closed Curve";
			this.chkCurve.CheckedChanged += new System.EventHandler(this.chkCurve_CheckedChanged);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Black;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(60, 8);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(22, 22);
			this.button1.TabIndex = 66;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// chkRandomColor
			// 
			this.chkRandomColor.AutoSize = true;
			this.chkRandomColor.Location = new System.Drawing.Point(120, 12);
			this.chkRandomColor.Name = "chkRandomColor";
			this.chkRandomColor.Size = new System.Drawing.Size(66, 17);
			this.chkRandomColor.TabIndex = 82;
			this.chkRandomColor.Text = "Random";
			this.chkRandomColor.CheckedChanged += new System.EventHandler(this.chkRandomColor_CheckedChanged);
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
			this.btnPick1.Location = new System.Drawing.Point(88, 8);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(22, 22);
			this.btnPick1.TabIndex = 72;
			this.btnPick1.UseVisualStyleBackColor = false;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// tabPageOutline
			// 
			this.tabPageOutline.Controls.Add(this.btnGapColor);
			this.tabPageOutline.Controls.Add(this.btnPick4);
			this.tabPageOutline.Controls.Add(this.lblLineStyle);
			this.tabPageOutline.Controls.Add(this.btnPen);
			this.tabPageOutline.Controls.Add(this.lblOutlineColor);
			this.tabPageOutline.Controls.Add(this.chkFill);
			this.tabPageOutline.Controls.Add(this.btnBorderColor);
			this.tabPageOutline.Controls.Add(this.btnPick2);
			this.tabPageOutline.Controls.Add(this.chkRandomBorderColor);
			this.tabPageOutline.Controls.Add(this.trackBorderWidth);
			this.tabPageOutline.Location = new System.Drawing.Point(4, 22);
			this.tabPageOutline.Name = "tabPageOutline";
			this.tabPageOutline.Size = new System.Drawing.Size(648, 66);
			this.tabPageOutline.TabIndex = 1;
			this.tabPageOutline.Text = "Outline";
			this.tabPageOutline.UseVisualStyleBackColor = true;
			// 
			// btnGapColor
			// 
			this.btnGapColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGapColor.Location = new System.Drawing.Point(116, 8);
			this.btnGapColor.Name = "btnGapColor";
			this.btnGapColor.Size = new System.Drawing.Size(22, 22);
			this.btnGapColor.TabIndex = 140;
			this.btnGapColor.BackColorChanged += new System.EventHandler(this.btnGapColor_BackColorChanged);
			this.btnGapColor.Click += new System.EventHandler(this.btnGapColor_Click);
			// 
			// btnPick4
			// 
			this.btnPick4.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick4.Image = ((System.Drawing.Image)(resources.GetObject("btnPick4.Image")));
			this.btnPick4.Location = new System.Drawing.Point(144, 8);
			this.btnPick4.Name = "btnPick4";
			this.btnPick4.Size = new System.Drawing.Size(22, 22);
			this.btnPick4.TabIndex = 141;
			this.btnPick4.UseVisualStyleBackColor = false;
			this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
			// 
			// lblLineStyle
			// 
			this.lblLineStyle.AutoSize = true;
			this.lblLineStyle.Location = new System.Drawing.Point(376, 40);
			this.lblLineStyle.Name = "lblLineStyle";
			this.lblLineStyle.Size = new System.Drawing.Size(53, 13);
			this.lblLineStyle.TabIndex = 139;
			this.lblLineStyle.Text = "Line Style";
			// 
			// btnPen
			// 
			this.btnPen.BackColor = System.Drawing.SystemColors.Control;
			this.btnPen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPen.Image = ((System.Drawing.Image)(resources.GetObject("btnPen.Image")));
			this.btnPen.Location = new System.Drawing.Point(348, 36);
			this.btnPen.Name = "btnPen";
			this.btnPen.Size = new System.Drawing.Size(22, 22);
			this.btnPen.TabIndex = 138;
			this.btnPen.UseVisualStyleBackColor = false;
			this.btnPen.Click += new System.EventHandler(this.btnPen_Click);
			// 
			// lblOutlineColor
			// 
			this.lblOutlineColor.AutoSize = true;
			this.lblOutlineColor.Location = new System.Drawing.Point(8, 12);
			this.lblOutlineColor.Name = "lblOutlineColor";
			this.lblOutlineColor.Size = new System.Drawing.Size(31, 13);
			this.lblOutlineColor.TabIndex = 122;
			this.lblOutlineColor.Text = "Color";
			// 
			// chkFill
			// 
			this.chkFill.AutoSize = true;
			this.chkFill.Location = new System.Drawing.Point(508, 40);
			this.chkFill.Name = "chkFill";
			this.chkFill.Size = new System.Drawing.Size(38, 17);
			this.chkFill.TabIndex = 87;
			this.chkFill.Text = "Fill";
			this.chkFill.CheckedChanged += new System.EventHandler(this.chkFill_CheckedChanged);
			// 
			// btnBorderColor
			// 
			this.btnBorderColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBorderColor.Location = new System.Drawing.Point(56, 8);
			this.btnBorderColor.Name = "btnBorderColor";
			this.btnBorderColor.Size = new System.Drawing.Size(22, 22);
			this.btnBorderColor.TabIndex = 83;
			this.btnBorderColor.UseVisualStyleBackColor = false;
			this.btnBorderColor.BackColorChanged += new System.EventHandler(this.btnBorderColor_BackColorChanged);
			this.btnBorderColor.Click += new System.EventHandler(this.btnBorderColor_Click);
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(84, 8);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 85;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// chkRandomBorderColor
			// 
			this.chkRandomBorderColor.AutoSize = true;
			this.chkRandomBorderColor.Location = new System.Drawing.Point(176, 12);
			this.chkRandomBorderColor.Name = "chkRandomBorderColor";
			this.chkRandomBorderColor.Size = new System.Drawing.Size(66, 17);
			this.chkRandomBorderColor.TabIndex = 86;
			this.chkRandomBorderColor.Text = "Random";
			this.chkRandomBorderColor.CheckedChanged += new System.EventHandler(this.chkRandomBorderColor_CheckedChanged);
			// 
			// trackBorderWidth
			// 
			this.trackBorderWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackBorderWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackBorderWidth.Location = new System.Drawing.Point(8, 36);
			this.trackBorderWidth.Minimum = 1;
			this.trackBorderWidth.Name = "trackBorderWidth";
			this.trackBorderWidth.Size = new System.Drawing.Size(328, 24);
			this.trackBorderWidth.TabIndex = 101;
			this.trackBorderWidth.Value = 1;
			this.trackBorderWidth.ValueChanged += new System.EventHandler(this.trackBorderWidth_ValueChanged);
			// 
			// tabPageShadow
			// 
			this.tabPageShadow.Controls.Add(this.btnShadowColor);
			this.tabPageShadow.Controls.Add(this.btnPick3);
			this.tabPageShadow.Controls.Add(this.chkShadow);
			this.tabPageShadow.Controls.Add(this.lblShadowOpacity);
			this.tabPageShadow.Controls.Add(this.cmbShadowOpacity);
			this.tabPageShadow.Controls.Add(this.trackShadowX);
			this.tabPageShadow.Controls.Add(this.trackShadowY);
			this.tabPageShadow.Location = new System.Drawing.Point(4, 22);
			this.tabPageShadow.Name = "tabPageShadow";
			this.tabPageShadow.Size = new System.Drawing.Size(648, 66);
			this.tabPageShadow.TabIndex = 2;
			this.tabPageShadow.Text = "Shadow";
			this.tabPageShadow.UseVisualStyleBackColor = true;
			this.tabPageShadow.Visible = false;
			// 
			// btnShadowColor
			// 
			this.btnShadowColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnShadowColor.Location = new System.Drawing.Point(92, 8);
			this.btnShadowColor.Name = "btnShadowColor";
			this.btnShadowColor.Size = new System.Drawing.Size(22, 22);
			this.btnShadowColor.TabIndex = 101;
			this.btnShadowColor.BackColorChanged += new System.EventHandler(this.btnShadowColor_BackColorChanged);
			this.btnShadowColor.Click += new System.EventHandler(this.btnShadowColor_Click);
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick3.Image = ((System.Drawing.Image)(resources.GetObject("btnPick3.Image")));
			this.btnPick3.Location = new System.Drawing.Point(120, 8);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(22, 22);
			this.btnPick3.TabIndex = 102;
			this.btnPick3.UseVisualStyleBackColor = false;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// chkShadow
			// 
			this.chkShadow.AutoSize = true;
			this.chkShadow.Location = new System.Drawing.Point(8, 12);
			this.chkShadow.Name = "chkShadow";
			this.chkShadow.Size = new System.Drawing.Size(65, 17);
			this.chkShadow.TabIndex = 106;
			this.chkShadow.Text = "Shadow";
			this.chkShadow.CheckedChanged += new System.EventHandler(this.chkShadow_CheckedChanged);
			// 
			// lblShadowOpacity
			// 
			this.lblShadowOpacity.Location = new System.Drawing.Point(480, 12);
			this.lblShadowOpacity.Name = "lblShadowOpacity";
			this.lblShadowOpacity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lblShadowOpacity.Size = new System.Drawing.Size(99, 13);
			this.lblShadowOpacity.TabIndex = 109;
			this.lblShadowOpacity.Text = "Opacity";
			// 
			// cmbShadowOpacity
			// 
			this.cmbShadowOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbShadowOpacity.Location = new System.Drawing.Point(584, 8);
			this.cmbShadowOpacity.Name = "cmbShadowOpacity";
			this.cmbShadowOpacity.Size = new System.Drawing.Size(44, 21);
			this.cmbShadowOpacity.TabIndex = 110;
			this.cmbShadowOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbShadowOpacity_SelectedIndexChanged);
			// 
			// trackShadowX
			// 
			this.trackShadowX.GradientColor1 = System.Drawing.Color.Black;
			this.trackShadowX.GradientColor2 = System.Drawing.Color.White;
			this.trackShadowX.Location = new System.Drawing.Point(192, 8);
			this.trackShadowX.Minimum = 1;
			this.trackShadowX.Name = "trackShadowX";
			this.trackShadowX.Size = new System.Drawing.Size(276, 24);
			this.trackShadowX.TabIndex = 103;
			this.trackShadowX.Value = 3;
			this.trackShadowX.ValueChanged += new System.EventHandler(this.trackShadowX_ValueChanged);
			// 
			// trackShadowY
			// 
			this.trackShadowY.GradientColor1 = System.Drawing.Color.Black;
			this.trackShadowY.GradientColor2 = System.Drawing.Color.White;
			this.trackShadowY.Location = new System.Drawing.Point(192, 36);
			this.trackShadowY.Minimum = 1;
			this.trackShadowY.Name = "trackShadowY";
			this.trackShadowY.Size = new System.Drawing.Size(276, 24);
			this.trackShadowY.TabIndex = 107;
			this.trackShadowY.Value = 3;
			this.trackShadowY.ValueChanged += new System.EventHandler(this.trackShadowY_ValueChanged);
			// 
			// cmbMethod
			// 
			this.cmbMethod.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMethod.ItemHeight = 80;
			this.cmbMethod.Location = new System.Drawing.Point(536, 16);
			this.cmbMethod.Name = "cmbMethod";
			this.cmbMethod.Size = new System.Drawing.Size(106, 86);
			this.cmbMethod.TabIndex = 73;
			this.cmbMethod.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMethod_DrawItem);
			this.cmbMethod.SelectedIndexChanged += new System.EventHandler(this.cmbMethod_SelectedIndexChanged);
			// 
			// chkRandomSpacing
			// 
			this.chkRandomSpacing.Location = new System.Drawing.Point(368, 72);
			this.chkRandomSpacing.Name = "chkRandomSpacing";
			this.chkRandomSpacing.Size = new System.Drawing.Size(160, 20);
			this.chkRandomSpacing.TabIndex = 93;
			this.chkRandomSpacing.Text = "Random Spacing";
			this.chkRandomSpacing.CheckedChanged += new System.EventHandler(this.chkRandomSpacing_CheckedChanged);
			// 
			// trackSpacing
			// 
			this.trackSpacing.GradientColor1 = System.Drawing.Color.Black;
			this.trackSpacing.GradientColor2 = System.Drawing.Color.White;
			this.trackSpacing.Location = new System.Drawing.Point(12, 72);
			this.trackSpacing.Minimum = 1;
			this.trackSpacing.Name = "trackSpacing";
			this.trackSpacing.Size = new System.Drawing.Size(348, 24);
			this.trackSpacing.TabIndex = 89;
			this.trackSpacing.Value = 1;
			this.trackSpacing.ValueChanged += new System.EventHandler(this.trackSpacing_ValueChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(348, 244);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(264, 244);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 292);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 274);
			this.panel2.TabIndex = 8;
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(480, 132);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 6;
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
			this.preview.Size = new System.Drawing.Size(692, 292);
			this.preview.TabIndex = 2;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// ClipArtPenForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ClipArtPenForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Magic Pen";
			this.Load += new System.EventHandler(this.ClipArtPenForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ClipArtPenForm_MouseDown);
			this.Resize += new System.EventHandler(this.ClipArtPenForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ClipArtPenForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tabControlEffects.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.tabPageOutline.ResumeLayout(false);
			this.tabPageOutline.PerformLayout();
			this.tabPageShadow.ResumeLayout(false);
			this.tabPageShadow.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ClipArtPenForm_Resize(object sender, EventArgs e) {
			ResizeForm();
		}

		/// <summary>
		/// Localizes every caption and slider label. The Filter setter later reuses the stored
		/// language for the window title and for the spacing labels.
		/// </summary>
		public void Init() {
			language = FormMain.staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.ITEM_171_Cancel);

			preview    .Init(FormMain.staticVariables);
			trackWidth .Init(language, LanguageItem.ITEM_651_MaximumRadius);
			trackHeight.Init(language, LanguageItem.ITEM_332_Height);
			trackAngle.Init(language, LanguageItem.FILTER_133_ANGLE);
			trackSpacing.Init(language, LanguageItem.FILTER_547_SPACING);
			trackBorderWidth.Init(language, LanguageItem.ITEM_651_MaximumRadius);
			trackShadowX     .Init(language, LanguageItem.ITEM_663_Shift_X);
			trackShadowY     .Init(language, LanguageItem.ITEM_664_Shift_Y);

			chkRandomShape.Text      = LP.Text(language, LanguageItem.FILTER_475_RANDOM);
			chkClipArt.Text          = LP.Text(language, LanguageItem.FILTER_195_CLIPART);
			chkRandomSize.Text       = LP.Text(language, LanguageItem.FILTER_484_RANDOMSIZE);
			chkRandomAngle.Text      = LP.Text(language, LanguageItem.FILTER_476_RANDOMANGLE);
			lblColor.Text            = LP.Text(language, LanguageItem.FILTER_202_COLOR);
			lblTransparent.Text      = LP.Text(language, LanguageItem.FILTER_431_OPACITY);
			chkAntialias.Text        = LP.Text(language, LanguageItem.FILTER_136_ANTIALIAS);
			chkCurve.Text            = LP.Text(language, LanguageItem.FILTER_197_CLOSED_CURVE);
			chkRandomColor.Text      = LP.Text(language, LanguageItem.FILTER_475_RANDOM);
			lblOutlineColor.Text     = LP.Text(language, LanguageItem.FILTER_202_COLOR);
			lblLineStyle.Text        = LP.Text(language, LanguageItem.FILTER_384_LINE_STYLES);
			chkFill.Text             = LP.Text(language, LanguageItem.FILTER_285_FILL_SHAPE);
			chkRandomBorderColor.Text= LP.Text(language, LanguageItem.FILTER_475_RANDOM);
			chkShadow        .Text   = LP.Text(language, LanguageItem.FILTER_527_SHADOW);
			lblShadowOpacity .Text   = LP.Text(language, LanguageItem.FILTER_431_OPACITY);
			chkRandomSpacing.Text    = LP.Text(language, LanguageItem.FILTER_485_RANDOMSPACING);

			tabPageGeneral.Text             = LP.Text(language, LanguageItem.FILTER_309_GENERAL_EFFECTS);
			tabPageOutline.Text             = LP.Text(language, LanguageItem.FILTER_441_OUTLINE);
			tabPageShadow.Text              = LP.Text(language, LanguageItem.FILTER_527_SHADOW);
		}

		/// <summary>
		/// Shows the source bitmap in the preview at 100% zoom.
		/// </summary>
		public Bitmap Image {
			set {
				preview.Image = value;
				preview.Zoom100();
			}
		}

		/// <summary>
		/// The getter returns the same object the handlers have been editing.
		/// </summary>
		public ClipArtPen Filter {
			get {
				return clipartPen;
			}
			// Loads all controls under updating = true, so none of their change handlers fire back
			// into the pen. On any exception the rest of the controls stay unloaded, and updating
			// is set back to false either way.
			set {
				updating = true;
				try {
					clipartPen = value;

					this.Text = clipartPen.Name(language);

					Utility.GetIcon(FormMain.staticVariables, this, clipartPen);

					if (shape == null) {
						shape = new Shape(EffectType.ITEM_613_CLIPART, clipartPen.clipArtItems);
					}
					// Runs while updating is true, so setting SelectedIndex inside it does not
					// reach cmbMethod_SelectedIndexChanged.
					UpdateComboBox();

					// Circular pens use a spacing range of 1..200 and different labels, while
					// other pens use 0..100. The range is set before the Value assignments below.
					if (clipartPen.CircularShape) {
						trackSpacing.Minimum = 1;
						trackSpacing.Maximum = 200;
						trackSpacing.Init(language, LanguageItem.FILTER_224_SPACING);
						chkRandomSpacing.Text = LP.Text(language, LanguageItem.FILTER_478_RANDOM_SPACING);
					} else {
						trackSpacing.Minimum = 0;
						trackSpacing.Maximum = 100;
						trackSpacing.Init(language, LanguageItem.FILTER_547_SPACING);
						chkRandomSpacing.Text = LP.Text(language, LanguageItem.FILTER_485_RANDOMSPACING);
					}

					trackWidth.Value = clipartPen.Width;
					trackHeight.Value = clipartPen.Height;
					trackAngle.Value = clipartPen.Angle;
					trackSpacing.Value = clipartPen.Spacing;

					chkShadow.Checked = clipartPen.Shadow;
					chkCurve.Checked = clipartPen.Curve;
					button1.BackColor = clipartPen.Color1;

					chkAntialias.Checked = clipartPen.Antialias;
					// Works because the item index equals the percent. A value outside 0..100
					// throws, and the exception is caught by the catch below.
					cmbOpacity.SelectedIndex = clipartPen.Opacity;
					cmbShadowOpacity.SelectedIndex = clipartPen.ShadowOpacity;

					chkRandomSize.Checked = clipartPen.RandomSize;
					chkRandomColor.Checked = clipartPen.RandomColor;
					chkRandomAngle.Checked = clipartPen.RandomAngle;
					chkRandomSpacing.Checked = clipartPen.RandomSpacing;
					chkRandomShape.Checked = clipartPen.RandomShape;

					// outline
					btnBorderColor.BackColor = clipartPen.BorderColor;
					btnGapColor.BackColor = clipartPen.GapColor;
                    chkRandomBorderColor.Checked = clipartPen.RandomBorderColor;
					// The cast truncates any fractional border width, for example 2.7 becomes 2.
					trackBorderWidth.Value = (int)clipartPen.BorderWidth;
					chkFill.Checked = clipartPen.Fill;

					// shadow
					btnShadowColor.BackColor = clipartPen.ShadowColor;
					trackShadowX.Value = clipartPen.ShadowX;
					trackShadowY.Value = clipartPen.ShadowY;

					// The preview gets the filter only after every control is loaded, then one
					// RefreshFilter draws the result.
					preview.Filter = clipartPen;

					RefreshFilter();
				}
				catch(Exception exc) {
					MyMsgBox.ErrorBoxDev(this, exc);
				}
				updating = false;

			}
		}

		/// <summary>
		/// Centers the button panel inside the bottom panel, for example (692 - 688) / 2 = 2.
		/// Skipped when minimized.
		/// </summary>
		private void ResizeForm() {
			if (this.WindowState == FormWindowState.Minimized)
				return;

			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void ClipArtPenForm_Load(object sender, EventArgs e) {
			ResizeForm();
			RefreshFilter();
		}

		/// <summary>
		/// Items are only index strings; cmbMethod_DrawItem paints the visuals. In clip-art mode
		/// there is one item per clip-art item and ClipArtIndex is selected; otherwise there is one
		/// item per SHAPE_TYPE entry and Method is selected. An out-of-range index throws, and the
		/// error box shows it.
		/// </summary>
		private void UpdateComboBox() {
			try {
				cmbMethod.Items.Clear();
				if (clipartPen.ClipArt) {
					for (int i = 0; i < clipartPen.clipArtItems.Count; ++i) {
						cmbMethod.Items.Add("" + i);
					}
					cmbMethod.SelectedIndex = clipartPen.ClipArtIndex;
				}
				else {
					for (int i = 0; i < clipartPen.SHAPE_TYPE.Length; ++i) {
						cmbMethod.Items.Add("" + i);
					}
					cmbMethod.SelectedIndex = clipartPen.Method;
				}
			}
			catch(Exception e) {
				MyMsgBox.ErrorBoxDev(this, e);
			}
		}

		/// <summary>
		/// Each chained assignment writes the same random value to the pen and to its control.
		/// Because updating is true throughout, no handler repeats the write, and a single
		/// RefreshFilter at the end redraws.
		/// </summary>
		private void preview_RandomValues(object sender, EventArgs e) {
			this.Cursor = Cursors.WaitCursor;

			updating = true;

			try {
				var rand = new Random();

				if (clipartPen.CircularShape) {
					// Circular pens get width 8..40 and spacing 0..70, and random spacing is
					// turned off.
					clipartPen.Width = trackWidth.Value = 8 + rand.Next(33);
					clipartPen.Spacing = trackSpacing.Value = rand.Next(71);
					clipartPen.RandomSpacing = false;
				}
				else {
					// Other pens get width 8..200.
					clipartPen.Width = trackWidth.Value = 8 + rand.Next(193);
					clipartPen.Spacing = trackSpacing.Value = rand.Next(Math.Min(clipartPen.Width, clipartPen.Height));
					// Random spacing is turned on about one time in ten.
					clipartPen.RandomSpacing = chkRandomSpacing.Checked = rand.Next(10) == 0;
				}

				clipartPen.Curve = chkCurve.Checked = rand.Next(2) == 0;

				// One time in four the height becomes max(8, w/2 + Next(w/2)); otherwise it equals
				// the width. For w = 100 that gives 50..99. For w = 8 it gives 4..7, which is
				// raised to 8.
				clipartPen.Height = trackHeight.Value = rand.Next(4) == 0 ? Math.Max(8, clipartPen.Width / 2 + rand.Next(clipartPen.Width/2)) : clipartPen.Width;

				clipartPen.Angle = trackAngle.Value = rand.Next(360);

				clipartPen.Color1 = button1.BackColor = ColorSpace.PMS.RandomColor(rand);

				clipartPen.BorderColor = btnBorderColor.BackColor = ColorSpace.PMS.RandomColor(rand);
				clipartPen.GapColor = btnGapColor.BackColor = ColorSpace.PMS.RandomColor(rand);
				clipartPen.RandomBorderColor = chkRandomBorderColor.Checked = rand.Next(4) == 0;

				// Half the time the border width is Next(max(3, min(w,h)/10)); otherwise 0. For w
				// = h = 100 the range is 0..9.
				clipartPen.BorderWidth = trackBorderWidth.Value = rand.Next(2) == 0 ? rand.Next(Math.Max(3, Math.Min(clipartPen.Width, clipartPen.Height) / 10)) : 0;
				// A zero border forces Fill on, the same rule SetBorderWidth and
				// chkFill_CheckedChanged keep: the shape always has a fill or a border.
				clipartPen.Fill = chkFill.Checked = clipartPen.BorderWidth == 0 || rand.Next(2) == 0;

				clipartPen.RandomSize = chkRandomSize.Checked = rand.Next(4) == 0;
				clipartPen.RandomColor = chkRandomColor.Checked = rand.Next(4) == 0;
				clipartPen.RandomAngle = chkRandomAngle.Checked = rand.Next(4) == 0;

				// The meaning of the combo index depends on the mode: a clip-art item index, or a
				// position in SHAPE_TYPE.
				if (clipartPen.ClipArt) {
					cmbMethod.SelectedIndex = clipartPen.ClipArtIndex = rand.Next(clipartPen.clipArtItems.Count);
				}
				else {
					cmbMethod.SelectedIndex = rand.Next(clipartPen.SHAPE_TYPE.Length);
					clipartPen.Type = clipartPen.SHAPE_TYPE[cmbMethod.SelectedIndex];
				}

				clipartPen.Shadow = chkShadow.Checked = rand.Next(2) == 0;

				// Shadow X is 0..10. Half the time Y copies X, which gives a diagonal offset.
				clipartPen.ShadowX = trackShadowX.Value = rand.Next(11);
				clipartPen.ShadowY = trackShadowY.Value = rand.Next(2) == 0 ? clipartPen.ShadowX : rand.Next(11);

				// One time in four the shadow gets a random color and an opacity of 20..100.
				// Otherwise it is black at 20.
				if (rand.Next(4) == 0) {
					clipartPen.ShadowColor = btnShadowColor.BackColor = ColorSpace.PMS.RandomColor(rand);
					clipartPen.ShadowOpacity = cmbShadowOpacity.SelectedIndex = 20 + rand.Next(81);
				}
				else {
					clipartPen.ShadowColor = btnShadowColor.BackColor = Color.Black;
					clipartPen.ShadowOpacity = 20;
				}

				RefreshFilter();
			}

			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = false;

			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, EventArgs e) {
			this.Refresh();
		}

		/// <summary>
		/// Click Help button
		/// </summary>
		private void preview_Help(object sender, EventArgs e) {
			// Help topic depends on whether the pen draws a circular arrangement.
			FormMain.ShowHelp(clipartPen.CircularShape ? EffectType.ITEM_657_CIRCULARCLIPART : EffectType.ClipArtPen);
		}

		/// <summary>
		/// With Symmetric checked, height follows width. Raising updating first makes the height
		/// slider's handler return, so the mirror does not recurse. updating is cleared at the end
		/// in all cases.
		/// </summary>
		private void trackWidth_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				// change width
				clipartPen.Width = trackWidth.Value;

				if (chkSymmetric.Checked && trackWidth.Value != trackHeight.Value) {
					updating = true;
					clipartPen.Height = trackHeight.Value = trackWidth.Value;
					RefreshFilter();
				}

				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = false;
		}

		/// <summary>
		/// Mirror image of trackWidth_ValueChanged, with width following height.
		/// </summary>
		private void trackHeight_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change height
				clipartPen.Height = trackHeight.Value;

				if (chkSymmetric.Checked && trackWidth.Value != trackHeight.Value) {
					updating = true;
					clipartPen.Width = trackWidth.Value = trackHeight.Value;
					RefreshFilter();
				}

				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = false;
		}

		private void trackBorderWidth_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				SetBorderWidth();
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Saves and restores updating so a caller already running under updating, such as
		/// btnPen_Click, keeps it set after this returns.
		/// </summary>
		private void SetBorderWidth() {
			bool updating2 = updating;
			updating = true;
			try {
				// change border width
				clipartPen.BorderWidth = trackBorderWidth.Value;

				// A zero border with fill off would leave neither fill nor outline, so Fill is
				// turned back on. Setting chkFill here does not reach its handler because updating
				// is true.
				if (!clipartPen.Fill && clipartPen.BorderWidth == 0) {
					clipartPen.Fill = chkFill.Checked = true;
				}
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = updating2;
		}

		private void trackShadowX_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change shadow x
				clipartPen.ShadowX = trackShadowX.Value;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void trackShadowY_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change shadow y
				clipartPen.ShadowY = trackShadowY.Value;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void trackAngle_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change angle
				clipartPen.Angle = trackAngle.Value;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void trackSpacing_ValueChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change spacing
				clipartPen.Spacing = trackSpacing.Value;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		///////// BUTTON DOWN /////////

		private void button1_Click(object sender, EventArgs e) {
			button_Click(button1);
		}

		private void btnBorderColor_Click(object sender, EventArgs e) {
			button_Click(btnBorderColor);
		}

		private void btnGapColor_Click(object sender, EventArgs e) {
			button_Click(btnGapColor);
		}

		private void btnShadowColor_Click(object sender, EventArgs e) {
			button_Click(btnShadowColor);
		}


		/// <summary>
		/// All four swatches share one color dialog. Their BackColorChanged handlers copy a
		/// swatch's BackColor into the pen.
		/// </summary>
		private void button_Click(Button button) {
			Util.SetColor(updating, colorPickerForm, button);
		}

		/// <summary>
		/// Ends an armed eyedropper on any mouse down. A left click samples the screen pixel under
		/// the pointer; any other button just cancels. Flags, capture, cursor and swatch are reset
		/// either way.
		/// </summary>
		private void ClipArtPenForm_MouseDown(object sender, MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;
			if (e.Button == MouseButtons.Left) {
				try {
					IntPtr screenhdc = CreateDC("Display", null, null, IntPtr.Zero);
					// Converted to screen coordinates because the device context covers the whole
					// display.
					var p = PointToScreen(new Point(e.X, e.Y));
					int res = GetPixel(screenhdc, p.X, p.Y);
					DeleteDC(screenhdc);
					// Splits the COLORREF into channels. For example, 0x00336699 gives R 0x99, G
					// 0x66, B 0x33.
					var col = Color.FromArgb(res & 0x000000ff, (res & 0x0000ff00)>>8, (res & 0x00ff0000)>>16);

					// Setting a swatch's BackColor fires its BackColorChanged handler, which
					// stores the color in the pen and refreshes.
					if (pickColor1) {
						button1.BackColor = col;
					}
					else if (pickColor2) {
						btnBorderColor.BackColor = col;
					}
					else if (pickColor3) {
						btnShadowColor.BackColor = col;
					}
					else if (pickColor4) {
						btnGapColor.BackColor = col;
					}

				}
				catch(Exception exc) {
					MyMsgBox.ErrorBoxDev(this, exc);
				}
			}
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		/// <summary>
		/// While a pick mode is armed, shows the color under the pointer in a floating swatch that
		/// follows the mouse.
		/// </summary>
		private void ClipArtPenForm_MouseMove(object sender, MouseEventArgs e) {
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;

			try {
				IntPtr screenhdc = CreateDC("Display", null, null, IntPtr.Zero);
				var p = this.PointToScreen(new Point(e.X, e.Y));
				int res = GetPixel(screenhdc, p.X, p.Y);
				DeleteDC(screenhdc);
				// The swatch sits 16 px right of and below the pointer, and flips left or up when
				// it would cross the client edge. For example, with client width 692, swatch width
				// 184 and e.X = 600, 616 > 508, so X = 600 - 184 - 16 = 400.
				colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
					e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				// The swatch receives the raw COLORREF value, not a Color.
				colorPick.color = res;
				colorPick.Visible = true;
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void btnPick1_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor1);
		}

		private void btnPick2_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor2);
		}

		private void btnPick3_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor3);
		}

		private void btnPick4_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor4);
		}

		/// <summary>
		/// Arms the flag passed by reference. Mouse capture sends the next moves and clicks to this
		/// form even when the pointer is over child controls, which is what lets MouseMove and
		/// MouseDown see them. A second click on an armed button does nothing.
		/// </summary>
		private void btnPick_Click(ref bool pickColor) {
			if (!pickColor) {
				pickColor = true;
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void button1_BackColorChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change color
				clipartPen.Color1 = button1.BackColor;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void btnBorderColor_BackColorChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				// change color
				clipartPen.BorderColor = btnBorderColor.BackColor;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void btnGapColor_BackColorChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				// change color
				clipartPen.GapColor = btnGapColor.BackColor;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void btnShadowColor_BackColorChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				// change color
				clipartPen.ShadowColor = btnShadowColor.BackColor;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Stores a clip-art index or a shape type, depending on the current ClipArt mode.
		/// </summary>
		private void cmbMethod_SelectedIndexChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change method
				if (clipartPen.ClipArt) {
					clipartPen.ClipArtIndex = cmbMethod.SelectedIndex;
				}
				else {
					clipartPen.Type = clipartPen.SHAPE_TYPE[cmbMethod.SelectedIndex];
				}
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// The index is the opacity percent, from 0 to 100.
		/// </summary>
		private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// opacity
				clipartPen.Opacity = cmbOpacity.SelectedIndex;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkAntialias_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				clipartPen.Antialias = chkAntialias.Checked;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkRandomColor_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change color
				clipartPen.RandomColor = chkRandomColor.Checked;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkRandomBorderColor_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				// change color
				clipartPen.RandomBorderColor = chkRandomBorderColor.Checked;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkRandomAngle_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				clipartPen.RandomAngle = chkRandomAngle.Checked;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkRandomSpacing_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				clipartPen.RandomSpacing = chkRandomSpacing.Checked;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void chkRandomSize_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			try {
				clipartPen.RandomSize = chkRandomSize.Checked;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// This handler has no updating guard at the start. When Symmetric is checked with unequal
		/// sizes, both sizes take the larger value; for example, 120 and 80 both become 120.
		/// updating is cleared at the end.
		/// </summary>
		private void chkSymmetric_CheckedChanged(object sender, EventArgs e) {
			try {
				// symmetric
				if (chkSymmetric.Checked && trackWidth.Value != trackHeight.Value) {
					updating = true;
					clipartPen.Width = clipartPen.Height = trackWidth.Value = trackHeight.Value = Math.Max(trackWidth.Value, trackHeight.Value);
					RefreshFilter();
				}
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = false;
		}

		/// <summary>
		/// Unchecking Fill while the border is 0 sets the border to 1, so an outline remains.
		/// updating stops the border slider's handler from running a second time.
		/// </summary>
		private void chkFill_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				// fill shape
				clipartPen.Fill = chkFill.Checked;

				if (!clipartPen.Fill && clipartPen.BorderWidth == 0) {
					updating = true;
					clipartPen.BorderWidth = trackBorderWidth.Value = 1;
				}
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			updating = false;
		}

		/// <summary>
		/// The wait cursor covers the preview redraw.
		/// </summary>
		private void chkCurve_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try {
				clipartPen.Curve = chkCurve.Checked;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Paints one item as a sample shape, using the pen's current colors, fill, angle, curve,
		/// antialias and opacity. It skips while updating and for index -1, which is drawn when
		/// nothing is selected.
		/// </summary>
		private void cmbMethod_DrawItem(object sender, DrawItemEventArgs e) {
			if (updating || e.Index == -1)
				return;

			try {
				var rect = e.Bounds;
				var rand = new Random();

				shape.ClipArt = clipartPen.ClipArt;
				if (clipartPen.ClipArt) {
					shape.ClipArtIndex = e.Index;
				}
				else {
					shape.Type = clipartPen.SHAPE_TYPE[e.Index];
				}
				// Thumbnails drop background, outline, 3D and shadow and use a count of 1, so each
				// one shows a single plain shape.
				shape.Background = shape.Outline = shape.D3Effect = shape.Shadow = false;
				shape.Count = 1;

				// fill shapes
				shape.FillOut = false;

				// colors
				shape.Color1 = clipartPen.RandomColor ? ColorSpace.PMS.RandomColor(rand) : clipartPen.Color1;

				// outline
				shape.BorderColor = clipartPen.RandomBorderColor ? ColorSpace.PMS.RandomColor(rand) : clipartPen.BorderColor;
				shape.GapColor = clipartPen.RandomBorderColor ? ColorSpace.PMS.RandomColor(rand) : clipartPen.GapColor;
				MyGraphics.CopyPenProperties(shape.brushPen.pen, clipartPen.brushPen.pen);

				// fill shape
				shape.Fill = clipartPen.Fill;

				// angle
				shape.Angle = clipartPen.Angle;

				// antialias
				shape.Antialias = clipartPen.Antialias;
				shape.Curve = clipartPen.Curve;
				shape.Opacity = clipartPen.Opacity;

				
				// The shape is sized 80, and the border width is capped at 4 so thick borders
				// still fit the thumbnail.
				shape.Width = shape.Height = 80;

				// gradients
				shape.UseGradient1 = shape.UseGradient2 = shape.UseGradient3 = false;

				// outline
				if (clipartPen.BorderWidth > 0) {
					shape.Border = true;
					shape.BorderWidth = Math.Min(4, clipartPen.BorderWidth);
				}
				else
					shape.Border = false;

				// A square of item height minus 4, inset 2 px. With ItemHeight 80 this gives 76 by
				// 76.
				var rectF = new RectangleF(rect.X+2, rect.Y+2, rect.Height-4, rect.Height-4);
				shape.Draw(e.Graphics, rectF);
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		/// <summary>
		/// Invalidating cmbMethod repaints the thumbnails so they match the new pen settings.
		/// </summary>
		private void RefreshFilter() {
			preview.RefreshFilter();
			cmbMethod.Invalidate();
		}

		/// <summary>
		/// Reassigning Filter reloads every control from the preview's current filter.
		/// </summary>
		private void preview_RefreshControls(object sender, EventArgs e) {
			Filter = (ClipArtPen)preview.Filter;
		}

		private void chkShadow_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;

			try {
				clipartPen.Shadow = chkShadow.Checked;
				RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void cmbShadowOpacity_SelectedIndexChanged(object sender, EventArgs e) {
			if (updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try {
				clipartPen.ShadowOpacity = cmbShadowOpacity.SelectedIndex;
				// Resyncs the shadow swatch with the pen's current shadow color.
				btnShadowColor.BackColor = clipartPen.ShadowColor;
				RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Switches the list between clip-art items and shape types. Because updating is false
		/// here, setting SelectedIndex inside UpdateComboBox reaches
		/// cmbMethod_SelectedIndexChanged, which writes that index back to the pen.
		/// </summary>
		private void chkClipArt_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;

			this.Cursor = Cursors.WaitCursor;
			try {
				clipartPen.ClipArt = chkClipArt.Checked;
				UpdateComboBox();
				preview.RefreshFilter();
			}
			catch (Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = Cursors.Default;
		}

		private void picClipArt_Click(object sender, EventArgs e) {
			chkClipArt.Checked = !chkClipArt.Checked;
		}

		private void chkRandomShape_CheckedChanged(object sender, EventArgs e) {
			if (updating)
				return;

			this.Cursor = Cursors.WaitCursor;
			try {
				clipartPen.RandomShape = chkRandomShape.Checked;
				preview.RefreshFilter();
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the pen dialog seeded with the current line pen and antialias setting. On OK the
		/// old pen is disposed and replaced by a clone, so the dialog keeps its own pen object.
		/// </summary>
		private void btnPen_Click(object sender, EventArgs e) {
			try {
				if (penForm == null) {
					penForm = new PenForm(FormMain.staticVariables, FormMain.ShowHelp);
				}
				penForm.Init(clipartPen.brushPen, chkAntialias.Checked);

				if (penForm.ShowDialog() == DialogResult.OK) {
					this.Cursor = Cursors.WaitCursor;

					updating = true;
					try {
						BrushPen brushPen = clipartPen.brushPen;
						{
							if (brushPen.pen != null) {
								brushPen.pen.Dispose();
							}
							brushPen.pen = (Pen)penForm.pen.Clone();

							// Round joins get round caps; every other join gets flat caps.
							brushPen.pen.StartCap = brushPen.pen.EndCap = (brushPen.pen.LineJoin == System.Drawing.Drawing2D.LineJoin.Round) ? System.Drawing.Drawing2D.LineCap.Round : System.Drawing.Drawing2D.LineCap.Flat;

							// The border and gap colors go to the pen and the swatches while
							// updating is true, so the swatch handlers do not fire.
							clipartPen.BorderColor = btnBorderColor.BackColor = penForm.colorAndPicker1.Color;
							clipartPen.GapColor    = btnGapColor   .BackColor = penForm.colorAndPicker2.Color;

							brushPen.UseGapColor   = penForm.chkUseGapColor.Checked;
							// The pen width is truncated to an int, and SetBorderWidth applies the
							// fill-or-border rule.
							trackBorderWidth.Value = (int)penForm.pen.Width;
							SetBorderWidth();
							preview.RefreshFilter();
						}
					}
					catch(Exception exc) {
						MyMsgBox.ErrorBoxDev(this, exc);
					}
				}
			}
			catch(Exception exc) {
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			// Reached on OK, on cancel and after errors alike, so updating and the cursor are
			// always restored.
			updating = false;
			this.Cursor = Cursors.Default;
		}


	}
}
