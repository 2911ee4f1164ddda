/*
 * Edits the settings of one of two tile-based color effects and shows a live preview. The Filter
 * setter records which effect is active and loads its values into the slider, the width and height
 * lists, the invert box and the 20x20 color picker. While it does so, the updating flag keeps the
 * change handlers quiet. Each handler writes the changed value back into the active effect object
 * and calls RefreshFilter, which re-applies the effect to the source image and fits the result
 * into the preview. The Filter setter reads staticVariables, so Init is expected to run before
 * Filter is assigned.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class BasicEffectForm : System.Windows.Forms.Form
	{
		#region Constructor and dispose
		private FotoviewLibrary.StaticVariables staticVariables;
		private FotoviewLibrary.HelpDelegate helpDelegate;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblLevels;
		private FotoviewLibrary.MyTrackbar trackBar;
		private System.Windows.Forms.ComboBox listH;
		private System.Windows.Forms.ComboBox listW;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.Button btnRandomColors;
		private FotoviewLibrary.Controls.ColorPicker colorPicker;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblRandomColors;
		private System.Windows.Forms.CheckBox chkInvert;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private FotoviewLibrary.Controls.PreviewControl previewControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BasicEffectForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			new SortTabIndex().Sort(this);
			this.previewControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicEffectForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkInvert = new System.Windows.Forms.CheckBox();
            this.lblRandomColors = new System.Windows.Forms.Label();
            this.btnRandomColors = new System.Windows.Forms.Button();
            this.trackBar = new FotoviewLibrary.MyTrackbar();
            this.colorPicker = new FotoviewLibrary.Controls.ColorPicker();
            this.lblLevels = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listH = new System.Windows.Forms.ComboBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.listW = new System.Windows.Forms.ComboBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkInvert);
            this.panel1.Controls.Add(this.lblRandomColors);
            this.panel1.Controls.Add(this.btnRandomColors);
            this.panel1.Controls.Add(this.trackBar);
            this.panel1.Controls.Add(this.colorPicker);
            this.panel1.Controls.Add(this.lblLevels);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(620, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(172, 566);
            this.panel1.TabIndex = 1;
            // 
            // chkInvert
            // 
            this.chkInvert.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkInvert.Location = new System.Drawing.Point(8, 284);
            this.chkInvert.Name = "chkInvert";
            this.chkInvert.Size = new System.Drawing.Size(156, 20);
            this.chkInvert.TabIndex = 37;
            this.chkInvert.Text = "Invert";
            this.chkInvert.CheckedChanged += new System.EventHandler(this.chkInvert_CheckedChanged);
            // 
            // lblRandomColors
            // 
            this.lblRandomColors.AutoSize = true;
            this.lblRandomColors.Location = new System.Drawing.Point(8, 256);
            this.lblRandomColors.Name = "lblRandomColors";
            this.lblRandomColors.Size = new System.Drawing.Size(79, 13);
            this.lblRandomColors.TabIndex = 36;
            this.lblRandomColors.Text = "Random Colors";
            // 
            // btnRandomColors
            // 
            this.btnRandomColors.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRandomColors.Image = ((System.Drawing.Image)(resources.GetObject("btnRandomColors.Image")));
            this.btnRandomColors.Location = new System.Drawing.Point(140, 252);
            this.btnRandomColors.Name = "btnRandomColors";
            this.btnRandomColors.Size = new System.Drawing.Size(22, 22);
            this.btnRandomColors.TabIndex = 35;
            this.btnRandomColors.Click += new System.EventHandler(this.btnRandomColors_Click);
            // 
            // trackBar
            // 
            this.trackBar.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar.GradientColor2 = System.Drawing.Color.White;
            this.trackBar.Location = new System.Drawing.Point(8, 336);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(156, 24);
            this.trackBar.TabIndex = 1;
            this.trackBar.SliderMouseUp += new System.EventHandler(this.trackBar_SliderMouseUp);
            // 
            // colorPicker
            // 
            this.colorPicker.Location = new System.Drawing.Point(8, 8);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Size = new System.Drawing.Size(156, 156);
            this.colorPicker.TabIndex = 3;
            this.colorPicker.ValuesChanged += new System.EventHandler(this.colorPicker_ValuesChanged);
            // 
            // lblLevels
            // 
            this.lblLevels.AutoSize = true;
            this.lblLevels.Location = new System.Drawing.Point(8, 316);
            this.lblLevels.Name = "lblLevels";
            this.lblLevels.Size = new System.Drawing.Size(38, 13);
            this.lblLevels.TabIndex = 9;
            this.lblLevels.Text = "Levels";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listH);
            this.groupBox1.Controls.Add(this.lblHeight);
            this.groupBox1.Controls.Add(this.listW);
            this.groupBox1.Controls.Add(this.lblWidth);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(8, 168);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(156, 76);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // listH
            // 
            this.listH.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listH.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20"});
            this.listH.Location = new System.Drawing.Point(104, 44);
            this.listH.Name = "listH";
            this.listH.Size = new System.Drawing.Size(44, 21);
            this.listH.TabIndex = 34;
            this.listH.SelectedIndexChanged += new System.EventHandler(this.listH_SelectedIndexChanged);
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(8, 48);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(38, 13);
            this.lblHeight.TabIndex = 32;
            this.lblHeight.Text = "Height";
            // 
            // listW
            // 
            this.listW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listW.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20"});
            this.listW.Location = new System.Drawing.Point(104, 16);
            this.listW.Name = "listW";
            this.listW.Size = new System.Drawing.Size(44, 21);
            this.listW.TabIndex = 33;
            this.listW.SelectedIndexChanged += new System.EventHandler(this.listW_SelectedIndexChanged);
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(8, 20);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(35, 13);
            this.lblWidth.TabIndex = 31;
            this.lblWidth.Text = "Width";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panel2);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 527);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(620, 39);
            this.panelButtons.TabIndex = 137;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Location = new System.Drawing.Point(168, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(220, 28);
            this.panel2.TabIndex = 70;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(112, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 71;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(4, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 70;
            this.btnOK.Text = "OK";
            // 
            // previewControl
            // 
            this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewControl.EventsOnly = false;
            this.previewControl.Filter = null;
            this.previewControl.Location = new System.Drawing.Point(0, 0);
            this.previewControl.Name = "previewControl";
            this.previewControl.Size = new System.Drawing.Size(620, 527);
            this.previewControl.TabIndex = 140;
            this.previewControl.RefreshControls += new System.EventHandler(this.previewControl_RefreshControls);
            this.previewControl.RandomValues += new System.EventHandler(this.previewControl_RandomValues);
            this.previewControl.DefaultValues += new System.EventHandler(this.previewControl_DefaultValues);
            this.previewControl.Help += new System.EventHandler(this.previewControl_Help);
            // 
            // BasicEffectForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.previewControl);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BasicEffectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Basic Andy Warhol effect";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.BasicEffectForm_Load);
            this.Shown += new System.EventHandler(this.BasicEffectForm_Shown);
            this.Move += new System.EventHandler(this.BasicEffectForm_Move);
            this.Resize += new System.EventHandler(this.BasicEffectForm_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Win form
		/// <summary>
		/// Stores the shared settings and the help callback, passes the settings to the preview and
		/// the color picker, and replaces the label texts with strings for the current language.
		/// </summary>
		public void Init(FotoviewLibrary.StaticVariables staticVariables, FotoviewLibrary.HelpDelegate helpDelegate)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			previewControl.Init(staticVariables);
			int language = staticVariables.language;
			colorPicker.Init(staticVariables);
			btnCancel.Text = LP.Text(language, LanguageItem.L0171);
			chkInvert.Text = LP.Text(language, LanguageItem.L0363);
			lblRandomColors.Text = LP.Text(language, LanguageItem.L0477);
			lblHeight.Text = LP.Text(language, LanguageItem.L0332);
			lblWidth.Text = LP.Text(language, LanguageItem.L0651);
			lblLevels.Text = LP.Text(language, LanguageItem.L0379);
		}

		/// <summary>
		/// Selects whether the handlers read and write basicEffect or neonGlow2. It stays Unknown
		/// until Filter is set, and until then most of the switches below do nothing.
		/// </summary>
		EffectType effectType = EffectType.Unknown;
		public BasicEffect basicEffect;
		public NeonGlow2 neonGlow2;
        /// <summary>
        /// True while the form pushes values into its own controls, so the change handlers neither
        /// copy them back into the effect nor render once per control.
        /// </summary>
        bool updating;
		/// <summary>
		/// orgImg is the source given through Image. dstImg is the last rendered result, kept so
		/// that resizing or moving the form can refit it without rendering again.
		/// </summary>
		Bitmap orgImg, dstImg;

		private void BasicEffectForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Setting the image does not render anything; the next RefreshFilter uses it.
		/// </summary>
		public Bitmap Image
		{
			set { orgImg = value; }
		}

		/// <summary>
		/// Forwards to whichever effect is active. With no recognised effect, the getter returns 0
		/// and the setter does nothing.
		/// </summary>
		public int MaxImageSize
		{
			get
			{
				switch(effectType)
				{
					case EffectType.BasicEffect:
						return basicEffect.MaxImageSize;
					case EffectType.NeonGlow2:
						return neonGlow2.MaxImageSize;
					default:
						return 0;
				}
			}
			set
			{
				switch(effectType)
				{
					case EffectType.BasicEffect:
						basicEffect.MaxImageSize = value;
						return;
					case EffectType.NeonGlow2:
						neonGlow2.MaxImageSize = value;
						return;
				}
			}
		}

		public IFilter Filter
		{
			get
			{
				switch(effectType)
				{
					case EffectType.BasicEffect:
						return basicEffect;
					case EffectType.NeonGlow2:
						return neonGlow2;
				}
				return null;
			}
			set
			{
                try
                {
                    // A null value throws here. The catch reports it, and updating is still
                    // cleared at the end of the setter.
                    effectType = value.GetEffectType();
                    this.Text = LP.Name(staticVariables.language, effectType);
                    Utility.GetIcon(staticVariables, this, value);
                    previewControl.Filter = value;

                    this.updating = true;
					switch(effectType)
					{
						case EffectType.BasicEffect:
							basicEffect = (BasicEffect)value;
							trackBar.Minimum = 1;
							trackBar.Maximum = 255;
							// The slider is inverted against Levels. For example, Levels 4 puts
							// the slider at 252, and trackBar_SliderMouseUp turns a slider value
							// of 200 back into Levels 56.
							trackBar.Value = 256 - basicEffect.Levels;
							// The lists hold 1 to 20, so index = size - 1 (Width 3 selects index
							// 2). A size outside 1 to 20 makes this assignment throw, and the
							// catch reports it.
							listW.SelectedIndex = basicEffect.Width - 1;
							listH.SelectedIndex = basicEffect.Height - 1;
							chkInvert.Visible = false;
							UpdateColors();
							break;
						case EffectType.NeonGlow2:
							neonGlow2 = (NeonGlow2)value;
							// For NeonGlow2 the slider controls Amount in the range 0 to 100, so
							// the Levels label is given a different text.
							lblLevels.Text = LP.Text(staticVariables.language, LanguageItem.L0127);
							trackBar.Minimum = 0;
							trackBar.Maximum = 100;
							trackBar.Value = neonGlow2.Amount;
							listW.SelectedIndex = neonGlow2.Width - 1;
							listH.SelectedIndex = neonGlow2.Height - 1;
							chkInvert.Checked = neonGlow2.Invert;
							chkInvert.Visible = true;
							UpdateColors();
							break;
					}

				}
				catch(Exception ex)
				{
                    MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Placed after the catch so the flag is cleared even when loading fails.
				this.updating = false;
			}
		}

		void ResizeForm()
		{
			if(this.WindowState == FormWindowState.Minimized)
				return;
			// Centres the OK/Cancel panel horizontally. For example, a width of 620 and a panel
			// width of 220 give Left = 200.
			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width) / 2;
			previewControl.FitPicture(dstImg, false);
		}

		private void BasicEffectForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void BasicEffectForm_Move(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		void RandomValues()
		{
			this.Cursor = Cursors.WaitCursor;
			// Each control is set while updating is true, so its handler returns early; the effect
			// fields are set directly, and one render follows at the end.
			this.updating = true;
			try
			{
				Random random = new Random();
                switch(effectType)
				{
				case EffectType.BasicEffect:
					trackBar.Value = 1 + Utility.Rand(random, 255);
                    basicEffect.Levels = 256 - trackBar.Value;
					listW.SelectedIndex = Utility.Rand(random, 20);
					basicEffect.Width = listW.SelectedIndex + 1;
					listH.SelectedIndex = Utility.Rand(random, 20);
					basicEffect.Height = listH.SelectedIndex + 1;
					basicEffect.RandomColors();
					break;
				case EffectType.NeonGlow2:
					// The chained assignment gives the slider and Amount the same random value.
					neonGlow2.Amount = trackBar.Value = Utility.Rand(random, 101);
					listW.SelectedIndex = Utility.Rand(random, 20); 
					neonGlow2.Width = listW.SelectedIndex + 1;
					listH.SelectedIndex = Utility.Rand(random, 20);
					neonGlow2.Height = listH.SelectedIndex + 1;
					neonGlow2.RandomColors();
					break;
				}
				UpdateColors();
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.updating = false;
			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void listW_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Runs before the updating check, so the picker's grid width follows the list even
			// while the form is loading values into it.
			colorPicker.W = listW.SelectedIndex + 1;
			if(this.updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				switch(effectType)
				{
				case EffectType.BasicEffect:
					basicEffect.Width = listW.SelectedIndex + 1;
					break;
				case EffectType.NeonGlow2:
					neonGlow2.Width = listW.SelectedIndex + 1;
					break;
				}
				UpdateColors();
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void listH_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			colorPicker.H = listH.SelectedIndex + 1;
			if(this.updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				switch(effectType)
				{
				case EffectType.BasicEffect:
					basicEffect.Height = listH.SelectedIndex + 1;
					break;
				case EffectType.NeonGlow2:
					neonGlow2.Height = listH.SelectedIndex + 1;
					break;
				}
				UpdateColors();
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void btnRandomColors_Click(object sender, System.EventArgs e)
		{
			RandomColors();
		}

		void RandomColors()
		{
			if(this.updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				switch(effectType)
				{
					case EffectType.BasicEffect:
						basicEffect.RandomColors();
						break;
					case EffectType.NeonGlow2:
						neonGlow2.RandomColors();
						break;
				}
				UpdateColors();
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void colorPicker_ValuesChanged(object sender, System.EventArgs e)
		{
			try
			{
				switch(effectType)
				{
					case EffectType.BasicEffect:
						// Copies the colour chosen at picker cell (CX, CY) into the same cell of
						// the effect's colour grid, then renders.
						basicEffect.colors[colorPicker.CX, colorPicker.CY] = colorPicker.GetColor(colorPicker.CX, colorPicker.CY);
						break;
					case EffectType.NeonGlow2:
						neonGlow2.colors[colorPicker.CX, colorPicker.CY] = colorPicker.GetColor(colorPicker.CX, colorPicker.CY);
						break;
				}
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Copies the whole 20x20 colour grid from the effect into the picker and then redraws the
		/// picker once. The condition reads neonGlow2 for every effect type other than BasicEffect.
		/// </summary>
		void UpdateColors()
		{
			for(int y=0; y<20; y++)
				for(int x=0; x<20; x++)
					colorPicker.SetColor(effectType == EffectType.BasicEffect ? basicEffect.colors[x, y] : neonGlow2.colors[x, y], x, y);
			colorPicker.RefreshColorPicker();
		}

		/// <summary>
		/// The value is applied only when the mouse is released, so dragging the slider does not
		/// render at each step.
		/// </summary>
		private void trackBar_SliderMouseUp(object sender, System.EventArgs e)
		{
            if (this.updating)
                return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
                switch(effectType)
				{
				case EffectType.BasicEffect:
					basicEffect.Levels = 256 - trackBar.Value;
					break;
				case EffectType.NeonGlow2:
					neonGlow2.Amount = trackBar.Value;
					break;
				}
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void chkInvert_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.updating)
				return;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				switch(effectType)
				{
					case EffectType.NeonGlow2:
						neonGlow2.Invert = chkInvert.Checked;
						break;
					default:
						break;
				}
				RefreshFilter();
			}
			catch(Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void RefreshFilter()
		{
			// With no source image there is nothing to render.
			if(orgImg == null)
				return;
			// Saves the caller's cursor and restores it at the end, because most callers set and
			// reset their own wait cursor around this call.
			Cursor lastCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// Repaints the form before the apply call, which can take a long time.
				this.Refresh();
                if (this.effectType == EffectType.BasicEffect && basicEffect != null)
                {
                    // Every preview render uses this size cap; the value stored earlier
                    // through MaxImageSize is put back afterwards.
                    int savedMaxImageSize = basicEffect.MaxImageSize;
                    basicEffect.MaxImageSize = 4320000;
                    try { dstImg = basicEffect.Apply(orgImg); }
                    finally { basicEffect.MaxImageSize = savedMaxImageSize; }
                }
                else if (this.effectType == EffectType.NeonGlow2 && neonGlow2 != null)
                {
                    int savedMaxImageSize = neonGlow2.MaxImageSize;
                    neonGlow2.MaxImageSize = 4320000;
                    try { dstImg = neonGlow2.Apply(orgImg); }
                    finally { neonGlow2.MaxImageSize = savedMaxImageSize; }
                }
                // If effectType matches neither case, the previous dstImg is shown again.
                previewControl.FitPicture(dstImg, true);
			}
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = lastCursor;
		}
		#endregion

		private void previewControl_RefreshControls(object sender, EventArgs e)
		{
			// Assigning the property to itself runs the setter again, which reloads every control
			// from the filter's current state.
			Filter = Filter;
			RefreshFilter();
		}

		private void previewControl_DefaultValues(object sender, EventArgs e)
		{
			// Calls the filter's Init, then reloads the controls from the filter and renders
			// again.
			Filter.Init();
			Filter = Filter;
			RefreshFilter();
		}

		private void previewControl_RandomValues(object sender, EventArgs e)
		{
			RandomValues();
		}

        /// <summary>
        /// The first render waits until the window is on screen.
        /// </summary>
        private void BasicEffectForm_Shown(object sender, EventArgs e)
        {
            RefreshFilter();
        }

		private void previewControl_Help(object sender, EventArgs e)
		{
			// Passes the active effect type to the help callback; nothing happens when Init was
			// given no callback.
			if(helpDelegate != null)
				helpDelegate(effectType);
		}
	}
}
