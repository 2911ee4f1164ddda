using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PopArtLibrary;
using FotoviewLibrary;
using FotoviewLibrary.Controls;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog for editing a Galatea filter with a live preview. The Filter setter copies the
	/// filter's settings into the controls. Control handlers call RefreshFilter, which copies the
	/// controls back into the filter, applies it to orgImg and shows the result.
	/// </summary>
	public class GalateaForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts at -1 so that the first Init relabels the controls, unless the shared language
		/// value is also -1.
		/// </summary>
		private int language = -1;
		/// <summary>
		/// Set while code writes to controls itself, so their change handlers return early instead
		/// of running the filter once per control.
		/// </summary>
		bool updating = false;
		System.Windows.Forms.Cursor cursorColorPick;
		/// <summary>
		/// True from a btnPick2 click until the next mouse-down on the form; while it is true,
		/// mouse moves show the colorPick sample and the mouse-down takes the colour.
		/// </summary>
		bool pickColor2 = false;
        AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, FormMain.staticVariables);
		Galatea filter = null;
		/// <summary>
		/// The unmodified input; every RefreshFilter applies the filter to this bitmap again, so
		/// settings never stack on each other.
		/// </summary>
		System.Drawing.Bitmap orgImg = null;
		/// <summary>
		/// The latest result, returned by Image and GetResult and shown in the preview.
		/// </summary>
		System.Drawing.Bitmap dstImg = null;
		/// <summary>
		/// Bitmap behind the filter's TextureBrush; OpenFile disposes the previous one before
		/// replacing it.
		/// </summary>
		System.Drawing.Bitmap bgImg = null;
		/// <summary>
		/// Last chosen path, passed back to Utility.OpenFile as its starting point.
		/// </summary>
		string file = "";
		System.Random rand = new System.Random();

		System.Windows.Forms.Panel panel1;
		private ColorPick colorPick;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private PreviewControl previewControl;
		private RadioButton radioCurrentImage;
		public Button btnColor2;
		private RadioButton radioGradient;
		private RadioButton radioColor;
		private RadioButton radioImage;
		private RadioButton radioTransparent;
		private Button btnOpen;
		private Button btnPick2;
		private MCGradientControl mcGradientControl;
        public CheckBox chkCubes;
        private GroupBox groupBackground;
        private RadioButton radioDaliStyle;
        public CheckBox chkDaliStyle;

		/// <summary>
		/// GDI calls used to read one pixel from the whole screen, so the colour can be picked
		/// anywhere the cursor points.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		public GalateaForm()
		{
			InitializeComponent();
            SortTabIndex sti = new SortTabIndex();
            sti.Sort(this);
			// Keeps the colorPick sample above the docked preview so it stays visible while
			// picking.
			colorPick.BringToFront();
			Utility.SetWindowSize(this);
            cursorColorPick = Settings.CURSOR_COLORPICKER;
            this.colorPick.Visible = false;

			this.previewControl.SizeMode = PictureBoxSizeMode.StretchImage;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalateaForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkCubes = new System.Windows.Forms.CheckBox();
            this.groupBackground = new System.Windows.Forms.GroupBox();
            this.radioDaliStyle = new System.Windows.Forms.RadioButton();
            this.radioCurrentImage = new System.Windows.Forms.RadioButton();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnPick2 = new System.Windows.Forms.Button();
            this.radioTransparent = new System.Windows.Forms.RadioButton();
            this.mcGradientControl = new FotoviewLibrary.Controls.MCGradientControl();
            this.btnColor2 = new System.Windows.Forms.Button();
            this.radioImage = new System.Windows.Forms.RadioButton();
            this.radioGradient = new System.Windows.Forms.RadioButton();
            this.radioColor = new System.Windows.Forms.RadioButton();
            this.chkDaliStyle = new System.Windows.Forms.CheckBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.panel1.SuspendLayout();
            this.groupBackground.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkCubes);
            this.panel1.Controls.Add(this.groupBackground);
            this.panel1.Controls.Add(this.chkDaliStyle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(557, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(235, 566);
            this.panel1.TabIndex = 1;
            // 
            // chkCubes
            // 
            this.chkCubes.AutoSize = true;
            this.chkCubes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCubes.Location = new System.Drawing.Point(12, 44);
            this.chkCubes.Name = "chkCubes";
            this.chkCubes.Size = new System.Drawing.Size(56, 17);
            this.chkCubes.TabIndex = 186;
            this.chkCubes.Text = "Cubes";
            this.chkCubes.CheckedChanged += new System.EventHandler(this.chkCubes_CheckedChanged);
            // 
            // groupBackground
            // 
            this.groupBackground.Controls.Add(this.radioDaliStyle);
            this.groupBackground.Controls.Add(this.radioCurrentImage);
            this.groupBackground.Controls.Add(this.btnOpen);
            this.groupBackground.Controls.Add(this.btnPick2);
            this.groupBackground.Controls.Add(this.radioTransparent);
            this.groupBackground.Controls.Add(this.mcGradientControl);
            this.groupBackground.Controls.Add(this.btnColor2);
            this.groupBackground.Controls.Add(this.radioImage);
            this.groupBackground.Controls.Add(this.radioGradient);
            this.groupBackground.Controls.Add(this.radioColor);
            this.groupBackground.Location = new System.Drawing.Point(8, 76);
            this.groupBackground.Name = "groupBackground";
            this.groupBackground.Size = new System.Drawing.Size(216, 192);
            this.groupBackground.TabIndex = 185;
            this.groupBackground.TabStop = false;
            this.groupBackground.Text = "Background";
            // 
            // radioDaliStyle
            // 
            this.radioDaliStyle.AutoSize = true;
            this.radioDaliStyle.Checked = true;
            this.radioDaliStyle.Location = new System.Drawing.Point(12, 24);
            this.radioDaliStyle.Name = "radioDaliStyle";
            this.radioDaliStyle.Size = new System.Drawing.Size(116, 17);
            this.radioDaliStyle.TabIndex = 174;
            this.radioDaliStyle.TabStop = true;
            this.radioDaliStyle.Text = "Salvador Dalí Style";
            this.radioDaliStyle.UseVisualStyleBackColor = false;
            this.radioDaliStyle.CheckedChanged += new System.EventHandler(this.radioDaliStyle_CheckedChanged);
            // 
            // radioCurrentImage
            // 
            this.radioCurrentImage.AutoSize = true;
            this.radioCurrentImage.Location = new System.Drawing.Point(12, 52);
            this.radioCurrentImage.Name = "radioCurrentImage";
            this.radioCurrentImage.Size = new System.Drawing.Size(91, 17);
            this.radioCurrentImage.TabIndex = 173;
            this.radioCurrentImage.Text = "Current Image";
            this.radioCurrentImage.UseVisualStyleBackColor = false;
            this.radioCurrentImage.CheckedChanged += new System.EventHandler(this.radioCurrentImage_CheckedChanged);
            // 
            // btnOpen
            // 
            this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
            this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.Location = new System.Drawing.Point(160, 160);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(22, 22);
            this.btnOpen.TabIndex = 172;
            this.btnOpen.UseVisualStyleBackColor = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
            this.btnPick2.Location = new System.Drawing.Point(188, 104);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(22, 22);
            this.btnPick2.TabIndex = 8;
            this.btnPick2.UseVisualStyleBackColor = false;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // radioTransparent
            // 
            this.radioTransparent.AutoSize = true;
            this.radioTransparent.Location = new System.Drawing.Point(12, 80);
            this.radioTransparent.Name = "radioTransparent";
            this.radioTransparent.Size = new System.Drawing.Size(82, 17);
            this.radioTransparent.TabIndex = 2;
            this.radioTransparent.Text = "Transparent";
            this.radioTransparent.UseVisualStyleBackColor = false;
            this.radioTransparent.CheckedChanged += new System.EventHandler(this.radioTransparent_CheckedChanged);
            // 
            // mcGradientControl
            // 
            this.mcGradientControl.Location = new System.Drawing.Point(160, 132);
            this.mcGradientControl.Name = "mcGradientControl";
            this.mcGradientControl.Size = new System.Drawing.Size(22, 22);
            this.mcGradientControl.TabIndex = 9;
            this.mcGradientControl.MCGradientChanged += new System.EventHandler(this.mcGradientControl_MCGradientChanged);
            // 
            // btnColor2
            // 
            this.btnColor2.BackColor = System.Drawing.Color.White;
            this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColor2.Location = new System.Drawing.Point(160, 104);
            this.btnColor2.Name = "btnColor2";
            this.btnColor2.Size = new System.Drawing.Size(22, 22);
            this.btnColor2.TabIndex = 7;
            this.btnColor2.UseVisualStyleBackColor = false;
            this.btnColor2.BackColorChanged += new System.EventHandler(this.btnColor2_BackColorChanged);
            this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
            // 
            // radioImage
            // 
            this.radioImage.AutoSize = true;
            this.radioImage.Location = new System.Drawing.Point(12, 164);
            this.radioImage.Name = "radioImage";
            this.radioImage.Size = new System.Drawing.Size(54, 17);
            this.radioImage.TabIndex = 4;
            this.radioImage.Text = "Image";
            this.radioImage.UseVisualStyleBackColor = false;
            this.radioImage.CheckedChanged += new System.EventHandler(this.radioImage_CheckedChanged);
            // 
            // radioGradient
            // 
            this.radioGradient.AutoSize = true;
            this.radioGradient.Location = new System.Drawing.Point(12, 136);
            this.radioGradient.Name = "radioGradient";
            this.radioGradient.Size = new System.Drawing.Size(65, 17);
            this.radioGradient.TabIndex = 3;
            this.radioGradient.Text = "Gradient";
            this.radioGradient.UseVisualStyleBackColor = false;
            this.radioGradient.CheckedChanged += new System.EventHandler(this.radioGradient_CheckedChanged);
            // 
            // radioColor
            // 
            this.radioColor.AutoSize = true;
            this.radioColor.Location = new System.Drawing.Point(12, 108);
            this.radioColor.Name = "radioColor";
            this.radioColor.Size = new System.Drawing.Size(49, 17);
            this.radioColor.TabIndex = 161;
            this.radioColor.Text = "Color";
            this.radioColor.UseVisualStyleBackColor = false;
            this.radioColor.CheckedChanged += new System.EventHandler(this.radioColor_CheckedChanged);
            // 
            // chkDaliStyle
            // 
            this.chkDaliStyle.AutoSize = true;
            this.chkDaliStyle.Checked = true;
            this.chkDaliStyle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDaliStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkDaliStyle.Location = new System.Drawing.Point(12, 12);
            this.chkDaliStyle.Name = "chkDaliStyle";
            this.chkDaliStyle.Size = new System.Drawing.Size(117, 17);
            this.chkDaliStyle.TabIndex = 184;
            this.chkDaliStyle.Text = "Salvador Dalí Style";
            this.chkDaliStyle.CheckedChanged += new System.EventHandler(this.chkDaliBackground_CheckedChanged);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panel2);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 528);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(557, 38);
            this.panelButtons.TabIndex = 138;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Location = new System.Drawing.Point(136, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(220, 28);
            this.panel2.TabIndex = 70;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(112, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 112;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnOK.Location = new System.Drawing.Point(4, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 111;
            this.btnOK.Text = "OK";
            // 
            // previewControl
            // 
            this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewControl.EventsOnly = false;
            this.previewControl.Filter = null;
            this.previewControl.Location = new System.Drawing.Point(0, 0);
            this.previewControl.Name = "previewControl";
            this.previewControl.Size = new System.Drawing.Size(557, 528);
            this.previewControl.TabIndex = 139;
            this.previewControl.RefreshControls += new System.EventHandler(this.previewControl_RefreshControls);
            this.previewControl.RandomValues += new System.EventHandler(this.previewControl_RandomValues);
            this.previewControl.DefaultValues += new System.EventHandler(this.previewControl_DefaultValues);
            this.previewControl.Help += new System.EventHandler(this.previewControl_Help);
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.color = ((System.UInt32)(0u));
            this.colorPick.Location = new System.Drawing.Point(224, 244);
            this.colorPick.Name = "colorPick";
            this.colorPick.Size = new System.Drawing.Size(184, 60);
            this.colorPick.TabIndex = 6;
            this.colorPick.Visible = false;
            // 
            // GalateaForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.previewControl);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GalateaForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Galatea of the Spheres";
            this.Shown += new System.EventHandler(this.GalateaForm_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GalateaForm_MouseDown);
            this.Resize += new System.EventHandler(this.GalateaForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GalateaForm_MouseMove);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBackground.ResumeLayout(false);
            this.groupBackground.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Centres the OK/Cancel strip: a 557-pixel bar and the 220-pixel panel2 give Left = (557 -
		/// 220) / 2 = 168. Then it refits dstImg to the new size.
		/// </summary>
		private void GalateaForm_Resize(object sender, EventArgs e)
		{
			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width)/2;
			previewControl.FitPicture(dstImg, false); 
		}

		/// <summary>
		/// Call before showing the form. It hands the shared settings to the preview and gradient
		/// controls. It replaces the control texts only when the language has changed since the
		/// last call.
		/// </summary>
		public void Init()
		{
			previewControl.Init(FormMain.staticVariables);
			mcGradientControl.Init(FormMain.staticVariables, new FotoviewLibrary.HelpDelegate(FormMain.ShowHelp));
			if(language != FormMain.staticVariables.language)
			{
				language = FormMain.staticVariables.language;
				btnCancel.Text = LP.Text(language, LanguageItem.BUTTON_CANCEL);
                groupBackground.Text = LP.Text(language, LanguageItem.GROUP_BACKGROUND);
                radioDaliStyle.Text = LP.Text(language, LanguageItem.RADIO_DALI_STYLE);
                radioCurrentImage.Text = LP.Text(language, LanguageItem.RADIO_CURRENTIMAGE);
				radioColor.Text = LP.Text(language, LanguageItem.RADIO_COLOR);
				radioTransparent.Text = LP.Text(language, LanguageItem.RADIO_TRANSPARENT);
				radioGradient.Text = LP.Text(language, LanguageItem.RADIO_GRADIENT);
				radioImage.Text = LP.Text(language, LanguageItem.RADIO_IMAGE);
                chkDaliStyle.Text = LP.Text(language, LanguageItem.RADIO_DALI_STYLE);
                chkCubes.Text = LP.Text(language, LanguageItem.CHECK_CUBES);
                this.Text = LP.Name(language, EffectType.GalateaEffect);
			}
		}

		/// <summary>
		/// Returns the bitmap from the latest RefreshFilter, or the clone made when Image was set.
		/// </summary>
		public Bitmap GetResult(Bitmap srcImg)
		{
			return (dstImg);
		}

		/// <summary>
		/// The setter keeps the given bitmap as orgImg and previews a clone of it, so the form
		/// shows the unmodified image until the first filter run.
		/// </summary>
		public Bitmap Image { get { return (dstImg); } set
			{
				orgImg = value;
				try
				{
					dstImg = (Bitmap)orgImg.Clone();
					previewControl.FitPicture(dstImg, true); 
				}
				catch (Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
			}
		}

        public IFilter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // Held during the whole sync, so the radio and check assignments below don't each
                // start RefreshFilter. It is cleared after the catch, so a failed cast or a failed
                // sync still leaves it false.
                updating = true;
                try
                {
                    filter = (Galatea)value;
                    Utility.GetIcon(FormMain.staticVariables, this, filter);
                    previewControl.Filter = filter;
                    mcGradientControl.SetGradient(filter.MCGradient);
                    btnColor2.BackColor = filter.Color2;
                    // Each background type maps to one radio button; any other value selects the
                    // Color radio.
                    if (filter.BackGround == BackgroundType.DaliStyle)
                    {
                        radioDaliStyle.Checked = true;
                    }
                    else if (filter.BackGround == BackgroundType.CurrentImage)
                    {
                        radioCurrentImage.Checked = true;
                    }
                    else if (filter.BackGround == BackgroundType.Transparent)
                    {
                        radioTransparent.Checked = true;
                    }
                    else if (filter.BackGround == BackgroundType.Gradient)
                    {
                        radioGradient.Checked = true;
                    }
                    else if (filter.BackGround == BackgroundType.Image)
                    {
                        radioImage.Checked = true;
                    }
                    else
                    {
                        radioColor.Checked = true;
                    }
                    chkDaliStyle.Checked = filter.DaliStyle;
                    chkCubes.Checked = filter.Cubes;
                }
                catch (Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
                updating = false;
            }
        }

		private void btnColor2_Click(object sender, System.EventArgs e)
		{
			button_Click(btnColor2);
		}

		/// <summary>
		/// Passes the updating flag, the shared picker form and the button on to Util.SetColor.
		/// </summary>
		private void button_Click(Button button)
		{
			Util.SetColor(updating, colorPickerForm, button); 
		}

		private void btnColor1_BackColorChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			RefreshFilter(); 
		}

		/// <summary>
		/// If the Color radio is not checked yet, checking it fires radioColor_CheckedChanged,
		/// which does the refresh. This way a colour change gives exactly one refresh.
		/// </summary>
		private void btnColor2_BackColorChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			if(radioColor.Checked)
			{
				RefreshFilter(); 
			}
			else
			{ radioColor.Checked = true; }
		}

		/// <summary>
		/// Ends pick mode on any button press, but takes a colour only with the left button.
		/// Setting btnColor2.BackColor fires its BackColorChanged handler, and that handler runs
		/// the filter.
		/// </summary>
		private void GalateaForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(pickColor2 == false) return;
			if(e.Button == MouseButtons.Left)
			{
				try
				{
					IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
					Point p = this.PointToScreen(new Point(e.X, e.Y));
					int color = GetPixel(hdc, p.X, p.Y);
                    // GetPixel returns a COLORREF with red in the low byte, so 0x00336699 gives R
                    // = 0x99, G = 0x66, B = 0x33.
                    Color theColor = Color.FromArgb(color & 0x000000FF,
						(color & 0x0000FF00) >> 8,
						(color & 0x00FF0000) >> 16);
					DeleteDC(hdc);
					if(pickColor2) { btnColor2.BackColor = theColor; }
				}
				catch (Exception e2) { MyMsgBox.ErrorBoxDev(this, e2); }
			}
			pickColor2 = false;
			this.Capture = false; 
			this.Cursor = System.Windows.Forms.Cursors.Default; 
			this.colorPick.Visible = false;
		}

		/// <summary>
		/// While picking, moves the sample 16 pixels right of and below the cursor. It flips to the
		/// other side near the client edge. For example, with width 792, a sample width of 184 and
		/// e.X = 700, 716 &gt; 608, so X = 700 - 184 - 16 = 500.
		/// </summary>
		private void GalateaForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(pickColor2 == false) return;
			try
			{
				IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
				Point p = this.PointToScreen(new Point(e.X, e.Y));
				int color = GetPixel(hdc, p.X, p.Y);
				DeleteDC(hdc);
				colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16, e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				colorPick.color = (UInt32)color;
				this.colorPick.Visible = true;
			}
			catch (Exception e2) { MyMsgBox.ErrorBoxDev(this, e2); }
		}

		private void btnPick2_Click(object sender, System.EventArgs e)
		{
			btnPick_Click(ref pickColor2);
		}

		/// <summary>
		/// Takes the flag by ref so one helper can serve any pick button. Mouse capture sends the
		/// form's mouse events to it even over child controls. A second click while picking does
		/// nothing.
		/// </summary>
		private void btnPick_Click(ref bool pickColor)
		{
			if(pickColor == false)
			{
				pickColor = true;
				this.Capture = true;
				this.Cursor = this.cursorColorPick; 
			}
		}

		private void trackCount_SliderMouseUp(object sender, System.EventArgs e)
		{
			if(updating) return;
			RefreshFilter();
		}

		/// <summary>
		/// First render, run once the form is visible.
		/// </summary>
		private void GalateaForm_Shown(object sender, EventArgs e)
		{
			RefreshFilter();
		}

        /// <summary>
        /// Switching radios raises CheckedChanged on both the old and the new button. Only the
        /// newly checked one refreshes, so each switch gives one refresh.
        /// </summary>
        private void radioDaliStyle_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (radioDaliStyle.Checked) RefreshFilter();
        }

        private void radioCurrentImage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (radioCurrentImage.Checked) RefreshFilter();
        }
		
        private void radioColor_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			if(radioColor.Checked) RefreshFilter(); 
		}

		private void radioTransparent_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			if(radioTransparent.Checked) RefreshFilter();
		}

		private void radioGradient_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			if(radioGradient.Checked) RefreshFilter();
		}

		/// <summary>
		/// Editing the gradient selects the Gradient radio, whose handler then refreshes, or
		/// refreshes directly if it is already selected.
		/// </summary>
		private void mcGradientControl_MCGradientChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			if(radioGradient.Checked)
			{ RefreshFilter(); }
			else
			{ radioGradient.Checked = true; }
		}

        private void radioImage_CheckedChanged(object sender, EventArgs e)
		{
			if(updating) return;
			if(radioImage.Checked)
			{
				// With no texture loaded yet, it asks for a file first; OpenFile refreshes after
				// loading.
				if(filter.TextureBrush == null)
				{
					OpenFile();
				}
				else
				{ RefreshFilter(); }
			}
		}

		private void chkDaliBackground_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			RefreshFilter();
		}

		private void chkCubes_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating) return;
			RefreshFilter();
		}

		/// <summary>
		/// Runs with updating set, so the control changes trigger nothing, and then refreshes once.
		/// Out of 20 draws, 1 gives Current Image, 2 give Transparent, 7 give Gradient and 10 give
		/// Color. With Color, the colour is white 1 time in 4.
		/// </summary>
		private void RandomValues()
		{
			updating = true;
			try
			{
				Random rand = new Random();
				chkDaliStyle.Checked = (rand.Next(2) == 0);
				chkCubes.Checked = (rand.Next(2) == 0);
				int r = rand.Next(20);
				if(r == 0) { radioCurrentImage.Checked = true; }
				else if (r < 3) { radioTransparent.Checked = true; }
				else if (r < 10)
				{ mcGradientControl.RandomValues(rand); radioGradient.Checked = true; }
				else
				{
					radioColor.Checked = true;
                    btnColor2.BackColor = rand.Next(4) == 0 ? Color.White : ColorSpace.PMS.GetLightColor(rand);
				}
				RefreshFilter(); 
			}
			catch (Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
			updating = false;
		}

		/// <summary>
		/// Does nothing until both an image and a filter are set. The wait cursor and Refresh paint
		/// before the long Apply runs.
		/// </summary>
		private void RefreshFilter()
		{
			if(orgImg == null || filter == null) return;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.Refresh();
			try
			{
				filter.Color2 = btnColor2.BackColor;
                // The first checked radio in this order sets the background; Color is the
                // fallback.
                if (radioDaliStyle.Checked) filter.BackGround = BackgroundType.DaliStyle;
                else if (radioCurrentImage.Checked) filter.BackGround = BackgroundType.CurrentImage;
                else if (radioTransparent.Checked) filter.BackGround = BackgroundType.Transparent;
				else if (radioGradient.Checked) filter.BackGround = BackgroundType.Gradient;
				else if (radioImage.Checked) filter.BackGround = BackgroundType.Image;
				else filter.BackGround = BackgroundType.Color;
				filter.MCGradient = mcGradientControl.GetGradient();
				filter.DaliStyle = chkDaliStyle.Checked;
				filter.Cubes = chkCubes.Checked;
				// If Apply throws, the preview falls back to a copy of the unmodified image.
				dstImg = filter.Apply(orgImg);
			}
			catch
			{ dstImg = (Bitmap)orgImg.Clone(); }
			try
			{
				if(dstImg != null) previewControl.FitPicture(dstImg, true);
			}
			catch (Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
			// Writes the filter's Color2 back to the button with updating set, so
			// btnColor2_BackColorChanged does not start another refresh.
			updating = true;
			try
			{
				btnColor2.BackColor = filter.Color2;
			}
			catch(Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
			updating = false;
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			OpenFile();
		}

		private void OpenFile()
		{
			try
			{
				file = Utility.OpenFile(file);
				if(file != "")
				{
					this.Refresh();
					Bitmap bmpNew = MyImage.FromFile(file);
					if(bmpNew != null)
					{
						try
						{
							// Frees the old background bitmap before the new TextureBrush takes
							// the new one.
							Utility.DisposeImage(ref bgImg);
							bgImg = bmpNew;
							filter.TextureBrush = new TextureBrush(bgImg);
						}
						catch(Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
						if(filter.TextureBrush != null)
						{
							// If the Image radio is not checked yet, checking it fires
							// radioImage_CheckedChanged; a texture now exists, so that handler
							// refreshes instead of opening the dialog again.
							if(radioImage.Checked)
							{ RefreshFilter(); }
							else
							{ radioImage.Checked = true; }
						}
					}
				}
			}
			catch (Exception e) { MyMsgBox.ErrorBoxDev(this, e); }
		}

		//==== PreviewControl ====

		private void previewControl_RefreshControls(object sender, System.EventArgs e)
		{
			// Assigning the current filter to Filter copies its values back into the controls
			// before the refresh.
			Filter = this.Filter;
			RefreshFilter();
		}

		private void previewControl_DefaultValues(object sender, System.EventArgs e)
		{
			((Galatea)filter).Init();
			Filter = this.Filter;
			RefreshFilter(); 
		}

		private void previewControl_RandomValues(object sender, System.EventArgs e)
		{
			RandomValues();
		}

		private void previewControl_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.GalateaEffect);
		}
	}
}
