/*
 * Shows a filter's preview above a row of sliders, one for each integer parameter, with OK and
 * Cancel below. The constructor lays out `ints` sliders, each 28 pixels below the last, and grows
 * the bottom panels by 28 for each slider after the first. Setting Filter passes the filter to the
 * Preview control and loads every slider while `updating` is raised. Slider drags and releases go
 * to FilterInfo.SetIntParameter with the slider's 1-based number. Only the Filter setter assigns
 * `info`, so those handlers rely on it having run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>Previews one filter and edits its integer parameter (JPEG quality); PreviewForm2 derives from it.</summary>
	public class PreviewForm1 : System.Windows.Forms.Form
	{
		private StaticVariables staticVariables;
		private HelpDelegate helpDelegate;
		private IFilter filter;
		private FilterInfo info;
		private bool updating;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private Preview preview;
		/// <summary>Parameter n (from 1) is at index n - 1.</summary>
		private MyTrackbar[] trackBars;
		private System.ComponentModel.Container components = null;

		#region Create, init and close
		/// <summary>Without helpDelegate the help button is hidden.</summary>
		public PreviewForm1(StaticVariables staticVariables, HelpDelegate helpDelegate)
			: this(staticVariables, helpDelegate, 1)
		{
		}

		/// <summary>
		/// ints is the number of sliders; PreviewForm2 passes 2 and the public constructor passes
		/// 1.
		/// </summary>
		protected PreviewForm1(StaticVariables staticVariables, HelpDelegate helpDelegate, int ints)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;

			// This must run first because it creates preview, which the next line uses.
			InitializeComponent(ints);
			preview.HelpVisible = (helpDelegate != null);

			new SortTabIndex().Sort(this);
			Utility.SetWindowSize(this, 700, 600);
		}

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// With ints = 2, extra is 28: panel1 is 120 high, the buttons sit at y 88 and the preview
		/// starts 446 high.
		/// </summary>
		private void InitializeComponent(int ints)
		{
			int extra = 28 * (ints - 1);
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.trackBars = new MyTrackbar[ints];
			for (int i = 0; i < ints; i++)
				this.trackBars[i] = new FotoviewLibrary.MyTrackbar();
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
			this.panel1.Size = new System.Drawing.Size(584, 92 + extra);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 60 + extra);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(212, 60 + extra);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			for (int i = ints - 1; i >= 0; i--)
				this.groupBox1.Controls.Add(this.trackBars[i]);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 48 + extra);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			// 
			// trackBars
			// 
			for (int i = 0; i < ints; i++)
			{
				this.trackBars[i].GradientColor1 = System.Drawing.Color.Black;
				this.trackBars[i].GradientColor2 = System.Drawing.Color.White;
				this.trackBars[i].Location = new System.Drawing.Point(8, 16 + 28 * i);
				this.trackBars[i].Name = "trackBar" + (i + 1);
				this.trackBars[i].Size = new System.Drawing.Size(552, 24);
				this.trackBars[i].TabIndex = 1 + i;
				this.trackBars[i].ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
				this.trackBars[i].SliderMouseUp += new System.EventHandler(this.trackBar_SliderMouseUp);
			}
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 474 - extra);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 92 + extra);
			this.panel2.TabIndex = 8;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 474 - extra);
			this.preview.TabIndex = 2;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// PreviewForm1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Name = this.GetType().Name;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = this.GetType().Name;
			this.Load += new System.EventHandler(this.PreviewForm1_Load);
			this.Resize += new System.EventHandler(this.PreviewForm1_Resize);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Properties
		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}

		public IFilter Filter
		{
			// Reads the preview's filter, which the setter sets to the same object as the field.
			get { return preview.Filter; }
			set
			{
				filter = value;
				info = filter.GetFilterInfo();

				// Keeps the handler from taking the loading of values for an edit.
				updating = true;

				int language = staticVariables.language;

				Utility.GetIcon(staticVariables, this, filter);

				preview.Filter = filter;
				preview.UndoRedoVisible = true;
				preview.Init(staticVariables);

				cancelButton.Text = LP.Text(language, LanguageItem.cancel);

				this.Text = filter.Name(language);

				for (int i = 0; i < trackBars.Length; i++)
					info.InitIntParameter(i + 1, language, trackBars[i]);

				updating = false;
			}
		}
		#endregion

		#region Private methods
		private void PreviewForm1_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void ResizeForm()
		{
			if (this.WindowState == FormWindowState.Minimized)
				return;

			panel2.Height = panel1.Height;
			// Centres panel1 in panel2; a 692-wide panel2 and a 584-wide panel1 put it at x 54.
			panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
		}

		private void PreviewForm1_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void trackBar_ValueChanged(object sender, System.EventArgs e)
		{
			MyTrackbar trackBar = (MyTrackbar)sender;
			// IndexOf + 1 turns the slider's array index into its parameter number; the last
			// argument is true while the value changes and false on mouse-up.
			info.SetIntParameter(this, preview, updating, Array.IndexOf(trackBars, trackBar) + 1, trackBar.Value, true);
		}

		private void trackBar_SliderMouseUp(object sender, System.EventArgs e)
		{
			MyTrackbar trackBar = (MyTrackbar)sender;
			info.SetIntParameter(this, preview, updating, Array.IndexOf(trackBars, trackBar) + 1, trackBar.Value, false);
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			try
			{
				if (helpDelegate != null)
					helpDelegate(filter.GetEffectType());
			}
			catch (Exception ex)
			{
				// A failing help delegate is reported in a box instead of escaping the event
				// handler.
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void preview_RefreshControls(object sender, EventArgs e)
		{
			// Reassigning the filter reloads the sliders from it.
			this.Filter = this.Filter;
		}
		#endregion
	}
}
