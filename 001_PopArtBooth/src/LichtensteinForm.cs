/*
 * Edits the red settings of a Lichtenstein2 filter with a live preview: a trackbar from 2 to 50
 * sets RedSize, a list of LichStyle names sets RedStyle, and a colour button sets RedColor. The
 * Filter setter copies those three values into the controls while updating is set, so their change
 * events do not write back, and it replaces the designer defaults of size 10 and red. Each handler
 * then writes one value into the filter and redraws the preview. A colour choice reaches the
 * filter through the button's BackColorChanged event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	/// <summary>Dialog of the Lichtenstein effect.</summary>
	public class LichtensteinForm : Form
	{
		int                      language = -1;
		/// <summary>
		/// One picker per dialog, created before the constructor body runs and reused on every
		/// colour click.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		Lichtenstein2            filter;
		bool                     updating;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackSize;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.ComboBox cmbStyle;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.Button btnColor;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LichtensteinForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.Lichtenstein);
			Utility.SetWindowSize(this, 700, 600);

			// The items follow LichStyle, so the item index is the style.
			cmbStyle.Items.AddRange(Enum.GetNames(typeof(LichStyle)));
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
			this.trackSize = new FotoviewLibrary.MyTrackbar();
			this.lblStyle = new System.Windows.Forms.Label();
			this.cmbStyle = new System.Windows.Forms.ComboBox();
			this.lblColor = new System.Windows.Forms.Label();
			this.btnColor = new System.Windows.Forms.Button();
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
			this.panel1.Size = new System.Drawing.Size(436, 116);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(220, 88);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(136, 88);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackSize);
			this.groupBox1.Controls.Add(this.lblStyle);
			this.groupBox1.Controls.Add(this.cmbStyle);
			this.groupBox1.Controls.Add(this.lblColor);
			this.groupBox1.Controls.Add(this.btnColor);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 76);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackSize
			// 
			this.trackSize.GradientColor1 = System.Drawing.Color.Black;
			this.trackSize.GradientColor2 = System.Drawing.Color.White;
			this.trackSize.Location = new System.Drawing.Point(12, 14);
			this.trackSize.Maximum = 50;
			this.trackSize.Minimum = 2;
			this.trackSize.Name = "trackSize";
			this.trackSize.Size = new System.Drawing.Size(396, 24);
			this.trackSize.TabIndex = 1;
			this.trackSize.Value = 10;
			this.trackSize.ValueChanged += new System.EventHandler(this.trackSize_ValueChanged);
			// 
			// lblStyle
			// 
			this.lblStyle.AutoSize = true;
			this.lblStyle.Location = new System.Drawing.Point(12, 50);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(30, 13);
			this.lblStyle.TabIndex = 3;
			this.lblStyle.Text = "Style";
			// 
			// cmbStyle
			// 
			this.cmbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStyle.Location = new System.Drawing.Point(84, 46);
			this.cmbStyle.Name = "cmbStyle";
			this.cmbStyle.Size = new System.Drawing.Size(120, 21);
			this.cmbStyle.TabIndex = 4;
			this.cmbStyle.SelectedIndexChanged += new System.EventHandler(this.cmbStyle_SelectedIndexChanged);
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(228, 50);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(31, 13);
			this.lblColor.TabIndex = 5;
			this.lblColor.Text = "Color";
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.Red;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor.Location = new System.Drawing.Point(320, 46);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(22, 22);
			this.btnColor.TabIndex = 6;
			this.btnColor.UseVisualStyleBackColor = false;
			this.btnColor.BackColorChanged += new System.EventHandler(this.btnColor_BackColorChanged);
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 448);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 118);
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
			this.preview.Size = new System.Drawing.Size(692, 448);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// LichtensteinForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "LichtensteinForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Lichtenstein";
			this.Load += new System.EventHandler(this.LichtensteinForm_Load);
			this.Resize += new System.EventHandler(this.LichtensteinForm_Resize);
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
			trackSize.Init(language, LanguageItem.Size);
			lblStyle.Text = LP.Text(language, LanguageItem.LABEL_STYLE);
			lblColor.Text = LP.Text(language, LanguageItem.Color);
			Text = LP.Name(language, EffectType.Lichtenstein);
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
					// Only Lichtenstein2 is accepted; any other filter throws before the field
					// changes, the error box shows it and the controls keep their values.
					filter = (Lichtenstein2)value;

					trackSize.Value = filter.RedSize;
					// The index equals the style only while the LichStyle values run 0, 1, 2 in
					// order, since the list holds the Enum.GetNames output.
					cmbStyle.SelectedIndex = (int)filter.RedStyle;
					btnColor.BackColor = filter.RedColor;

					preview.Filter = filter;
					preview.RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Cleared outside the try, so a failed load does not block later edits.
				updating = false;
			}
		}

		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			// (692 - 436) / 2 puts the 436-wide panel at 128 in a 692-wide window.
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void LichtensteinForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void LichtensteinForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.Lichtenstein);
		}

		private void trackSize_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.RedSize = trackSize.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void cmbStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.RedStyle = (LichStyle)cmbStyle.SelectedIndex;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor_Click(object sender, System.EventArgs e)
		{
			// The filter is written only in btnColor_BackColorChanged, which reads the button's
			// new BackColor.
			Util.SetColor(updating, colorPickerForm, btnColor);
		}

		private void btnColor_BackColorChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.RedColor = btnColor.BackColor;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Assigning the property to itself reruns the setter, so the preview is redrawn too.
		/// </summary>
		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads every control from the filter.
			this.Filter = Filter;
		}
	}
}
