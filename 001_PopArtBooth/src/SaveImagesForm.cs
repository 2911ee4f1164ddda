/*
 * Dialog for where and how the booth's photos are saved: folder, start of the file names, format,
 * JPG quality and two GIF settings. Init reads the stored values from FormMain.settings and clamps
 * them to the ranges of their spinners. It relabels the form when the language has changed and
 * then fills the controls. OK checks that the folder exists, copies the controls into the fields
 * and stores all of them except the folder; the getters expose the fields.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Folder, file names, format and quality of the photos the booth saves.</summary>
	public class SaveImagesForm : Form
	{
		/// <summary>
		/// Lower-case extensions in list order; the combo shows them upper-case at the same
		/// indexes, so a combo index maps back here.
		/// </summary>
		static readonly string[] formats = { "bmp", "jpg", "gif", "png", "tif" };

		/// <summary>
		/// Starts at -1, so the first Init relabels unless the current language is -1.
		/// </summary>
		int language = -1;
		string outputFolder = "";
		string outputformat = "jpg";
		string sequence = "photo";
		int quality = 100;
		int transparencyThreshold = 128;
		int ditheringLevel = 7;

		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.TextBox txtFolder;
		private System.Windows.Forms.Button btnFolder;
		private System.Windows.Forms.Label lblSequence;
		private System.Windows.Forms.TextBox txtSequence;
		private System.Windows.Forms.Label lblFormat;
		private System.Windows.Forms.ComboBox cmbFormat;
		private System.Windows.Forms.Label lblQuality;
		private System.Windows.Forms.NumericUpDown numQuality;
		private System.Windows.Forms.Label lblThreshold;
		private System.Windows.Forms.NumericUpDown numThreshold;
		private System.Windows.Forms.Label lblDithering;
		private System.Windows.Forms.NumericUpDown numDithering;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SaveImagesForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);
			Utility.GetIcon(FormMain.staticVariables, this, EffectType.et_Save);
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
			this.lblFolder = new System.Windows.Forms.Label();
			this.txtFolder = new System.Windows.Forms.TextBox();
			this.btnFolder = new System.Windows.Forms.Button();
			this.lblSequence = new System.Windows.Forms.Label();
			this.txtSequence = new System.Windows.Forms.TextBox();
			this.lblFormat = new System.Windows.Forms.Label();
			this.cmbFormat = new System.Windows.Forms.ComboBox();
			this.lblQuality = new System.Windows.Forms.Label();
			this.numQuality = new System.Windows.Forms.NumericUpDown();
			this.lblThreshold = new System.Windows.Forms.Label();
			this.numThreshold = new System.Windows.Forms.NumericUpDown();
			this.lblDithering = new System.Windows.Forms.Label();
			this.numDithering = new System.Windows.Forms.NumericUpDown();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			((System.ComponentModel.ISupportInitialize)(this.numQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numDithering)).BeginInit();
			this.SuspendLayout();
			// 
			// lblFolder
			// 
			this.lblFolder.Location = new System.Drawing.Point(12, 15);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new System.Drawing.Size(120, 20);
			this.lblFolder.TabIndex = 0;
			this.lblFolder.Text = "Folder";
			// 
			// txtFolder
			// 
			this.txtFolder.Location = new System.Drawing.Point(140, 12);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new System.Drawing.Size(228, 20);
			this.txtFolder.TabIndex = 1;
			// 
			// btnFolder
			// 
			this.btnFolder.Location = new System.Drawing.Point(372, 11);
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.Size = new System.Drawing.Size(28, 22);
			this.btnFolder.TabIndex = 2;
			this.btnFolder.Text = "...";
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			// 
			// lblSequence
			// 
			this.lblSequence.Location = new System.Drawing.Point(12, 43);
			this.lblSequence.Name = "lblSequence";
			this.lblSequence.Size = new System.Drawing.Size(120, 20);
			this.lblSequence.TabIndex = 3;
			this.lblSequence.Text = "File name";
			// 
			// txtSequence
			// 
			this.txtSequence.Location = new System.Drawing.Point(140, 40);
			this.txtSequence.Name = "txtSequence";
			this.txtSequence.Size = new System.Drawing.Size(260, 20);
			this.txtSequence.TabIndex = 4;
			// 
			// lblFormat
			// 
			this.lblFormat.Location = new System.Drawing.Point(12, 71);
			this.lblFormat.Name = "lblFormat";
			this.lblFormat.Size = new System.Drawing.Size(120, 20);
			this.lblFormat.TabIndex = 5;
			this.lblFormat.Text = "Format";
			// 
			// cmbFormat
			// 
			this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFormat.Location = new System.Drawing.Point(140, 68);
			this.cmbFormat.Name = "cmbFormat";
			this.cmbFormat.Size = new System.Drawing.Size(80, 21);
			this.cmbFormat.TabIndex = 6;
			this.cmbFormat.SelectedIndexChanged += new System.EventHandler(this.cmbFormat_SelectedIndexChanged);
			// 
			// lblQuality
			// 
			this.lblQuality.Location = new System.Drawing.Point(12, 99);
			this.lblQuality.Name = "lblQuality";
			this.lblQuality.Size = new System.Drawing.Size(120, 20);
			this.lblQuality.TabIndex = 7;
			this.lblQuality.Text = "JPG quality";
			// 
			// numQuality
			// 
			this.numQuality.Location = new System.Drawing.Point(140, 96);
			this.numQuality.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
			this.numQuality.Name = "numQuality";
			this.numQuality.Size = new System.Drawing.Size(80, 20);
			this.numQuality.TabIndex = 8;
			// 
			// lblThreshold
			// 
			this.lblThreshold.Location = new System.Drawing.Point(12, 127);
			this.lblThreshold.Name = "lblThreshold";
			this.lblThreshold.Size = new System.Drawing.Size(120, 20);
			this.lblThreshold.TabIndex = 9;
			this.lblThreshold.Text = "Threshold";
			// 
			// numThreshold
			// 
			this.numThreshold.Location = new System.Drawing.Point(140, 124);
			this.numThreshold.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			this.numThreshold.Name = "numThreshold";
			this.numThreshold.Size = new System.Drawing.Size(80, 20);
			this.numThreshold.TabIndex = 10;
			// 
			// lblDithering
			// 
			this.lblDithering.Location = new System.Drawing.Point(12, 155);
			this.lblDithering.Name = "lblDithering";
			this.lblDithering.Size = new System.Drawing.Size(120, 20);
			this.lblDithering.TabIndex = 11;
			this.lblDithering.Text = "Dithering";
			// 
			// numDithering
			// 
			this.numDithering.Location = new System.Drawing.Point(140, 152);
			this.numDithering.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.numDithering.Name = "numDithering";
			this.numDithering.Size = new System.Drawing.Size(80, 20);
			this.numDithering.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(232, 188);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(320, 188);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Text = "Cancel";
			// 
			// SaveImagesForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(412, 224);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.numDithering);
			this.Controls.Add(this.lblDithering);
			this.Controls.Add(this.numThreshold);
			this.Controls.Add(this.lblThreshold);
			this.Controls.Add(this.numQuality);
			this.Controls.Add(this.lblQuality);
			this.Controls.Add(this.cmbFormat);
			this.Controls.Add(this.lblFormat);
			this.Controls.Add(this.txtSequence);
			this.Controls.Add(this.lblSequence);
			this.Controls.Add(this.btnFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.lblFolder);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveImagesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Save";
			((System.ComponentModel.ISupportInitialize)(this.numQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numDithering)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public void Init()
		{
			Settings settings = FormMain.settings;
			outputformat = settings.GetString("SaveFormat", "jpg").ToLower();
			// An unknown stored format falls back to jpg, so the combo index set below is never
			// -1.
			if (Array.IndexOf(formats, outputformat) < 0)
			{
				outputformat = "jpg";
			}
			sequence = settings.GetString("SaveSequence", "photo");
			// For example, a stored quality of 150 becomes 100. These ranges match the spinners'
			// maxima, so the Value assignments below stay in range.
			quality = Utility.Clamp(settings.GetInt32("SaveQuality", 100), 0, 100);
			transparencyThreshold = Utility.Clamp(settings.GetInt32("SaveThreshold", 128), 0, 255);
			ditheringLevel = Utility.Clamp(settings.GetInt32("SaveDithering", 7), 0, 10);

			if (language != FormMain.staticVariables.language)
			{
				language = FormMain.staticVariables.language;
				Text = LP.Name(language, EffectType.et_Save);
				lblFolder.Text = LP.Text(language, LanguageItem.folder);
				lblQuality.Text = LP.Text(language, LanguageItem.DEFINITION);
				lblThreshold.Text = LP.Text(language, LanguageItem.Threshold);
				lblDithering.Text = LP.Text(language, LanguageItem.csDithering);
				cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			}

			// Items are rebuilt on each call; setting SelectedIndex afterwards raises
			// cmbFormat_SelectedIndexChanged, which enables the matching spinners.
			cmbFormat.Items.Clear();
			foreach (string format in formats)
			{
				cmbFormat.Items.Add(format.ToUpper());
			}
			cmbFormat.SelectedIndex = Array.IndexOf(formats, outputformat);
			txtSequence.Text = sequence;
			numQuality.Value = quality;
			numThreshold.Value = transparencyThreshold;
			numDithering.Value = ditheringLevel;
			// The folder is the only value not read from the settings; it keeps whatever
			// OutputFolder or the last OK set.
			txtFolder.Text = outputFolder;
		}

		public string OutputFolder
		{
			get { return outputFolder; }
			set
			{
				outputFolder = value;
				// Keeps the text box in step, since OK reads the folder from there.
				txtFolder.Text = value;
			}
		}

		public string Outputformat
		{
			get { return outputformat; }
		}

		/// <summary>The start of the file names; a running number follows.</summary>
		public string Sequence
		{
			get { return sequence; }
		}

		/// <summary>JPG, 0..100.</summary>
		public int Quality
		{
			get { return quality; }
		}

		/// <summary>GIF: pixels with less alpha (0..255) become transparent.</summary>
		public int TransparencyThreshold
		{
			get { return transparencyThreshold; }
		}

		/// <summary>GIF: 0 (none) .. 10.</summary>
		public int DitheringLevel
		{
			get { return ditheringLevel; }
		}

		private void cmbFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Math.Max maps the -1 index of an empty or cleared combo to bmp.
				string format = formats[Math.Max(0, cmbFormat.SelectedIndex)];
				// Quality applies only to jpg, threshold and dithering only to gif; png, for
				// example, disables all three.
				numQuality.Enabled = (format == "jpg");
				numThreshold.Enabled = numDithering.Enabled = (format == "gif");
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the browser at the folder as typed.
				folderBrowserDialog.SelectedPath = txtFolder.Text;
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					txtFolder.Text = folderBrowserDialog.SelectedPath;
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>The dialog stays open while the output folder does not exist.</summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Checks the text as typed; when the check fails, the fields keep their old
				// values.
				if (!Directory.Exists(txtFolder.Text))
				{
					MyMsgBox.ErrorBox(this, LanguageItem.li_OutputFolderNotExist, FormMain.staticVariables);
					return;
				}
				outputFolder = txtFolder.Text;
				// Uses the same -1 guard as cmbFormat_SelectedIndexChanged.
				outputformat = formats[Math.Max(0, cmbFormat.SelectedIndex)];
				sequence = txtSequence.Text;
				quality = (int)numQuality.Value;
				transparencyThreshold = (int)numThreshold.Value;
				ditheringLevel = (int)numDithering.Value;

				// The folder is not written to the settings.
				Settings settings = FormMain.settings;
				settings.SetString("SaveFormat", outputformat);
				settings.SetString("SaveSequence", sequence);
				settings.SetInt32("SaveQuality", quality);
				settings.SetInt32("SaveThreshold", transparencyThreshold);
				settings.SetInt32("SaveDithering", ditheringLevel);

				// okButton has no DialogResult of its own, so only this line closes the dialog,
				// which lets the folder check above keep it open.
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}
	}
}
