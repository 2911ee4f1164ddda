/*
 * Edits a party frame filter in a dialog with a live preview. Setting Filter loads the thickness,
 * frame size and two colours into trackbars and colour buttons, and the updating flag holds back
 * change events while it does. Each later trackbar or colour change packs all five values into
 * text for the filter's Open and redraws the preview, so every edit rebuilds the whole setting.
 * Init localises the labels and should run before Filter, so that the title uses the chosen
 * language. Image hands the picture to the preview.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	/// <summary>Dialog of the party frame effects (FrameParty).</summary>
	public class PartyForm : Form
	{
		/// <summary>
		/// Stays -1 until Init copies the program language; the Filter setter reads it for the
		/// window title.
		/// </summary>
		int                      language = -1;
		/// <summary>
		/// One picker is shared by both colour buttons.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		FrameParty               filter;
		/// <summary>FrameParty keeps its frame size where only Open and Save reach.</summary>
		FilterIO                 filterIO = new FilterIO('|');
		/// <summary>
		/// True while the Filter setter fills the controls, so control_Changed ignores the change
		/// events those assignments raise and does not write half-loaded values back.
		/// </summary>
		bool                     updating;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackWidth;
		private FotoviewLibrary.MyTrackbar trackHeight;
		private FotoviewLibrary.MyTrackbar trackBorderWidth;
		private System.Windows.Forms.Label lblColor1;
		private System.Windows.Forms.Button btnColor1;
		private System.Windows.Forms.Label lblColor2;
		private System.Windows.Forms.Button btnColor2;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PartyForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.Party);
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
			this.trackWidth = new FotoviewLibrary.MyTrackbar();
			this.trackHeight = new FotoviewLibrary.MyTrackbar();
			this.trackBorderWidth = new FotoviewLibrary.MyTrackbar();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.btnColor1 = new System.Windows.Forms.Button();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.btnColor2 = new System.Windows.Forms.Button();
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
			this.panel1.Size = new System.Drawing.Size(436, 172);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(220, 144);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(136, 144);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackWidth);
			this.groupBox1.Controls.Add(this.trackHeight);
			this.groupBox1.Controls.Add(this.trackBorderWidth);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.btnColor1);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.btnColor2);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 132);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackWidth
			// 
			this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackWidth.Location = new System.Drawing.Point(12, 14);
			this.trackWidth.Maximum = 200;
			this.trackWidth.Minimum = 0;
			this.trackWidth.Name = "trackWidth";
			this.trackWidth.Size = new System.Drawing.Size(396, 24);
			this.trackWidth.TabIndex = 1;
			this.trackWidth.ValueChanged += new System.EventHandler(this.control_Changed);
			// 
			// trackHeight
			// 
			this.trackHeight.GradientColor1 = System.Drawing.Color.Black;
			this.trackHeight.GradientColor2 = System.Drawing.Color.White;
			this.trackHeight.Location = new System.Drawing.Point(12, 42);
			this.trackHeight.Maximum = 200;
			this.trackHeight.Minimum = 0;
			this.trackHeight.Name = "trackHeight";
			this.trackHeight.Size = new System.Drawing.Size(396, 24);
			this.trackHeight.TabIndex = 2;
			this.trackHeight.ValueChanged += new System.EventHandler(this.control_Changed);
			// 
			// trackBorderWidth
			// 
			this.trackBorderWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackBorderWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackBorderWidth.Location = new System.Drawing.Point(12, 70);
			this.trackBorderWidth.Maximum = 50;
			this.trackBorderWidth.Minimum = 0;
			this.trackBorderWidth.Name = "trackBorderWidth";
			this.trackBorderWidth.Size = new System.Drawing.Size(396, 24);
			this.trackBorderWidth.TabIndex = 3;
			this.trackBorderWidth.ValueChanged += new System.EventHandler(this.control_Changed);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(12, 106);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(40, 13);
			this.lblColor1.TabIndex = 4;
			this.lblColor1.Text = "Color 1";
			// 
			// btnColor1
			// 
			this.btnColor1.BackColor = System.Drawing.Color.White;
			this.btnColor1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor1.Location = new System.Drawing.Point(92, 102);
			this.btnColor1.Name = "btnColor1";
			this.btnColor1.Size = new System.Drawing.Size(22, 22);
			this.btnColor1.TabIndex = 5;
			this.btnColor1.UseVisualStyleBackColor = false;
			this.btnColor1.BackColorChanged += new System.EventHandler(this.control_Changed);
			this.btnColor1.Click += new System.EventHandler(this.btnColor1_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(228, 106);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(40, 13);
			this.lblColor2.TabIndex = 6;
			this.lblColor2.Text = "Color 2";
			// 
			// btnColor2
			// 
			this.btnColor2.BackColor = System.Drawing.Color.Blue;
			this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor2.Location = new System.Drawing.Point(308, 102);
			this.btnColor2.Name = "btnColor2";
			this.btnColor2.Size = new System.Drawing.Size(22, 22);
			this.btnColor2.TabIndex = 7;
			this.btnColor2.UseVisualStyleBackColor = false;
			this.btnColor2.BackColorChanged += new System.EventHandler(this.control_Changed);
			this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 392);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 174);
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
			this.preview.Size = new System.Drawing.Size(692, 392);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// PartyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "PartyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Party";
			this.Load += new System.EventHandler(this.PartyForm_Load);
			this.Resize += new System.EventHandler(this.PartyForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public void Init()
		{
			language = FormMain.staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(FormMain.staticVariables);
			trackWidth.Init(language, LanguageItem.Width);
			trackHeight.Init(language, LanguageItem.Height);
			trackBorderWidth.Init(language, LanguageItem.Thickness);
			lblColor1.Text = LP.Text(language, LanguageItem.Color1);
			lblColor2.Text = LP.Text(language, LanguageItem.Color2);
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
				updating = true;
				try
				{
					filter = (FrameParty)value;
					// Party, Birthday and WisdomTeeth share this dialog.
					Text = filter.Name(language);

					// Save writes divider, frame width, frame height and the two colours.
					string[] items = filterIO.Split(filter.Save());
					// The thickness comes from BorderWidth rather than from items[0], so no
					// conversion back from the divider is needed here.
					trackBorderWidth.Value = filter.BorderWidth;
					trackWidth.Value = int.Parse(items[1]);
					trackHeight.Value = int.Parse(items[2]);
					btnColor1.BackColor = filter.info.Color1;
					btnColor2.BackColor = filter.info.Color2;

					preview.Filter = filter;
					preview.RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Cleared after the catch, so the controls still respond to edits after a load
				// fails.
				updating = false;
			}
		}

		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			// Centres the button panel horizontally, e.g. a panel2 width of 692 and a panel1 width
			// of 436 give Left = 128; this is skipped while minimized.
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void PartyForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void PartyForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(filter.GetEffectType());
		}

		private void btnColor1_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, btnColor1);
		}

		private void btnColor2_Click(object sender, System.EventArgs e)
		{
			Util.SetColor(updating, colorPickerForm, btnColor2);
		}

		/// <summary>Writes the setting back through Open; the divider is 51 minus the thickness.</summary>
		private void control_Changed(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// The thickness trackbar runs from 0 to 50, so the divider runs from 51 down to 1;
				// a thickness of 10 gives 41.
				filter.Open(filterIO.SaveInt3Color2(51 - trackBorderWidth.Value, trackWidth.Value, trackHeight.Value, btnColor1.BackColor, btnColor2.BackColor));
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads every control from the filter.
			this.Filter = Filter;
		}
	}
}
