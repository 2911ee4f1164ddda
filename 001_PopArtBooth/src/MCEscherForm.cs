/*
 * Hosts the MC Escher effect's settings under a live preview. After the constructor lays out the
 * window, Init sets localized button texts and prepares the preview, and Image hands the preview
 * its bitmap. Setting Filter binds an MCEscher filter: it fetches the filter's FilterInfo, fills
 * every control from it and refreshes the preview. Each control handler then passes its edit
 * through that FilterInfo together with the shared updating flag. Reset, Clear and the preview's
 * RefreshControls event all end by assigning Filter to itself, so the controls are read back from
 * the filter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	/// <summary>Dialog of the MC Escher effect.</summary>
	public class MCEscherForm : Form
	{
		/// <summary>
		/// Stays -1 until Init copies the application language; the Filter setter uses it for the
		/// title and parameter names, so setting Filter before Init looks those names up with -1.
		/// </summary>
		int                      language = -1;
		/// <summary>
		/// One picker shared by all four colour buttons, created with the form and starting at
		/// black.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		MCEscher                 filter;
		/// <summary>
		/// Taken from the filter each time Filter is set; every handler dereferences it, so Filter
		/// must be assigned before any control event can fire.
		/// </summary>
		FilterInfo               info;
		/// <summary>
		/// True only while the Filter setter writes values into the controls; each handler hands it
		/// on with its change.
		/// </summary>
		bool                     updating;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackBar1;
		private System.Windows.Forms.Label lblList1;
		private System.Windows.Forms.ComboBox cmbList1;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.Label lblColor1;
		private System.Windows.Forms.Label lblColor2;
		private System.Windows.Forms.Label lblColor3;
		private System.Windows.Forms.Label lblColor4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.Button btnClear;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MCEscherForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.MCEscher);
			Utility.SetWindowSize(this, 700, 600);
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
			this.trackBar1 = new FotoviewLibrary.MyTrackbar();
			this.lblList1 = new System.Windows.Forms.Label();
			this.cmbList1 = new System.Windows.Forms.ComboBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.lblColor3 = new System.Windows.Forms.Label();
			this.lblColor4 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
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
			this.panel1.Size = new System.Drawing.Size(584, 184);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 152);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 20;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(212, 152);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 19;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.lblList1);
			this.groupBox1.Controls.Add(this.cmbList1);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.checkBox4);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.lblColor4);
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.btnReset);
			this.groupBox1.Controls.Add(this.btnClear);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 140);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackBar1
			// 
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 16);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(380, 24);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			// 
			// lblList1
			// 
			this.lblList1.AutoSize = true;
			this.lblList1.Location = new System.Drawing.Point(412, 20);
			this.lblList1.Name = "lblList1";
			this.lblList1.Size = new System.Drawing.Size(48, 13);
			this.lblList1.TabIndex = 2;
			this.lblList1.Text = "Type";
			// 
			// cmbList1
			// 
			this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbList1.Location = new System.Drawing.Point(464, 16);
			this.cmbList1.Name = "cmbList1";
			this.cmbList1.Size = new System.Drawing.Size(96, 21);
			this.cmbList1.TabIndex = 3;
			this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(12, 48);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(130, 20);
			this.checkBox1.TabIndex = 4;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(150, 48);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(130, 20);
			this.checkBox2.TabIndex = 5;
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// checkBox3
			// 
			this.checkBox3.Location = new System.Drawing.Point(288, 48);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(130, 20);
			this.checkBox3.TabIndex = 6;
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
			// 
			// checkBox4
			// 
			this.checkBox4.Location = new System.Drawing.Point(426, 48);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(130, 20);
			this.checkBox4.TabIndex = 7;
			this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(12, 80);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(84, 13);
			this.lblColor1.TabIndex = 8;
			this.lblColor1.Text = "Color1";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Black;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(100, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(22, 22);
			this.button1.TabIndex = 9;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(150, 80);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(84, 13);
			this.lblColor2.TabIndex = 10;
			this.lblColor2.Text = "Color2";
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.Black;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(238, 76);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(22, 22);
			this.button2.TabIndex = 11;
			this.button2.UseVisualStyleBackColor = false;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(288, 80);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(84, 13);
			this.lblColor3.TabIndex = 12;
			this.lblColor3.Text = "Color3";
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.Black;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(376, 76);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(22, 22);
			this.button3.TabIndex = 13;
			this.button3.UseVisualStyleBackColor = false;
			this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// lblColor4
			// 
			this.lblColor4.AutoSize = true;
			this.lblColor4.Location = new System.Drawing.Point(426, 80);
			this.lblColor4.Name = "lblColor4";
			this.lblColor4.Size = new System.Drawing.Size(84, 13);
			this.lblColor4.TabIndex = 14;
			this.lblColor4.Text = "Color4";
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.Black;
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Location = new System.Drawing.Point(514, 76);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(22, 22);
			this.button4.TabIndex = 15;
			this.button4.UseVisualStyleBackColor = false;
			this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// btnReset
			// 
			this.btnReset.Location = new System.Drawing.Point(12, 108);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(80, 23);
			this.btnReset.TabIndex = 16;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(100, 108);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(80, 23);
			this.btnClear.TabIndex = 17;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 384);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 182);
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
			this.preview.Size = new System.Drawing.Size(692, 384);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// MCEscherForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "MCEscherForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MC Escher";
			this.Load += new System.EventHandler(this.MCEscherForm_Load);
			this.Resize += new System.EventHandler(this.MCEscherForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Puts localized texts on Cancel, Reset and Clear and prepares the preview; OK keeps its
		/// designer text and the parameter labels are set by the Filter setter.
		/// </summary>
		public void Init()
		{
			language = FormMain.staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(FormMain.staticVariables);
			btnReset.Text = LP.Text(language, LanguageItem.Reset);
			btnClear.Text = LP.Text(language, LanguageItem.clear);
		}

		public Bitmap Image
		{
			set { preview.Image = value; }
		}

		public IFilter Filter
		{
			get { return filter; }
			// Parameters are numbered from 1 in the Init and Set calls while colorPar is indexed
			// from 0, so colorPar[0] names the colour that button1 sends as parameter 1.
			set
			{
				filter = (MCEscher)value;
				info = filter.GetFilterInfo();
				// Raised before the first control is written, so the change events fired by these
				// assignments carry updating as true.
				updating = true;
				preview.Filter = filter;
				Text = filter.Name(language);
				info.InitIntParameter(1, language, trackBar1);
				info.InitBoolParameter(1, language, checkBox1);
				info.InitBoolParameter(2, language, checkBox2);
				info.InitBoolParameter(3, language, checkBox3);
				info.InitBoolParameter(4, language, checkBox4);
				info.InitListParameter(1, language, lblList1, cmbList1);
				lblColor1.Text = info.colorPar[0].Name(language);
				lblColor2.Text = info.colorPar[1].Name(language);
				lblColor3.Text = info.colorPar[2].Name(language);
				lblColor4.Text = info.colorPar[3].Name(language);
				button1.BackColor = info.Color1;
				button2.BackColor = info.Color2;
				button3.BackColor = info.Color3;
				button4.BackColor = info.Color4;
				updating = false;
				// Runs after updating is cleared, once all controls hold the filter's values.
				preview.RefreshFilter(false);
			}
		}

		/// <summary>
		/// Centres the settings panel horizontally in the docked bottom panel; with panel2 at 692
		/// wide and panel1 at 584, Left becomes (692 - 584) / 2 = 54. Skipped while minimized so
		/// the panel keeps its last position.
		/// </summary>
		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void MCEscherForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void MCEscherForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.MCEscher);
		}

		private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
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
		}

		private void cmbList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
		}

		/// <summary>
		/// Clicks only pass the button to Util.SetColor; the filter's colour is written solely by
		/// the BackColorChanged handlers below, so any change to a button's BackColor reaches the
		/// filter.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, button1);
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, button2);
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, button3);
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, button4);
		}

		private void button1_BackColorChanged(object sender, System.EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
		}

		private void button2_BackColorChanged(object sender, System.EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
		}

		private void button3_BackColorChanged(object sender, System.EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 3, button3.BackColor);
		}

		private void button4_BackColorChanged(object sender, System.EventArgs e)
		{
			info.SetColorParameter(this, preview, updating, 4, button4.BackColor);
		}

		/// <summary>Gives the selected motif its original outline back.</summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			try
			{
				filter.ResetPoints(false);
				// Resetting also turns the eyes on, so the controls are read again.
				this.Filter = Filter;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>Replaces the selected motif's outline by straight edges.</summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			try
			{
				filter.ClearPoints();
				// Reassigning Filter rebuilds info and the controls from the changed filter; an
				// exception in either step is shown by ErrorBoxDev instead of leaving the dialog.
				this.Filter = Filter;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads every control from the filter, also after the preview's random values.
			this.Filter = Filter;
		}
	}
}
