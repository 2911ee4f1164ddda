/*
 * Edits a GalleryWrap filter with a live preview: two trackbars from 0 to 1000 set its horizontal
 * and vertical pixels, a list of GalleryWrapType names sets its type, and a colour button sets its
 * fill colour. The Filter setter copies the filter's values into these controls while updating is
 * set, so the change events they raise leave the filter alone. After that, each handler writes one
 * control's value into the filter and redraws the preview. A colour choice reaches the filter
 * through the button's BackColorChanged event. Init sets the captions and the title in the chosen
 * language.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
	/// <summary>Dialog of the gallery wrap effect.</summary>
	public class GalleryWrapForm : Form
	{
		int                      language = -1;
		/// <summary>
		/// Built once per dialog as a field initializer, before the constructor body runs, and
		/// reused by every colour click.
		/// </summary>
		ColorPickerForm          colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		GalleryWrap              filter;
		bool                     updating;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackHorizontal;
		private FotoviewLibrary.MyTrackbar trackVertical;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.Label lblColor;
		private System.Windows.Forms.Button btnColor;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GalleryWrapForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.GalleryWrap);
			Utility.SetWindowSize(this, 700, 600);

			// The items follow GalleryWrapType, so the item index is the type.
			cmbType.Items.AddRange(Enum.GetNames(typeof(GalleryWrapType)));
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
			this.trackHorizontal = new FotoviewLibrary.MyTrackbar();
			this.trackVertical = new FotoviewLibrary.MyTrackbar();
			this.lblType = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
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
			this.panel1.Size = new System.Drawing.Size(436, 144);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(220, 116);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(136, 116);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackHorizontal);
			this.groupBox1.Controls.Add(this.trackVertical);
			this.groupBox1.Controls.Add(this.lblType);
			this.groupBox1.Controls.Add(this.cmbType);
			this.groupBox1.Controls.Add(this.lblColor);
			this.groupBox1.Controls.Add(this.btnColor);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 104);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackHorizontal
			// 
			this.trackHorizontal.GradientColor1 = System.Drawing.Color.Black;
			this.trackHorizontal.GradientColor2 = System.Drawing.Color.White;
			this.trackHorizontal.Location = new System.Drawing.Point(12, 14);
			this.trackHorizontal.Maximum = 1000;
			this.trackHorizontal.Minimum = 0;
			this.trackHorizontal.Name = "trackHorizontal";
			this.trackHorizontal.Size = new System.Drawing.Size(396, 24);
			this.trackHorizontal.TabIndex = 1;
			this.trackHorizontal.ValueChanged += new System.EventHandler(this.trackHorizontal_ValueChanged);
			// 
			// trackVertical
			// 
			this.trackVertical.GradientColor1 = System.Drawing.Color.Black;
			this.trackVertical.GradientColor2 = System.Drawing.Color.White;
			this.trackVertical.Location = new System.Drawing.Point(12, 42);
			this.trackVertical.Maximum = 1000;
			this.trackVertical.Minimum = 0;
			this.trackVertical.Name = "trackVertical";
			this.trackVertical.Size = new System.Drawing.Size(396, 24);
			this.trackVertical.TabIndex = 2;
			this.trackVertical.ValueChanged += new System.EventHandler(this.trackVertical_ValueChanged);
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(12, 78);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(31, 13);
			this.lblType.TabIndex = 3;
			this.lblType.Text = "Type";
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(84, 74);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(120, 21);
			this.cmbType.TabIndex = 4;
			this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(228, 78);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(50, 13);
			this.lblColor.TabIndex = 5;
			this.lblColor.Text = "Fill color";
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.White;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor.Location = new System.Drawing.Point(320, 74);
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
			this.panel2.Location = new System.Drawing.Point(0, 420);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 146);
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
			this.preview.Size = new System.Drawing.Size(692, 420);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// GalleryWrapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "GalleryWrapForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Gallery Wrap";
			this.Load += new System.EventHandler(this.GalleryWrapForm_Load);
			this.Resize += new System.EventHandler(this.GalleryWrapForm_Resize);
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
			trackHorizontal.Init(language, LanguageItem.Horizontal);
			trackVertical.Init(language, LanguageItem.Vertical);
			lblType.Text = LP.Text(language, LanguageItem.TYPE);
			lblColor.Text = LP.Text(language, LanguageItem.FillColor);
			Text = LP.Name(language, EffectType.GalleryWrap);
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
					filter = (GalleryWrap)value;

					trackHorizontal.Value = filter.HorizontalPixels;
					trackVertical.Value = filter.VerticalPixels;
					// The index equals the type only while the enum values run 0, 1, 2 in order,
					// since Enum.GetNames lists the names by value.
					cmbType.SelectedIndex = (int)filter.GalleryWrapType;
					// Raises BackColorChanged, which returns early because updating is set.
					btnColor.BackColor = filter.FillColor;

					preview.Filter = filter;
					preview.RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
				// Cleared outside the try, so a failed cast or load does not leave the handlers
				// blocked.
				updating = false;
			}
		}

		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			// With panel2 692 wide and panel1 436 wide, Left is (692 - 436) / 2 = 128.
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void GalleryWrapForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void GalleryWrapForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.GalleryWrap);
		}

		private void trackHorizontal_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.HorizontalPixels = trackHorizontal.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackVertical_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.VerticalPixels = trackVertical.Value;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				// Relies on the list filled in the constructor, where the item index matches the
				// enum value.
				filter.GalleryWrapType = (GalleryWrapType)cmbType.SelectedIndex;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnColor_Click(object sender, System.EventArgs e)
		{
			// The filter is not touched here; btnColor_BackColorChanged copies the button's new
			// BackColor into it.
			Util.SetColor(updating, colorPickerForm, btnColor);
		}

		private void btnColor_BackColorChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			try
			{
				filter.FillColor = btnColor.BackColor;
				preview.RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Assigning the property to itself reruns the setter, which refreshes the preview as well.
		/// </summary>
		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads every control from the filter.
			this.Filter = Filter;
		}
	}
}
