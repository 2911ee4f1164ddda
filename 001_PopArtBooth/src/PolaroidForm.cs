/*
 * Runs a dialog that edits a Polaroid-style effect filter and shows the result in a live preview.
 * The Filter setter loads the filter's settings into the controls while the updating flag is set,
 * so the controls' change handlers do not re-render during loading. After that, each user change
 * goes through RefreshFilter, which copies every control value back into the filter, applies it to
 * orgImg and shows the result, dstImg. The Image setter needs Filter to be set first, because it
 * calls filter.GetEffectType() outside any try block. For some effects it works on a downscaled
 * copy, and GetResult then renders again at full size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FotoviewLibrary;
using FotoviewLibrary.Controls;
using PopArtLibrary;

namespace PopArtBooth
{
    public class PolaroidForm : Form
    {
        // variables
        private int language = -1;
        /// <summary>
        /// One picker form is shared by both colour buttons through button_Click.
        /// </summary>
        private AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, FormMain.staticVariables);
        /// <summary>
        /// Guard flag: while it is true, every control handler returns before rendering. Filter,
        /// RandomValues, SetInputFolder and the end of RefreshFilter set it around changes they
        /// make to the controls themselves.
        /// </summary>
        private bool updating = false;
        private Cursor cursorColorPick;
        /// <summary>
        /// Marks which colour button receives the next screen-picked colour. MouseDown checks
        /// pickColor1 first.
        /// </summary>
        private bool pickColor1 = false, pickColor2 = false;
        /// <summary>
        /// Filter being edited. The Filter setter casts the incoming IFilter to Polaroid, and most
        /// handlers dereference it without a null check.
        /// </summary>
        private Polaroid filter = null;
        /// <summary>
        /// orgImg is the working source, which may be a scaled copy. dstImg is the last rendered
        /// result, shown in the preview and returned by Image and GetResult.
        /// </summary>
        private Bitmap orgImg = null, dstImg = null;
        /// <summary>
        /// True when orgImg is a downscaled copy made by this form. Such a copy is disposed when it
        /// is replaced, and GetResult then renders the full-size image again.
        /// </summary>
        private bool scaled = false;

        /// <summary>
        /// Bitmap that backs filter.TextureBrush for the image background. It is kept as a field
        /// because the brush draws from it, and it is disposed only when a new image is loaded.
        /// </summary>
        private Bitmap bgImg = null;

        // COLOR_PICKER
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        /// <summary>
        /// Releases the screen device context created by CreateDC in PolaroidForm_MouseDown.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Returns the pixel as a COLORREF, with red in the low byte, then green, then blue.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);

        public PolaroidForm()
        {
            InitializeComponent();
            // Reorders tab indexes across the control tree. colorPick is then raised so that, when
            // shown, it draws above the preview.
            SortTabIndex tabIndex = new SortTabIndex();
            tabIndex.Sort(this);
            colorPick.BringToFront();

            // Sets the window icon for the polaroid effect family.
            Utility.GetIcon(FormMain.staticVariables, this, EffectType.polaroids);
            this.WindowState = FormWindowState.Maximized;
            // The library settings and tab setup can throw. A failure shows a developer error box
            // instead of stopping construction.
            try
            {
                Utility.InitTabControl(tabControl);
                cursorColorPick = Settings.CURSOR_COLORPICKER;
                colorPick.Visible = false;
                // Stretches the preview image to the control's size.
                previewControl.SizeMode = PictureBoxSizeMode.StretchImage;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.Panel panel1;
		private FotoviewLibrary.Controls.ColorPick colorPick;
        private System.Windows.Forms.Label lblTextColor;
        private FotoviewLibrary.MyTrackbar trackCount;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;		
		private FotoviewLibrary.Controls.PreviewControl previewControl;
		private FotoviewLibrary.FontControl fontControl;
		private System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.Button btnRefresh;
		private FotoviewLibrary.MyTrackbar trackAngle;
        private System.Windows.Forms.Label lblAngle;
        private System.Windows.Forms.RadioButton radioImage;
		private System.Windows.Forms.RadioButton radioTransparent;
		private System.Windows.Forms.RadioButton radioColor;
        /// <summary>
        /// Besides its own colour, btnColor2 is overwritten from filter.Color2 after every render.
        /// </summary>
        public System.Windows.Forms.Button btnColor2;
        private System.Windows.Forms.Button btnPick2;
        private System.Windows.Forms.Button btnPick1;
        public System.Windows.Forms.Button btnColor1;
		private System.Windows.Forms.CheckBox chkRotate;
        private System.Windows.Forms.CheckBox chkGrayscale;
        private System.Windows.Forms.Label lblBackgroundColor;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton btnBold;
		private System.Windows.Forms.ToolBarButton btnItalic;
		private System.Windows.Forms.ToolBarButton btnUnderline;
        public System.Windows.Forms.CheckBox chkBend;
        private System.Windows.Forms.RadioButton radioGradient;
        private FotoviewLibrary.Controls.MCGradientControl mcGradientControl;
        private FotoviewLibrary.MyTrackbar trackTextSize;
        private System.Windows.Forms.Label lblTextSize;
        private System.Windows.Forms.CheckBox chkRemovePhotos;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageText;
        private System.Windows.Forms.TabPage tabPageBackground;
        private MyTrackbar trackTextAreaSize;
        private System.Windows.Forms.Label lblTextAreaSize;
        private System.Windows.Forms.ComboBox cmbBend;
        public System.Windows.Forms.CheckBox chkShadow;
        private System.Windows.Forms.ComboBox cmbShape;
        private System.Windows.Forms.Label lblShape;
        public System.Windows.Forms.CheckBox chkSquare;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.Label lblInputFolder;
        private System.Windows.Forms.TextBox txtInputFolder;
        public System.Windows.Forms.ComboBox cmbInputFormat;
        private System.Windows.Forms.Label lblInputFormat;
        private System.Windows.Forms.Button btnInputFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        public System.Windows.Forms.ComboBox cmbPinType;
        private System.Windows.Forms.Label lblStyle;
        private System.Windows.Forms.RadioButton radioCurrentImage;
        private System.Windows.Forms.Button btnOpen;
        private ImageList imageList1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer-created components container when disposing is true, then lets
            // the base Form release the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolaroidForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSquare = new System.Windows.Forms.CheckBox();
            this.chkShadow = new System.Windows.Forms.CheckBox();
            this.lblShape = new System.Windows.Forms.Label();
            this.cmbShape = new System.Windows.Forms.ComboBox();
            this.cmbBend = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.cmbPinType = new System.Windows.Forms.ComboBox();
            this.lblStyle = new System.Windows.Forms.Label();
            this.lblInputFolder = new System.Windows.Forms.Label();
            this.txtInputFolder = new System.Windows.Forms.TextBox();
            this.cmbInputFormat = new System.Windows.Forms.ComboBox();
            this.lblInputFormat = new System.Windows.Forms.Label();
            this.btnInputFolder = new System.Windows.Forms.Button();
            this.tabPageText = new System.Windows.Forms.TabPage();
            this.trackTextAreaSize = new FotoviewLibrary.MyTrackbar();
            this.txtText = new System.Windows.Forms.TextBox();
            this.lblTextAreaSize = new System.Windows.Forms.Label();
            this.lblTextColor = new System.Windows.Forms.Label();
            this.btnPick1 = new System.Windows.Forms.Button();
            this.lblTextSize = new System.Windows.Forms.Label();
            this.btnColor1 = new System.Windows.Forms.Button();
            this.fontControl = new FotoviewLibrary.FontControl();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.btnBold = new System.Windows.Forms.ToolBarButton();
            this.btnItalic = new System.Windows.Forms.ToolBarButton();
            this.btnUnderline = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.trackTextSize = new FotoviewLibrary.MyTrackbar();
            this.tabPageBackground = new System.Windows.Forms.TabPage();
            this.radioCurrentImage = new System.Windows.Forms.RadioButton();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnColor2 = new System.Windows.Forms.Button();
            this.radioGradient = new System.Windows.Forms.RadioButton();
            this.btnPick2 = new System.Windows.Forms.Button();
            this.lblBackgroundColor = new System.Windows.Forms.Label();
            this.radioColor = new System.Windows.Forms.RadioButton();
            this.radioImage = new System.Windows.Forms.RadioButton();
            this.radioTransparent = new System.Windows.Forms.RadioButton();
            this.mcGradientControl = new FotoviewLibrary.Controls.MCGradientControl();
            this.trackCount = new FotoviewLibrary.MyTrackbar();
            this.lblCount = new System.Windows.Forms.Label();
            this.chkRemovePhotos = new System.Windows.Forms.CheckBox();
            this.chkBend = new System.Windows.Forms.CheckBox();
            this.chkGrayscale = new System.Windows.Forms.CheckBox();
            this.chkRotate = new System.Windows.Forms.CheckBox();
            this.trackAngle = new FotoviewLibrary.MyTrackbar();
            this.lblAngle = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.panel1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageText.SuspendLayout();
            this.tabPageBackground.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkSquare);
            this.panel1.Controls.Add(this.chkShadow);
            this.panel1.Controls.Add(this.lblShape);
            this.panel1.Controls.Add(this.cmbShape);
            this.panel1.Controls.Add(this.cmbBend);
            this.panel1.Controls.Add(this.tabControl);
            this.panel1.Controls.Add(this.trackCount);
            this.panel1.Controls.Add(this.lblCount);
            this.panel1.Controls.Add(this.chkRemovePhotos);
            this.panel1.Controls.Add(this.chkBend);
            this.panel1.Controls.Add(this.chkGrayscale);
            this.panel1.Controls.Add(this.chkRotate);
            this.panel1.Controls.Add(this.trackAngle);
            this.panel1.Controls.Add(this.lblAngle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(557, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(235, 566);
            this.panel1.TabIndex = 1;
            // 
            // chkSquare
            // 
            this.chkSquare.AutoSize = true;
            this.chkSquare.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSquare.Location = new System.Drawing.Point(12, 448);
            this.chkSquare.Name = "chkSquare";
            this.chkSquare.Size = new System.Drawing.Size(60, 17);
            this.chkSquare.TabIndex = 176;
            this.chkSquare.Text = "Square";
            this.chkSquare.CheckedChanged += new System.EventHandler(this.chkSquare_CheckedChanged);
            // 
            // chkShadow
            // 
            this.chkShadow.AutoSize = true;
            this.chkShadow.Checked = true;
            this.chkShadow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShadow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShadow.Location = new System.Drawing.Point(12, 364);
            this.chkShadow.Name = "chkShadow";
            this.chkShadow.Size = new System.Drawing.Size(65, 17);
            this.chkShadow.TabIndex = 173;
            this.chkShadow.Text = "Shadow";
            this.chkShadow.CheckedChanged += new System.EventHandler(this.chkShadow_CheckedChanged);
            // 
            // lblShape
            // 
            this.lblShape.AutoSize = true;
            this.lblShape.Location = new System.Drawing.Point(8, 312);
            this.lblShape.Name = "lblShape";
            this.lblShape.Size = new System.Drawing.Size(38, 13);
            this.lblShape.TabIndex = 174;
            this.lblShape.Text = "Shape";
            // 
            // cmbShape
            // 
            this.cmbShape.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShape.Location = new System.Drawing.Point(8, 332);
            this.cmbShape.Name = "cmbShape";
            this.cmbShape.Size = new System.Drawing.Size(220, 21);
            this.cmbShape.TabIndex = 173;
            this.cmbShape.SelectedIndexChanged += new System.EventHandler(this.cmbShape_SelectedIndexChanged);
            // 
            // cmbBend
            // 
            this.cmbBend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBend.Location = new System.Drawing.Point(8, 472);
            this.cmbBend.Name = "cmbBend";
            this.cmbBend.Size = new System.Drawing.Size(220, 21);
            this.cmbBend.TabIndex = 172;
            this.cmbBend.SelectedIndexChanged += new System.EventHandler(this.cmbBend_SelectedIndexChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageGeneral);
            this.tabControl.Controls.Add(this.tabPageText);
            this.tabControl.Controls.Add(this.tabPageBackground);
            this.tabControl.Location = new System.Drawing.Point(4, 8);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(228, 296);
            this.tabControl.TabIndex = 171;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.cmbPinType);
            this.tabPageGeneral.Controls.Add(this.lblStyle);
            this.tabPageGeneral.Controls.Add(this.lblInputFolder);
            this.tabPageGeneral.Controls.Add(this.txtInputFolder);
            this.tabPageGeneral.Controls.Add(this.cmbInputFormat);
            this.tabPageGeneral.Controls.Add(this.lblInputFormat);
            this.tabPageGeneral.Controls.Add(this.btnInputFolder);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new System.Drawing.Size(220, 270);
            this.tabPageGeneral.TabIndex = 2;
            this.tabPageGeneral.Text = "General";
            // 
            // cmbPinType
            // 
            this.cmbPinType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPinType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbPinType.Location = new System.Drawing.Point(8, 32);
            this.cmbPinType.Name = "cmbPinType";
            this.cmbPinType.Size = new System.Drawing.Size(204, 21);
            this.cmbPinType.TabIndex = 91;
            this.cmbPinType.SelectedIndexChanged += new System.EventHandler(this.cmbPinType_SelectedIndexChanged);
            // 
            // lblStyle
            // 
            this.lblStyle.AutoSize = true;
            this.lblStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStyle.Location = new System.Drawing.Point(8, 12);
            this.lblStyle.Name = "lblStyle";
            this.lblStyle.Size = new System.Drawing.Size(49, 13);
            this.lblStyle.TabIndex = 92;
            this.lblStyle.Text = "Pin Type";
            // 
            // lblInputFolder
            // 
            this.lblInputFolder.AutoSize = true;
            this.lblInputFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInputFolder.Location = new System.Drawing.Point(8, 168);
            this.lblInputFolder.Name = "lblInputFolder";
            this.lblInputFolder.Size = new System.Drawing.Size(36, 13);
            this.lblInputFolder.TabIndex = 89;
            this.lblInputFolder.Text = "Folder";
            // 
            // txtInputFolder
            // 
            this.txtInputFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtInputFolder.Location = new System.Drawing.Point(8, 188);
            this.txtInputFolder.Name = "txtInputFolder";
            this.txtInputFolder.ReadOnly = true;
            this.txtInputFolder.Size = new System.Drawing.Size(176, 20);
            this.txtInputFolder.TabIndex = 85;
            this.txtInputFolder.Click += new System.EventHandler(this.txtInputFolder_Click);
            // 
            // cmbInputFormat
            // 
            this.cmbInputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInputFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbInputFormat.Location = new System.Drawing.Point(8, 240);
            this.cmbInputFormat.Name = "cmbInputFormat";
            this.cmbInputFormat.Size = new System.Drawing.Size(204, 21);
            this.cmbInputFormat.TabIndex = 88;
            this.cmbInputFormat.SelectedIndexChanged += new System.EventHandler(this.cmbInputFormat_SelectedIndexChanged);
            // 
            // lblInputFormat
            // 
            this.lblInputFormat.AutoSize = true;
            this.lblInputFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInputFormat.Location = new System.Drawing.Point(8, 220);
            this.lblInputFormat.Name = "lblInputFormat";
            this.lblInputFormat.Size = new System.Drawing.Size(63, 13);
            this.lblInputFormat.TabIndex = 90;
            this.lblInputFormat.Text = "Files of type";
            // 
            // btnInputFolder
            // 
            this.btnInputFolder.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnInputFolder.ForeColor = System.Drawing.SystemColors.ControlText;            
            this.btnInputFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnInputFolder.Image")));
            this.btnInputFolder.Location = new System.Drawing.Point(192, 188);
            this.btnInputFolder.Name = "btnInputFolder";
            this.btnInputFolder.Size = new System.Drawing.Size(21, 21);
            this.btnInputFolder.TabIndex = 86;
            this.btnInputFolder.Click += new System.EventHandler(this.btnInputFolder_Click);
            // 
            // tabPageText
            // 
            this.tabPageText.Controls.Add(this.trackTextAreaSize);
            this.tabPageText.Controls.Add(this.txtText);
            this.tabPageText.Controls.Add(this.lblTextAreaSize);
            this.tabPageText.Controls.Add(this.lblTextColor);
            this.tabPageText.Controls.Add(this.btnPick1);
            this.tabPageText.Controls.Add(this.lblTextSize);
            this.tabPageText.Controls.Add(this.btnColor1);
            this.tabPageText.Controls.Add(this.fontControl);
            this.tabPageText.Controls.Add(this.toolBar1);
            this.tabPageText.Controls.Add(this.trackTextSize);
            this.tabPageText.Location = new System.Drawing.Point(4, 22);
            this.tabPageText.Name = "tabPageText";
            this.tabPageText.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageText.Size = new System.Drawing.Size(220, 270);
            this.tabPageText.TabIndex = 0;
            this.tabPageText.Text = "Text";
            // 
            // trackTextAreaSize
            // 
            this.trackTextAreaSize.GradientColor1 = System.Drawing.Color.Black;
            this.trackTextAreaSize.GradientColor2 = System.Drawing.Color.White;
            this.trackTextAreaSize.Location = new System.Drawing.Point(8, 128);
            this.trackTextAreaSize.Maximum = 10;
            this.trackTextAreaSize.Minimum = 1;
            this.trackTextAreaSize.Name = "trackTextAreaSize";
            this.trackTextAreaSize.Size = new System.Drawing.Size(204, 24);
            this.trackTextAreaSize.TabIndex = 175;
            this.trackTextAreaSize.Value = 3;
            this.trackTextAreaSize.SliderMouseUp += new System.EventHandler(this.trackTextAreaSize_SliderMouseUp);
            // 
            // txtText
            // 
            this.txtText.Location = new System.Drawing.Point(8, 164);
            this.txtText.Multiline = true;
            this.txtText.Name = "txtText";
            this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtText.Size = new System.Drawing.Size(204, 96);
            this.txtText.TabIndex = 41;
            this.txtText.Text = "This is a photo\r\nThis is the next photo";
            // 
            // lblTextAreaSize
            // 
            this.lblTextAreaSize.AutoSize = true;
            this.lblTextAreaSize.Location = new System.Drawing.Point(8, 112);
            this.lblTextAreaSize.Name = "lblTextAreaSize";
            this.lblTextAreaSize.Size = new System.Drawing.Size(76, 13);
            this.lblTextAreaSize.TabIndex = 174;
            this.lblTextAreaSize.Text = "Text Area Size";
            // 
            // lblTextColor
            // 
            this.lblTextColor.AutoSize = true;
            this.lblTextColor.Location = new System.Drawing.Point(8, 12);
            this.lblTextColor.Name = "lblTextColor";
            this.lblTextColor.Size = new System.Drawing.Size(55, 13);
            this.lblTextColor.TabIndex = 105;
            this.lblTextColor.Text = "Text Color";
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
            this.btnPick1.Location = new System.Drawing.Point(188, 8);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(22, 22);
            this.btnPick1.TabIndex = 6;
            this.btnPick1.UseVisualStyleBackColor = false;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // lblTextSize
            // 
            this.lblTextSize.AutoSize = true;
            this.lblTextSize.Location = new System.Drawing.Point(8, 70);
            this.lblTextSize.Name = "lblTextSize";
            this.lblTextSize.Size = new System.Drawing.Size(51, 13);
            this.lblTextSize.TabIndex = 169;
            this.lblTextSize.Text = "Text Size";
            // 
            // btnColor1
            // 
            this.btnColor1.BackColor = System.Drawing.Color.White;
            this.btnColor1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColor1.Location = new System.Drawing.Point(160, 8);
            this.btnColor1.Name = "btnColor1";
            this.btnColor1.Size = new System.Drawing.Size(22, 22);
            this.btnColor1.TabIndex = 5;
            this.btnColor1.UseVisualStyleBackColor = false;
            this.btnColor1.BackColorChanged += new System.EventHandler(this.btnColor1_BackColorChanged);
            this.btnColor1.Click += new System.EventHandler(this.btnColor1_Click);
            // 
            // fontControl
            // 
            this.fontControl.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontControl.DropDownWidth = 400;
            this.fontControl.ItemHeight = 16;
            this.fontControl.Items.AddRange(new object[] {
            "Agency FB",
            "Aharoni",
            "Alba",
            "Alba Matter",
            "Alba Super",
            "Algerian",
            "Amienne",
            "Andalus",
            "Angsana New",
            "AngsanaUPC",
            "Animals",
            "Arabic Transparent",
            "Arial",
            "Arial Black",
            "Arial Narrow",
            "Arial Rounded MT Bold",
            "Arial Unicode MS",
            "Arnprior",
            "Aspire",
            "Baby Kruffy",
            "Baskerville Old Face",
            "Bauhaus 93",
            "Baveuse",
            "Bell MT",
            "Berlin Sans FB",
            "Berlin Sans FB Demi",
            "Bernard MT Condensed",
            "Berylium",
            "Biondi",
            "Blackadder ITC",
            "Blue Highway",
            "Blue Highway Condensed",
            "Blue Highway D Type",
            "Blue Highway Linocut",
            "Bodoni MT",
            "Bodoni MT Black",
            "Bodoni MT Condensed",
            "Bodoni MT Poster Compressed",
            "Book Antiqua",
            "Bookman Old Style",
            "Bookshelf Symbol 7",
            "Boopee",
            "Bradley Hand ITC",
            "Britannic Bold",
            "Broadway",
            "Browallia New",
            "BrowalliaUPC",
            "Brush Script MT",
            "Burnstown Dam",
            "Byington",
            "Calibri",
            "Californian FB",
            "Calisto MT",
            "Cambria",
            "Cambria Math",
            "Candara",
            "Carbon Block",
            "Castellar",
            "Catriel",
            "Centaur",
            "Century",
            "Century Gothic",
            "Century Schoolbook",
            "Chick",
            "Chiller",
            "Colonna MT",
            "Comic Sans MS",
            "Consolas",
            "Constantia",
            "Cooper Black",
            "Copperplate Gothic Bold",
            "Copperplate Gothic Light",
            "Corbel",
            "Cordia New",
            "CordiaUPC",
            "Courier New",
            "Credit Valley",
            "Croobie",
            "Curlz MT",
            "David",
            "David Transparent",
            "Devil inside",
            "DilleniaUPC",
            "Dry Goods JL",
            "Earwig Factory",
            "Edwardian Script ITC",
            "Elephant",
            "Engravers MT",
            "Eras Bold ITC",
            "Eras Demi ITC",
            "Eras Light ITC",
            "Eras Medium ITC",
            "Estrangelo Edessa",
            "EucrosiaUPC",
            "Euphorigenic S",
            "Eurostile",
            "Fat",
            "Felix Titling",
            "Fixed Miriam Transparent",
            "Footlight MT Light",
            "Forte",
            "Franklin Gothic Book",
            "Franklin Gothic Demi",
            "Franklin Gothic Demi Cond",
            "Franklin Gothic Heavy",
            "Franklin Gothic Medium",
            "Franklin Gothic Medium Cond",
            "FrankRuehl",
            "FreesiaUPC",
            "Freestyle Script",
            "French Script MT",
            "Freshbot",
            "Frosty",
            "Futura Bk",
            "Futura Hv",
            "Futura Lt",
            "Futura Md",
            "Garamond",
            "Gautami",
            "Georgia",
            "Gigi",
            "Gill Sans MT",
            "Gill Sans MT Condensed",
            "Gill Sans MT Ext Condensed Bold",
            "Gill Sans Ultra Bold",
            "Gill Sans Ultra Bold Condensed",
            "GlooGun",
            "Gloucester MT Extra Condensed",
            "Goudy Old Style",
            "Goudy Stout",
            "Haettenschweiler",
            "Harlow Solid Italic",
            "Harrington",
            "Heavy Heap",
            "High Tower Text",
            "Hurry Up",
            "Huxtable",
            "Impact",
            "Imprint MT Shadow",
            "Informal Roman",
            "IrisUPC",
            "JasmineUPC",
            "Jenkins v2.0",
            "Jokerman",
            "Jokewood",
            "Juice ITC",
            "Kartika",
            "KodchiangUPC",
            "Kredit",
            "Kristen ITC",
            "Kunstler Script",
            "Latha",
            "Levenim MT",
            "Ligurino",
            "Ligurino Condensed",
            "LilyUPC",
            "Lucida Bright",
            "Lucida Calligraphy",
            "Lucida Console",
            "Lucida Fax",
            "Lucida Handwriting",
            "Lucida Sans",
            "Lucida Sans Typewriter",
            "Lucida Sans Unicode",
            "Magneto",
            "Maiandra GD",
            "Mangal",
            "Marlett",
            "Matisse ITC",
            "Matura MT Script Capitals",
            "Microsoft Sans Serif",
            "Minya Nouvelle",
            "Miriam",
            "Miriam Fixed",
            "Miriam Transparent",
            "Mistral",
            "Modern No. 20",
            "Monotype Corsiva",
            "MS Outlook",
            "MS Reference 1",
            "MS Reference 2",
            "MS Reference Sans Serif",
            "MS Reference Specialty",
            "MT Extra",
            "Mufferaw",
            "MV Boli",
            "Narkisim",
            "Neuropol",
            "Niagara Engraved",
            "Niagara Solid",
            "Nina",
            "OCR A Extended",
            "Old English Text MT",
            "Onyx",
            "Palace Script MT",
            "Palatino Linotype",
            "Papyrus",
            "Parchment",
            "Perpetua",
            "Perpetua Titling MT",
            "Planet Benson 2",
            "Playbill",
            "Poor Richard",
            "Poornut",
            "Porky\'s",
            "Pristina",
            "Pupcat",
            "Pussycat",
            "Raavi",
            "Rage Italic",
            "Ravie",
            "Rockwell",
            "Rockwell Condensed",
            "Rockwell Extra Bold",
            "Rod",
            "Rod Transparent",
            "Script MT Bold",
            "Showcard Gothic",
            "Shruti",
            "Simplified Arabic",
            "Simplified Arabic Fixed",
            "Snap ITC",
            "Space Age",
            "Stencil",
            "Stereofidelic",
            "Sybil Green",
            "Sylfaen",
            "Symbol",
            "Tahoma",
            "Tandelle",
            "Teen",
            "Teen Light",
            "Tempus Sans ITC",
            "Times New Roman",
            "Trebuchet MS",
            "Tunga",
            "Tw Cen MT",
            "Tw Cen MT Condensed",
            "Tw Cen MT Condensed Extra Bold",
            "Typewriter",
            "Velvenda Cooler",
            "Verdana",
            "Viner Hand ITC",
            "Vivaldi",
            "Vladimir Script",
            "Vrinda",
            "Waker",
            "Webdings",
            "Weltron Urban",
            "Wide Latin",
            "Wingdings",
            "Wingdings 2",
            "Wingdings 3"});
            this.fontControl.Location = new System.Drawing.Point(8, 40);
            this.fontControl.MaxDropDownItems = 22;
            this.fontControl.Name = "fontControl";
            this.fontControl.Size = new System.Drawing.Size(120, 22);
            this.fontControl.TabIndex = 31;
            this.fontControl.SelectedFontChanged += new System.EventHandler(this.fontControl_SelectedFontChanged);
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnBold,
            this.btnItalic,
            this.btnUnderline});
            this.toolBar1.ButtonSize = new System.Drawing.Size(23, 22);
            this.toolBar1.Divider = false;
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(136, 40);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(76, 26);
            this.toolBar1.TabIndex = 32;
            this.toolBar1.Wrappable = false;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // btnBold
            // 
            this.btnBold.ImageIndex = 0;
            this.btnBold.Name = "btnBold";
            this.btnBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.btnBold.Tag = "Bold";
            this.btnBold.ToolTipText = "Bold";
            // 
            // btnItalic
            // 
            this.btnItalic.ImageIndex = 1;
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.btnItalic.Tag = "Italic";
            this.btnItalic.ToolTipText = "Italic";
            // 
            // btnUnderline
            // 
            this.btnUnderline.ImageIndex = 2;
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.btnUnderline.Tag = "Underline";
            this.btnUnderline.ToolTipText = "Underline";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "bold.png");
            this.imageList1.Images.SetKeyName(1, "italic.png");
            this.imageList1.Images.SetKeyName(2, "underline.png");
            // 
            // trackTextSize
            // 
            this.trackTextSize.GradientColor1 = System.Drawing.Color.Black;
            this.trackTextSize.GradientColor2 = System.Drawing.Color.White;
            this.trackTextSize.Location = new System.Drawing.Point(8, 84);
            this.trackTextSize.Maximum = 20;
            this.trackTextSize.Minimum = -10;
            this.trackTextSize.Name = "trackTextSize";
            this.trackTextSize.Size = new System.Drawing.Size(204, 24);
            this.trackTextSize.TabIndex = 33;
            this.trackTextSize.SliderMouseUp += new System.EventHandler(this.trackTextSize_SliderMouseUp);
            // 
            // tabPageBackground
            // 
            this.tabPageBackground.Controls.Add(this.radioCurrentImage);
            this.tabPageBackground.Controls.Add(this.btnOpen);
            this.tabPageBackground.Controls.Add(this.btnColor2);
            this.tabPageBackground.Controls.Add(this.radioGradient);
            this.tabPageBackground.Controls.Add(this.btnPick2);
            this.tabPageBackground.Controls.Add(this.lblBackgroundColor);
            this.tabPageBackground.Controls.Add(this.radioColor);
            this.tabPageBackground.Controls.Add(this.radioImage);
            this.tabPageBackground.Controls.Add(this.radioTransparent);
            this.tabPageBackground.Controls.Add(this.mcGradientControl);
            this.tabPageBackground.Location = new System.Drawing.Point(4, 22);
            this.tabPageBackground.Name = "tabPageBackground";
            this.tabPageBackground.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageBackground.Size = new System.Drawing.Size(220, 270);
            this.tabPageBackground.TabIndex = 1;
            this.tabPageBackground.Text = "Background";
            // 
            // radioCurrentImage
            // 
            this.radioCurrentImage.AutoSize = true;
            this.radioCurrentImage.Location = new System.Drawing.Point(8, 8);
            this.radioCurrentImage.Name = "radioCurrentImage";
            this.radioCurrentImage.Size = new System.Drawing.Size(91, 17);
            this.radioCurrentImage.TabIndex = 173;
            this.radioCurrentImage.Text = "Current Image";
            this.radioCurrentImage.UseVisualStyleBackColor = false;
            this.radioCurrentImage.CheckedChanged += new System.EventHandler(this.radioCurrentImage_CheckedChanged);
            // 
            // btnOpen
            // 
            this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
            this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.Location = new System.Drawing.Point(164, 116);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(22, 22);
            this.btnOpen.TabIndex = 172;
            this.btnOpen.UseVisualStyleBackColor = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnColor2
            // 
            this.btnColor2.BackColor = System.Drawing.Color.White;
            this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnColor2.Location = new System.Drawing.Point(164, 60);
            this.btnColor2.Name = "btnColor2";
            this.btnColor2.Size = new System.Drawing.Size(22, 22);
            this.btnColor2.TabIndex = 7;
            this.btnColor2.UseVisualStyleBackColor = false;
            this.btnColor2.BackColorChanged += new System.EventHandler(this.btnColor2_BackColorChanged);
            this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
            // 
            // radioGradient
            // 
            this.radioGradient.AutoSize = true;
            this.radioGradient.Location = new System.Drawing.Point(8, 92);
            this.radioGradient.Name = "radioGradient";
            this.radioGradient.Size = new System.Drawing.Size(65, 17);
            this.radioGradient.TabIndex = 3;
            this.radioGradient.Text = "Gradient";
            this.radioGradient.UseVisualStyleBackColor = false;
            this.radioGradient.CheckedChanged += new System.EventHandler(this.radioGradient_CheckedChanged);
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
            this.btnPick2.Location = new System.Drawing.Point(192, 60);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(22, 22);
            this.btnPick2.TabIndex = 8;
            this.btnPick2.UseVisualStyleBackColor = false;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // lblBackgroundColor
            // 
            this.lblBackgroundColor.AutoSize = true;
            this.lblBackgroundColor.Location = new System.Drawing.Point(8, 64);
            this.lblBackgroundColor.Name = "lblBackgroundColor";
            this.lblBackgroundColor.Size = new System.Drawing.Size(92, 13);
            this.lblBackgroundColor.TabIndex = 1;
            this.lblBackgroundColor.Text = "Background Color";
            // 
            // radioColor
            // 
            this.radioColor.AutoSize = true;
            this.radioColor.Checked = true;
            this.radioColor.Location = new System.Drawing.Point(8, 64);
            this.radioColor.Name = "radioColor";
            this.radioColor.Size = new System.Drawing.Size(110, 17);
            this.radioColor.TabIndex = 161;
            this.radioColor.TabStop = true;
            this.radioColor.Text = "Background Color";
            this.radioColor.UseVisualStyleBackColor = false;
            this.radioColor.CheckedChanged += new System.EventHandler(this.radioColor_CheckedChanged);
            // 
            // radioImage
            // 
            this.radioImage.AutoSize = true;
            this.radioImage.Location = new System.Drawing.Point(8, 120);
            this.radioImage.Name = "radioImage";
            this.radioImage.Size = new System.Drawing.Size(54, 17);
            this.radioImage.TabIndex = 4;
            this.radioImage.Text = "Image";
            this.radioImage.UseVisualStyleBackColor = false;
            this.radioImage.CheckedChanged += new System.EventHandler(this.radioImage_CheckedChanged);
            // 
            // radioTransparent
            // 
            this.radioTransparent.AutoSize = true;
            this.radioTransparent.Location = new System.Drawing.Point(8, 36);
            this.radioTransparent.Name = "radioTransparent";
            this.radioTransparent.Size = new System.Drawing.Size(82, 17);
            this.radioTransparent.TabIndex = 2;
            this.radioTransparent.Text = "Transparent";
            this.radioTransparent.UseVisualStyleBackColor = false;
            this.radioTransparent.CheckedChanged += new System.EventHandler(this.radioTransparent_CheckedChanged);
            // 
            // mcGradientControl
            // 
            this.mcGradientControl.Location = new System.Drawing.Point(164, 88);
            this.mcGradientControl.Name = "mcGradientControl";
            this.mcGradientControl.Size = new System.Drawing.Size(22, 22);
            this.mcGradientControl.TabIndex = 9;
            this.mcGradientControl.MCGradientChanged += new System.EventHandler(this.mcGradientControl_MCGradientChanged);
            // 
            // trackCount
            // 
            this.trackCount.GradientColor1 = System.Drawing.Color.Black;
            this.trackCount.GradientColor2 = System.Drawing.Color.White;
            this.trackCount.Location = new System.Drawing.Point(8, 332);
            this.trackCount.Maximum = 20;
            this.trackCount.Minimum = 1;
            this.trackCount.Name = "trackCount";
            this.trackCount.Size = new System.Drawing.Size(220, 24);
            this.trackCount.TabIndex = 11;
            this.trackCount.Value = 2;
            this.trackCount.SliderMouseUp += new System.EventHandler(this.trackCount_SliderMouseUp);
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(8, 312);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(35, 13);
            this.lblCount.TabIndex = 127;
            this.lblCount.Text = "Count";
            // 
            // chkRemovePhotos
            // 
            this.chkRemovePhotos.AutoSize = true;
            this.chkRemovePhotos.Location = new System.Drawing.Point(12, 392);
            this.chkRemovePhotos.Name = "chkRemovePhotos";
            this.chkRemovePhotos.Size = new System.Drawing.Size(174, 17);
            this.chkRemovePhotos.TabIndex = 170;
            this.chkRemovePhotos.Text = "Remove randomly some photos";
            this.chkRemovePhotos.UseVisualStyleBackColor = false;
            this.chkRemovePhotos.CheckedChanged += new System.EventHandler(this.chkRemovePhotos_CheckedChanged);
            // 
            // chkBend
            // 
            this.chkBend.AutoSize = true;
            this.chkBend.Checked = true;
            this.chkBend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBend.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBend.Location = new System.Drawing.Point(12, 448);
            this.chkBend.Name = "chkBend";
            this.chkBend.Size = new System.Drawing.Size(97, 17);
            this.chkBend.TabIndex = 23;
            this.chkBend.Text = "Bend Polaroids";
            this.chkBend.CheckedChanged += new System.EventHandler(this.chkBend_CheckedChanged);
            // 
            // chkGrayscale
            // 
            this.chkGrayscale.AutoSize = true;
            this.chkGrayscale.Location = new System.Drawing.Point(12, 392);
            this.chkGrayscale.Name = "chkGrayscale";
            this.chkGrayscale.Size = new System.Drawing.Size(73, 17);
            this.chkGrayscale.TabIndex = 22;
            this.chkGrayscale.Text = "Grayscale";
            this.chkGrayscale.UseVisualStyleBackColor = false;
            this.chkGrayscale.CheckedChanged += new System.EventHandler(this.chkGrayscale_CheckedChanged);
            // 
            // chkRotate
            // 
            this.chkRotate.AutoSize = true;
            this.chkRotate.Location = new System.Drawing.Point(12, 420);
            this.chkRotate.Name = "chkRotate";
            this.chkRotate.Size = new System.Drawing.Size(58, 17);
            this.chkRotate.TabIndex = 21;
            this.chkRotate.Text = "Rotate";
            this.chkRotate.UseVisualStyleBackColor = false;
            this.chkRotate.CheckedChanged += new System.EventHandler(this.chkRotate_CheckedChanged);
            // 
            // trackAngle
            // 
            this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
            this.trackAngle.GradientColor2 = System.Drawing.Color.White;
            this.trackAngle.Location = new System.Drawing.Point(8, 414);
            this.trackAngle.Maximum = 180;
            this.trackAngle.Minimum = -180;
            this.trackAngle.Name = "trackAngle";
            this.trackAngle.Size = new System.Drawing.Size(220, 24);
            this.trackAngle.TabIndex = 12;
            this.trackAngle.SliderMouseUp += new System.EventHandler(this.trackAngle_SliderMouseUp);
            // 
            // lblAngle
            // 
            this.lblAngle.AutoSize = true;
            this.lblAngle.Location = new System.Drawing.Point(8, 390);
            this.lblAngle.Name = "lblAngle";
            this.lblAngle.Size = new System.Drawing.Size(34, 13);
            this.lblAngle.TabIndex = 165;
            this.lblAngle.Text = "Angle";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(228, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(104, 23);
            this.btnRefresh.TabIndex = 101;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panel2);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 528);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(557, 38);
            this.panelButtons.TabIndex = 138;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnRefresh);
            this.panel2.Location = new System.Drawing.Point(28, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(336, 28);
            this.panel2.TabIndex = 70;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(116, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 112;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(4, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 111;
            this.btnOK.Text = "OK";
            // 
            // previewControl
            // 
            this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewControl.EventsOnly = false;
            this.previewControl.Filter = null;
            this.previewControl.Location = new System.Drawing.Point(0, 0);
            this.previewControl.Name = "previewControl";
            this.previewControl.ShowToolbar = true;
            this.previewControl.Size = new System.Drawing.Size(557, 528);
            this.previewControl.TabIndex = 139;
            this.previewControl.RefreshControls += new System.EventHandler(this.previewControl_RefreshControls);
            this.previewControl.RandomValues += new System.EventHandler(this.previewControl_RandomValues);
            this.previewControl.DefaultValues += new System.EventHandler(this.previewControl_DefaultValues);
            this.previewControl.Help += new System.EventHandler(this.previewControl_Help);
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.color = 0;
            this.colorPick.Location = new System.Drawing.Point(224, 244);
            this.colorPick.Name = "colorPick";
            this.colorPick.Size = new System.Drawing.Size(184, 60);
            this.colorPick.TabIndex = 6;
            this.colorPick.Visible = false;
            // 
            // PolaroidForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.previewControl);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PolaroidForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Polaroid";
            this.Shown += new System.EventHandler(this.PolaroidForm_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PolaroidForm_MouseDown);
            this.Resize += new System.EventHandler(this.PolaroidForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PolaroidForm_MouseMove);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.tabPageText.ResumeLayout(false);
            this.tabPageText.PerformLayout();
            this.tabPageBackground.ResumeLayout(false);
            this.tabPageBackground.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Form
        private void PolaroidForm_Resize(object sender, EventArgs e)
        {
            // Centres the OK/Cancel/Refresh strip horizontally. For example, a 557-pixel-wide
            // button panel and a 336-pixel strip give Left = (557 - 336) / 2 = 110.
            panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width) / 2;
            // Re-fits the current result to the new preview size.
            previewControl.FitPicture(dstImg, false);
        }

        public void Init()
        {
            // The gradient control is initialised on every call, even when the language has not
            // changed.
            mcGradientControl.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));

            // Texts are rebuilt only when the global language differs from the one last applied,
            // so repeated Init calls in the same language do little.
            if (language != FormMain.staticVariables.language)
            {
                language = FormMain.staticVariables.language;

                btnCancel.Text = LP.Text(language, LanguageItem.cancel);
                tabPageGeneral.Text = LP.Text(language, LanguageItem.general);
                tabPageText.Text = LP.Text(language, LanguageItem.text);
                tabPageBackground.Text = LP.Text(language, LanguageItem.background);

                tabPageGeneral.BackColor = SystemColors.Control;
                tabPageText.BackColor = SystemColors.Control;
                tabPageBackground.BackColor = SystemColors.Control;

                // general
                lblInputFolder.Text = LP.Text(language, LanguageItem.folder);
                lblInputFormat.Text = LP.Text(language, LanguageItem.type);

                // text
                lblTextColor.Text = LP.Text(language, LanguageItem.text_color);
                lblTextSize.Text = LP.Text(language, LanguageItem.text_size);
                lblTextAreaSize.Text = LP.Text(language, LanguageItem.area_size);

                // background
                radioCurrentImage.Text = LP.Text(language, LanguageItem.current_image);
                // The chained assignment gives the colour radio button and the label the same
                // caption.
                radioColor.Text = lblBackgroundColor.Text = LP.Text(language, LanguageItem.background_color);
                radioTransparent.Text = LP.Text(language, LanguageItem.transparent);
                radioGradient.Text = LP.Text(language, LanguageItem.gradient);
                radioImage.Text = LP.Text(language, LanguageItem.image);

                // others
                chkShadow.Text = LP.Text(language, LanguageItem.shadow);
                chkRemovePhotos.Text = LP.Text(language, LanguageItem.rand_remove);
                chkRotate.Text = LP.Text(language, LanguageItem.rotate);
                chkGrayscale.Text = LP.Text(language, LanguageItem.grayscale);
                chkSquare.Text = LP.Text(language, LanguageItem.square);
                chkBend.Text = LP.Text(language, LanguageItem.bend);
                lblShape.Text = LP.Text(language, LanguageItem.shape);
                lblStyle.Text = LP.Text(language, LanguageItem.pin_type);
                lblCount.Text = LP.Text(language, LanguageItem.count);
                lblAngle.Text = LP.Text(language, LanguageItem.angle);
                // The order of these four items matters: RefreshFilter casts the selected index
                // straight to DirectionType, and the Filter setter casts it back. Index 0 is
                // clear, 1 left, 2 right and 3 random.
                cmbBend.Items.Clear();
                cmbBend.Items.Add(LP.Text(language, LanguageItem.clear));
                cmbBend.Items.Add(LP.Text(language, LanguageItem.left));
                cmbBend.Items.Add(LP.Text(language, LanguageItem.right));
                cmbBend.Items.Add(LP.Text(language, LanguageItem.random));
                // Eight items. Index 0 is the random pin, followed by two pins, two clips and
                // three named styles, and the index is stored as filter.PinType. Clearing the
                // items resets the selection, so the Filter setter must select again afterwards.
                cmbPinType.Items.Clear();
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.random_pin));
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.pin) + "1");
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.pin) + "2");
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.clip) + "1");
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.clip) + "2");
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.chestnut));
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.orange));
                cmbPinType.Items.Add(LP.Text(language, LanguageItem.blue));

                btnRefresh.Text = LP.Text(language, LanguageItem.refresh);
            }
        }

        /// <summary>
        /// The folder text is the value of record. The setter also passes the path on to the filter
        /// when one is loaded.
        /// </summary>
        public string InputFolder
        {
            get { return txtInputFolder.Text; }
            set
            {
                txtInputFolder.Text = value;
                if (filter != null)
                    filter.Path = value;
            }
        }

        /// <summary>
        /// Lets the caller know whether the preview was rendered from a downscaled copy.
        /// </summary>
        public bool Scaled
        {
            get { return scaled; }
        }

        /// <summary>
        /// Returns the preview result directly when it was rendered at full size. Otherwise it
        /// disposes the scaled copy and applies the filter, still holding the settings copied in by
        /// the last RefreshFilter, to the caller's full-size srcImg. If that throws, the
        /// preview-sized dstImg is returned.
        /// </summary>
        public Bitmap GetResult(Bitmap srcImg)
        {
            if (!scaled) return dstImg;

            try
            {
                Utility.DisposeImage(ref orgImg);
                return ((Filter)filter).Apply(srcImg);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            return dstImg;
        }

        public Bitmap Image
        {
            get { return dstImg; }
            set
            {
                // Needs filter to be set already, because it is used before any try block.
                EffectType filterID = filter.GetEffectType();
                // Only a scaled copy belongs to this form. A bitmap passed in by the caller is
                // never disposed here.
                if (scaled) Utility.DisposeImage(ref orgImg);

                orgImg = value;
                scaled = false;
                try
                {
                    // Only these six effect types are previewed on a reduced image. The others
                    // always render at full size.
                    if (filterID == EffectType.framedPolaroid ||
                        filterID == EffectType.polaroid ||
                        filterID == EffectType.stringPolaroid ||
                        filterID == EffectType.whitePolaroid ||
                        filterID == EffectType.vignette ||
                        filterID == EffectType.darkenedBorder)
                    {
                        // Pixel budget for the preview. For a 1200 x 900 image, which is 1,080,000
                        // pixels, d = sqrt(270000 / 1080000) = 0.5, so the copy is 600 x 450,
                        // exactly 270000 pixels.
                        double maxPix = 270000;
                        if (orgImg.Width * orgImg.Height > maxPix)
                        {
                            // The square root scales both sides by the same factor, which keeps
                            // the aspect ratio while bringing the area down to the budget.
                            double d = Math.Sqrt(maxPix / (orgImg.Width * orgImg.Height));
                            orgImg = new Resize((int)(d * orgImg.Width), (int)(d * orgImg.Height), InterpolationMode.Bilinear).Apply(orgImg);
                            scaled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }

                try
                {
                    // Until the first RefreshFilter, which runs when the form is shown, the
                    // preview shows an unfiltered clone of the source.
                    dstImg = (Bitmap)orgImg.Clone();
                    previewControl.FitPicture(dstImg, true);
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
        }

        public IFilter Filter
        {
            get { return filter; }
            set
            {
                // Set for the whole load so that each programmatic control change below leaves its
                // handler without rendering. It is cleared after the try/catch, so it is reset
                // even if loading throws.
                updating = true;
                try
                {
                    // set filter
                    filter = (Polaroid)value;
                    previewControl.Filter = filter;

                    // set controls
                    mcGradientControl.SetGradient(filter.MCGradient);
                    // These lines reset the control set to a common baseline. The branches below
                    // then show or hide controls per effect type, so every filter starts from the
                    // same state.
                    radioCurrentImage.Visible = true;
                    radioCurrentImage.Text = LP.Text(language, LanguageItem.current_image);
                    chkBend.Visible = cmbBend.Visible = true;
                    lblShape.Visible = cmbShape.Visible = false;
                    lblBackgroundColor.Visible = false;
                    chkRemovePhotos.Visible = chkRotate.Visible = chkGrayscale.Visible = chkSquare.Visible = false;
                    lblCount.Visible = trackCount.Visible = true;
                    lblAngle.Visible = trackAngle.Visible = true;
                    // Maximum is reset before the per-effect values and set again below, before
                    // trackCount.Value is assigned. This keeps the loaded count within the
                    // slider's current range.
                    trackCount.Maximum = 20;
                    // Tabs are rebuilt in a fixed order. General is added only for randPolaroid
                    // and pinkdreams, Text always, and Background for every type except
                    // framedPolaroid, stringPolaroid, vignette and darkenedBorder.
                    tabControl.TabPages.Clear();

                    // adjust controls according to the effect
                    EffectType filterID = filter.GetEffectType();
                    if (filterID == EffectType.sepia)
                    {
                        trackCount.Maximum = 100;
                        chkRotate.Visible = chkGrayscale.Visible = true;
                        lblAngle.Visible = trackAngle.Visible = false;
                        chkBend.Visible = cmbBend.Visible = false;
                    }
                    else if (filterID == EffectType.cutoutPhoto)
                    {
                        trackCount.Maximum = 50;
                        chkRotate.Visible = chkRemovePhotos.Visible = true;
                        lblAngle.Visible = trackAngle.Visible = false;
                    }
                    else if (filterID == EffectType.randPolaroid ||
                             filterID == EffectType.pinkdreams)
                    {
                        tabControl.TabPages.Add(tabPageGeneral);
                        chkRotate.Visible = chkGrayscale.Visible = chkSquare.Visible = true;
                        lblAngle.Visible = trackAngle.Visible = false;
                        chkBend.Visible = cmbBend.Visible = false;
                        // For these two effects the first background option is relabelled, while
                        // it still maps to BackgroundType.currentImage.
                        radioCurrentImage.Text = LP.Text(language, LanguageItem.miscellaneous);
                        if (filterID == EffectType.pinkdreams)
                        {
                            lblInputFolder.Visible = txtInputFolder.Visible = btnInputFolder.Visible = true;
                            lblInputFormat.Visible = cmbInputFormat.Visible = true;
                            cmbInputFormat.Items.Clear();
                            cmbInputFormat.Items.Add("All image files");
                            cmbInputFormat.Items.Add("JPEG (*.jpg, *.jif, *.jpe, *.jpeg)");
                            cmbInputFormat.Items.Add("BMP (*.bmp, *.dib)");
                            cmbInputFormat.Items.Add("GIF (*.gif)");
                            cmbInputFormat.Items.Add("TIF (*.tif, *.tiff)");
                            cmbInputFormat.Items.Add("PNG (*.png)");
                            cmbInputFormat.Items.Add("ICO (*.ico)");
                            cmbInputFormat.Items.Add("WMF (*.wmf)");
                            // The filter's FileType is used as an index into the eight format
                            // items just added. updating keeps cmbInputFormat_SelectedIndexChanged
                            // from listing files at this point.
                            cmbInputFormat.SelectedIndex = filter.FileType;
                            // Passes the folder currently in the text box to the filter.
                            filter.Path = InputFolder;
                        }
                        else
                        {
                            lblInputFolder.Visible = txtInputFolder.Visible = btnInputFolder.Visible = false;
                            lblInputFormat.Visible = cmbInputFormat.Visible = false;
                        }
                    }
                    else if (filterID == EffectType.framedPolaroid)
                    {
                        trackCount.Maximum = 8;
                    }
                    else if (filterID == EffectType.polaroid)
                    {
                        radioCurrentImage.Visible = false;
                    }
                    else if (filterID == EffectType.stringPolaroid)
                    {
                        lblBackgroundColor.Visible = true;
                    }
                    else if (filterID == EffectType.whitePolaroid)
                    {
                        lblCount.Visible = trackCount.Visible = false;
                        lblShape.Visible = cmbShape.Visible = true;
                    }
                    else if (filterID == EffectType.vignette ||
                             filterID == EffectType.darkenedBorder)
                    {
                        chkGrayscale.Visible = true;
                        lblCount.Visible = trackCount.Visible = false;
                        lblAngle.Visible = trackAngle.Visible = false;
                        if (filterID == EffectType.darkenedBorder)
                        {
                            lblShape.Visible = cmbShape.Visible = true;
                        }
                    }

                    tabControl.TabPages.Add(tabPageText);

                    if (filterID != EffectType.framedPolaroid &&
                        filterID != EffectType.stringPolaroid &&
                        filterID != EffectType.vignette &&
                        filterID != EffectType.darkenedBorder)
                    {
                        tabControl.TabPages.Add(tabPageBackground);
                    }

                    // Always opens on the first tab that was added.
                    tabControl.SelectedIndex = 0;

                    btnColor1.BackColor = filter.Color1;
                    btnColor2.BackColor = filter.Color2;
                    // Maps the filter's background type to one radio button. Any value not listed
                    // falls through to the plain colour option.
                    if (filter.BackGround == BackgroundType.currentImage)
                        radioCurrentImage.Checked = true;
                    else if (filter.BackGround == BackgroundType.transparent)
                        radioTransparent.Checked = true;
                    else if (filter.BackGround == BackgroundType.gradient)
                        radioGradient.Checked = true;
                    else if (filter.BackGround == BackgroundType.image)
                        radioImage.Checked = true;
                    else
                        radioColor.Checked = true;
                    chkShadow.Checked = filter.Shadow;
                    chkRemovePhotos.Checked = filter.RemovePhotos;
                    chkRotate.Checked = filter.Rotate;
                    chkGrayscale.Checked = filter.Grayscale;
                    chkSquare.Checked = filter.Square;
                    chkBend.Checked = filter.Bend;
                    // Relies on Init having filled cmbBend in DirectionType order.
                    cmbBend.SelectedIndex = (int)filter.Direction;
                    cmbPinType.SelectedIndex = filter.PinType;
                    cmbShape.Items.Clear();
                    int i;
                    // Builds one shape entry per row of filter.pts. For example, with three rows
                    // the items are the shape text followed by 1, 2 and 3, and ShapeIndex selects
                    // among them.
                    for (i = 0; i < filter.pts.GetLength(0); i++)
                    {
                        cmbShape.Items.Add(LP.Text(language, LanguageItem.shape) + (i + 1).ToString());
                    }
                    cmbShape.SelectedIndex = filter.ShapeIndex;
                    // Minimum is set again before Value, so the slider accepts a count from 1 up
                    // to the Maximum chosen above.
                    trackCount.Minimum = 1;
                    trackCount.Value = filter.Count;
                    trackAngle.Value = filter.Angle;
                    trackTextSize.Value = filter.TextSize;
                    trackTextAreaSize.Value = filter.TimesD;
                    fontControl.SetFont(filter.FamilyName);
                    btnBold.Pushed = filter.Bold;
                    btnItalic.Pushed = filter.Italic;
                    btnUnderline.Pushed = filter.Underline;
                    // Releases the filter's sepiaImg and blurImg whenever a filter is loaded. The
                    // shadow, bend, bend-direction and shape handlers and RandomValues also
                    // release blurImg before they render.
                    Utility.DisposeImage(ref filter.sepiaImg);
                    Utility.DisposeImage(ref filter.blurImg);

                    // set title to filter name
                    this.Text = LP.Name(language, filter.GetEffectType());
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
                // Reset outside the try so a failed load does not leave every handler disabled.
                updating = false;
            }
        }

        private void btnColor1_Click(object sender, System.EventArgs e)
        {
            button_Click(btnColor1);
        }

        private void btnColor2_Click(object sender, System.EventArgs e)
        {
            button_Click(btnColor2);
        }

        /// <summary>
        /// All colour-button clicks go through one helper, which receives the current updating
        /// state along with the shared picker form.
        /// </summary>
        private void button_Click(Button button)
        {
            Util.SetColor(updating, colorPickerForm, button);
        }

        /// <summary>
        /// Fires for any change to the button colour, whether it comes from the picker form, screen
        /// picking or RandomValues.
        /// </summary>
        private void btnColor1_BackColorChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        /// <summary>
        /// A new background colour switches the background to plain colour. If the colour radio
        /// button was not yet checked, checking it fires radioColor_CheckedChanged, which renders,
        /// so either path gives exactly one render.
        /// </summary>
        private void btnColor2_BackColorChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioColor.Checked)
                RefreshFilter();
            else
                radioColor.Checked = true;
        }

        /// <summary>
        /// Only acts while pick mode is active. Because btnPick_Click captured the mouse, this
        /// handler receives the click wherever it happens.
        /// </summary>
        private void PolaroidForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (pickColor1 == false && pickColor2 == false) return;

            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // Opens a device context for the whole display so that a pixel can be read
                    // anywhere on screen, not only inside this form.
                    IntPtr screenDC = CreateDC("Display", null, null, IntPtr.Zero);
                    // The event coordinates are relative to the form's client area, so they are
                    // converted to screen coordinates before reading the pixel.
                    Point p = PointToScreen(new Point(e.X, e.Y));
                    int clr = GetPixel(screenDC, p.X, p.Y);
                    // The DC is released right after the single read.
                    DeleteDC(screenDC);

                    // Unpacks the COLORREF into an opaque colour. For example, 0x0000FF80 gives R
                    // = 0x80, G = 0xFF and B = 0x00.
                    Color color = Color.FromArgb(clr & 0xFF, (clr & 0xFF00) >> 8, (clr & 0xFF0000) >> 16);

                    // Setting BackColor fires the matching BackColorChanged handler, which does
                    // the render.
                    if (pickColor1 == true)
                        btnColor1.BackColor = color;
                    else if (pickColor2 == true)
                        btnColor2.BackColor = color;
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }

            // Any mouse button ends pick mode. A non-left click therefore cancels without changing
            // a colour.
            pickColor1 = pickColor2 = false;
            Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        /// <summary>
        /// Keeps showing the picker cursor while the captured mouse moves.
        /// </summary>
        private void PolaroidForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving the mouse keeps pick mode; only a click ends it.
            if (pickColor1 || pickColor2)
                this.Cursor = cursorColorPick;
        }

        private void btnPick1_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(ref pickColor1);
        }

        private void btnPick2_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(ref pickColor2);
        }

        /// <summary>
        /// Takes the flag by reference so one method can start either pick mode. A second click
        /// while that mode is already active does nothing.
        /// </summary>
        private void btnPick_Click(ref bool pickColor)
        {
            if (pickColor == false)
            {
                pickColor = true;
                // Capturing the mouse routes the next click, even outside the form, to
                // PolaroidForm_MouseDown.
                Capture = true;
                this.Cursor = cursorColorPick;
            }
        }
        
        /// <summary>
        /// The slider handlers run on mouse release only, so dragging a slider does not render at
        /// every step.
        /// </summary>
        private void trackCount_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void trackAngle_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void trackTextSize_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void trackTextAreaSize_SliderMouseUp(object sender, EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        /// <summary>
        /// First real render, which replaces the unfiltered clone made by the Image setter.
        /// </summary>
        private void PolaroidForm_Shown(object sender, EventArgs e)
        {
            RefreshFilter();
        }

        /// <summary>
        /// Renders without checking updating. txtText has no change handler, so text edits reach
        /// the preview only here or through another control's render.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshFilter();
        }

        private void fontControl_SelectedFontChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter(); 
        }

        private void cmbPinType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter(); 
        }

        /// <summary>
        /// Each radio handler renders only for the button that became checked. The event from the
        /// button that was unchecked is ignored, so switching gives one render and not two.
        /// </summary>
        private void radioCurrentImage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioCurrentImage.Checked)
                RefreshFilter();
        }

        private void radioColor_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioColor.Checked)
                RefreshFilter();
        }

        private void radioTransparent_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioTransparent.Checked)
                RefreshFilter();
        }

        private void radioGradient_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioGradient.Checked)
                RefreshFilter();
        }

        /// <summary>
        /// Editing the gradient also selects the gradient background. Checking the radio button
        /// fires its own render.
        /// </summary>
        private void mcGradientControl_MCGradientChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioGradient.Checked)
                RefreshFilter();
            else
                radioGradient.Checked = true;
        }

        /// <summary>
        /// Choosing the image background with no texture loaded yet opens the file dialog. If the
        /// dialog is cancelled, the button stays checked with no new render.
        /// </summary>
        private void radioImage_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            if (radioImage.Checked)
            {
                if (filter.TextureBrush == null)
                {
                    OpenFile();
                }
                else
                {
                    RefreshFilter();
                }
            }
        }

        private void chkRotate_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void chkShadow_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            // Releases the filter's blurImg before a shadow change is rendered.
            Utility.DisposeImage(ref filter.blurImg);
            RefreshFilter();
        }

        private void chkGrayscale_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void chkRemovePhotos_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        private void chkBend_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            Utility.DisposeImage(ref filter.blurImg);
            RefreshFilter();
        }

        private void chkSquare_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            RefreshFilter();
        }

        /// <summary>
        /// Choosing a bend direction turns bending on. Checking chkBend fires
        /// chkBend_CheckedChanged, which renders, so there is only one render in either branch.
        /// </summary>
        private void cmbBend_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;
            Utility.DisposeImage(ref filter.blurImg);
            if (!chkBend.Checked)
                chkBend.Checked = true;
            else
                RefreshFilter();
        }

        private void cmbShape_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating == true) return;
            Utility.DisposeImage(ref filter.blurImg);
            RefreshFilter();
        }

        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (updating == true)
                return;

            // The button's Tag string identifies it. A button without a Tag is ignored.
            string tag = (string)e.Button.Tag;
            if (tag == null) return;

            try
            {
                // Writing the pushed state here has the same effect as the copy that RefreshFilter
                // makes anyway.
                if (tag == "Bold")
                    filter.Bold = btnBold.Pushed;
                else if (tag == "Italic")
                    filter.Italic = btnItalic.Pushed;
                else if (tag == "Underline")
                    filter.Underline = btnUnderline.Pushed;
                RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void RandomValues()
        {
            // Suppresses the handlers so that the many control changes below lead to a single
            // render at the end.
            updating = true;
            try
            {
                EffectType filterID = filter.GetEffectType();
                Random rand = new Random();

                btnColor1.BackColor = ColorSpace.PMS.GetDarkColor(rand);
                // stringPolaroid keeps its current second colour.
                if (filterID != EffectType.stringPolaroid)
                    btnColor2.BackColor = ColorSpace.PMS.GetDarkColor(rand);
                // The odds are 1/2 for removing photos, and 3/4 each for rotate and bend.
                chkRemovePhotos.Checked = (rand.Next(2) == 0);
                chkRotate.Checked = (rand.Next(4) != 0);
                chkBend.Checked = (rand.Next(4) != 0);
                cmbShape.SelectedIndex = rand.Next(cmbShape.Items.Count);
                // Half the time it picks index 1, and otherwise it picks uniformly from all items.
                // With four items, index 1 comes up 1/2 + 1/8 = 5/8 of the time.
                cmbBend.SelectedIndex = rand.Next(2) == 0 ? 1 : rand.Next(cmbBend.Items.Count);
                // One time in three it picks index 0. Otherwise rand.Next(Count - 1) gives 0 to
                // Count - 2, which with the eight pin items is 0 to 6.
                cmbPinType.SelectedIndex = rand.Next(3) == 0 ? 0 : rand.Next(cmbPinType.Items.Count - 1);

                if (filterID == EffectType.sepia)
                {
                    // One time in eight, sepia becomes grayscale on a plain colour background.
                    bool b = (rand.Next(8) == 0);
                    if (b)
                    {
                        chkGrayscale.Checked = true;
                        radioColor.Checked = true;
                    }
                    else
                    {
                        chkGrayscale.Checked = false;
                        // The value i is 0 to 9: 0 gives transparent (10%), 1-2 the current image
                        // (20%), 3-5 a new random gradient (30%) and 6-9 plain colour (40%).
                        int i = rand.Next(10);
                        if (i == 0)
                        {
                            radioTransparent.Checked = true;
                        }
                        else if (i <= 2)
                        {
                            radioCurrentImage.Checked = true;
                        }
                        else if (i <= 5)
                        {
                            mcGradientControl.RandomValues(rand);
                            radioGradient.Checked = true;
                        }
                        else
                        {
                            radioColor.Checked = true;
                        }
                    }
                }
                else if (filterID == EffectType.cutoutPhoto ||
                         filterID == EffectType.randPolaroid ||
                         filterID == EffectType.pinkdreams ||
                         filterID == EffectType.polaroid)
                {
                    // The value i is 0 to 9: 0 gives transparent (10%), 1-5 a random gradient
                    // (50%) and 6-9 plain colour (40%).
                    int i = rand.Next(10);
                    if (i == 0)
                    {
                        radioTransparent.Checked = true;
                    }
                    else if (i <= 5)
                    {
                        mcGradientControl.RandomValues(rand);
                        radioGradient.Checked = true;
                    }
                    else
                    {
                        radioColor.Checked = true;
                    }
                }
                else
                {
                    radioColor.Checked = true;
                }

                // The count is 1 to 20 for sepia and 1 to 10 for all other types.
                if (filterID == EffectType.sepia)
                    trackCount.Value = 1 + rand.Next(20);
                else
                    trackCount.Value = 1 + rand.Next(10);
                // Picks a random font family from the font control and selects it by name.
                fontControl.SetFont(fontControl.RandomFontFamily(rand, false).Name);
                btnBold.Pushed = (rand.Next(2) == 0);
                btnItalic.Pushed = (rand.Next(4) == 0);
                btnUnderline.Pushed = false;
                Utility.DisposeImage(ref filter.blurImg);
                // Runs while updating is true. RefreshFilter clears the flag itself at its end.
                RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Cleared here as well, in case an exception skipped the render.
            updating = false;
        }

        private void RefreshFilter()
        {
            // Nothing is rendered until both an image and a filter are present.
            if (orgImg == null) return;
            if (filter == null) return;
            this.Cursor = Cursors.WaitCursor;
            // Repaints now so the wait cursor shows before the filter work starts.
            this.Refresh();

            // get values from controls
            try
            {
                // Every setting is copied from the controls on every render. The controls, not the
                // filter, hold the current values between renders.
                filter.Color1 = btnColor1.BackColor;
                filter.Color2 = btnColor2.BackColor;
                if (radioCurrentImage.Checked)
                    filter.BackGround = BackgroundType.currentImage;
                else if (radioTransparent.Checked)
                    filter.BackGround = BackgroundType.transparent;
                else if (radioGradient.Checked)
                    filter.BackGround = BackgroundType.gradient;
                else if (radioImage.Checked)
                    filter.BackGround = BackgroundType.image;
                else
                    filter.BackGround = BackgroundType.color;
                filter.MCGradient = mcGradientControl.GetGradient();
                filter.Shadow = chkShadow.Checked;
                filter.RemovePhotos = chkRemovePhotos.Checked;
                filter.Rotate = chkRotate.Checked;
                filter.Grayscale = chkGrayscale.Checked;
                filter.Square = chkSquare.Checked;
                filter.Bend = chkBend.Checked;
                filter.ShapeIndex = cmbShape.SelectedIndex;
                // The combo index is used directly as the DirectionType value.
                filter.Direction = (DirectionType)cmbBend.SelectedIndex;
                filter.PinType = cmbPinType.SelectedIndex;
                filter.Count = trackCount.Value;
                filter.Angle = trackAngle.Value;
                filter.TextSize = trackTextSize.Value;
                filter.TimesD = trackTextAreaSize.Value;
                filter.FamilyName = fontControl.SelectedFontFamily.Name;
                filter.Bold = btnBold.Pushed;
                filter.Italic = btnItalic.Pushed;
                filter.Underline = btnUnderline.Pushed;
                // One string per line of the multiline text box.
                filter.Text = txtText.Lines;

                // set image 
                dstImg = ((Filter)filter).Apply(orgImg);
            }
            catch
            {
                // Any failure in copying the settings or in applying the filter falls back
                // silently to an unfiltered clone of the working image.
                dstImg = (Bitmap)orgImg.Clone();
            }

            // display
            try
            {
                if (dstImg != null)
                    previewControl.FitPicture(dstImg, true);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            // Writes filter.Color2 back into the button with updating set, so
            // btnColor2_BackColorChanged does not start a second render. The flag always ends
            // false, whatever its value was before the call.
            updating = true;
            btnColor2.BackColor = filter.Color2;
            updating = false;
            this.Cursor = Cursors.Default;
        }

        private void cmbInputFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating == true) return;

            // Stores the chosen format index and lists the matching files in the current folder.
            // When no file matches, an error box is shown and nothing is rendered.
            filter.FileType = cmbInputFormat.SelectedIndex;
            int numFiles = filter.ListFiles();
            if (numFiles == 0)
            {
                MyMsgBox.ErrorBoxNoImages(this, txtInputFolder.Text, FormMain.staticVariables);
            }
            else
            {
                RefreshFilter();
            }
        }

        private void btnInputFolder_Click(object sender, System.EventArgs e)
        {
            SetInputFolder();
        }

        private void txtInputFolder_Click(object sender, System.EventArgs e)
        {
            SetInputFolder();
        }

        private void SetInputFolder()
        {
            try
            {
                // The dialog opens at the folder currently shown.
                folderBrowserDialog.SelectedPath = txtInputFolder.Text;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    // Goes through the InputFolder setter, so the filter's Path is updated as
                    // well.
                    InputFolder = folderBrowserDialog.SelectedPath;
                    // Resets the format to index 0, "All image files", with handlers suppressed,
                    // so the list is built only once, on the next line.
                    updating = true;
                    cmbInputFormat.SelectedIndex = filter.FileType = 0;
                    updating = false;
                    int numFiles = filter.ListFiles();
                    if (numFiles == 0)
                    {
                        MyMsgBox.ErrorBoxNoImages(this, txtInputFolder.Text, FormMain.staticVariables);
                    }
                    else
                    {
                        RefreshFilter();
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
        }

        /// <summary>
        /// Last chosen background file, which Utility.OpenFile also receives. A result of "" skips
        /// loading.
        /// </summary>
        private string file = "";
        private Random rand = new Random();

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Loads a background image and wraps it in a TextureBrush for the filter. The previous
        /// bgImg is disposed first, and the new bitmap is kept in bgImg.
        /// </summary>
        private void OpenFile()
        {
            try
            {
                file = Utility.OpenFile(file);
                if (file != "")
                {
                    // Repaints the form after the dialog closes, before the file is loaded.
                    Refresh();
                    Bitmap bmp = MyImage.FromFile(file);
                    if (bmp != null)
                    {
                        try
                        {
                            Utility.DisposeImage(ref bgImg);
                            bgImg = bmp;
                            filter.TextureBrush = new TextureBrush(bgImg);
                        }
                        catch (Exception ex)
                        {
                            MyMsgBox.ErrorBoxDev(this, ex);
                        }

                        // Renders once with the new texture. If the image radio button was not
                        // checked, checking it renders through radioImage_CheckedChanged, which
                        // now finds a brush.
                        if (filter.TextureBrush != null)
                        {
                            if (radioImage.Checked)
                                RefreshFilter();
                            else
                                radioImage.Checked = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void previewControl_RefreshControls(object sender, EventArgs e)
        {
            // Assigning the property to itself reloads every control from the filter's current
            // values before rendering.
            this.Filter = Filter;
            RefreshFilter();
        }

        private void previewControl_DefaultValues(object sender, EventArgs e)
        {
            ((Filter)filter).Init();
            // The filter resets itself to defaults on the line above. Reassigning it here pushes
            // those defaults into the controls before the render.
            this.Filter = Filter;
            RefreshFilter();
        }

        private void previewControl_RandomValues(object sender, EventArgs e)
        {
            // Randomises the controls and renders once.
            RandomValues();
        }

        private void previewControl_Help(object sender, EventArgs e)
        {
            // Opens help for the current effect type.
            FormMain.ShowHelp(filter.GetEffectType());
        }
        #endregion
    }
}
