/*
 * A dialog for the picture frame effect: a preview control shows the filtered image, and a single
 * slider edits the filter's integer parameter 1. The caller runs Init, then sets Image and Filter;
 * setting Filter loads the slider and refreshes the preview. Slider moves go to the filter info
 * together with the updating flag, and the preview's RefreshControls event sets Filter again to
 * reload the slider.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	/// <summary>Dialog of the picture frame effect.</summary>
	public class PictureFrameForm : Form
	{
		int                      language = -1;
		PictureFrame             filter;
		FilterInfo               info;
		bool                     updating;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.MyTrackbar trackBar1;
		private FotoviewLibrary.Preview preview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PictureFrameForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.PictureFrame);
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
			this.panel1.Size = new System.Drawing.Size(436, 84);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(220, 56);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(136, 56);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 44);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// trackBar1
			// 
			this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
			this.trackBar1.GradientColor2 = System.Drawing.Color.White;
			this.trackBar1.Location = new System.Drawing.Point(12, 14);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(396, 24);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 480);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 86);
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
			this.preview.Size = new System.Drawing.Size(692, 480);
			this.preview.TabIndex = 0;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// PictureFrameForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = "PictureFrameForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Picture Frame";
			this.Load += new System.EventHandler(this.PictureFrameForm_Load);
			this.Resize += new System.EventHandler(this.PictureFrameForm_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public void Init()
		{
			language = FormMain.staticVariables.language;

			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(FormMain.staticVariables);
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
				// The cast throws InvalidCastException for any filter that is not a PictureFrame.
				filter = (PictureFrame)value;
				info = filter.GetFilterInfo();
				// updating is true while InitIntParameter loads the slider, and
				// trackBar1_ValueChanged passes that flag on to SetIntParameter.
				updating = true;
				preview.Filter = filter;
				Text = filter.Name(language);
				info.InitIntParameter(1, language, trackBar1);
				updating = false;
				preview.RefreshFilter(false);
			}
		}

		private void ResizeForm()
		{
			if (WindowState == FormWindowState.Minimized)
				return;
			// Centres the buttons and slider horizontally; e.g. 692 wide minus 436 gives a left
			// edge of 128.
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void PictureFrameForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void PictureFrameForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.PictureFrame);
		}

		private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Reloads the control from the filter.
			this.Filter = Filter;
		}
	}
}
