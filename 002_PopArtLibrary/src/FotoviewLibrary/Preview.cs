/*
 * Shows a live, filtered preview of an image inside an effect dialog. Setting Filter or Image,
 * changing opacity, zoom or resize, or calling RefreshFilter only schedules a render. Pending
 * requests collapse into one Render call, which is posted through BeginInvoke. Render rescales the
 * source into a cached view bitmap only when the target size changes, and applies the filter to a
 * clone of it. Undo and redo keep the filter's saved settings as strings in history; stepping
 * through them restores the filter and raises RefreshControls so the dialog reloads its inputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FotoviewLibrary
{
	/// <summary>The live preview of an effect dialog, with zoom, undo, redo, random values, opacity and help.</summary>
	public class Preview : UserControl
	{
		private ToolStrip toolStrip;
		private ToolStripButton btnZoom;
		private ToolStripButton btnUndo;
		private ToolStripButton btnRedo;
		private ToolStripButton btnRandom;
		private ToolStripLabel lblOpacity;
		private ToolStripComboBox cmbOpacity;
		private ToolStripButton btnHelp;
		private Panel panelView;
		private PictureBox picture;

		private int language = (int)global::Language.English;
		private IFilter filter;
		private Bitmap srcImg;
		/// <summary>srcImg scaled to the view, or srcImg itself at 100 %.</summary>
		private Bitmap viewImg;
		/// <summary>
		/// The last rendered result shown by picture; it is disposed when the next result replaces
		/// it.
		/// </summary>
		private Bitmap dstImg;
		private bool zoom100;
		/// <summary>
		/// Set while a Render call is owed, so repeated changes before it runs post only one call.
		/// </summary>
		private bool renderPending;
		/// <summary>
		/// True while ShowOpacity sets the combo, so its SelectedIndexChanged handler ignores that
		/// change.
		/// </summary>
		private bool updating;
		/// <summary>The filter's settings after each change, for undo and redo.</summary>
		private List<string> history = new List<string>();
		/// <summary>
		/// -1 while history is empty; otherwise the entry matching the filter's current settings.
		/// </summary>
		private int historyIndex = -1;

		public event EventHandler Help;
		public event EventHandler RandomValues;
		/// <summary>The settings changed here; the dialog reloads its controls.</summary>
		public event EventHandler RefreshControls;
		/// <summary>Comes before a new rendering, so the dialog can repaint first.</summary>
		public event EventHandler RefreshForm;

		public Preview()
		{
			InitializeComponent();
			UndoRedoVisible = false;
			UpdateButtons();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.btnZoom = new System.Windows.Forms.ToolStripButton();
			this.btnUndo = new System.Windows.Forms.ToolStripButton();
			this.btnRedo = new System.Windows.Forms.ToolStripButton();
			this.btnRandom = new System.Windows.Forms.ToolStripButton();
			this.lblOpacity = new System.Windows.Forms.ToolStripLabel();
			this.cmbOpacity = new System.Windows.Forms.ToolStripComboBox();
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
			this.btnZoom,
			this.btnUndo,
			this.btnRedo,
			this.btnRandom,
			this.lblOpacity,
			this.cmbOpacity,
			this.btnHelp});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(400, 25);
			this.toolStrip.TabIndex = 0;
			// 
			// btnZoom
			// 
			this.btnZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnZoom.Name = "btnZoom";
			this.btnZoom.Text = "1:1";
			this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
			// 
			// btnUndo
			// 
			this.btnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Text = "\u21B6";
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// btnRedo
			// 
			this.btnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnRedo.Name = "btnRedo";
			this.btnRedo.Text = "\u21B7";
			this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
			// 
			// btnRandom
			// 
			this.btnRandom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnRandom.Name = "btnRandom";
			this.btnRandom.Text = "Random";
			this.btnRandom.Click += new System.EventHandler(this.btnRandom_Click);
			// 
			// lblOpacity
			// 
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Text = "Opacity";
			// 
			// cmbOpacity
			// 
			this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpacity.Name = "cmbOpacity";
			this.cmbOpacity.Size = new System.Drawing.Size(64, 25);
			this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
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
			this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
			this.picture.TabIndex = 0;
			this.picture.TabStop = false;
			// 
			// Preview
			// 
			this.Controls.Add(this.panelView);
			this.Controls.Add(this.toolStrip);
			this.Name = "Preview";
			this.Size = new System.Drawing.Size(400, 300);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panelView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			for (int i = 100; i >= 0; i -= 10)
				this.cmbOpacity.Items.Add(i + " %");
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detached before disposing so the PictureBox never holds a disposed bitmap;
				// srcImg belongs to the caller and is left alone.
				picture.Image = null;
				Utility.DisposeImage(ref dstImg);
				Utility.DisposeImage(ref viewImg);
			}
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>A new filter starts a new undo history.</summary>
		public IFilter Filter
		{
			get { return filter; }
			set
			{
				// Setting the same filter again keeps its history but still refreshes opacity,
				// buttons and the render.
				if (value != filter)
				{
					filter = value;
					history.Clear();
					historyIndex = -1;
					AddHistory();
				}
				ShowOpacity();
				UpdateButtons();
				ScheduleRender();
			}
		}

		/// <summary>Kept by reference, not disposed.</summary>
		public Bitmap Image
		{
			get { return srcImg; }
			set
			{
				srcImg = value;
				Utility.DisposeImage(ref viewImg);
				ScheduleRender();
			}
		}

		public Size ImageSize
		{
			get
			{
				if (srcImg == null)
					return Size.Empty;
				// The size the preview renders at, not the source size, unless zoomed to 100 %.
				return ViewSize();
			}
		}

		public bool UndoRedoVisible
		{
			get { return btnUndo.Visible; }
			set { btnUndo.Visible = btnRedo.Visible = value; }
		}

		public bool OpacityVisible
		{
			get { return cmbOpacity.Visible; }
			set { lblOpacity.Visible = cmbOpacity.Visible = value; }
		}

		public bool HelpVisible
		{
			set { btnHelp.Visible = value; }
		}

		#endregion

		#region Public methods

		public void Init(StaticVariables staticVariables)
		{
			language = staticVariables.language;
			btnRandom.Text = LP.Text(language, LanguageItem.Random);
			btnHelp.Text = LP.Text(language, LanguageItem.Help);
			lblOpacity.Text = LP.Text(language, LanguageItem.Opacity);
			UpdateButtons();
		}

		public void RefreshFilter()
		{
			RefreshFilter(true);
		}

		/// <summary>undo keeps the settings as an undo step.</summary>
		public void RefreshFilter(bool undo)
		{
			if (undo)
				AddHistory();
			ScheduleRender();
		}

		/// <summary>Puts back the settings the filter had when it was set, as an undo step.</summary>
		public void Reload()
		{
			if (history.Count == 0)
				return;
			// history[0] is never removed by AddHistory, so it stays the first recorded state.
			// Restoring it is recorded as a new step, so Reload itself can be undone.
			RestoreHistory(history[0]);
			AddHistory();
			Utility.RaiseEvent(this, RefreshControls);
			UpdateButtons();
			ScheduleRender();
		}

		public void Zoom100()
		{
			SetZoom(true);
		}

		#endregion

		#region Undo

		private string GetState()
		{
			if (filter == null)
				return null;
			try
			{
				Filter f = filter as Filter;
				// Filter subclasses save their full state; other IFilter implementations save only
				// their FilterInfo. A failure returns null, and AddHistory then records nothing.
				return f != null ? f.Save() : filter.GetFilterInfo().Save();
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void RestoreHistory(string state)
		{
			Filter f = filter as Filter;
			if (f != null)
				f.Open(state);
			else
				filter.GetFilterInfo().Open(state, false);
		}

		private void AddHistory()
		{
			string state = GetState();
			// A state equal to the current entry adds no step, e.g. reselecting the same opacity.
			if (state == null || (historyIndex >= 0 && history[historyIndex] == state))
				return;
			// Drops the redo branch: with 5 entries and index 2, removes the 2 entries after it
			// before appending.
			history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
			history.Add(state);
			historyIndex = history.Count - 1;
			UpdateButtons();
		}

		private void StepHistory(int step)
		{
			int index = historyIndex + step;
			// Out-of-range steps are ignored, as are steps with no filter.
			if (filter == null || index < 0 || index >= history.Count)
				return;
			historyIndex = index;
			RestoreHistory(history[index]);
			Utility.RaiseEvent(this, RefreshControls);
			UpdateButtons();
			ScheduleRender();
		}

		private void UpdateButtons()
		{
			// Index 0 is the initial state, so undo needs at least one entry before the current
			// one.
			btnUndo.Enabled = historyIndex > 0;
			btnRedo.Enabled = historyIndex >= 0 && historyIndex < history.Count - 1;
			btnZoom.Text = zoom100 ? LP.Name(language, EffectType.et_FitToWindow) : LP.Name(language, EffectType.et_ActualSize);
		}

		#endregion

		#region Rendering

		/// <summary>srcImg scaled down to the view (never up), or its own size at 100 %.</summary>
		private Size ViewSize()
		{
			if (zoom100)
				return srcImg.Size;
			Size area = panelView.ClientSize;
			// Fit mode only shrinks. A 2000x1000 image in a 400x275 area gives min(1, 0.2,
			// 0.275)=0.2, i.e. 400x200; a smaller image keeps scale 1.
			double scale = Math.Min(1.0, Math.Min((double)area.Width / srcImg.Width, (double)area.Height / srcImg.Height));
			// Keeps both sides at least one pixel when the area is tiny or collapsed.
			return new Size(Math.Max(1, (int)(srcImg.Width * scale)), Math.Max(1, (int)(srcImg.Height * scale)));
		}

		private void ScheduleRender()
		{
			if (renderPending)
				return;
			renderPending = true;
			// Without a handle BeginInvoke cannot be used; the flag stays set and OnHandleCreated
			// posts the call.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(Render));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (renderPending)
				BeginInvoke(new MethodInvoker(Render));
		}

		private void Render()
		{
			// Guards against a second posted call and against the control being disposed before
			// the call runs.
			if (!renderPending || IsDisposed)
				return;
			renderPending = false;

			Bitmap result = null;
			if (Utility.ValidBitmap(srcImg))
			{
				Size size = ViewSize();
				// The cached view is rebuilt only when missing or resized; the Image setter
				// disposes it so a new source gets rescaled.
				if (viewImg == null || viewImg.Size != size)
				{
					Utility.DisposeImage(ref viewImg);
					viewImg = MyImage.NewImage(size.Width, size.Height, srcImg.HorizontalResolution, srcImg.VerticalResolution);
					using (Graphics g = Graphics.FromImage(viewImg))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBicubic;
						g.PixelOffsetMode = PixelOffsetMode.HighQuality;
						g.DrawImage(srcImg, new Rectangle(0, 0, size.Width, size.Height));
					}
				}

				// Raised before the wait cursor and the filter run, so the dialog can repaint
				// first.
				Utility.RaiseEvent(this, RefreshForm);
				Form form = FindForm();
				Cursor cursor = form != null ? form.Cursor : null;
				if (form != null)
					form.Cursor = Cursors.WaitCursor;
				// The filter works on a clone so viewImg survives filters that alter or return
				// their input. A returned new bitmap leaves the clone to be disposed; a returned
				// input becomes the result.
				Bitmap input = (Bitmap)viewImg.Clone();
				try
				{
					if (filter != null)
					{
						filter.IsPreview(true);
						result = filter.Apply(input);
						if (result != input)
							input.Dispose();
					}
					else
						result = input;
				}
				catch (Exception ex)
				{
					Utility.DisposeImage(ref result);
					// On failure the unfiltered view is shown and the error reported.
					result = (Bitmap)viewImg.Clone();
					MyMsgBox.ErrorBoxDev(form, ex);
				}
				if (form != null)
					form.Cursor = cursor;
			}

			// With no valid source, result stays null and the picture is cleared. The new image is
			// assigned before the old one is disposed.
			picture.Image = result;
			Utility.DisposeImage(ref dstImg);
			dstImg = result;
			PlacePicture();
		}

		private void PlacePicture()
		{
			Size size = dstImg != null ? dstImg.Size : new Size(1, 1);
			Size area = panelView.ClientSize;
			// Scroll is reset first so bounds are in unscrolled coordinates. A smaller image is
			// centred, e.g. 400x200 in 400x275 sits at y=37; a larger one starts at the origin and
			// scrolls.
			panelView.AutoScrollPosition = Point.Empty;
			picture.Bounds = new Rectangle(Math.Max(0, (area.Width - size.Width) / 2), Math.Max(0, (area.Height - size.Height) / 2), size.Width, size.Height);
		}

		private void panelView_Resize(object sender, EventArgs e)
		{
			if (!Utility.ValidBitmap(srcImg))
				return;
			// In fit mode a size change needs a new render; otherwise the existing result is only
			// re-centred.
			if (!zoom100 && ViewSize() != (viewImg != null ? viewImg.Size : Size.Empty))
				ScheduleRender();
			else if (dstImg != null)
				PlacePicture();
		}

		private void SetZoom(bool zoom100)
		{
			this.zoom100 = zoom100;
			UpdateButtons();
			ScheduleRender();
		}

		#endregion

		#region Opacity

		private void ShowOpacity()
		{
			if (filter == null)
				return;
			updating = true;
			int opacity = filter.GetFilterInfo().Opacity;
			// Items run 100 % down to 0 % in steps of 10, so the index is (100-opacity+5)/10,
			// clamped to 0..10. For example, opacity 73 gives 32/10=3, which is 70 %.
			cmbOpacity.SelectedIndex = Math.Max(0, Math.Min(10, (100 - opacity + 5) / 10));
			updating = false;
		}

		private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating || filter == null)
				return;
			try
			{
				// Inverse of ShowOpacity; RefreshFilter records the change as an undo step and
				// re-renders.
				filter.GetFilterInfo().Opacity = 100 - 10 * cmbOpacity.SelectedIndex;
				RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		#endregion

		#region Toolbar

		private void btnZoom_Click(object sender, EventArgs e)
		{
			try
			{
				SetZoom(!zoom100);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnUndo_Click(object sender, EventArgs e)
		{
			try
			{
				StepHistory(-1);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnRedo_Click(object sender, EventArgs e)
		{
			try
			{
				StepHistory(1);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		/// <summary>The dialog makes the random values when it listens to RandomValues.</summary>
		private void btnRandom_Click(object sender, EventArgs e)
		{
			try
			{
				if (RandomValues != null)
				{
					// When the dialog listens, it makes the values and the preview does nothing
					// more here.
					RandomValues(this, EventArgs.Empty);
					return;
				}
				Filter f = filter as Filter;
				if (f == null)
					return;
				// Without a listener, a Filter randomizes itself; the result is recorded, and the
				// dialog's controls are reloaded.
				f.RandomValues();
				AddHistory();
				Utility.RaiseEvent(this, RefreshControls);
				ScheduleRender();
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
