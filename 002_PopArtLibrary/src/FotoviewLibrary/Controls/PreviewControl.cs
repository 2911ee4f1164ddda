/*
 * Displays a bitmap in a scrolling panel, centred. It is either fitted to the panel or shown at
 * actual size, and double-clicking or the toolbar button switches between the two. PlacePicture
 * sizes and positions the picture box on every image, mode or panel size change. Open and Save
 * read and write a Filter's settings as text files unless EventsOnly is set or Filter is not a
 * Filter; then they only raise OpenFilter or SaveFilter. Default, Random and Help only raise
 * events for the host to act on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace FotoviewLibrary.Controls
{
	/// <summary>Shows a finished picture, fitted or at actual size, with a toolbar for the filter's settings.</summary>
	public class PreviewControl : UserControl
	{
		private ToolStrip toolStrip;
		private ToolStripButton btnOpen;
		private ToolStripButton btnSave;
		private ToolStripButton btnDefault;
		private ToolStripButton btnRandom;
		private ToolStripButton btnSizeMode;
		private ToolStripButton btnHelp;
		private Panel panelView;
		private PictureBox picture;

		private int language = (int)global::Language.English;
		/// <summary>
		/// Only referenced, never disposed here.
		/// </summary>
		private Bitmap image;
		/// <summary>
		/// StretchImage means fit to the window and Normal means actual size. The picture box
		/// itself always stretches, and PlacePicture gives it the size.
		/// </summary>
		private PictureBoxSizeMode sizeMode = PictureBoxSizeMode.StretchImage;
		private IFilter filter;
		private bool eventsOnly;

		public event EventHandler DefaultValues;
		public event EventHandler Help;
		public event EventHandler OpenFilter;
		public event EventHandler RandomValues;
		/// <summary>Settings were opened; the dialog reloads its controls.</summary>
		public event EventHandler RefreshControls;
		public event EventHandler SaveFilter;
		public event EventHandler SizeModeChanged;

		public PreviewControl()
		{
			InitializeComponent();
			UpdateSizeModeButton();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.btnOpen = new System.Windows.Forms.ToolStripButton();
			this.btnSave = new System.Windows.Forms.ToolStripButton();
			this.btnDefault = new System.Windows.Forms.ToolStripButton();
			this.btnRandom = new System.Windows.Forms.ToolStripButton();
			this.btnSizeMode = new System.Windows.Forms.ToolStripButton();
			this.btnHelp = new System.Windows.Forms.ToolStripButton();
			this.panelView = new System.Windows.Forms.Panel();
			this.picture = new System.Windows.Forms.PictureBox();
			this.toolStrip.SuspendLayout();
			this.panelView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnOpen,
			this.btnSave,
			this.btnDefault,
			this.btnRandom,
			this.btnSizeMode,
			this.btnHelp});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(400, 25);
			this.toolStrip.TabIndex = 0;
			// 
			// btnOpen
			// 
			this.btnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Text = "Open";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnSave.Name = "btnSave";
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnDefault
			// 
			this.btnDefault.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Text = "Default";
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			// 
			// btnRandom
			// 
			this.btnRandom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnRandom.Name = "btnRandom";
			this.btnRandom.Text = "Random";
			this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
			// 
			// btnSizeMode
			// 
			this.btnSizeMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnSizeMode.Name = "btnSizeMode";
			this.btnSizeMode.Text = "1:1";
			this.btnSizeMode.Click += new System.EventHandler(this.btnSizeMode_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// panelView
			// 
			this.panelView.AutoScroll = true;
			this.panelView.Controls.Add(this.picture);
			this.panelView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelView.Location = new System.Drawing.Point(0, 25);
			this.panelView.Name = "panelView";
			this.panelView.Size = new System.Drawing.Size(400, 275);
			this.panelView.TabIndex = 1;
			this.panelView.Resize += new System.EventHandler(this.panelView_Resize);
			// 
			// picture
			// 
			this.picture.Location = new System.Drawing.Point(0, 0);
			this.picture.Name = "picture";
			this.picture.Size = new System.Drawing.Size(1, 1);
			this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picture.TabIndex = 0;
			this.picture.TabStop = false;
			this.picture.DoubleClick += new System.EventHandler(this.picture_DoubleClick);
			// 
			// PreviewControl
			// 
			this.Controls.Add(this.panelView);
			this.Controls.Add(this.toolStrip);
			this.Name = "PreviewControl";
			this.Size = new System.Drawing.Size(400, 300);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panelView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		public IFilter Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		/// <summary>Opening and saving only raise OpenFilter and SaveFilter.</summary>
		public bool EventsOnly
		{
			get { return eventsOnly; }
			set { eventsOnly = value; }
		}

		public bool ShowToolbar
		{
			get { return toolStrip.Visible; }
			set { toolStrip.Visible = value; }
		}

		public PictureBoxSizeMode SizeMode
		{
			get { return sizeMode; }
			set
			{
				// Setting the same mode again does nothing and raises no event.
				if (value == sizeMode)
					return;
				sizeMode = value;
				UpdateSizeModeButton();
				PlacePicture();
				Utility.RaiseEvent(this, SizeModeChanged);
			}
		}

		#endregion

		#region Public methods

		public void Init(StaticVariables staticVariables)
		{
			language = staticVariables.language;
			btnOpen.Text = LP.Name(language, EffectType.et_Open);
			btnSave.Text = LP.Name(language, EffectType.et_Save);
			btnDefault.Text = LP.Text(language, LanguageItem._default_);
			btnRandom.Text = LP.Text(language, LanguageItem.Random);
			btnHelp.Text = LP.Text(language, LanguageItem.Help);
			// Relabels the size button in the new language.
			UpdateSizeModeButton();
		}

		/// <summary>The caller keeps image; newImage false only fits the picture again.</summary>
		public void FitPicture(Bitmap image, bool newImage)
		{
			this.image = image;
			picture.Image = image;
			PlacePicture();
			if (newImage)
				picture.Invalidate();
		}

		/// <summary>fitToWindow also switches to fitting the window.</summary>
		public void FitPicture(Bitmap image, bool newImage, bool fitToWindow)
		{
			if (fitToWindow)
				SizeMode = PictureBoxSizeMode.StretchImage;
			FitPicture(image, newImage);
		}

		public void ActualSize()
		{
			SizeMode = PictureBoxSizeMode.Normal;
		}

		public void FitToWindow()
		{
			SizeMode = PictureBoxSizeMode.StretchImage;
		}

		/// <summary>Shows no picture until the next FitPicture.</summary>
		public void Hide(bool refresh)
		{
			image = null;
			picture.Image = null;
			PlacePicture();
			if (refresh)
				Refresh();
		}

		#endregion

		private void UpdateSizeModeButton()
		{
			// The button names the mode a click would switch to, not the current one.
			btnSizeMode.Text = sizeMode == PictureBoxSizeMode.Normal ? LP.Name(language, EffectType.et_FitToWindow) : LP.Name(language, EffectType.et_ActualSize);
		}

		private void PlacePicture()
		{
			Size area = panelView.ClientSize;
			// With no valid image or an empty panel the picture box shrinks to 1 by 1.
			if (!Utility.ValidBitmap(image) || area.Width <= 0 || area.Height <= 0)
			{
				picture.Bounds = new Rectangle(0, 0, 1, 1);
				return;
			}
			Size size = image.Size;
			if (sizeMode != PictureBoxSizeMode.Normal)
			{
				RectangleF rect = Utility.FitPicture(new Rectangle(Point.Empty, area), image.Width, image.Height, 0);
				// Fitted size from Utility.FitPicture, kept at least 1 by 1.
				size = new Size(Math.Max(1, (int)rect.Width), Math.Max(1, (int)rect.Height));
			}
			// Scrolling back to the origin first makes the new bounds count from the panel's
			// top-left corner.
			panelView.AutoScrollPosition = Point.Empty;
			// Centred when smaller than the panel: a 400 by 275 area and a 200 by 100 image at
			// actual size give (100, 87). A larger image sits at 0 and the panel scrolls.
			picture.Bounds = new Rectangle(Math.Max(0, (area.Width - size.Width) / 2), Math.Max(0, (area.Height - size.Height) / 2), size.Width, size.Height);
		}

		private void panelView_Resize(object sender, EventArgs e)
		{
			PlacePicture();
		}

		private void picture_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				SizeMode = sizeMode == PictureBoxSizeMode.Normal ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		#region Toolbar

		private void btnOpen_Click(object sender, EventArgs e)
		{
			try
			{
				// Anything that is not a Filter, null included, goes to the host through
				// OpenFilter.
				Filter f = filter as Filter;
				if (eventsOnly || f == null)
				{
					Utility.RaiseEvent(this, OpenFilter);
					return;
				}
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Filter = "*.txt|*.txt|*.*|*.*";
					if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
						return;
					// Cancelling returns without an event. After a load, RefreshControls asks the
					// dialog to reload its controls from the filter.
					f.Open(File.ReadAllText(dialog.FileName));
				}
				Utility.RaiseEvent(this, RefreshControls);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				Filter f = filter as Filter;
				if (eventsOnly || f == null)
				{
					Utility.RaiseEvent(this, SaveFilter);
					return;
				}
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = "*.txt|*.txt|*.*|*.*";
					// The suggested file name is the effect type followed by ".txt".
					dialog.FileName = f.GetEffectType() + ".txt";
					if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
						File.WriteAllText(dialog.FileName, f.Save());
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnDefault_Click(object sender, EventArgs e)
		{
			try
			{
				Utility.RaiseEvent(this, DefaultValues);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnRandom_Click(object sender, EventArgs e)
		{
			try
			{
				Utility.RaiseEvent(this, RandomValues);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnSizeMode_Click(object sender, EventArgs e)
		{
			try
			{
				SizeMode = sizeMode == PictureBoxSizeMode.Normal ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			try
			{
				Utility.RaiseEvent(this, Help);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		#endregion
	}
}
