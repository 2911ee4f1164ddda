/*
 * Dialog for editing a Texture filter: intensity, angle, relief, and a surface taken from a
 * built-in texture list, a numbered pattern list or an image file. The Filter setter copies the
 * filter's values into the controls, and the control handlers write user changes back into that
 * same filter and ask the preview to redraw. The updating flag is shared by all handlers so that
 * values set from code are not written back as user edits. Init fills the two lists, so it has to
 * run before Filter is assigned, because the setter picks list entries by position.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	public class TextureForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The filter being edited; the handlers change this object directly rather than a copy.
		/// </summary>
		Texture filter;
		/// <summary>
		/// True while code, not the user, is setting control values; handlers return early while it
		/// is set.
		/// </summary>
		bool updating;
		int language = -1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label lblIntensity;
		private MyTrackbar trackBar1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cmbTexture;
		private System.Windows.Forms.Label lblOpen;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Label lblPattern;
		private System.Windows.Forms.ComboBox cmbPattern;
		private MyTrackbar trackBar2;
		private System.Windows.Forms.CheckBox chkRelief;
		private System.Windows.Forms.Label lblAngle;
		private Preview preview;
		private System.Windows.Forms.Panel panelTexture;
		private FotoviewLibrary.Controls.PreviewPicture picTexture;
		private System.Windows.Forms.Label lblImage;
		private System.Windows.Forms.Panel panel2;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Intensity runs from 0 to 255 and angle from 0 to 360, and both match the ranges
		/// RandomValues picks from.
		/// </summary>
		public TextureForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			SortTabIndex sti = new SortTabIndex();
			sti.Sort(this);
			Utility.SetWindowSize(this, 700,600);

			trackBar1.Minimum = 0;
			trackBar1.Maximum = 255;
			trackBar2.Minimum = 0;
			trackBar2.Maximum = 360;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextureForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panelTexture = new System.Windows.Forms.Panel();
			this.picTexture = new FotoviewLibrary.Controls.PreviewPicture();
			this.chkRelief = new System.Windows.Forms.CheckBox();
			this.cmbPattern = new System.Windows.Forms.ComboBox();
			this.lblPattern = new System.Windows.Forms.Label();
			this.lblOpen = new System.Windows.Forms.Label();
			this.btnOpen = new System.Windows.Forms.Button();
			this.cmbTexture = new System.Windows.Forms.ComboBox();
			this.lblImage = new System.Windows.Forms.Label();
			this.trackBar2 = new FotoviewLibrary.MyTrackbar();
			this.trackBar1 = new FotoviewLibrary.MyTrackbar();
			this.lblIntensity = new System.Windows.Forms.Label();
			this.lblAngle = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.preview = new FotoviewLibrary.Preview();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panelTexture.SuspendLayout();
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
			this.panel1.Size = new System.Drawing.Size(584, 176);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 144);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(212, 144);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.panelTexture);
			this.groupBox1.Controls.Add(this.chkRelief);
			this.groupBox1.Controls.Add(this.cmbPattern);
			this.groupBox1.Controls.Add(this.lblPattern);
			this.groupBox1.Controls.Add(this.lblOpen);
			this.groupBox1.Controls.Add(this.btnOpen);
			this.groupBox1.Controls.Add(this.cmbTexture);
			this.groupBox1.Controls.Add(this.lblImage);
			this.groupBox1.Controls.Add(this.trackBar2);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.lblIntensity);
			this.groupBox1.Controls.Add(this.lblAngle);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 132);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			// 
			// panelTexture
			// 
			this.panelTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTexture.Controls.Add(this.picTexture);
			this.panelTexture.Location = new System.Drawing.Point(452, 16);
			this.panelTexture.Name = "panelTexture";
			this.panelTexture.Size = new System.Drawing.Size(108, 108);
			this.panelTexture.TabIndex = 4;
			// 
			// picTexture
			// 
			this.picTexture.Image = null;
			this.picTexture.Location = new System.Drawing.Point(20, 20);
			this.picTexture.Name = "picTexture";
			this.picTexture.Size = new System.Drawing.Size(64, 64);
			this.picTexture.TabIndex = 0;
			// 
			// chkRelief
			// 
			this.chkRelief.Checked = true;
			this.chkRelief.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRelief.Location = new System.Drawing.Point(360, 100);
			this.chkRelief.Name = "chkRelief";
			this.chkRelief.Size = new System.Drawing.Size(84, 20);
			this.chkRelief.TabIndex = 67;
			this.chkRelief.Text = "Relief";
			this.chkRelief.CheckedChanged += new System.EventHandler(this.chkRelief_CheckedChanged);
			// 
			// cmbPattern
			// 
			this.cmbPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPattern.Location = new System.Drawing.Point(72, 100);
			this.cmbPattern.Name = "cmbPattern";
			this.cmbPattern.Size = new System.Drawing.Size(276, 21);
			this.cmbPattern.TabIndex = 62;
			this.cmbPattern.SelectedIndexChanged += new System.EventHandler(this.cmbPattern_SelectedIndexChanged);
			// 
			// lblPattern
			// 
			this.lblPattern.AutoSize = true;
			this.lblPattern.Location = new System.Drawing.Point(8, 104);
			this.lblPattern.Name = "lblPattern";
			this.lblPattern.Size = new System.Drawing.Size(41, 13);
			this.lblPattern.TabIndex = 63;
			this.lblPattern.Text = "Pattern";
			// 
			// lblOpen
			// 
			this.lblOpen.AutoSize = true;
			this.lblOpen.Location = new System.Drawing.Point(388, 76);
			this.lblOpen.Name = "lblOpen";
			this.lblOpen.Size = new System.Drawing.Size(33, 13);
			this.lblOpen.TabIndex = 60;
			this.lblOpen.Text = "Open";
			// 
			// btnOpen
			// 
			this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.Location = new System.Drawing.Point(360, 72);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(22, 22);
			this.btnOpen.TabIndex = 59;
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// cmbTexture
			// 
			this.cmbTexture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTexture.Items.AddRange(new object[] {
															"",
															"Canvas1",
															"Canvas2",
															"Canvas3",
															"Canvas4",
															"Color1",
															"Color2",
															"Color3",
															"Craquele",
															"Fabric1",
															"Fabric2",
															"Fabric3",
															"IC",
															"Lepard",
															"Marble1",
															"Marble2",
															"Marble3",
															"Marble4",
															"Metal1",
															"Metal2",
															"Metal3",
															"Metal4",
															"Nature1",
															"Nature2 ",
															"Nature3",
															"Nature4",
															"Paper1",
															"Paper2",
															"Paper3",
															"Paper4",
															"Sandstone1",
															"Sandstone2",
															"Sandstone3",
															"Tiger",
															"Wall1",
															"Wall2",
															"Wall3",
															"Wall4 ",
															"Wood1 ",
															"Wood2",
															"Wood3 ",
															"Wood4 ",
															"Zebra"});
			this.cmbTexture.Location = new System.Drawing.Point(72, 72);
			this.cmbTexture.Name = "cmbTexture";
			this.cmbTexture.Size = new System.Drawing.Size(276, 21);
			this.cmbTexture.TabIndex = 54;
			this.cmbTexture.SelectedIndexChanged += new System.EventHandler(this.cmbTexture_SelectedIndexChanged);
			// 
			// lblImage
			// 
			this.lblImage.AutoSize = true;
			this.lblImage.Location = new System.Drawing.Point(8, 76);
			this.lblImage.Name = "lblImage";
			this.lblImage.Size = new System.Drawing.Size(36, 13);
			this.lblImage.TabIndex = 55;
			this.lblImage.Text = "Image";
			// 
			// trackBar2
			// 
			this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar2.GradientColor2 = System.Drawing.Color.White;
			this.trackBar2.Location = new System.Drawing.Point(72, 44);
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(368, 24);
			this.trackBar2.TabIndex = 64;
			this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
			// 
			// trackBar1
			// 
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(72, 16);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(368, 24);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
			// 
			// lblIntensity
			// 
			this.lblIntensity.AutoSize = true;
			this.lblIntensity.Location = new System.Drawing.Point(8, 20);
			this.lblIntensity.Name = "lblIntensity";
			this.lblIntensity.Size = new System.Drawing.Size(46, 13);
			this.lblIntensity.TabIndex = 9;
			this.lblIntensity.Text = "Intensity";
			// 
			// lblAngle
			// 
			this.lblAngle.AutoSize = true;
			this.lblAngle.Location = new System.Drawing.Point(8, 48);
			this.lblAngle.Name = "lblAngle";
			this.lblAngle.Size = new System.Drawing.Size(34, 13);
			this.lblAngle.TabIndex = 65;
			this.lblAngle.Text = "Angle";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 390);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 176);
			this.panel2.TabIndex = 67;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 390);
			this.preview.TabIndex = 3;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			// 
			// TextureForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TextureForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Texture";
			this.Load += new System.EventHandler(this.TextureForm_Load);
			this.Resize += new System.EventHandler(this.TextureForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panelTexture.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void TextureForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Replaces the designer texts with strings for the current language and rebuilds both
		/// lists.
		/// </summary>
		public void Init()
		{
			language = FormMain.staticVariables.language;
			cancelButton.Text = LP.Text(language, LanguageItem.IDS_CANCEL);
			preview.Init(FormMain.staticVariables);

			chkRelief.Text = LP.Text(language, LanguageItem.IDS_RELIEF);
			lblPattern.Text = LP.Text(language, LanguageItem.IDS_PATTERN);
			lblOpen.Text = LP.Text(language, LanguageItem.IDS_OPEN);
			lblImage.Text = LP.Text(language, LanguageItem.IDS_IMAGE);
			lblIntensity.Text = LP.Text(language, LanguageItem.IDS_INTENSITY);
			lblAngle.Text = LP.Text(language, LanguageItem.IDS_ANGLE);
			this.Text = LP.Name(language, EffectType.EID_Texture);

			cmbTexture.Items.Clear();
			cmbTexture.Items.AddRange(new Object[] {
													   "",
													   LP.Text(language, LanguageItem.IDS_CANVAS) + "1",
													   LP.Text(language, LanguageItem.IDS_CANVAS) + "2",
													   LP.Text(language, LanguageItem.IDS_CANVAS) + "3",
													   LP.Text(language, LanguageItem.IDS_CANVAS) + "4",
													   LP.Text(language, LanguageItem.IDS_COLOR) + "1",
													   LP.Text(language, LanguageItem.IDS_COLOR) + "2",
													   LP.Text(language, LanguageItem.IDS_COLOR) + "3",
													   LP.Text(language, LanguageItem.IDS_CRAQUELE),
													   LP.Text(language, LanguageItem.IDS_FABRIC) + "1",
													   LP.Text(language, LanguageItem.IDS_FABRIC) + "2",
													   LP.Text(language, LanguageItem.IDS_FABRIC) + "3",
													   LP.Text(language, LanguageItem.IDS_IC),
													   LP.Text(language, LanguageItem.IDS_LEPARD),
													   LP.Text(language, LanguageItem.IDS_MARBLE) + "1",
													   LP.Text(language, LanguageItem.IDS_MARBLE) + "2",
													   LP.Text(language, LanguageItem.IDS_MARBLE) + "3",
													   LP.Text(language, LanguageItem.IDS_MARBLE) + "4",
													   LP.Text(language, LanguageItem.IDS_METAL) + "1",
													   LP.Text(language, LanguageItem.IDS_METAL) + "2",
													   LP.Text(language, LanguageItem.IDS_METAL) + "3",
													   LP.Text(language, LanguageItem.IDS_METAL) + "4",
													   LP.Text(language, LanguageItem.IDS_NATURE) + "1",
													   LP.Text(language, LanguageItem.IDS_NATURE) + "2",
													   LP.Text(language, LanguageItem.IDS_NATURE) + "3",
													   LP.Text(language, LanguageItem.IDS_NATURE) + "4",
													   LP.Text(language, LanguageItem.IDS_PAPER) + "1",
													   LP.Text(language, LanguageItem.IDS_PAPER) + "2",
													   LP.Text(language, LanguageItem.IDS_PAPER) + "3",
													   LP.Text(language, LanguageItem.IDS_PAPER) + "4",
													   LP.Text(language, LanguageItem.IDS_SANDSTONE) + "1",
													   LP.Text(language, LanguageItem.IDS_SANDSTONE) + "2",
													   LP.Text(language, LanguageItem.IDS_SANDSTONE) + "3",
													   LP.Text(language, LanguageItem.IDS_TIGER),
													   LP.Text(language, LanguageItem.IDS_WALL) + "1",
													   LP.Text(language, LanguageItem.IDS_WALL) + "2",
													   LP.Text(language, LanguageItem.IDS_WALL) + "3",
													   LP.Text(language, LanguageItem.IDS_WALL) + "4",
													   LP.Text(language, LanguageItem.IDS_WOOD) + "1",
													   LP.Text(language, LanguageItem.IDS_WOOD) + "2",
													   LP.Text(language, LanguageItem.IDS_WOOD) + "3",
													   LP.Text(language, LanguageItem.IDS_WOOD) + "4",
													   LP.Text(language, LanguageItem.IDS_ZEBRA)});
			// Setting an index raises SelectedIndexChanged; if no filter is assigned yet, the
			// handler returns at once.
			cmbTexture.SelectedIndex = 1;

			// Entry 0 is blank and is followed by 34 numbered patterns, giving 35 items.
			cmbPattern.Items.Clear();
			cmbPattern.Items.Add("");
			for(int i = 1; i < 35; i++)
			{
				cmbPattern.Items.Add(LP.Text(language, LanguageItem.IDS_PATTERN) + i.ToString());
			}
			cmbPattern.SelectedIndex = 0;
		}

		/// <summary>
		/// Write-only; the image goes straight to the preview, which draws the filter on it.
		/// </summary>
		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}
		
		public IFilter Filter
		{
			get
			{
				return this.filter;
			}
			// Expects a Texture; any other IFilter makes the cast throw, and the error box is
			// shown.
			set
			{
				// Blocks the handlers while the controls are loaded, so the filter is not
				// rewritten with its own values or redrawn once per control.
				updating = true;
				try
				{
					filter = (Texture)value;
					Utility.GetIcon(FormMain.staticVariables, this, filter);
					trackBar1.Value = filter.Amount;
					trackBar2.Value = filter.Angle;
					chkRelief.Checked = filter.Relief;
					// Index1 and Index2 are shown one entry further down their lists, past the
					// blank entry at position 0.
					cmbTexture.SelectedIndex = filter.Index1 + 1;
					cmbPattern.SelectedIndex = filter.Index2 + 1;
					if(filter.Image != null)
					{
						Utility.FitPicture(panelTexture, picTexture, filter.Image, 0);
					}
					preview.Filter = filter;
				}
				catch(Exception error)
				{
					MyMsgBox.ErrorBoxDev(this, error);
				}
				updating = false;
			}
		}

		/// <summary>
		/// Matches the bottom strip's height to the button panel and centres that panel in it; for
		/// example, 692 wide minus 584 wide, divided by 2, gives x = 54. Skipped when the window is
		/// minimized.
		/// </summary>
		void ResizeForm()
		{
			if(this.WindowState == FormWindowState.Minimized)
			{
				return;
			}
			panel2.Height = panel1.Height;
			panel1.Location = new Point((panel2.Width - panel1.Width)/2, 0);
		}

		private void TextureForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Picks random settings: relief on, intensity 20 to 100, angle 0 to 360, and either a
		/// pattern or a texture but never both. The other list is set back to its blank entry.
		/// </summary>
		private void preview_RandomValues(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			updating = true;
			try
			{
				Random rnd = new Random();
				filter.relief = chkRelief.Checked = true;
				trackBar1.Value = 20 + rnd.Next(81);
				filter.Amount = trackBar1.Value;
				trackBar2.Value = rnd.Next(361);
				filter.Angle = trackBar2.Value;
				if(rnd.Next(2) == 0)
				{
					// With 35 pattern items this gives 1 + 0..33, so 1 to 34, and the blank entry
					// is never chosen.
					cmbPattern.SelectedIndex = 1 + rnd.Next(cmbPattern.Items.Count - 1);
					cmbTexture.SelectedIndex = 0;
					filter.Index2 = cmbPattern.SelectedIndex;
				}
				else
				{
					// With 43 texture items this gives 1 to 42.
					cmbTexture.SelectedIndex = 1 + rnd.Next(cmbTexture.Items.Count - 1);
					cmbPattern.SelectedIndex = 0;
					filter.Index1 = cmbTexture.SelectedIndex;
				}
				if(filter.Image != null)
				{
					Utility.FitPicture(panelTexture, picTexture, filter.Image, 0);
				}
				// The filter's fields are already set, so only one redraw is needed after all
				// controls change.
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			updating = false;
			this.Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		/// <summary>
		/// Choosing the blank entry changes nothing, so a texture stays in use until a pattern
		/// replaces it.
		/// </summary>
		private void cmbTexture_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(updating)
			{
				return;
			}
			if(filter == null || cmbTexture.SelectedIndex == 0)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cmbTexture.Refresh();
				// The texture and the pattern are used one at a time, so the pattern list is reset
				// to blank below.
				filter.Index1 = cmbTexture.SelectedIndex;
				if(cmbPattern.Items.Count > 0)
				{
					// This raises the pattern handler, but that handler returns on index 0, so the
					// two lists do not reset each other in a loop.
					cmbPattern.SelectedIndex = 0;
				}
				if(filter.Image != null)
				{
					Utility.FitPicture(panelTexture, picTexture, filter.Image, 0);
				}
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Loads an image file as the texture, and the thumbnail and the preview are updated to
		/// show it.
		/// </summary>
		private void btnOpen_Click(object sender, System.EventArgs e)
		{
			if(updating)
			{
				return;
			}
			try
			{
				string filename = Utility.OpenFile("");
				// Nothing happens when the file dialog returns an empty name.
				if(filename != "")
				{
					this.Cursor = Cursors.WaitCursor;
					try
					{
						// Repaints the form, now that the file dialog has closed, before the slow
						// load starts.
						this.Refresh();
						filter.Image = MyImage.FromFile(filename);
						if(filter.Image != null)
						{
							Utility.FitPicture(panelTexture, picTexture, filter.Image, 0);
						}
						preview.RefreshFilter();
					}
					catch(Exception error)
					{
						// Load errors get the open-file message with the file name; other errors
						// fall through to the general box.
						MyMsgBox.ErrorBoxOpen(this, error, filename, FormMain.staticVariables);
					}
				}
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Mirror of the texture handler. A chosen pattern resets the texture list to blank, and
		/// the blank entry is ignored.
		/// </summary>
		private void cmbPattern_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(updating)
			{
				return;
			}
			if(filter == null || cmbPattern.SelectedIndex == 0)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				cmbPattern.Refresh();
				filter.Index2 = cmbPattern.SelectedIndex;
				if(cmbTexture.Items.Count > 0)
				{
					cmbTexture.SelectedIndex = 0;
				}
				if(filter.Image != null)
				{
					Utility.FitPicture(panelTexture, picTexture, filter.Image, 0);
				}
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		private void chkRelief_CheckedChanged(object sender, System.EventArgs e)
		{
			if(updating)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				filter.Relief = chkRelief.Checked;
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Runs only when the slider is released, so one drag causes a single redraw, and not one
		/// per step. It also returns when the value did not change.
		/// </summary>
		private void trackBar1_SliderMouseUp(object sender, System.EventArgs e)
		{
			if(updating || filter.Amount == trackBar1.Value)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				filter.Amount = trackBar1.Value;
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Same as the intensity slider, applied to the angle.
		/// </summary>
		private void trackBar2_SliderMouseUp(object sender, System.EventArgs e)
		{
			if(updating || filter.Angle == trackBar2.Value)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				filter.Angle = trackBar2.Value;
				preview.RefreshFilter();
			}
			catch(Exception error)
			{
				MyMsgBox.ErrorBoxDev(this, error);
			}
			this.Cursor = Cursors.Default;
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.EID_Texture);
		}
	}
}
