/*
 * Builds the advanced collage: the two count sliders go to MultipyImages.Multiply, and the layout
 * it returns is kept as cell rectangles, each with a photo offset relative to the selected photo.
 * Because only offsets are kept, UpdateCollage can fill the same layout again starting from
 * another photo. Init sets the photos and the language, Start or the first UpdateCollage lays out,
 * and UpdateCollage renders at full size into dstImg. The preview lays out again on every slider
 * change, on first show and at the end of a resize, and renders scaled into picPreview. Render
 * loads photos that were not in memory as it needs them and afterwards releases those after the
 * selected one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	/// <summary>The advanced collage: a fixed grid of photos, filled again from the selected photo on.</summary>
	public class PhotoCollageForm : Form
	{
		/// <summary>In percent of the mean cell side.</summary>
		const int SPACING = 3;

		int language = -1;
		WebcamImage[] wcImages;
		int srcIndex;
		/// <summary>The fixed layout (cells, photo slots from the selected one, size); null until laid out.</summary>
		Rectangle[] cells;
		/// <summary>
		/// Photo index of each cell minus srcIndex at layout time; e.g. photo 7 laid out from photo
		/// 5 gives offset 2, and a later UpdateCollage from photo 10 puts photo 12 in that cell.
		/// </summary>
		int[] offsets;
		/// <summary>
		/// Full-scale size of the collage as returned by Multiply; cell rectangles are in this
		/// scale.
		/// </summary>
		Size size;

		/// <summary>Owned by the form: the next UpdateCollage disposes it.</summary>
		public Bitmap dstImg;

		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Label lblCountX;
		public System.Windows.Forms.TrackBar trackCountX;
		private System.Windows.Forms.Label lblCountY;
		public System.Windows.Forms.TrackBar trackCountY;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.PictureBox picPreview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PhotoCollageForm()
		{
			InitializeComponent();

			new SortTabIndex().Sort(this);
			Utility.GetIcon(FormMain.staticVariables, this, EffectType.et_Booth);
			Utility.SetWindowSize(this, 720, 520);
		}

		/// <summary>Clean up any resources being used; dstImg is left, the main window may show it.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The preview bitmap belongs to this form and is released here.
				if (picPreview.Image != null)
				{
					picPreview.Image.Dispose();
					picPreview.Image = null;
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
			this.panelLeft = new System.Windows.Forms.Panel();
			this.lblCountX = new System.Windows.Forms.Label();
			this.trackCountX = new System.Windows.Forms.TrackBar();
			this.lblCountY = new System.Windows.Forms.Label();
			this.trackCountY = new System.Windows.Forms.TrackBar();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.panelLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackCountX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackCountY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.Add(this.lblCountX);
			this.panelLeft.Controls.Add(this.trackCountX);
			this.panelLeft.Controls.Add(this.lblCountY);
			this.panelLeft.Controls.Add(this.trackCountY);
			this.panelLeft.Controls.Add(this.okButton);
			this.panelLeft.Controls.Add(this.cancelButton);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(200, 486);
			this.panelLeft.TabIndex = 0;
			// 
			// lblCountX
			// 
			this.lblCountX.Location = new System.Drawing.Point(8, 12);
			this.lblCountX.Name = "lblCountX";
			this.lblCountX.Size = new System.Drawing.Size(184, 20);
			this.lblCountX.TabIndex = 0;
			this.lblCountX.Text = "Width";
			// 
			// trackCountX
			// 
			this.trackCountX.AutoSize = false;
			this.trackCountX.Location = new System.Drawing.Point(8, 32);
			this.trackCountX.Maximum = 100;
			this.trackCountX.Minimum = 1;
			this.trackCountX.Name = "trackCountX";
			this.trackCountX.Size = new System.Drawing.Size(184, 32);
			this.trackCountX.TabIndex = 1;
			this.trackCountX.TickFrequency = 10;
			this.trackCountX.Value = 4;
			this.trackCountX.ValueChanged += new System.EventHandler(this.trackCount_ValueChanged);
			// 
			// lblCountY
			// 
			this.lblCountY.Location = new System.Drawing.Point(8, 76);
			this.lblCountY.Name = "lblCountY";
			this.lblCountY.Size = new System.Drawing.Size(184, 20);
			this.lblCountY.TabIndex = 2;
			this.lblCountY.Text = "Height";
			// 
			// trackCountY
			// 
			this.trackCountY.AutoSize = false;
			this.trackCountY.Location = new System.Drawing.Point(8, 96);
			this.trackCountY.Maximum = 100;
			this.trackCountY.Minimum = 1;
			this.trackCountY.Name = "trackCountY";
			this.trackCountY.Size = new System.Drawing.Size(184, 32);
			this.trackCountY.TabIndex = 3;
			this.trackCountY.TickFrequency = 10;
			this.trackCountY.Value = 5;
			this.trackCountY.ValueChanged += new System.EventHandler(this.trackCount_ValueChanged);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(8, 148);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 23);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(104, 148);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 23);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			// 
			// picPreview
			// 
			this.picPreview.BackColor = System.Drawing.SystemColors.ControlDark;
			this.picPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picPreview.Location = new System.Drawing.Point(200, 0);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(512, 486);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picPreview.TabIndex = 1;
			this.picPreview.TabStop = false;
			// 
			// PhotoCollageForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(712, 486);
			this.Controls.Add(this.picPreview);
			this.Controls.Add(this.panelLeft);
			this.MinimizeBox = false;
			this.Name = "PhotoCollageForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Collage";
			this.Shown += new System.EventHandler(this.PhotoCollageForm_Shown);
			this.ResizeEnd += new System.EventHandler(this.PhotoCollageForm_ResizeEnd);
			this.panelLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackCountX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackCountY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public void Init(WebcamImage[] wcImages, int srcIndex)
		{
			this.wcImages = wcImages;
			this.srcIndex = srcIndex;

			// language starts at -1, so the first Init always sets the texts; later calls redo
			// them only when the language has changed.
			if (language != FormMain.staticVariables.language)
			{
				language = FormMain.staticVariables.language;
				Text = LP.Text(language, LanguageItem.li_Collage) + " - " + LP.Text(language, LanguageItem.li_Advanced);
				cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			}
			SetCountTexts();
		}

		/// <summary>Fixes the layout; reload lays it out again, false only when there is none.</summary>
		public void Start(bool reload)
		{
			// Without reload an existing layout is kept, even if the images or the selected photo
			// changed since.
			if (reload || cells == null)
			{
				Arrange();
			}
		}

		/// <summary>Draws the collage from slot srcIndex on into a new dstImg.</summary>
		public void UpdateCollage(int srcIndex, ProgressBar progressBar)
		{
			this.srcIndex = srcIndex;
			if (cells == null)
			{
				Arrange();
			}

			Bitmap img;
			// An empty layout yields a copy of the selected photo instead of a collage.
			if (cells.Length == 0)
			{
				img = (Bitmap)wcImages[srcIndex].srcImg.Clone();
			}
			else
			{
				progressBar.Minimum = 0;
				// Render advances the bar by one step per cell.
				progressBar.Maximum = cells.Length;
				progressBar.Value = 0;
				progressBar.Visible = true;
				progressBar.Refresh();

				img = Render(1f, progressBar);

				progressBar.Visible = false;
			}
			// The previous result is released before dstImg takes the new one.
			Utility.DisposeImage(ref dstImg);
			dstImg = img;
		}

		void Arrange()
		{
			CollageItem[] items = MultipyImages.Multiply(out size, FormMain.staticVariables, wcImages, srcIndex, trackCountX.Value, trackCountY.Value, SPACING, null);
			cells = new Rectangle[items.Length];
			offsets = new int[items.Length];
			for (int k = 0; k < items.Length; k++)
			{
				cells[k] = items[k].rect;
				// Absolute indexes are turned into offsets so the layout can be reused from any
				// selected photo.
				offsets[k] = items[k].index - srcIndex;
			}
		}

		/// <summary>The collage at scale on white; each photo cut to its cell's aspect ratio.</summary>
		Bitmap Render(float scale, ProgressBar progressBar)
		{
			// Math.Max keeps each side at least 1 pixel; e.g. a 1000 by 800 collage at scale 0.3
			// gives 300 by 240.
			int width = Math.Max(1, (int)(size.Width * scale));
			int height = Math.Max(1, (int)(size.Height * scale));
			Bitmap selected = wcImages[srcIndex].srcImg;
			Bitmap img = (selected != null ? MyImage.NewImage(selected, width, height, Color.White) : MyImage.NewImage(width, height, Color.White, 0, 0));

			// Slots whose photo was not in memory before, to release afterwards.
			List<int> loaded = new List<int>();
			using (Graphics graphics = Graphics.FromImage(img))
			{
				graphics.InterpolationMode = InterpolationMode.Bilinear;
				graphics.PixelOffsetMode = PixelOffsetMode.Half;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;

				for (int k = 0; k < cells.Length; k++)
				{
					int i = srcIndex + offsets[k];
					// Offsets that fall outside the photo array, or on an empty slot, leave the
					// cell white.
					if (i >= 0 && i < wcImages.Length && wcImages[i] != null)
					{
						// SrcNull is checked before srcImg is read, so a photo that was not in
						// memory yet is recorded for release; a slot is recorded once even if
						// several cells use it.
						if (wcImages[i].SrcNull && !loaded.Contains(i))
						{
							loaded.Add(i);
						}
						Bitmap src = wcImages[i].srcImg;
						if (src != null)
						{
							Rectangle cell = cells[k];
							RectangleF dst = new RectangleF(cell.X * scale, cell.Y * scale, cell.Width * scale, cell.Height * scale);
							// Crop cuts the centre of the photo to the cell's aspect ratio, so the
							// photo fills the cell without distortion.
							graphics.DrawImage(src, dst, Crop(src.Size, cell.Size), GraphicsUnit.Pixel);
						}
					}
					// The check keeps the bar from passing its maximum; the preview passes no bar.
					if (progressBar != null && progressBar.Value < progressBar.Maximum)
					{
						progressBar.Value++;
						progressBar.Refresh();
					}
				}
			}
			foreach (int i in loaded)
			{
				// Only photos after the selected one are released; loaded photos at or before it
				// stay in memory.
				if (i > srcIndex)
				{
					wcImages[i].DisposeSrc(FormMain.staticVariables);
				}
			}
			return img;
		}

		static RectangleF Crop(Size src, Size cell)
		{
			float w = src.Width;
			float h = src.Height;
			// Compares aspect ratios without division; e.g. a 400 by 300 photo in a 100 by 100
			// cell is wider, so w becomes 300 and the crop is (50, 0, 300, 300).
			if (w * cell.Height > h * cell.Width)
			{
				w = h * cell.Width / cell.Height;
			}
			else
			{
				h = w * cell.Height / cell.Width;
			}
			return new RectangleF((src.Width - w) / 2f, (src.Height - h) / 2f, w, h);
		}

		void SetCountTexts()
		{
			lblCountX.Text = LP.Text(language, LanguageItem.li_Width) + ": " + trackCountX.Value.ToString();
			lblCountY.Text = LP.Text(language, LanguageItem.li_Height) + ": " + trackCountY.Value.ToString();
		}

		void UpdatePreview()
		{
			if (wcImages == null)
			{
				return;
			}
			Cursor = Cursors.WaitCursor;
			// The layout is redone each time from the current slider values, and UpdateCollage
			// later uses this layout.
			Arrange();
			Bitmap preview = null;
			if (cells.Length > 0 && picPreview.Width > 0 && picPreview.Height > 0)
			{
				// The scale fits the collage into the preview but never enlarges it; e.g. 1400 by
				// 1000 into 512 by 486 gives min(0.366, 0.486) = 0.366.
				float scale = Math.Min(1f, Math.Min((float)picPreview.Width / size.Width, (float)picPreview.Height / size.Height));
				preview = Render(scale, null);
			}
			Image old = picPreview.Image;
			picPreview.Image = preview;
			// The old bitmap is disposed only after the box shows the new one, so the box never
			// holds a disposed image.
			if (old != null)
			{
				old.Dispose();
			}
			Cursor = Cursors.Default;
		}

		private void PhotoCollageForm_Shown(object sender, System.EventArgs e)
		{
			try
			{
				UpdatePreview();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void PhotoCollageForm_ResizeEnd(object sender, System.EventArgs e)
		{
			try
			{
				UpdatePreview();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackCount_ValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				SetCountTexts();
				// Before the form is shown, e.g. when the caller sets the public sliders, only the
				// labels are updated.
				if (Visible)
				{
					UpdatePreview();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}
	}
}
