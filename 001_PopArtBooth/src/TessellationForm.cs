/*
 * Windows Forms dialog that edits a tessellation filter's settings against a live preview. Setting
 * the Filter property reads the filter's info object, binds the trackbar, two checkboxes, three
 * color buttons and the list box to numbered parameters, and copies a 40 by 40 color grid into the
 * tessellation control. After that, each control's change handler writes back through the same
 * info object, passing the shared updating flag, which is true only while the setter is filling
 * the controls. Grid edits are debounced by a timer and sent as a whole, and screen color picking
 * runs in three steps: a pick button arms mouse capture, mouse moves show the sampled pixel, and
 * mouse down assigns it. Init must run before Filter is set, because the setter reads the language
 * id that Init stores.
 */
namespace PopArtBooth
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using AdobeColorPicker;
    /// <summary>
    /// Settings form for the tessellation filter.
    /// </summary>
    public class TessellationForm : System.Windows.Forms.Form
    {
        /// <summary>Stores the language IDS.</summary>
        private int language = -1;            //Language ID.
        /// <summary>Filter.</summary>
        private FotoviewLibrary.IFilter filter;
        /// <summary>Stores the Filter Informations.</summary>
        private FotoviewLibrary.FilterInfo info;
        /// <summary>Cursor to display which pixel color to use.</summary>
        private Cursor cursorColorPick;
        /// <summary>If true the form will pick the next color from the color</summary>
        private bool pickColor1 = false;
        /// <summary>If true the form will pick the next color from the color</summary>
        private bool pickColor3 = false;
        /// <summary>If true the form will not save the color to the filter</summary>
        private bool updating = false;

        /// <summary>
        /// Designer-created controls; InitializeComponent assigns each one and wires its events.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private FotoviewLibrary.Preview preview;
        private FotoviewLibrary.MyTrackbar trackBar1;
        private FotoviewLibrary.Controls.ColorPick colorPick;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label lblColor1;
        private System.Windows.Forms.Button btnPick1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox cmbList1;
        private System.Windows.Forms.Label lblList1;
        private PopArtLibrary.TessellationControl tessellationControl1;
        private System.Windows.Forms.PictureBox picInvert;
        private System.Windows.Forms.PictureBox picBW;
        private System.Windows.Forms.Timer timerTessellationControl;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button btnPick3;
        private System.Windows.Forms.Label lblColor3;
        private System.Windows.Forms.Button btnPaintBucket;
        private System.Windows.Forms.Button btnPencil;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the TessellationForm class.
        /// </summary>
        public TessellationForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Sort the TabProrders for all Buttons on top.
            //
            new FotoviewLibrary.SortTabIndex().Sort(this);

            //
            // Bring the color pick control to front.
            //
            colorPick.BringToFront();

            FotoviewLibrary.Utility.SetWindowSize(this);
            //
            // Init Cursors if valid.
            //
            cursorColorPick = FotoviewLibrary.Settings.CURSOR_COLORPICKER;

            //
            // Set the color pick control to not visible.
            //
            colorPick.Visible = false;
        }

        #region Color
        /// <summary>
        /// Creates a device context.
        /// </summary>
        /// <returns>GDI Device Interface Handle.</returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice,
                                             string strOutput, IntPtr pData);

        /// <param name="hdc"></param>
        /// <returns>If true the GDI is deleted.</returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Get the color of the pixel at the given position.
        /// </summary>
        /// <param name="hdc">GDI Device Interface Handle.</param>
        /// <param name="x">Screen Coord X.</param>
        /// <param name="y">Screen Coord Y.</param>
        /// <returns>Return the color from the given pixel position.</returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);
        #endregion

        /// <summary>
        /// The ColorPicker.
        /// </summary>
        AdobeColorPicker.ColorPickerForm colorPickerForm =
             new AdobeColorPicker.ColorPickerForm(Color.Black, FormMain.staticVariables);

        #region End.
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If true the managed resources will be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit dispose; components holds the timer,
            // which registered itself through its container constructor.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TessellationForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.picInvert = new System.Windows.Forms.PictureBox();
            this.picBW = new System.Windows.Forms.PictureBox();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.lblList1 = new System.Windows.Forms.Label();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.btnPick1 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPaintBucket = new System.Windows.Forms.Button();
            this.btnPencil = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.btnPick3 = new System.Windows.Forms.Button();
            this.lblColor3 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.tessellationControl1 = new PopArtLibrary.TessellationControl(this.components);
            this.trackBar1 = new FotoviewLibrary.MyTrackbar();
            this.timerTessellationControl = new System.Windows.Forms.Timer(this.components);
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.preview = new FotoviewLibrary.Preview();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.picInvert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBW)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.cancelButton.Location = new System.Drawing.Point(84, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.okButton.Location = new System.Drawing.Point(4, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // picInvert
            // 
            this.picInvert.Image = ((System.Drawing.Image)(resources.GetObject("picInvert.Image")));
            this.picInvert.Location = new System.Drawing.Point(48, 296);
            this.picInvert.Name = "picInvert";
            this.picInvert.Size = new System.Drawing.Size(13, 13);
            this.picInvert.TabIndex = 103;
            this.picInvert.TabStop = false;
            this.picInvert.Click += new System.EventHandler(this.picInvert_Click);
            // 
            // picBW
            // 
            this.picBW.Image = ((System.Drawing.Image)(resources.GetObject("picBW.Image")));
            this.picBW.Location = new System.Drawing.Point(8, 332);
            this.picBW.Name = "picBW";
            this.picBW.Size = new System.Drawing.Size(16, 16);
            this.picBW.TabIndex = 102;
            this.picBW.TabStop = false;
            this.picBW.Click += new System.EventHandler(this.picBW_Click);
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(132, 400);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(88, 21);
            this.cmbList1.TabIndex = 76;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.checkBox1.Location = new System.Drawing.Point(8, 464);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(86, 18);
            this.checkBox1.TabIndex = 94;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(8, 404);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(39, 13);
            this.lblList1.TabIndex = 75;
            this.lblList1.Text = "lblList1";
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(72, 296);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(37, 13);
            this.lblColor1.TabIndex = 70;
            this.lblColor1.Text = "Color1";
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
            this.btnPick1.Location = new System.Drawing.Point(72, 316);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(22, 22);
            this.btnPick1.TabIndex = 71;
            this.btnPick1.UseVisualStyleBackColor = false;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(8, 296);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(32, 32);
            this.button1.TabIndex = 69;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(28, 316);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(32, 32);
            this.button2.TabIndex = 82;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.btnPaintBucket);
            this.panel1.Controls.Add(this.btnPencil);
            this.panel1.Controls.Add(this.button3);
            this.panel1.Controls.Add(this.btnPick3);
            this.panel1.Controls.Add(this.lblColor3);
            this.panel1.Controls.Add(this.checkBox2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.picInvert);
            this.panel1.Controls.Add(this.picBW);
            this.panel1.Controls.Add(this.cmbList1);
            this.panel1.Controls.Add(this.tessellationControl1);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.lblList1);
            this.panel1.Controls.Add(this.trackBar1);
            this.panel1.Controls.Add(this.lblColor1);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.btnPick1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(496, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(296, 566);
            this.panel1.TabIndex = 8;
            // 
            // btnPaintBucket
            // 
            this.btnPaintBucket.BackColor = System.Drawing.SystemColors.Control;
            this.btnPaintBucket.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPaintBucket.Image = ((System.Drawing.Image)(resources.GetObject("btnPaintBucket.Image")));
            this.btnPaintBucket.Location = new System.Drawing.Point(128, 316);
            this.btnPaintBucket.Name = "btnPaintBucket";
            this.btnPaintBucket.Size = new System.Drawing.Size(22, 22);
            this.btnPaintBucket.TabIndex = 109;
            this.btnPaintBucket.UseVisualStyleBackColor = false;
            this.btnPaintBucket.Click += new System.EventHandler(this.btnPaintBucket_Click);
            // 
            // btnPencil
            // 
            this.btnPencil.BackColor = System.Drawing.SystemColors.Control;
            this.btnPencil.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPencil.Image = ((System.Drawing.Image)(resources.GetObject("btnPencil.Image")));
            this.btnPencil.Location = new System.Drawing.Point(100, 316);
            this.btnPencil.Name = "btnPencil";
            this.btnPencil.Size = new System.Drawing.Size(22, 22);
            this.btnPencil.TabIndex = 108;
            this.btnPencil.UseVisualStyleBackColor = false;
            this.btnPencil.Click += new System.EventHandler(this.btnPencil_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(132, 460);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(22, 22);
            this.button3.TabIndex = 105;
            this.button3.UseVisualStyleBackColor = false;
            this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnPick3
            // 
            this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick3.Image = ((System.Drawing.Image)(resources.GetObject("btnPick3.Image")));
            this.btnPick3.Location = new System.Drawing.Point(160, 460);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(22, 22);
            this.btnPick3.TabIndex = 107;
            this.btnPick3.UseVisualStyleBackColor = false;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
            // 
            // lblColor3
            // 
            this.lblColor3.AutoSize = true;
            this.lblColor3.Location = new System.Drawing.Point(188, 464);
            this.lblColor3.Name = "lblColor3";
            this.lblColor3.Size = new System.Drawing.Size(37, 13);
            this.lblColor3.TabIndex = 106;
            this.lblColor3.Text = "Color3";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.checkBox2.Location = new System.Drawing.Point(8, 432);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(86, 18);
            this.checkBox2.TabIndex = 104;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // tessellationControl1
            // 
            this.tessellationControl1.LeftColor = System.Drawing.Color.Black;
            this.tessellationControl1.Location = new System.Drawing.Point(8, 8);
            this.tessellationControl1.Name = "tessellationControl1";
            this.tessellationControl1.RightColor = System.Drawing.Color.White;
            this.tessellationControl1.Size = new System.Drawing.Size(280, 280);
            this.tessellationControl1.TabIndex = 100;
            this.tessellationControl1.Text = "squaresControl1";
            this.tessellationControl1.TileSize = 4;
            this.tessellationControl1.ValuesChanged += new System.EventHandler(this.tessellationControl1_ValuesChanged);
            // 
            // trackBar1
            // 
            this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar1.GradientColor2 = System.Drawing.Color.White;
            this.trackBar1.Location = new System.Drawing.Point(8, 364);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(280, 24);
            this.trackBar1.TabIndex = 1;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
            // 
            // timerTessellationControl
            // 
            this.timerTessellationControl.Tick += new System.EventHandler(this.timerTessellationControl_Tick);
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.color = 0;
            this.colorPick.Location = new System.Drawing.Point(76, 96);
            this.colorPick.Name = "colorPick";
            this.colorPick.Size = new System.Drawing.Size(184, 60);
            this.colorPick.TabIndex = 6;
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
            this.preview.Size = new System.Drawing.Size(496, 566);
            this.preview.TabIndex = 2;
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.okButton);
            this.panel2.Controls.Add(this.cancelButton);
            this.panel2.Location = new System.Drawing.Point(68, 512);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(164, 40);
            this.panel2.TabIndex = 110;
            // 
            // TessellationForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TessellationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tessellation";
            this.Load += new System.EventHandler(this.TessellationForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TessellationForm_MouseDown);
            this.Resize += new System.EventHandler(this.TessellationForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TessellationForm_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.picInvert)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBW)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Resize this form.
        /// </summary>
        private void TessellationForm_Resize(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Init this form.
        /// </summary>
        public void Init()
        {
            // Language id read by the Filter setter for captions and parameter labels; until this
            // runs it stays -1.
            this.language = FormMain.staticVariables.language;
        }

        /// <summary>
        /// Sets the Filter Preview Image.
        /// </summary>        
        public Bitmap Image
        {
            set
            {
                // Image only goes to the preview; the form keeps no copy of it.
                preview.Image = value;
            }
        }

        /// <summary>
        /// Sets the Filter.
        /// </summary>        
        public FotoviewLibrary.IFilter Filter
        {
            get
            {
                // Returns whatever the preview holds, so it is null until the setter has run, and
                // then it is the same object as the filter field.
                return preview.Filter;
            }
            set
            {
                filter = value;
                // Every change handler calls into this info object, so Filter must be set before
                // the user touches any control.
                info = filter.GetFilterInfo();

                // Set to true before the Init calls below, because filling a control raises its
                // change handler, and that handler then passes updating as true to info.
                updating = true;

                FotoviewLibrary.Utility.GetIcon(FormMain.staticVariables, this, filter);

                preview.Filter = filter;
                preview.UndoRedoVisible = true;
                preview.Init(FormMain.staticVariables);

                cancelButton.Text = FotoviewLibrary.LP.Text(language, FotoviewLibrary.LanguageItem.Cancel);
                this.Text = filter.Name(this.language);

                // The numbers select the filter's int, bool, color and list parameters by index,
                // starting at 1 for each kind.
                info.InitIntParameter(1, this.language, trackBar1);
                info.InitBoolParameter(1, this.language, checkBox1);
                info.InitBoolParameter(2, this.language, checkBox2);
                info.InitColorParameter(1, this.language, lblColor1, button1, btnPick1);
                // Color 2 shares lblColor1 and btnPick1 with color 1. During picking, a left click
                // fills button1 and any other button fills button2, and lblColor1 is hidden just
                // below.
                info.InitColorParameter(2, this.language, lblColor1, button2, btnPick1);
                info.InitColorParameter(3, this.language, lblColor3, button3, btnPick3);
                lblColor1.Visible = false;

                info.InitListParameter(1, this.language, lblList1, cmbList1);

                // Casts the preview's filter; a filter that is not a Tessellation throws
                // InvalidCastException here.
                PopArtLibrary.Tessellation tessellation = (PopArtLibrary.Tessellation)Filter;
                // Copies the 40 by 40 grid cell by cell, matching the size 40 that the timer
                // passes back to SetColors. TileSize is reassigned on every pass with the same
                // List1 value.
                for (int y = 0; y < 40; y++)
                {
                    for (int x = 0; x < 40; x++)
                    {
                        tessellationControl1.TileSize = ((FotoviewLibrary.Filter)tessellation).info.List1;
                        tessellationControl1.colors[x, y] = ((FotoviewLibrary.Filter)tessellation).info.colors[x, y];
                    }
                }

                // The control receives the filter's effect type, the same value preview_Help uses
                // to choose the help topic.
                tessellationControl1.effectType = filter.GetEffectType();

                // Cancels any debounced grid push still pending from before this reload, so it
                // cannot write the control's earlier grid back.
                timerTessellationControl.Stop();

                updating = false;
            }
        }

        #region Events
        /// <summary>
        /// Resize the form.
        /// </summary>
        private void ResizeForm()
        {
            // A minimized window has no usable panel size to lay out against, so placement waits
            // for the next resize.
            if (WindowState == FormWindowState.Minimized)
            {
                return;
            }

            // Centers the OK/Cancel panel and pins it to the bottom of panel1. With panel1 at 296
            // by 566 and panel2 at 164 by 40, this gives Left = (296 - 164) / 2 = 66 and Top = 566
            // - 40 = 526.
            panel2.Left = (panel1.Width - panel2.Width) / 2;
            panel2.Top = panel1.Bottom - panel2.Height;
        }

        /// <summary>
        /// Form Loaded.
        /// </summary>
        private void TessellationForm_Load(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Refresh the form.
        /// </summary>
        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Check/Uncheck the first checkbox.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Passing updating lets info tell a user click apart from the setter filling the
            // checkbox.
            info.SetBoolParameter(this, this.preview, updating, 1, checkBox1.Checked);
        }

        /// <summary>
        /// Check/Uncheck the second checkbox.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, this.preview, updating, 2, checkBox2.Checked);
        }

        /// <summary>
        /// Trackbar value changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
        {
            // Sends each intermediate value while the slider moves with the last argument true;
            // the mouse-up handler sends the final value with false. What the flag changes is
            // decided inside SetIntParameter.
            info.SetIntParameter(this, this.preview, updating, 1, trackBar1.Value, true);
        }

        /// <summary>
        /// Value changed from mouse up.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void trackBar1_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, this.preview, updating, 1, trackBar1.Value, false);
        }

        /// <summary>
        /// Change color button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button1_Click(object sender, System.EventArgs e)
        {
            this.button_Click(this.button1);
        }

        /// <summary>
        /// Change color button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button2_Click(object sender, System.EventArgs e)
        {
            this.button_Click(this.button2);
        }

        /// <summary>
        /// Change color button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button3_Click(object sender, System.EventArgs e)
        {
            this.button_Click(this.button3);
        }

        /// <summary>
        /// Changes the color.
        /// </summary>
        /// <param name="button">Button that need a changed color.</param>       
        private void button_Click(Button button)
        {
            // The same path serves all three color buttons. Any change to a button's BackColor
            // reaches the filter through its BackColorChanged handler, not through this method.
            Util.SetColor(updating, colorPickerForm, button);
        }

        /// <summary>
        /// Pick color button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void btnPick1_Click(object sender, System.EventArgs e)
        {
            // A second click while picking is armed is ignored. Capture routes later mouse events
            // to the form even over child controls or outside the window, so MouseMove and
            // MouseDown can sample any screen pixel.
            if (this.pickColor1)
            {
                return;
            }
            this.pickColor1 = true;
            this.Capture = true;
            this.Cursor = this.cursorColorPick;
        }
        /// <summary>
        /// Pick color button.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void btnPick3_Click(object sender, System.EventArgs e)
        {
            // Same arming as btnPick1, but the picked color goes to button3.
            if (this.pickColor3)
            {
                return;
            }
            this.pickColor3 = true;
            this.Capture = true;
            this.Cursor = this.cursorColorPick;
        }

        /// <summary>
        /// Color1 changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button1_BackColorChanged(object sender, EventArgs e)
        {
            // Keeps the control's drawing colors in step with buttons 1 and 2 before the filter
            // parameter is written.
            this.tessellationControl1.LeftColor = this.button1.BackColor;
            info.SetColorParameter(this, this.preview, updating, 1, this.button1.BackColor);
        }

        /// <summary>
        /// Color2 changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button2_BackColorChanged(object sender, EventArgs e)
        {
            this.tessellationControl1.RightColor = this.button2.BackColor;
            info.SetColorParameter(this, this.preview, updating, 2, this.button2.BackColor);
        }

        /// <summary>
        /// Color3 changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void button3_BackColorChanged(object sender, EventArgs e)
        {
            // Color 3 has no counterpart in the tessellation control, so only the filter parameter
            // changes.
            info.SetColorParameter(this, this.preview, updating, 3, this.button3.BackColor);
        }

        private void cmbList1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // TileSize is read back from info.List1 after the write, so it follows the stored
            // value and not the raw combo index.
            info.SetListParameter(this, this.preview, updating, 1, cmbList1.SelectedIndex);
            tessellationControl1.TileSize = info.List1;
        }

        /// <summary>
        /// The Time of the last change of the Control.
        /// </summary>
        DateTime dateTime = DateTime.Now;

        /// <summary>
        /// Each grid edit only stamps the time and keeps the timer running, so a burst of edits
        /// leads to a single push.
        /// </summary>
        private void tessellationControl1_ValuesChanged(object sender, System.EventArgs e)
        {
            dateTime = DateTime.Now;
            timerTessellationControl.Start();
        }

        private void timerTessellationControl_Tick(object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            // Pushes once 500 ms have passed with no edit. For example, with edits at 0 ms and 300
            // ms, the push happens on the first tick after 800 ms, since the 300 ms edit reset the
            // stamp.
            if (dateTime.AddMilliseconds(500) < now)
            {
                timerTessellationControl.Stop();
                dateTime = now;

                // Sends the whole 40 by 40 grid from the control, not just the changed cells.
                info.SetColors(this, this.preview, updating, tessellationControl1.colors, 40);
            }
        }

        /// <summary>
        /// Mouse down.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void TessellationForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clicks on the form do nothing unless a pick button has armed picking.
            if (!this.pickColor1 && !this.pickColor3)
            {
                return;
            }

            try
            {
                // A screen device context from the display driver, released right after the single
                // pixel read.
                IntPtr hdc = CreateDC("Display", null, null, System.IntPtr.Zero);
                Point pt = this.PointToScreen(new Point(e.X, e.Y));
                int color = GetPixel(hdc, pt.X, pt.Y);
                DeleteDC(hdc);

                // GetPixel returns a COLORREF laid out as 0x00BBGGRR, with red in the low byte.
                // For example, 0x00336699 gives R = 0x99, G = 0x66, B = 0x33.
                Color c = Color.FromArgb(color & 0xff, (color & 0xff00) >> 8, (color & 0xff0000) >> 16);

                if (this.pickColor1)
                {
                    // A left click picks color 1; a right or middle click picks color 2 from the
                    // same pick button.
                    if (e.Button == MouseButtons.Left)
                    {
                        this.button1.BackColor = c;
                    }
                    else
                    {
                        this.button2.BackColor = c;
                    }
                }
                else if (this.pickColor3)
                {
                    this.button3.BackColor = c;
                }
            }
            catch (System.Exception ex)
            {
                FotoviewLibrary.MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Reached after success and after a caught exception, so picking is always disarmed
            // and capture released.
            pickColor1 = pickColor3 = false;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            this.colorPick.Visible = false;
        }

        /// <summary>
        /// Mouse move.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>       
        private void TessellationForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!this.pickColor1 && !this.pickColor3)
            {
                return;
            }

            try
            {
                // Samples the pixel under the cursor on every move for the floating swatch.
                IntPtr hdc = CreateDC("Display", null, null, System.IntPtr.Zero);
                Point pt = this.PointToScreen(new Point(e.X, e.Y));
                int color = GetPixel(hdc, pt.X, pt.Y);
                DeleteDC(hdc);

                // Places the swatch 16 px right of and below the cursor, and flips it left or up
                // near the edges. With client width 792, swatch width 184 and e.X = 700, 716 >
                // 608, so X = 700 - 184 - 16 = 500.
                colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
                    e.Y + 16 > this.ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);

                // The raw COLORREF is handed over unconverted, unlike in MouseDown.
                colorPick.color = color;
                colorPick.Visible = true;
            }
            catch (System.Exception ex)
            {
                FotoviewLibrary.MyMsgBox.ErrorBoxDev(this, ex);
                // On failure picking stays armed; only MouseDown disarms it.
                return;
            }
        }

        /// <summary>
        /// Show the Help.
        /// </summary>
        private void preview_Help(object sender, System.EventArgs e)
        {
            // Help is chosen by the filter's effect type.
            FormMain.ShowHelp(filter.GetEffectType());
        }

        /// <summary>
        /// Refresh the Controls.
        /// </summary>
        private void preview_RefreshControls(object sender, System.EventArgs e)
        {
            // Assigning the property to itself reruns the setter, reloading every control and the
            // grid from the preview's current filter under updating.
            Filter = Filter;
        }
        #endregion

        private void picBW_Click(object sender, System.EventArgs e)
        {
            // Each assignment raises BackColorChanged, which updates the tessellation control and
            // the filter.
            button1.BackColor = Color.Black;
            button2.BackColor = Color.White;
        }

        private void picInvert_Click(object sender, System.EventArgs e)
        {
            // Swaps colors 1 and 2. The first assignment makes both buttons briefly share one
            // color, and each assignment sends its own update.
            Color c = button1.BackColor;
            button1.BackColor = button2.BackColor;
            button2.BackColor = c;
        }

        private void btnPencil_Click(object sender, System.EventArgs e)
        {
            // The tessellation control reads this tool index: 0 is set by the pencil button and 1
            // by the paint bucket button.
            tessellationControl1.tool = 0;
        }

        private void btnPaintBucket_Click(object sender, System.EventArgs e)
        {
            tessellationControl1.tool = 1;
        }
    }
}
