/*
 * Previews a source bitmap tiled into a W by H grid and lets the user pick one cell by clicking
 * it, then set that cell's horizontal flip, vertical flip and rotation on one shared
 * AdvancedMultiply instance. Control handlers write into the filter's per-cell arrays at [X,Y] and
 * usually call UpdateImage, which rebuilds the preview and outlines the selected cell in red.
 * UpdateControls copies filter state back into the controls with the updating flag set, so the
 * handlers it triggers do not write back or redraw. No preview is drawn until a bitmap is given
 * through Image, and Filter returns the configured instance with W and H taken from the lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	/// <summary>
    /// Summary description for AdvancedMultiplyForm.
	/// </summary>
	public class AdvancedMultiplyForm : Form
	{
        /// <summary>
        /// orgImg is the unscaled source given through Image; dstImg is the latest tiled preview,
        /// which has the selection outline drawn directly onto it.
        /// </summary>
        private Bitmap orgImg, dstImg;
        /// <summary>
        /// True while UpdateControls is assigning control values; handlers and UpdateImage check it
        /// so that these programmatic changes neither write into the filter nor redraw.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Zero-based column and row of the selected cell, used to index fliph, flipv, rotate and
        /// rotateFlipType; they are clamped to W-1 and H-1 whenever the grid shrinks.
        /// </summary>
        private int X, Y;

        /// <summary>
        /// Replaces the designer captions and title with localized text for the language stored in
        /// FormMain.staticVariables, and keeps that language in the field.
        /// </summary>
        public void Init()
        {
            language = FormMain.staticVariables.language;
            lblWidth.Text = LP.Text(language, LanguageItem.DictWidth);
            lblHeight.Text = LP.Text(language, LanguageItem.DictHeight);
            lblPresetValues.Text = LP.Text(language, LanguageItem.DictPresetValues);
            chkFlipHorizontal.Text = LP.Text(language, LanguageItem.DictFlipHorizontal);
            chkFlipVertical.Text = LP.Text(language, LanguageItem.DictFlipVertical);
            chkRotate.Text = LP.Text(language, LanguageItem.DictRotate);
            radioRotate90.Text = LP.Name(language, EffectType.RotateRight);
            radioRotate180.Text = LP.Name(language, EffectType.Rotate180);
            radioRotate270.Text = LP.Name(language, EffectType.RotateLeft);
            helpButton.Text = LP.Text(language, LanguageItem.DictHelp);
            cancelButton.Text = LP.Text(language, LanguageItem.DictCancel);
            Text = LP.Name(language, EffectType.AdvancedMultiply);
        }

        public System.Windows.Forms.ComboBox listH;
        public System.Windows.Forms.ComboBox listW;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Panel panelImage;
        private FotoviewLibrary.Controls.PreviewPicture picImage;
        private System.Windows.Forms.CheckBox chkFlipVertical;
        private System.Windows.Forms.CheckBox chkFlipHorizontal;
        private System.Windows.Forms.CheckBox chkRotate;
        private System.Windows.Forms.RadioButton radioRotate180;
        private System.Windows.Forms.RadioButton radioRotate270;
        private System.Windows.Forms.RadioButton radioRotate90;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblPresetValues;
        public System.Windows.Forms.ComboBox listPresetValues;
        private System.Windows.Forms.Panel panelRotate;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components;
        private int language = -1;
        /// <summary>
        /// Display names whose positions match the case numbers in
        /// listPresetValues_SelectedIndexChanged; index 0 has no case and only resets the filter,
        /// so a new entry needs a matching case.
        /// </summary>
        private string[] presets = new string[] {"Default", "2 × 2", "2 × 2 (1)", "2 × 2 (2)", "2 × 2 (3)", "3 × 3",
                                                    "4 × 4", "4 × 4 (1)", "4 × 4 (2)"};

        private RotateByAngle rotateByAngle = new RotateByAngle();
        private AdvancedMultiply advancedMultiply = new AdvancedMultiply();
        private Pen redPen = new Pen(Color.FromArgb(255, 74, 74), 2.0F);

        public PopArtLibrary.AdvancedMultiply Filter
        {
            // Writes the list selections into W and H before returning, so reading this property
            // also changes the shared filter; list index i means a size of i+1.
            get {
                advancedMultiply.W = listW.SelectedIndex + 1;
                advancedMultiply.H = listH.SelectedIndex + 1;
                return advancedMultiply;
            }
        }

        /// <summary>
        /// Fills both size lists with 1 to AdvancedMultiply.MAX and selects 2 by 2; the handlers
        /// this raises skip drawing because orgImg is still null. Selecting preset 0 then runs the
        /// preset handler, which resets the filter and reloads the controls.
        /// </summary>
        public AdvancedMultiplyForm()
		{
			InitializeComponent();
            new SortTabIndex().Sort(this);

            listH.Items.Clear();
            listW.Items.Clear();
            for ( int i = 1; i <= AdvancedMultiply.MAX; i++ )
            {
                listH.Items.Add(i.ToString());
                listW.Items.Add(i.ToString());
            }
            listW.SelectedIndex = 1;
            listH.SelectedIndex = 1;

            listPresetValues.Items.Clear();
            for ( int i = 0; i < presets.Length; i++ )
                listPresetValues.Items.Add(presets[i]);
            listPresetValues.SelectedIndex = 0;

            // The designer hides panelRotate, so its visibility is synced with the checkbox here.
            panelRotate.Visible = chkRotate.Checked;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if( disposing ) {
				if(components != null) {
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
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedMultiplyForm));
            this.listH = new System.Windows.Forms.ComboBox();
            this.listW = new System.Windows.Forms.ComboBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.helpButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.panelImage = new System.Windows.Forms.Panel();
            this.picImage = new FotoviewLibrary.Controls.PreviewPicture();
            this.chkFlipVertical = new System.Windows.Forms.CheckBox();
            this.chkFlipHorizontal = new System.Windows.Forms.CheckBox();
            this.chkRotate = new System.Windows.Forms.CheckBox();
            this.radioRotate90 = new System.Windows.Forms.RadioButton();
            this.radioRotate180 = new System.Windows.Forms.RadioButton();
            this.radioRotate270 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panelRotate = new System.Windows.Forms.Panel();
            this.lblPresetValues = new System.Windows.Forms.Label();
            this.listPresetValues = new System.Windows.Forms.ComboBox();
            this.panelImage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelRotate.SuspendLayout();
            this.SuspendLayout();
            // 
            // listH
            // 
            this.listH.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listH.Location = new System.Drawing.Point(596, 36);
            this.listH.Name = "listH";
            this.listH.Size = new System.Drawing.Size(48, 21);
            this.listH.TabIndex = 30;
            this.listH.SelectedIndexChanged += new System.EventHandler(this.listH_SelectedIndexChanged);
            // 
            // listW
            // 
            this.listW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listW.Location = new System.Drawing.Point(596, 8);
            this.listW.Name = "listW";
            this.listW.Size = new System.Drawing.Size(48, 21);
            this.listW.TabIndex = 27;
            this.listW.SelectedIndexChanged += new System.EventHandler(this.listW_SelectedIndexChanged);
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(536, 12);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(35, 13);
            this.lblWidth.TabIndex = 9;
            this.lblWidth.Text = "Width";
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(536, 40);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(38, 13);
            this.lblHeight.TabIndex = 10;
            this.lblHeight.Text = "Height";
            // 
            // helpButton
            // 
            this.helpButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.helpButton.Location = new System.Drawing.Point(444, 536);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 64;
            this.helpButton.Text = "Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cancelButton.Location = new System.Drawing.Point(360, 536);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 63;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.okButton.Location = new System.Drawing.Point(276, 536);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 62;
            this.okButton.Text = "OK";
            // 
            // panelImage
            // 
            this.panelImage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(153)))), ((int)(((byte)(174)))));
            this.panelImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelImage.Controls.Add(this.picImage);
            this.panelImage.Location = new System.Drawing.Point(8, 8);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(520, 520);
            this.panelImage.TabIndex = 79;
            // 
            // picImage
            // 
            this.picImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picImage.Image = null;
            this.picImage.Location = new System.Drawing.Point(12, 12);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(80, 80);
            this.picImage.TabIndex = 6;
            this.picImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picImage_MouseDown);
            // 
            // chkFlipVertical
            // 
            this.chkFlipVertical.AutoSize = true;
            this.chkFlipVertical.Location = new System.Drawing.Point(8, 40);
            this.chkFlipVertical.Name = "chkFlipVertical";
            this.chkFlipVertical.Size = new System.Drawing.Size(79, 17);
            this.chkFlipVertical.TabIndex = 105;
            this.chkFlipVertical.Text = "Flip vertical";
            this.chkFlipVertical.CheckedChanged += new System.EventHandler(this.chkFlipVertical_CheckedChanged);
            // 
            // chkFlipHorizontal
            // 
            this.chkFlipHorizontal.AutoSize = true;
            this.chkFlipHorizontal.Location = new System.Drawing.Point(8, 16);
            this.chkFlipHorizontal.Name = "chkFlipHorizontal";
            this.chkFlipHorizontal.Size = new System.Drawing.Size(90, 17);
            this.chkFlipHorizontal.TabIndex = 104;
            this.chkFlipHorizontal.Text = "Flip horizontal";
            this.chkFlipHorizontal.CheckedChanged += new System.EventHandler(this.chkFlipHorizontal_CheckedChanged);
            // 
            // chkRotate
            // 
            this.chkRotate.AutoSize = true;
            this.chkRotate.Location = new System.Drawing.Point(8, 16);
            this.chkRotate.Name = "chkRotate";
            this.chkRotate.Size = new System.Drawing.Size(58, 17);
            this.chkRotate.TabIndex = 115;
            this.chkRotate.Text = "Rotate";
            this.chkRotate.CheckedChanged += new System.EventHandler(this.chkRotate_CheckedChanged);
            // 
            // radioRotate90
            // 
            this.radioRotate90.AutoSize = true;
            this.radioRotate90.Checked = true;
            this.radioRotate90.Location = new System.Drawing.Point(4, 4);
            this.radioRotate90.Name = "radioRotate90";
            this.radioRotate90.Size = new System.Drawing.Size(78, 17);
            this.radioRotate90.TabIndex = 116;
            this.radioRotate90.TabStop = true;
            this.radioRotate90.Text = "90 degrees";
            this.radioRotate90.UseVisualStyleBackColor = false;
            this.radioRotate90.CheckedChanged += new System.EventHandler(this.radioRotate90_CheckedChanged);
            // 
            // radioRotate180
            // 
            this.radioRotate180.AutoSize = true;
            this.radioRotate180.Location = new System.Drawing.Point(4, 32);
            this.radioRotate180.Name = "radioRotate180";
            this.radioRotate180.Size = new System.Drawing.Size(84, 17);
            this.radioRotate180.TabIndex = 117;
            this.radioRotate180.TabStop = true;
            this.radioRotate180.Text = "180 degrees";
            this.radioRotate180.UseVisualStyleBackColor = false;
            this.radioRotate180.CheckedChanged += new System.EventHandler(this.radioRotate180_CheckedChanged);
            // 
            // radioRotate270
            // 
            this.radioRotate270.AutoSize = true;
            this.radioRotate270.Location = new System.Drawing.Point(4, 60);
            this.radioRotate270.Name = "radioRotate270";
            this.radioRotate270.Size = new System.Drawing.Size(84, 17);
            this.radioRotate270.TabIndex = 118;
            this.radioRotate270.TabStop = true;
            this.radioRotate270.Text = "270 degrees";
            this.radioRotate270.UseVisualStyleBackColor = false;
            this.radioRotate270.CheckedChanged += new System.EventHandler(this.radioRotate270_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkFlipVertical);
            this.groupBox1.Controls.Add(this.chkFlipHorizontal);
            this.groupBox1.Location = new System.Drawing.Point(536, 118);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(248, 64);
            this.groupBox1.TabIndex = 128;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panelRotate);
            this.groupBox2.Controls.Add(this.chkRotate);
            this.groupBox2.Location = new System.Drawing.Point(536, 186);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(248, 128);
            this.groupBox2.TabIndex = 129;
            this.groupBox2.TabStop = false;
            // 
            // panelRotate
            // 
            this.panelRotate.Controls.Add(this.radioRotate90);
            this.panelRotate.Controls.Add(this.radioRotate270);
            this.panelRotate.Controls.Add(this.radioRotate180);
            this.panelRotate.Location = new System.Drawing.Point(20, 36);
            this.panelRotate.Name = "panelRotate";
            this.panelRotate.Size = new System.Drawing.Size(220, 84);
            this.panelRotate.TabIndex = 134;
            this.panelRotate.Visible = false;
            // 
            // lblPresetValues
            // 
            this.lblPresetValues.AutoSize = true;
            this.lblPresetValues.Location = new System.Drawing.Point(536, 70);
            this.lblPresetValues.Name = "lblPresetValues";
            this.lblPresetValues.Size = new System.Drawing.Size(72, 13);
            this.lblPresetValues.TabIndex = 132;
            this.lblPresetValues.Text = "Preset Values";
            // 
            // listPresetValues
            // 
            this.listPresetValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listPresetValues.Location = new System.Drawing.Point(536, 88);
            this.listPresetValues.Name = "listPresetValues";
            this.listPresetValues.Size = new System.Drawing.Size(248, 21);
            this.listPresetValues.TabIndex = 133;
            this.listPresetValues.SelectedIndexChanged += new System.EventHandler(this.listPresetValues_SelectedIndexChanged);
            // 
            // AdvancedMultiplyForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(794, 568);
            this.Controls.Add(this.listPresetValues);
            this.Controls.Add(this.lblPresetValues);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.listW);
            this.Controls.Add(this.listH);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblWidth);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AdvancedMultiplyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Advanced Multiply";
            this.Load += new System.EventHandler(this.AdvancedMultiplyForm_Load);
            this.panelImage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panelRotate.ResumeLayout(false);
            this.panelRotate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        private void helpButton_Click(object sender, EventArgs e)
        {
            FormMain.ShowHelp(EffectType.AdvancedMultiply);
        }

        /// <summary>
        /// Stores the bitmap reference and renders at once; until this is set, UpdateImage returns
        /// without drawing.
        /// </summary>
        public Bitmap Image
        {
            set {
                orgImg = value;
                UpdateImage();
            }
        }

        /// <summary>
        /// Sets the column count from the list and clamps the selected column into the new grid,
        /// e.g. X=3 with a new W of 2 becomes X=1, so later [X,Y] lookups stay in range.
        /// </summary>
        private void listW_SelectedIndexChanged(object sender, EventArgs e)
        {
            advancedMultiply.W = listW.SelectedIndex + 1;
            X = Math.Min(X, advancedMultiply.W - 1);
            UpdateImage();
        }

        private void listH_SelectedIndexChanged(object sender, EventArgs e)
        {
            advancedMultiply.H = listH.SelectedIndex + 1;
            Y = Math.Min(Y, advancedMultiply.H - 1);
            UpdateImage();
        }

        /// <summary>
        /// Returns early while controls are being loaded or before any image is set.
        /// </summary>
        private void UpdateImage()
        {
            if ( updating || orgImg == null )
                return;

            // Repaints before showing the wait cursor because filtering a large image can take a
            // while.
            Refresh();
            Cursor = Cursors.WaitCursor;
            try
            {
                // Picks up W and H from the lists again through Filter.
                advancedMultiply = Filter;
                // The previous preview is kept so it can be disposed only after the new one is in
                // place.
                System.Drawing.Image oldImage = picImage.Image;

                // max is the margin around the preview; at 0 the whole panel client area is
                // available.
                int max = 0;
                int width = 0;
                int height = 0;
                Rectangle rectangle = panelImage.ClientRectangle;
                // If the full-size tiling would exceed the panel, the source is first scaled so
                // one tile fits, using the dimension whose tiled size is larger. Example: a
                // 400x300 image in a 2x2 grid tiles to 800x600; with a 516-wide area, width =
                // 516/2 = 258 and height = 258*300/400 = 193, in integer math.
                if ( advancedMultiply.W*orgImg.Width > rectangle.Width - 2*max ||
                     advancedMultiply.H*orgImg.Height > rectangle.Height - 2*max )
                {
                    if ( advancedMultiply.H*orgImg.Height > advancedMultiply.W*orgImg.Width )
                    {
                        height = (rectangle.Height-2*max)/advancedMultiply.H;
                        width = height*orgImg.Width/orgImg.Height;
                    }
                    else
                    {
                        width = (rectangle.Width-2*max)/advancedMultiply.W;
                        height = width*orgImg.Height/orgImg.Width;
                    }
                    // Bilinear resize to the tile size; the intermediate bitmap is disposed once
                    // the filter has produced dstImg from it.
                    Bitmap bmp = new Resize(width, height, System.Drawing.Drawing2D.InterpolationMode.Bilinear).Apply(orgImg);
                    dstImg = advancedMultiply.Apply(bmp);
                    Utility.DisposeImage(ref bmp);
                }
                else
                    dstImg = advancedMultiply.Apply(orgImg);

                // Tile size comes from dividing the output by W and H; the outline is 1 pixel
                // smaller so it stays inside the tile. With a 516x386 output in 2x2, tiles are
                // 258x193 and cell X=1, Y=0 is outlined from (258,0).
                Graphics g = Graphics.FromImage(dstImg);
                width = dstImg.Width/advancedMultiply.W; 
                height = dstImg.Height/advancedMultiply.H;
                g.DrawRectangle(redPen, new Rectangle(X*width, Y*height, width - 1, height - 1));
                g.Dispose();
                g = null;

                // The new image is placed first, and only then is the old one disposed, so the
                // picture control never shows a disposed bitmap.
                Utility.FitPicture(panelImage, picImage, dstImg, max);
                if ( oldImage != null )
                {
                    oldImage.Dispose();
                    oldImage = null;
                }
            }
            catch ( Exception ec ) { MyMsgBox.ErrorBoxDev(this, ec); }
            // Runs even after a failure, because exceptions are caught and shown above.
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Flip changes apply only to the selected cell's flag.
        /// </summary>
        private void chkFlipHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            if ( updating )
                return;

            advancedMultiply.fliph[X,Y] = chkFlipHorizontal.Checked;
            UpdateImage();
        }

        private void chkFlipVertical_CheckedChanged(object sender, EventArgs e)
        {
            if ( updating )
                return;

            advancedMultiply.flipv[X, Y] = chkFlipVertical.Checked;
            UpdateImage();
        }

        private void chkRotate_CheckedChanged(object sender, EventArgs e)
        {
            // Visibility is updated before the updating check so the radio panel also follows
            // values set by UpdateControls.
            panelRotate.Visible = chkRotate.Checked;
            if ( updating )
                return;

            advancedMultiply.rotate[X, Y] = chkRotate.Checked;
            UpdateImage();
        }

        /// <summary>
        /// Maps the click to a cell in proportion to the picture size, e.g. x=300 on a 516-wide
        /// picture with W=2 gives 300*2/516 = 1. Controls are loaded for that cell before the
        /// redraw moves the outline.
        /// </summary>
        private void picImage_MouseDown(object sender, MouseEventArgs e)
        {
            X = e.X*advancedMultiply.W/picImage.Width;
            Y = e.Y*advancedMultiply.H/picImage.Height;
            UpdateControls();
            UpdateImage();
        }

        /// <summary>
        /// Reloads the controls from the filter for the selected cell.
        /// </summary>
        private void imageGridControl_ValuesChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// The size-list handlers do not check updating, so they still set W and H and clamp X and
        /// Y, but their UpdateImage call returns early. updating is cleared after the try block, so
        /// an exception does not leave handlers disabled.
        /// </summary>
        private void UpdateControls()
        {
            updating = true;
            try
            {
                listW.SelectedIndex = advancedMultiply.W - 1;
                listH.SelectedIndex = advancedMultiply.H - 1;

                chkFlipHorizontal.Checked = advancedMultiply.fliph[X,Y]; 
                chkFlipVertical.Checked = advancedMultiply.flipv[X,Y];

                chkRotate.Checked = advancedMultiply.rotate[X,Y];
                // Only the radio matching the stored rotation is checked; if none match, all three
                // end up unchecked.
                radioRotate90.Checked = advancedMultiply.rotateFlipType[X,Y] == RotateFlipType.Rotate90FlipNone;
                radioRotate180.Checked = advancedMultiply.rotateFlipType[X,Y] == RotateFlipType.Rotate180FlipNone;
                radioRotate270.Checked = advancedMultiply.rotateFlipType[X,Y] == RotateFlipType.Rotate270FlipNone;
            }
            catch ( Exception ec ) { MyMsgBox.ErrorBoxDev(this, ec); }
            updating = false;
        }

        private void listPresetValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset comes first so flags from a previous preset or edit do not carry over into the
            // new layout.
            advancedMultiply.Reset();
            switch (listPresetValues.SelectedIndex)
            {
                case 1:
                    advancedMultiply.W = 2; advancedMultiply.H = 2; break;
                case 2:
                    advancedMultiply.W = 2; advancedMultiply.H = 2;
                    // Indexes are [column,row]; here the right column is flipped horizontally and
                    // the bottom row vertically, giving a mirror image across both grid centres.
                    advancedMultiply.fliph[1,0] = true; advancedMultiply.flipv[0,1] = true;
                    advancedMultiply.fliph[1,1] = true; advancedMultiply.flipv[1,1] = true;
                    break;
                case 3:
                    advancedMultiply.W = 2; advancedMultiply.H = 2;
                    advancedMultiply.fliph[0,0] = true; advancedMultiply.fliph[0,1] = true;
                    advancedMultiply.flipv[0,1] = true; advancedMultiply.flipv[1,1] = true;
                    break;
                case 4:
                    advancedMultiply.W = 2; advancedMultiply.H = 2;
                    // The top-left cell stays as is and the other three are turned by 90, 270 and
                    // 180 degrees.
                    advancedMultiply.rotate[1,0] = true; advancedMultiply.rotateFlipType[1,0] = RotateFlipType.Rotate90FlipNone;
                    advancedMultiply.rotate[0,1] = true; advancedMultiply.rotateFlipType[0,1] = RotateFlipType.Rotate270FlipNone;
                    advancedMultiply.rotate[1,1] = true; advancedMultiply.rotateFlipType[1,1] = RotateFlipType.Rotate180FlipNone;
                    break;
                case 5:
                    advancedMultiply.W = 3; advancedMultiply.H = 3; break;
                case 6:
                    advancedMultiply.W = 4; advancedMultiply.H = 4; break;
                case 7:
                    advancedMultiply.W = 4; advancedMultiply.H = 4;
                    advancedMultiply.fliph[1,0] = advancedMultiply.fliph[3,0] = advancedMultiply.fliph[1,2] = advancedMultiply.fliph[3,2] = true;
                    advancedMultiply.flipv[0,1] = advancedMultiply.flipv[2,1] = advancedMultiply.flipv[0,3] = advancedMultiply.flipv[2,3] = true;
                    advancedMultiply.fliph[1,1] = advancedMultiply.fliph[3,1] = advancedMultiply.fliph[1,3] = advancedMultiply.fliph[3,3] = true;
                    advancedMultiply.flipv[1,1] = advancedMultiply.flipv[3,1] = advancedMultiply.flipv[1,3] = advancedMultiply.flipv[3,3] = true;
                    break;
                case 8:
                    advancedMultiply.W = 4; advancedMultiply.H = 4;
                    advancedMultiply.fliph[0,0] = advancedMultiply.fliph[2,0] = advancedMultiply.fliph[0,2] = advancedMultiply.fliph[2,2] = true;
                    advancedMultiply.fliph[0,1] = advancedMultiply.fliph[2,1] = advancedMultiply.fliph[0,3] = advancedMultiply.fliph[2,3] = true;
                    advancedMultiply.flipv[0,1] = advancedMultiply.flipv[2,1] = advancedMultiply.flipv[0,3] = advancedMultiply.flipv[2,3] = true;
                    advancedMultiply.flipv[1,1] = advancedMultiply.flipv[3,1] = advancedMultiply.flipv[1,3] = advancedMultiply.flipv[3,3] = true;
                    break;
            }

            // Clamped before UpdateControls because it indexes the per-cell arrays with X and Y.
            X = Math.Min(X, advancedMultiply.W - 1);
            Y = Math.Min(Y, advancedMultiply.H - 1);
            UpdateControls();
            UpdateImage();
        }

        private void radioRotate90_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the radio being unchecked, so only the newly checked
            // one stores its angle.
            if ( radioRotate90.Checked )
                Rotate(RotateFlipType.Rotate90FlipNone);
        }

        private void radioRotate180_CheckedChanged(object sender, EventArgs e)
        {
            if ( radioRotate180.Checked )
                Rotate(RotateFlipType.Rotate180FlipNone);
        }

        private void radioRotate270_CheckedChanged(object sender, EventArgs e)
        {
            if ( radioRotate270.Checked )
                Rotate(RotateFlipType.Rotate270FlipNone);
        }

        /// <summary>
        /// The angle is stored for the selected cell even while rotation is off, so it takes effect
        /// once chkRotate is ticked; the preview is redrawn only when rotation is on.
        /// </summary>
        private void Rotate(RotateFlipType rotateFlipType)
        {
            if ( updating )
                return;

            advancedMultiply.rotateFlipType[X,Y] = rotateFlipType; 
            if ( chkRotate.Checked )
                UpdateImage();
        }

        /// <summary>
        /// Applies the shared background colour to the panel and picture; a failure is reported in
        /// a message box and the form still loads.
        /// </summary>
        private void AdvancedMultiplyForm_Load(object sender, EventArgs e)
        {
            try
            {
                panelImage.BackColor = FormMain.staticVariables.bgColor;
                picImage.BackColor = FormMain.staticVariables.bgColor;
            }
            catch ( Exception ec ) { MyMsgBox.ErrorBoxDev(this, ec); }
        }
    }
}
