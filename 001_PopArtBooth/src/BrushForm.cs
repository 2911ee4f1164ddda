/*
 * Edits a FrameBrush frame filter and shows the result live in a Preview control. The constructor
 * builds one thumbnail per brush mask by applying a 4x4 brush at each index to an 80x80 sample,
 * and the combo box owner-draws them. Event handlers write the user's changes into frameBrush and
 * then call preview.RefreshFilter. The handlers dereference frameBrush, so Filter must be set
 * before the user works the controls. The updating flag silences handlers while code itself sets
 * control values. An eyedropper mode captures the mouse, shows the screen pixel under the cursor
 * as it moves, and applies it on a left click.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtBooth.Controls;
using ColorSpace;
using AdobeColorPicker;
using System.Runtime.InteropServices;

namespace PopArtBooth
{
    public class BrushForm : Form
    {
        /// <summary>
        /// GDI imports for the eyedropper: a display-wide device context lets GetPixel read any
        /// on-screen pixel, not only this form's.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData); 
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc,int x,int y); 
        private Cursor cursorColorPick;
        /// <summary>
        /// One thumbnail per brush mask; its length sets how many combo items exist, so combo index
        /// and mask index always match.
        /// </summary>
        private Bitmap[] mask=new Bitmap[37];
        private bool pickColor=false;
        /// <summary>
        /// Created once and reused for every colour dialog that btnColor opens.
        /// </summary>
        ColorPickerForm colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
        /// <summary>
        /// Used here only to render the mask thumbnails; the brush being edited is frameBrush,
        /// exchanged through Filter.
        /// </summary>
        public FrameBrush brush;
        private FrameBrush frameBrush;
        /// <summary>
        /// While true, the control event handlers return at once, so programmatic control changes
        /// don't write back into frameBrush or trigger extra refreshes.
        /// </summary>
        private bool updating=false;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button btnColor;
        private System.Windows.Forms.Button btnPick;
        private Preview preview;
        private System.Windows.Forms.ComboBox cmbBrush;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.CheckBox chkColor;
        private System.Windows.Forms.CheckBox chkImage;
        private System.Windows.Forms.CheckBox chkEffect;
        private System.Windows.Forms.Label lblOpen;
        private FotoviewLibrary.Controls.ColorPick colorPick;
        private EffectControl effectControl;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.Container components = null;

        public BrushForm()
        {
            InitializeComponent();

            // sort tab index
            new SortTabIndex().Sort(this);

            // Keeps the floating colour swatch above the docked preview, so it stays visible while
            // picking.
            colorPick.BringToFront();
            Utility.GetIcon(FormMain.staticVariables, this, EffectType.BRUSH);

            // Setting SelectedIndex below would otherwise run cmbBrush_SelectedIndexChanged while
            // frameBrush is still null.
            updating = true;
            try
            {
                // mask
                cursorColorPick = Settings.CURSOR_COLORPICKER;
                colorPick.Visible = false;

                Bitmap sample = MyImage.NewImage(80, 80, Settings.BLUE_GRAY, 180, 180);
                brush = new FrameBrush();
                brush.SetWidth(4);
                brush.SetHeight(4);

                for (int i = 0; i < mask.Length; i++)
                {
                    // add
                    cmbBrush.Items.Add(i.ToString());

                    // create
                    brush.Index = i;
                    mask[i] = brush.Apply(sample);
                }
                // The sample is disposed only after every thumbnail has been built from it.
                Utility.DisposeImage(ref sample);

                // index
                cmbBrush.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Reset outside the try so a failed thumbnail build does not leave the form's handlers
            // silenced.
            updating = false;

        }
        /// <summary>
        /// Localises the captions for the current language and sets up the effect control.
        /// </summary>
        public void Init()
        {
            int language = FormMain.staticVariables.language;
            // init
            effectControl.Init(0, EffectType.COVER6);
            cancelButton.Text = LP.Text(language, LanguageItem.CANCEL);
            preview.Init(FormMain.staticVariables);
            lblOpen.Text = LP.Text(language, LanguageItem.BTN_OPEN);
            chkEffect.Text = LP.Text(language, LanguageItem.EFFECT);
            chkColor.Text = LP.Text(language, LanguageItem.COLOR);
            chkImage.Text = LP.Text(language, LanguageItem.IMAGE);
            Text = LP.Name(language, EffectType.BRUSH);
        }
        /// <summary>
        /// Syncs the controls from the brush's mode in Int1 with handlers silenced. It then
        /// attaches the effect control's current filter to the brush and hands the brush to the
        /// preview. The checkbox handlers call this setter again, so only the box matching the mode
        /// stays checked.
        /// </summary>
        public FrameBrush Filter
        {
            get { return frameBrush; }
            set
            {
                this.frameBrush = value;
                updating = true;
                btnColor.BackColor = frameBrush.ColorX(BrushColor.COLOR);
                chkColor.Checked = frameBrush.info.Int1 == BrushMode.COLOR;
                chkImage.Checked = frameBrush.info.Int1 == BrushMode.IMAGE;
                chkEffect.Checked = frameBrush.info.Int1 == BrushMode.EFFECT;
                frameBrush.Filter = effectControl.Filter;
                updating = false;

                // preview
                preview.Filter = frameBrush;
                preview.RefreshFilter();

            }
        }
        /// <summary>
        /// The same bitmap goes to both the preview and the effect control, so the effect control's
        /// own preview matches the main one.
        /// </summary>
        public Bitmap Image { set { preview.Image = value; effectControl.Image = value; } }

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrushForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.effectControl = new PopArtBooth.Controls.EffectControl();
			this.lblOpen = new System.Windows.Forms.Label();
			this.chkEffect = new System.Windows.Forms.CheckBox();
			this.cmbBrush = new System.Windows.Forms.ComboBox();
			this.btnPick = new System.Windows.Forms.Button();
			this.btnColor = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.chkColor = new System.Windows.Forms.CheckBox();
			this.chkImage = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.preview = new FotoviewLibrary.Preview();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 160);
			this.panel1.TabIndex = 58;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.effectControl);
			this.groupBox1.Controls.Add(this.lblOpen);
			this.groupBox1.Controls.Add(this.chkEffect);
			this.groupBox1.Controls.Add(this.cmbBrush);
			this.groupBox1.Controls.Add(this.btnPick);
			this.groupBox1.Controls.Add(this.btnColor);
			this.groupBox1.Controls.Add(this.btnOpen);
			this.groupBox1.Controls.Add(this.chkColor);
			this.groupBox1.Controls.Add(this.chkImage);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 116);
			this.groupBox1.TabIndex = 62;
			this.groupBox1.TabStop = false;
			// 
			// effectControl
			// 
			this.effectControl.BackColor = System.Drawing.Color.Transparent;
			this.effectControl.Image = null;
			this.effectControl.Location = new System.Drawing.Point(232, 80);
			this.effectControl.Name = "effectControl";
			this.effectControl.Size = new System.Drawing.Size(328, 24);
			this.effectControl.TabIndex = 150;
			this.effectControl.FilterChanged += new System.EventHandler(this.effectControl_FilterChanged);
			this.effectControl.SetImage += new System.EventHandler(this.effectControl_SetImage);
			// 
			// lblOpen
			// 
			this.lblOpen.AutoSize = true;
			this.lblOpen.Location = new System.Drawing.Point(260, 52);
			this.lblOpen.Name = "lblOpen";
			this.lblOpen.Size = new System.Drawing.Size(33, 13);
			this.lblOpen.TabIndex = 88;
			this.lblOpen.Text = "Open";
			this.lblOpen.Click += new System.EventHandler(this.lblOpen_Click);
			// 
			// chkEffect
			// 
			this.chkEffect.AutoSize = true;
			this.chkEffect.Location = new System.Drawing.Point(132, 84);
			this.chkEffect.Name = "chkEffect";
			this.chkEffect.Size = new System.Drawing.Size(54, 17);
			this.chkEffect.TabIndex = 87;
			this.chkEffect.Text = "Effect";
			this.chkEffect.CheckedChanged += new System.EventHandler(this.chkEffect_CheckedChanged);
			// 
			// cmbBrush
			// 
			this.cmbBrush.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbBrush.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBrush.ItemHeight = 84;
			this.cmbBrush.Location = new System.Drawing.Point(8, 16);
			this.cmbBrush.MaxDropDownItems = 6;
			this.cmbBrush.Name = "cmbBrush";
			this.cmbBrush.Size = new System.Drawing.Size(108, 90);
			this.cmbBrush.TabIndex = 85;
			this.cmbBrush.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbBrush_DrawItem);
			this.cmbBrush.SelectedIndexChanged += new System.EventHandler(this.cmbBrush_SelectedIndexChanged);
			// 
			// btnPick
			// 
			this.btnPick.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick.Image = ((System.Drawing.Image)(resources.GetObject("btnPick.Image")));
			this.btnPick.Location = new System.Drawing.Point(260, 16);
			this.btnPick.Name = "btnPick";
			this.btnPick.Size = new System.Drawing.Size(22, 22);
			this.btnPick.TabIndex = 60;
			this.btnPick.UseVisualStyleBackColor = false;
			this.btnPick.Click += new System.EventHandler(this.btnPick_Click);
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.White;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor.Location = new System.Drawing.Point(232, 16);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(22, 22);
			this.btnColor.TabIndex = 59;
			this.btnColor.UseVisualStyleBackColor = false;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.Location = new System.Drawing.Point(232, 48);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(22, 22);
			this.btnOpen.TabIndex = 86;
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// chkColor
			// 
			this.chkColor.AutoSize = true;
			this.chkColor.Location = new System.Drawing.Point(132, 20);
			this.chkColor.Name = "chkColor";
			this.chkColor.Size = new System.Drawing.Size(50, 17);
			this.chkColor.TabIndex = 62;
			this.chkColor.Text = "Color";
			this.chkColor.CheckedChanged += new System.EventHandler(this.chkColor_CheckedChanged);
			// 
			// chkImage
			// 
			this.chkImage.AutoSize = true;
			this.chkImage.Location = new System.Drawing.Point(132, 52);
			this.chkImage.Name = "chkImage";
			this.chkImage.Size = new System.Drawing.Size(55, 17);
			this.chkImage.TabIndex = 63;
			this.chkImage.Text = "Image";
			this.chkImage.CheckedChanged += new System.EventHandler(this.chkImage_CheckedChanged);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.okButton.Location = new System.Drawing.Point(212, 128);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 63;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cancelButton.Location = new System.Drawing.Point(296, 128);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 64;
			this.cancelButton.Text = "Cancel";
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(372, 128);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 62;
			this.colorPick.Visible = false;
			// 
			// preview
			//
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(692, 406);
			this.preview.TabIndex = 61;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 406);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(692, 160);
			this.panel2.TabIndex = 63;
			// 
			// BrushForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 566);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "BrushForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Brush Frame";
			this.Load += new System.EventHandler(this.BrushForm_Load);
			this.Activated += new System.EventHandler(this.BrushForm_Activated);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BrushForm_MouseDown);
			this.Resize += new System.EventHandler(this.BrushForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BrushForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The dialog opens on the button's current colour; brush and button change only on OK.
        /// </summary>
        private void btnColor_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            colorPickerForm.Init(FormMain.staticVariables, btnColor.BackColor);
            if (colorPickerForm.ShowDialog() == DialogResult.OK)
            {
                frameBrush.ColorX(BrushColor.COLOR, colorPickerForm.PrimaryColor);
                btnColor.BackColor = colorPickerForm.PrimaryColor;
                // preview
                preview.RefreshFilter();
            }
        }
        private void preview_Help(object sender, EventArgs e)
        {
            // show help
            FormMain.ShowHelp(EffectType.BRUSH);
        }
        private void BrushForm_Load(object sender, EventArgs e)
        {
            ResizeForm();
        }
        /// <summary>
        /// Centres the fixed-width panel1 inside the docked panel2. For example, a width of 692
        /// with a panel of 584 gives x = 54. Sizes are not reliable while minimized, so that case
        /// is skipped.
        /// </summary>
        private void ResizeForm()
        {
            if (WindowState == FormWindowState.Minimized)
                return;
            panel2.Height = panel1.Height;
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
        }


        /// <summary>
        /// Capturing the mouse sends move and click events to the form even when the pointer is
        /// over child controls or outside the window.
        /// </summary>
        private void btnPick_Click(object sender, System.EventArgs e)
        {
            if (!pickColor)
            {
                pickColor = true;
                Capture = true;
                Cursor = cursorColorPick;
                
            }
        }

        /// <summary>
        /// Any click ends pick mode, but only a left click applies the colour.
        /// </summary>
        private void BrushForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!pickColor) return;

            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // The display DC is deleted straight after the single pixel read.
                    IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);

                    // The display DC uses screen coordinates, so the client point is converted
                    // first.
                    Point p = this.PointToScreen(new Point(e.X,e.Y));
                    int color = GetPixel(hdc, p.X, p.Y);
                    DeleteDC(hdc);
                    // GetPixel returns a COLORREF laid out as 0x00BBGGRR. For example, 0x00336699
                    // splits into R=0x99, G=0x66, B=0x33.
                    Color col = Color.FromArgb((color&0x000000FF), (color&0x0000FF00)>>8, (color&0x00FF0000)>>16);

                    // set color
                    frameBrush.ColorX(BrushColor.COLOR, col);
                    btnColor.BackColor = col;

                    // preview
                    preview.RefreshFilter();

                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }

            
            pickColor = false;
            Capture = false;
            Cursor = Cursors.Default;
            colorPick.Visible = false;

        }

        /// <summary>
        /// Samples the pixel under the cursor on every move and shows it in the floating swatch.
        /// </summary>
        private void BrushForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!pickColor) return;

            try
            {
                IntPtr hdc = CreateDC("Display", null, null, IntPtr.Zero);
                Point p = this.PointToScreen(new Point(e.X,e.Y));
                int color = GetPixel(hdc, p.X, p.Y);
                DeleteDC(hdc);

                // The swatch sits 16 px right of and below the cursor and flips to the other side
                // near an edge. For example, with client width 692 and swatch width 184, at X=500
                // the test 516 > 508 holds, so it goes to x = 500-184-16 = 300.
                colorPick.Location = new Point(e.X+16>this.ClientRectangle.Width - colorPick.Width? e.X-colorPick.Width-16:e.X+16,
                                               e.Y+16>this.ClientRectangle.Height-colorPick.Height? e.Y-colorPick.Height-20:e.Y+16);
                // The swatch receives the raw COLORREF integer, unlike the converted Color that
                // MouseDown applies.
                colorPick.color = color;
                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Picks a random mask. It also randomises the effect in effect mode, or picks a random
        /// colour in colour mode; in image mode only the mask changes.
        /// </summary>
        private void preview_RandomValues(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            updating = true;
            try
            {

                // random
                Random random = new Random();
                // mask
                cmbBrush.SelectedIndex = random.Next(cmbBrush.Items.Count);
                // Set directly because updating suppresses cmbBrush_SelectedIndexChanged.
                frameBrush.Index = cmbBrush.SelectedIndex;
                
                // effect
                if (chkEffect.Checked)
                {
                    effectControl.RandomValues ();
                    frameBrush.Filter = effectControl.Filter;
                }
                else if (chkColor.Checked)
                {
                    // color
                    btnColor.BackColor = PMS.RandomColor(random);
                    frameBrush.ColorX(BrushColor.COLOR, btnColor.BackColor);
                }
                // preview
                preview.RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this, ex);
            }
            updating = false;
            Cursor = Cursors.Default;
        }

        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void BrushForm_Resize(object sender, EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Pushes the preview's filter back through the Filter setter so the controls match it.
        /// </summary>
        private void preview_RefreshControls(object sender, System.EventArgs e)
        {
			Filter = (FotoviewLibrary.FrameBrush)preview.Filter;
        }

        private void cmbBrush_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // Draws the thumbnail for e.Index in a square inset 4 px from the item. With
                // ItemHeight 84 this is 76x76, scaled down from the 80x80 mask.
                Rectangle bounds = new Rectangle(e.Bounds.X+4, e.Bounds.Y+4, e.Bounds.Height-8, e.Bounds.Height-8);
                e.Graphics.DrawImage(mask[e.Index], bounds,0,0, mask[e.Index].Width, mask[e.Index].Height, GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void cmbBrush_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            try
            {
                frameBrush.Index = cmbBrush.SelectedIndex;
                preview.RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this, ex);
            }
        }

        /// <summary>
        /// Re-renders whenever the form regains focus, for example after the colour dialog closes.
        /// </summary>
        private void BrushForm_Activated(object sender, System.EventArgs e)
        {
            preview.RefreshFilter();
        }

        private void chkColor_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            try
            {
                // refresh
                Refresh();
                // The three boxes act as a cycle: unchecking Color switches to image mode,
                // unchecking Image switches to effect mode, and unchecking Effect switches to
                // colour mode.
                frameBrush.info.Int1 = chkColor.Checked? BrushMode.COLOR :BrushMode.IMAGE;
                // Reassigning runs the setter, which re-checks the boxes for the new mode and
                // refreshes the preview.
                Filter = frameBrush;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this,ex);
            }
        }

        private void chkImage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            try
            {
                // refresh
                Refresh();
                frameBrush.info.Int1 = chkImage.Checked? BrushMode.IMAGE :BrushMode.EFFECT;
                Filter = frameBrush;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this,ex);
            }
        }

        private void chkEffect_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            try
            {
                // refresh
                Refresh();
                frameBrush.info.Int1 = chkEffect.Checked? BrushMode.EFFECT :BrushMode.COLOR;
                Filter = frameBrush;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this, ex);
            }
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            
            try
            {
                // An empty path means nothing was chosen, and the form is left untouched.
                string path = Utility.OpenFile("");
                if (path != "")
                {
                    Cursor = Cursors.WaitCursor;
                    try
                    {
                        Bitmap bmp = MyImage.FromFile(path);

                        // source
                        if (bmp != null)
                        {
                            frameBrush.Image = bmp;

                            // Loading an image switches to image mode. Handlers are silenced so
                            // the checkbox changes don't each re-enter the mode cycle.
                            if (!chkImage.Checked) 
                            {
                                updating = true;
                                chkImage.Checked = true;
                                chkColor.Checked = chkEffect.Checked = false;
                                frameBrush.info.Int1 = BrushMode.IMAGE;
                            }

                            // preview
                            preview.RefreshFilter();
                        }
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxOpen (this, ex, path, FormMain.staticVariables);
                    }
                    // Cleared after the inner try so a failed load also re-enables the handlers.
                    updating = false;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev (this, ex);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The label is a second click target for the same open action.
        /// </summary>
        private void lblOpen_Click(object sender, EventArgs e)
        {
            btnOpen_Click(sender, e);
        }

        /// <summary>
        /// The effect filter is always stored in the brush, so a later switch to effect mode uses
        /// it. The preview redraws only when effect mode is showing.
        /// </summary>
        private void effectControl_FilterChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            
            Cursor = Cursors.WaitCursor;
            try
            {
                frameBrush.Filter = effectControl.Filter;
                if (chkEffect.Checked)
                {
                    preview.RefreshFilter();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Gives the effect control the preview's current image so it can render its own small
        /// preview.
        /// </summary>
        private void effectControl_SetImage(object sender, System.EventArgs e)
        {
            try
            {
                effectControl.Image = preview.Image;
                effectControl.Preview();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

    }
}
