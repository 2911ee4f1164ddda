/*
 * Edits the parameters of a GridLines filter and shows them on a live preview. The Filter setter
 * binds each control to a numbered parameter through the filter's FilterInfo, with `updating`
 * raised so that loading values does not write them back. Control events then pass their values to
 * the matching info.Set*Parameter call. For colour sampling, a pick button captures the mouse,
 * MouseMove reads the screen pixel into the colorPick overlay, and MouseDown stores it on a swatch
 * button, whose BackColorChanged handler routes the colour through SetColor. Init should run
 * before Filter is assigned, or the text lookups use language -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	public class GridLinesForm : Form
	{
		/// <summary>
		/// Stays -1 until Init copies the global setting; the Filter setter passes it to every
		/// label and text lookup.
		/// </summary>
		int                      language = -1;
		Cursor                   cursorColorPick; 
		/// <summary>
		/// Each flag means the next click on the form samples a screen colour into the matching
		/// swatch; MouseDown checks them in order 1 to 4 and then clears all of them.
		/// </summary>
		bool                     pickColor1 = false;
		bool                     pickColor2 = false;
		bool                     pickColor3 = false;
		bool                     pickColor4 = false;
		/// <summary>
		/// One colour dialog shared by all four swatch buttons through button_Click.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		GridLines                filter;
		FilterInfo               info;
		/// <summary>
		/// True while controls are loaded or kept in step by code; it is passed to the info setters
		/// and checked by SetColor so these changes do not feed back as user edits.
		/// </summary>
		bool                     updating;

		/// <summary>
		/// GDI calls used to read the colour of any pixel on the screen, including pixels outside
		/// this form.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);


		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.Preview preview;
		private FotoviewLibrary.MyTrackbar trackBar2;
		private FotoviewLibrary.MyTrackbar trackBar1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label lblColor2;
		private System.Windows.Forms.Button btnPick2;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button btnPick1;
		private System.Windows.Forms.Label lblColor1;
		private System.Windows.Forms.Button btnPick3;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.Label lblColor3;
		private System.Windows.Forms.Label lblColor4;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button btnPick4;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox4;
		private FotoviewLibrary.Controls.ColorPick colorPick;
		private System.Windows.Forms.ComboBox cmbList1;
		private System.Windows.Forms.Label lblList1;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GridLinesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SortTabIndex sorter = new SortTabIndex();
			sorter.Sort(this);			
	
			colorPick.BringToFront();
			
			Utility.GetIcon(FormMain.staticVariables, this, EffectType.GridLines);
			Utility.SetWindowSize(this, 700, 600);
			// Items 0 to 100 are added in order so each item's index equals its value;
			// cmbList1_SelectedIndexChanged sends the index, so index 40 means "40".
			for(int i=0;i<=100;i++) 
			{
				cmbList1.Items.Add(i.ToString());
			}


			// The overlay stays hidden until a pick button starts sampling and MouseMove shows it.
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridLinesForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.cmbList1 = new System.Windows.Forms.ComboBox();
			this.trackBar2 = new FotoviewLibrary.MyTrackbar();
			this.button4 = new System.Windows.Forms.Button();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.lblList1 = new System.Windows.Forms.Label();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.trackBar1 = new FotoviewLibrary.MyTrackbar();
			this.btnPick1 = new System.Windows.Forms.Button();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.lblColor3 = new System.Windows.Forms.Label();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.lblColor4 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.btnPick4 = new System.Windows.Forms.Button();
			this.btnPick3 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.preview = new FotoviewLibrary.Preview();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 184);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 152);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(212, 152);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.cmbList1);
			this.groupBox1.Controls.Add(this.trackBar2);
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.lblList1);
			this.groupBox1.Controls.Add(this.checkBox4);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.btnPick2);
			this.groupBox1.Controls.Add(this.lblColor4);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.btnPick4);
			this.groupBox1.Controls.Add(this.btnPick3);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 140);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			// 
			// checkBox3
			// 
			this.checkBox3.AutoSize = true;
			this.checkBox3.Location = new System.Drawing.Point(12, 112);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(61, 17);
			this.checkBox3.TabIndex = 84;
			this.checkBox3.Text = "Vertical";
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
			// 
			// cmbList1
			// 
			this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbList1.Location = new System.Drawing.Point(512, 16);
			this.cmbList1.Name = "cmbList1";
			this.cmbList1.Size = new System.Drawing.Size(48, 21);
			this.cmbList1.TabIndex = 86;
			this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
			// 
			// trackBar2
			// 
			this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar2.GradientColor2 = System.Drawing.Color.White;
			this.trackBar2.Location = new System.Drawing.Point(12, 44);
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(396, 24);
			this.trackBar2.TabIndex = 10;
			this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.Black;
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Location = new System.Drawing.Point(284, 108);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(22, 22);
			this.button4.TabIndex = 81;
			this.button4.UseVisualStyleBackColor = false;
			this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(428, 80);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(63, 17);
			this.checkBox1.TabIndex = 13;
			this.checkBox1.Text = "Contour";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// lblList1
			// 
			this.lblList1.Location = new System.Drawing.Point(428, 20);
			this.lblList1.Name = "lblList1";
			this.lblList1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lblList1.Size = new System.Drawing.Size(79, 13);
			this.lblList1.TabIndex = 85;
			this.lblList1.Text = "Opacity";
			// 
			// checkBox4
			// 
			this.checkBox4.AutoSize = true;
			this.checkBox4.Location = new System.Drawing.Point(428, 112);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(73, 17);
			this.checkBox4.TabIndex = 14;
			this.checkBox4.Text = "One Color";
			this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
			// 
			// trackBar1
			// 
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 16);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(396, 24);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
			this.btnPick1.Location = new System.Drawing.Point(172, 76);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(22, 22);
			this.btnPick1.TabIndex = 68;
			this.btnPick1.UseVisualStyleBackColor = false;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(12, 80);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(73, 17);
			this.checkBox2.TabIndex = 0;
			this.checkBox2.Text = "Horizontal";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(200, 112);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(37, 13);
			this.lblColor3.TabIndex = 85;
			this.lblColor3.Text = "Color1";
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(200, 80);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(37, 13);
			this.lblColor1.TabIndex = 70;
			this.lblColor1.Text = "Color1";
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(312, 76);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 71;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// lblColor4
			// 
			this.lblColor4.AutoSize = true;
			this.lblColor4.Location = new System.Drawing.Point(340, 112);
			this.lblColor4.Name = "lblColor4";
			this.lblColor4.Size = new System.Drawing.Size(37, 13);
			this.lblColor4.TabIndex = 86;
			this.lblColor4.Text = "Color2";
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.Black;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(284, 76);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(22, 22);
			this.button2.TabIndex = 69;
			this.button2.UseVisualStyleBackColor = false;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// btnPick4
			// 
			this.btnPick4.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick4.Image = ((System.Drawing.Image)(resources.GetObject("btnPick4.Image")));
			this.btnPick4.Location = new System.Drawing.Point(312, 108);
			this.btnPick4.Name = "btnPick4";
			this.btnPick4.Size = new System.Drawing.Size(22, 22);
			this.btnPick4.TabIndex = 83;
			this.btnPick4.UseVisualStyleBackColor = false;
			this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick3.Image = ((System.Drawing.Image)(resources.GetObject("btnPick3.Image")));
			this.btnPick3.Location = new System.Drawing.Point(172, 108);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(22, 22);
			this.btnPick3.TabIndex = 80;
			this.btnPick3.UseVisualStyleBackColor = false;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Black;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(144, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(22, 22);
			this.button1.TabIndex = 66;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.Black;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(144, 108);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(22, 22);
			this.button3.TabIndex = 78;
			this.button3.UseVisualStyleBackColor = false;
			this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(340, 80);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(37, 13);
			this.lblColor2.TabIndex = 67;
			this.lblColor2.Text = "Color2";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 384);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 182);
			this.panel2.TabIndex = 19;
			// 
			// colorPick
			// 
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(380, 76);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 0;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 384);
			this.preview.TabIndex = 2;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// GridLinesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "GridLinesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Grid Lines";
			this.Load += new System.EventHandler(this.GridLinesForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridLinesForm_MouseDown);
			this.Resize += new System.EventHandler(this.GridLinesForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GridLinesForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void GridLinesForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		public void Init()
		{
			language = FormMain.staticVariables.language;
		}

		public Bitmap Image
		{
			set {preview.Image = value;}
		}
		public IFilter Filter
		{
			get {return preview.Filter;}
			set 
			{
				// The cast throws if the filter given is not a GridLines.
				filter = (GridLines) value; 
				info = filter.GetFilterInfo();
			
				// Init*Parameter sets control values, which raises their change events; the flag
				// keeps those events from applying parameters or refreshing the preview one by
				// one.
				updating = true; 

				preview.Filter = filter;
				preview.UndoRedoVisible = true;
				preview.OpacityVisible = false;
				preview.Init(FormMain.staticVariables);

				cancelButton.Text = LP.Text(language, LanguageItem.GeneralCancel);		

				Text = filter.Name(language);

				info.InitIntParameter(1, language, trackBar1);
				info.InitIntParameter(2, language, trackBar2);
				info.InitBoolParameter(1, language, checkBox1);
				info.InitBoolParameter(2, language, checkBox2);
				info.InitBoolParameter(3, language, checkBox3);
				info.InitBoolParameter(4, language, checkBox4);
				info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
				info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
				info.InitColorParameter(3, language, lblColor3, button3, btnPick3);
				info.InitColorParameter(4, language, lblColor4, button4, btnPick4);
				info.InitListParameter(1, language, lblList1, cmbList1);

				updating = false; 

				// A single refresh once every control holds the filter's current values.
				preview.RefreshFilter(false);

			}
		}
		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;

			// Centres panel1 in panel2; for example 692 wide minus 584 gives a left of 54.
			panel1.Left = (panel2.Width - panel1.Width)/2;
		}

		private void GridLinesForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.GridLines);
		}

		private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
		}

		private void trackBar2_ValueChanged(object sender, System.EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			button_Click(button1);
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			button_Click(button2);
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			button_Click(button3);
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			button_Click(button4);
		}

		private void button_Click(Button button)
		{
			// The chosen colour reaches the filter through the button's BackColorChanged event,
			// not through a return value.
			Util.SetColor(updating, colorPickerForm, button);
		}

		private void GridLinesForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clicks outside sampling mode are ignored.
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;

			if (e.Button == MouseButtons.Left)
			{
				try
				{
					// The display DC works in screen coordinates, so the click point is converted
					// before the pixel is read.
					IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
					Point pt = PointToScreen(new Point(e.X, e.Y));
					int nPixel = GetPixel(hDC, pt.X, pt.Y);
					DeleteDC(hDC);
					// GetPixel returns red in the low byte, then green, then blue; 0x00FF8000
					// gives R=0, G=128, B=255. Alpha is set to 255.
					Color color = Color.FromArgb(255, (nPixel & 0x000000FF), (nPixel & 0x0000FF00) >> 8, (nPixel & 0x00FF0000) >> 16);

					if (pickColor1)
					{
						button1.BackColor = color;
					}
					else if (pickColor2)
					{
						button2.BackColor = color;
					}
					else if (pickColor3)
					{
						button3.BackColor = color;
					}
					else if (pickColor4)
					{
						button4.BackColor = color;
					}
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
			}
			// Any mouse button ends sampling, but only the left button stores a colour; capture,
			// cursor and overlay are reset in both cases.
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = false;
			Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		private void GridLinesForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4)
				return;

			try 
			{
				IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
				Point pt = PointToScreen(new Point(e.X, e.Y));
				int nPixel = GetPixel(hDC, pt.X, pt.Y);
				DeleteDC(hDC);
				
				// Puts the overlay 16 px right of and below the cursor, and flips it to the other
				// side when it would leave the client area; with a width of 692 and e.X 600,
				// 600+16+184 exceeds 692, so x becomes 600-184-16=400.
				colorPick.Location = new Point(
					e.X+16+colorPick.Width > this.ClientRectangle.Width ? e.X-colorPick.Width-16 : e.X+16, 
					e.Y+16+colorPick.Height > this.ClientRectangle.Height ? e.Y-colorPick.Height-20 : e.Y+16);
				// The raw pixel value is passed as is, without the channel unpacking MouseDown
				// does.
				colorPick.color = nPixel;
				colorPick.Visible = true;
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnPick1_Click(object sender, System.EventArgs e)
		{
			// Capturing the mouse lets moves and the next click reach this form even over child
			// controls or outside the window.
			if (!pickColor1)
			{
				pickColor1 = true;
				Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void btnPick2_Click(object sender, System.EventArgs e)
		{
			if (!pickColor2)
			{
				pickColor2 = true;
				Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void btnPick3_Click(object sender, System.EventArgs e)
		{
			if (!pickColor3)
			{
				pickColor3 = true;
				Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void btnPick4_Click(object sender, System.EventArgs e)
		{
			if (!pickColor4)
			{
				pickColor4 = true;
				Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void button1_BackColorChanged(object sender, EventArgs e)
		{
			SetColor(1, button1.BackColor);
		}

		private void button2_BackColorChanged(object sender, System.EventArgs e)
		{
			SetColor(2, button2.BackColor);
		}

		private void button3_BackColorChanged(object sender, System.EventArgs e)
		{
			SetColor(3, button3.BackColor);
		}

		private void button4_BackColorChanged(object sender, System.EventArgs e)
		{
			SetColor(4, button4.BackColor);
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
		}

		private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
		}

		private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 3, checkBox3.Checked);
		}

		private void checkBox4_CheckedChanged(object sender, System.EventArgs e)
		{
			info.SetBoolParameter(this, preview, updating, 4, checkBox4.Checked);
			// When the box is checked, swatch 1's colour is spread to all four parameters at once.
			if (checkBox4.Checked)
			{
				SetColor(1, button1.BackColor);
			}
		}

		private void SetColor(int button, Color color)
		{
			// Returns early during load and during its own four-button sync below, which raises
			// BackColorChanged again for each button.
			if (updating) return;

			if (checkBox4.Checked)
			{
				try
				{
					updating = true; 
					button1.BackColor = button2.BackColor = button3.BackColor = button4.BackColor = color; 
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Cleared before the info calls so they apply the colour instead of treating it as
				// a load step.
				updating = false;

				info.SetColorParameter(this, preview, updating, 1, color);
				info.SetColorParameter(this, preview, updating, 2, color);
				info.SetColorParameter(this, preview, updating, 3, color);
				info.SetColorParameter(this, preview, updating, 4, color);
			}
			else
			{
				info.SetColorParameter(this, preview, updating, button, color);
			}
		}

		private void cmbList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Assigns the current filter to itself, which reruns the setter and reloads every
			// control from the filter's parameters.
			this.Filter = Filter;
		}
	}
}
