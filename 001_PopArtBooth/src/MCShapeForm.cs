/*
 * Hosts the MC shape effect's settings under a live preview. The constructor adds one colour
 * button per MCShape.MAX_COLORS slot to the designer layout. Init applies localized texts, Image
 * gives the preview its bitmap, and setting Filter binds an MCShape filter and copies every
 * property into a control. Each handler writes one control's value straight to the filter and
 * refreshes the preview, but returns at once while the updating flag is raised, so loading the
 * controls never writes back. Random values and the preview's RefreshControls event reload
 * everything by assigning Filter to itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	/// <summary>Dialog of the MC shape effect.</summary>
	public class MCShapeForm : Form
	{
		/// <summary>
		/// Stays -1 until Init copies the application language for the localized texts; the Filter
		/// setter does not read it.
		/// </summary>
		int                      language = -1;
		/// <summary>
		/// One picker shared by the background, border and all shape colour buttons.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		MCShape                  filter;
		/// <summary>
		/// True while the Filter setter fills the controls; every value handler returns at once
		/// when it is set, so control events raised by loading never write back to the filter.
		/// </summary>
		bool                     updating;
		/// <summary>Only the first ColorCount are shown.</summary>
		Button[]                 btnColors = new Button[MCShape.MAX_COLORS];

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackCount;
		private FotoviewLibrary.MyTrackbar trackColorCount;
		private FotoviewLibrary.MyTrackbar trackWidth;
		private FotoviewLibrary.MyTrackbar trackHeight;
		private FotoviewLibrary.MyTrackbar trackAngle;
		private FotoviewLibrary.MyTrackbar trackOpacity;
		private FotoviewLibrary.MyTrackbar trackBorderWidth;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.CheckBox chkBorder;
		private System.Windows.Forms.CheckBox chkFill;
		private System.Windows.Forms.CheckBox chkCurve;
		private System.Windows.Forms.CheckBox chkAntialias;
		private System.Windows.Forms.CheckBox chkBackground;
		private System.Windows.Forms.CheckBox chkFillOut;
		private System.Windows.Forms.CheckBox chkShift;
		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Button btnBackColor;
		private System.Windows.Forms.Label lblBorderColor;
		private System.Windows.Forms.Button btnBorderColor;
		private System.Windows.Forms.Label lblColors;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MCShapeForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.MCShape);
			Utility.SetWindowSize(this, 700, 700);

			// Built in code, one per MCShape.MAX_COLORS slot, in a single row 23 pixels apart from
			// x = 92, so the first sits at 92 and the fourth at 161. All of them share the same
			// Click and BackColorChanged handlers, which tell them apart through this array.
			for (int i = 0; i < btnColors.Length; i++)
			{
				Button button = new Button();
				button.BackColor = Color.White;
				button.FlatStyle = FlatStyle.Flat;
				button.Location = new Point(92 + 23 * i, 188);
				button.Name = "btnColor" + (i + 1);
				button.Size = new Size(22, 22);
				button.TabIndex = 22;
				button.UseVisualStyleBackColor = false;
				button.Click += new System.EventHandler(this.btnColor_Click);
				button.BackColorChanged += new System.EventHandler(this.btnColor_BackColorChanged);
				groupBox1.Controls.Add(button);
				btnColors[i] = button;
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.trackCount = new FotoviewLibrary.MyTrackbar();
			this.trackColorCount = new FotoviewLibrary.MyTrackbar();
			this.trackWidth = new FotoviewLibrary.MyTrackbar();
			this.trackHeight = new FotoviewLibrary.MyTrackbar();
			this.trackAngle = new FotoviewLibrary.MyTrackbar();
			this.trackOpacity = new FotoviewLibrary.MyTrackbar();
			this.trackBorderWidth = new FotoviewLibrary.MyTrackbar();
			this.lblType = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.chkBorder = new System.Windows.Forms.CheckBox();
			this.chkFill = new System.Windows.Forms.CheckBox();
			this.chkCurve = new System.Windows.Forms.CheckBox();
			this.chkAntialias = new System.Windows.Forms.CheckBox();
			this.chkBackground = new System.Windows.Forms.CheckBox();
			this.chkFillOut = new System.Windows.Forms.CheckBox();
			this.chkShift = new System.Windows.Forms.CheckBox();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.lblBorderColor = new System.Windows.Forms.Label();
			this.btnBorderColor = new System.Windows.Forms.Button();
			this.lblColors = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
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
			this.panel1.Size = new System.Drawing.Size(584, 264);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 232);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 24;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(212, 232);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 23;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackCount);
			this.groupBox1.Controls.Add(this.trackColorCount);
			this.groupBox1.Controls.Add(this.trackWidth);
			this.groupBox1.Controls.Add(this.trackHeight);
			this.groupBox1.Controls.Add(this.trackAngle);
			this.groupBox1.Controls.Add(this.trackOpacity);
			this.groupBox1.Controls.Add(this.trackBorderWidth);
			this.groupBox1.Controls.Add(this.lblType);
			this.groupBox1.Controls.Add(this.cmbType);
			this.groupBox1.Controls.Add(this.chkBorder);
			this.groupBox1.Controls.Add(this.chkFill);
			this.groupBox1.Controls.Add(this.chkCurve);
			this.groupBox1.Controls.Add(this.chkAntialias);
			this.groupBox1.Controls.Add(this.chkBackground);
			this.groupBox1.Controls.Add(this.chkFillOut);
			this.groupBox1.Controls.Add(this.chkShift);
			this.groupBox1.Controls.Add(this.lblBackColor);
			this.groupBox1.Controls.Add(this.btnBackColor);
			this.groupBox1.Controls.Add(this.lblBorderColor);
			this.groupBox1.Controls.Add(this.btnBorderColor);
			this.groupBox1.Controls.Add(this.lblColors);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 220);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackCount
			// 
			this.trackCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackCount.GradientColor2 = System.Drawing.Color.White;
			this.trackCount.Location = new System.Drawing.Point(12, 16);
			this.trackCount.Maximum = 100;
			this.trackCount.Minimum = 1;
			this.trackCount.Name = "trackCount";
			this.trackCount.Size = new System.Drawing.Size(270, 24);
			this.trackCount.TabIndex = 1;
			this.trackCount.ValueChanged += new System.EventHandler(this.trackCount_ValueChanged);
			// 
			// trackColorCount
			// 
			this.trackColorCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackColorCount.GradientColor2 = System.Drawing.Color.White;
			this.trackColorCount.Location = new System.Drawing.Point(290, 16);
			this.trackColorCount.Maximum = 20;
			this.trackColorCount.Minimum = 2;
			this.trackColorCount.Name = "trackColorCount";
			this.trackColorCount.Size = new System.Drawing.Size(270, 24);
			this.trackColorCount.TabIndex = 2;
			this.trackColorCount.ValueChanged += new System.EventHandler(this.trackColorCount_ValueChanged);
			// 
			// trackWidth
			// 
			this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackWidth.Location = new System.Drawing.Point(12, 44);
			this.trackWidth.Maximum = 100;
			this.trackWidth.Minimum = 0;
			this.trackWidth.Name = "trackWidth";
			this.trackWidth.Size = new System.Drawing.Size(270, 24);
			this.trackWidth.TabIndex = 3;
			this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
			// 
			// trackHeight
			// 
			this.trackHeight.GradientColor1 = System.Drawing.Color.Black;
			this.trackHeight.GradientColor2 = System.Drawing.Color.White;
			this.trackHeight.Location = new System.Drawing.Point(290, 44);
			this.trackHeight.Maximum = 100;
			this.trackHeight.Minimum = 0;
			this.trackHeight.Name = "trackHeight";
			this.trackHeight.Size = new System.Drawing.Size(270, 24);
			this.trackHeight.TabIndex = 4;
			this.trackHeight.ValueChanged += new System.EventHandler(this.trackHeight_ValueChanged);
			// 
			// trackAngle
			// 
			this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
			this.trackAngle.GradientColor2 = System.Drawing.Color.White;
			this.trackAngle.Location = new System.Drawing.Point(12, 72);
			this.trackAngle.Maximum = 360;
			this.trackAngle.Minimum = 0;
			this.trackAngle.Name = "trackAngle";
			this.trackAngle.Size = new System.Drawing.Size(270, 24);
			this.trackAngle.TabIndex = 5;
			this.trackAngle.ValueChanged += new System.EventHandler(this.trackAngle_ValueChanged);
			// 
			// trackOpacity
			// 
			this.trackOpacity.GradientColor1 = System.Drawing.Color.Black;
			this.trackOpacity.GradientColor2 = System.Drawing.Color.White;
			this.trackOpacity.Location = new System.Drawing.Point(290, 72);
			this.trackOpacity.Maximum = 100;
			this.trackOpacity.Minimum = 0;
			this.trackOpacity.Name = "trackOpacity";
			this.trackOpacity.Size = new System.Drawing.Size(270, 24);
			this.trackOpacity.TabIndex = 6;
			this.trackOpacity.ValueChanged += new System.EventHandler(this.trackOpacity_ValueChanged);
			// 
			// trackBorderWidth
			// 
			this.trackBorderWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackBorderWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackBorderWidth.Location = new System.Drawing.Point(12, 100);
			this.trackBorderWidth.Maximum = 50;
			this.trackBorderWidth.Minimum = 0;
			this.trackBorderWidth.Name = "trackBorderWidth";
			this.trackBorderWidth.Size = new System.Drawing.Size(270, 24);
			this.trackBorderWidth.TabIndex = 7;
			this.trackBorderWidth.ValueChanged += new System.EventHandler(this.trackBorderWidth_ValueChanged);
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(290, 104);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(64, 13);
			this.lblType.TabIndex = 8;
			this.lblType.Text = "Shape type";
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(360, 100);
			this.cmbType.MaxDropDownItems = 20;
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(196, 21);
			this.cmbType.TabIndex = 9;
			this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
			// 
			// chkBorder
			// 
			this.chkBorder.Location = new System.Drawing.Point(12, 132);
			this.chkBorder.Name = "chkBorder";
			this.chkBorder.Size = new System.Drawing.Size(78, 20);
			this.chkBorder.TabIndex = 10;
			this.chkBorder.Text = "Border";
			this.chkBorder.CheckedChanged += new System.EventHandler(this.chkBorder_CheckedChanged);
			// 
			// chkFill
			// 
			this.chkFill.Location = new System.Drawing.Point(90, 132);
			this.chkFill.Name = "chkFill";
			this.chkFill.Size = new System.Drawing.Size(78, 20);
			this.chkFill.TabIndex = 11;
			this.chkFill.Text = "Fill";
			this.chkFill.CheckedChanged += new System.EventHandler(this.chkFill_CheckedChanged);
			// 
			// chkCurve
			// 
			this.chkCurve.Location = new System.Drawing.Point(168, 132);
			this.chkCurve.Name = "chkCurve";
			this.chkCurve.Size = new System.Drawing.Size(78, 20);
			this.chkCurve.TabIndex = 12;
			this.chkCurve.Text = "Curve";
			this.chkCurve.CheckedChanged += new System.EventHandler(this.chkCurve_CheckedChanged);
			// 
			// chkAntialias
			// 
			this.chkAntialias.Location = new System.Drawing.Point(246, 132);
			this.chkAntialias.Name = "chkAntialias";
			this.chkAntialias.Size = new System.Drawing.Size(78, 20);
			this.chkAntialias.TabIndex = 13;
			this.chkAntialias.Text = "Antialias";
			this.chkAntialias.CheckedChanged += new System.EventHandler(this.chkAntialias_CheckedChanged);
			// 
			// chkBackground
			// 
			this.chkBackground.Location = new System.Drawing.Point(324, 132);
			this.chkBackground.Name = "chkBackground";
			this.chkBackground.Size = new System.Drawing.Size(78, 20);
			this.chkBackground.TabIndex = 14;
			this.chkBackground.Text = "Background";
			this.chkBackground.CheckedChanged += new System.EventHandler(this.chkBackground_CheckedChanged);
			// 
			// chkFillOut
			// 
			this.chkFillOut.Location = new System.Drawing.Point(402, 132);
			this.chkFillOut.Name = "chkFillOut";
			this.chkFillOut.Size = new System.Drawing.Size(78, 20);
			this.chkFillOut.TabIndex = 15;
			this.chkFillOut.Text = "Extended";
			this.chkFillOut.CheckedChanged += new System.EventHandler(this.chkFillOut_CheckedChanged);
			// 
			// chkShift
			// 
			this.chkShift.Location = new System.Drawing.Point(480, 132);
			this.chkShift.Name = "chkShift";
			this.chkShift.Size = new System.Drawing.Size(78, 20);
			this.chkShift.TabIndex = 16;
			this.chkShift.Text = "Shift";
			this.chkShift.CheckedChanged += new System.EventHandler(this.chkShift_CheckedChanged);
			// 
			// lblBackColor
			// 
			this.lblBackColor.AutoSize = true;
			this.lblBackColor.Location = new System.Drawing.Point(12, 164);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.Size = new System.Drawing.Size(100, 13);
			this.lblBackColor.TabIndex = 17;
			this.lblBackColor.Text = "Background color";
			// 
			// btnBackColor
			// 
			this.btnBackColor.BackColor = System.Drawing.Color.White;
			this.btnBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBackColor.Location = new System.Drawing.Point(132, 160);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(22, 22);
			this.btnBackColor.TabIndex = 18;
			this.btnBackColor.UseVisualStyleBackColor = false;
			this.btnBackColor.BackColorChanged += new System.EventHandler(this.btnBackColor_BackColorChanged);
			this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
			// 
			// lblBorderColor
			// 
			this.lblBorderColor.AutoSize = true;
			this.lblBorderColor.Location = new System.Drawing.Point(176, 164);
			this.lblBorderColor.Name = "lblBorderColor";
			this.lblBorderColor.Size = new System.Drawing.Size(100, 13);
			this.lblBorderColor.TabIndex = 19;
			this.lblBorderColor.Text = "Border color";
			// 
			// btnBorderColor
			// 
			this.btnBorderColor.BackColor = System.Drawing.Color.Black;
			this.btnBorderColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBorderColor.Location = new System.Drawing.Point(276, 160);
			this.btnBorderColor.Name = "btnBorderColor";
			this.btnBorderColor.Size = new System.Drawing.Size(22, 22);
			this.btnBorderColor.TabIndex = 20;
			this.btnBorderColor.UseVisualStyleBackColor = false;
			this.btnBorderColor.BackColorChanged += new System.EventHandler(this.btnBorderColor_BackColorChanged);
			this.btnBorderColor.Click += new System.EventHandler(this.btnBorderColor_Click);
			// 
			// lblColors
			// 
			this.lblColors.AutoSize = true;
			this.lblColors.Location = new System.Drawing.Point(12, 192);
			this.lblColors.Name = "lblColors";
			this.lblColors.Size = new System.Drawing.Size(76, 13);
			this.lblColors.TabIndex = 21;
			this.lblColors.Text = "Colors";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 300);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 266);
			this.panel2.TabIndex = 1;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 300);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// MCShapeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "MCShapeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MC Shape";
			this.Load += new System.EventHandler(this.MCShapeForm_Load);
			this.Resize += new System.EventHandler(this.MCShapeForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Localizes the track bars, check boxes, labels, Cancel and the title and prepares the
		/// preview; OK keeps its designer text.
		/// </summary>
		public void Init()
		{
			language = FormMain.staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(FormMain.staticVariables);
			trackCount.Init(language, LanguageItem.COUNT);
			trackColorCount.Init(language, LanguageItem.Colors);
			trackWidth.Init(language, LanguageItem.Width);
			trackHeight.Init(language, LanguageItem.Height);
			trackAngle.Init(language, LanguageItem.Angle);
			trackOpacity.Init(language, LanguageItem.Opacity);
			trackBorderWidth.Init(language, LanguageItem.Thickness);
			lblType.Text = LP.Text(language, LanguageItem.shape_type);
			chkBorder.Text = LP.Text(language, LanguageItem.border);
			chkFill.Text = LP.Text(language, LanguageItem.Fill);
			chkCurve.Text = LP.Text(language, LanguageItem.idCurve);
			chkAntialias.Text = LP.Text(language, LanguageItem.Antialias);
			chkBackground.Text = LP.Text(language, LanguageItem.Background);
			chkFillOut.Text = LP.Text(language, LanguageItem.Extended);
			chkShift.Text = LP.Text(language, LanguageItem.Shift);
			lblBackColor.Text = LP.Text(language, LanguageItem.background_color);
			lblBorderColor.Text = LP.Text(language, LanguageItem.BORDER_COLOR);
			lblColors.Text = LP.Text(language, LanguageItem.Colors);
			Text = LP.Name(language, EffectType.MCShape);
		}

		public Bitmap Image
		{
			set { preview.Image = value; }
		}

		public IFilter Filter
		{
			get { return filter; }
			set
			{
				// Raised before the cast, so every control assignment below, including the list
				// fill and the SelectedIndex change, happens with the handlers muted.
				updating = true;
				try
				{
					filter = (MCShape)value;

					// The items follow filter.SHAPE_TYPE, so the item index is filter.Method.
					if (cmbType.Items.Count == 0)
					{
						// Filled only on the first assignment; Filter is set again after random
						// values and RefreshControls, and refilling would repeat the items.
						foreach (ShapeType shapeType in filter.SHAPE_TYPE)
						{
							cmbType.Items.Add(shapeType.ToString());
						}
					}
					cmbType.SelectedIndex = filter.Method;

					trackCount.Value = filter.TotCount;
					trackColorCount.Value = filter.ColorCount;
					trackWidth.Value = filter.Width;
					trackHeight.Value = filter.Height;
					trackAngle.Value = filter.Angle;
					trackOpacity.Value = filter.Opacity;
					// The cast truncates a fractional width for the track bar, for example 2.7
					// shows as 2.
					trackBorderWidth.Value = (int)filter.BorderWidth;

					chkBorder.Checked = filter.Border;
					chkFill.Checked = filter.Fill;
					chkCurve.Checked = filter.Curve;
					chkAntialias.Checked = filter.Antialias;
					chkBackground.Checked = filter.Background;
					chkFillOut.Checked = filter.FillOut;
					chkShift.Checked = filter.Shift;

					// The colours carry the opacity as alpha; the buttons show them opaque.
					btnBackColor.BackColor = Color.FromArgb(255, filter.Color3);
					btnBorderColor.BackColor = Color.FromArgb(255, filter.BorderColor);
					// Every slot gets its colour, hidden ones included, so raising the colour
					// count later shows colours that are already loaded.
					for (int i = 0; i < btnColors.Length; i++)
					{
						btnColors[i].BackColor = Color.FromArgb(255, filter.GetColor(i));
					}
					ShowColorButtons();

					preview.Filter = filter;
					preview.RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Cleared after the catch, so an exception while loading still leaves the handlers
				// active.
				updating = false;
			}
		}

		/// <summary>
		/// Shows the first ColorCount buttons and hides the rest; with ColorCount 5, buttons 0 to 4
		/// are visible.
		/// </summary>
		private void ShowColorButtons()
		{
			for (int i = 0; i < btnColors.Length; i++)
			{
				btnColors[i].Visible = i < filter.ColorCount;
			}
		}

		/// <summary>
		/// Centres the settings panel in the bottom panel; with widths 692 and 584, Left becomes
		/// (692 - 584) / 2 = 54. Skipped while minimized so the panel keeps its last position.
		/// </summary>
		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void MCShapeForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void MCShapeForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.MCShape);
		}

		private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// The combo index maps back through the same SHAPE_TYPE array that filled the
				// list.
				filter.Type = filter.SHAPE_TYPE[cmbType.SelectedIndex];
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackCount_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.TotCount = trackCount.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackColorCount_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// The button row is updated before the preview so that its visible count matches
				// the new ColorCount, which the track bar limits to 2 through 20.
				filter.ColorCount = trackColorCount.Value;
				ShowColorButtons();
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Width = trackWidth.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Height = trackHeight.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackAngle_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Angle = trackAngle.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackOpacity_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Opacity = trackOpacity.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackBorderWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.BorderWidth = trackBorderWidth.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkBorder_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Border = chkBorder.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkFill_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Fill = chkFill.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkCurve_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Curve = chkCurve.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkAntialias_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Antialias = chkAntialias.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkBackground_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Background = chkBackground.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkFillOut_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.FillOut = chkFillOut.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void chkShift_CheckedChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.Shift = chkShift.Checked;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnBackColor_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, btnBackColor);
		}

		private void btnBorderColor_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, btnBorderColor);
		}

		private void btnColor_Click(object sender, System.EventArgs e)
		{
			// sender is one of the btnColors buttons; its new BackColor reaches the filter only
			// through btnColor_BackColorChanged.
			Util.SetColor(updating, colorPickerForm, (Button)sender);
		}

		private void btnBackColor_BackColorChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// Stored in filter.Color3, the same property the Filter setter reads for this
				// button.
				filter.Color3 = btnBackColor.BackColor;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnBorderColor_BackColorChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.BorderColor = btnBorderColor.BackColor;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor_BackColorChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// The button's position in btnColors is the colour slot, so the third button
				// writes slot 2.
				filter.SetColor(Array.IndexOf(btnColors, sender), ((Button)sender).BackColor);
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_RandomValues(object sender, System.EventArgs e)
		{
			// The wait cursor covers generating the values and reloading the controls; it is reset
			// after the catch so an error does not leave it showing.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				filter.RandomValues(false);
				// Reassigning Filter copies the new random values into the controls under the
				// updating flag.
				this.Filter = Filter;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads every control from the filter.
			this.Filter = Filter;
		}
	}
}
