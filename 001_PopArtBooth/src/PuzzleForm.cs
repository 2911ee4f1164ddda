/*
 * Runs a dialog that edits the settings of a PopArtLibrary.Puzzle filter and shows the filtered
 * picture in a preview. The caller assigns Filter and Image and may call Init to localize the
 * texts. The Filter setter copies filter values into the controls, and RefreshFilter copies them
 * back, runs filter.Apply on orgImg and shows the result. The shared updating flag is raised while
 * code writes to controls, so their change handlers skip the refresh. A screen color probe built
 * on mouse capture and GDI GetPixel sets the second color, and a background picture loaded from
 * disk becomes the filter's texture brush.
 */
namespace PopArtBooth {
	using System;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Drawing;
	using PopArtLibrary;
	using FotoviewLibrary;
	using FotoviewLibrary.Controls;
	using AdobeColorPicker;

	public class PuzzleForm: System.Windows.Forms.Form {
		/// <summary>
		/// True while code, not the user, is changing control values; each change handler returns
		/// early when it is set, so a batch of assignments does not run the filter once per
		/// control.
		/// </summary>
		private bool updating = false;
		private Cursor cursorColorPick;
		/// <summary>
		/// Set by btnPick2 and cleared by the next mouse down; while it is true, mouse moves show
		/// the pixel under the cursor and a left click copies it to btnColor2.
		/// </summary>
		private bool pickColor2;

		private PopArtLibrary.Puzzle filter;

		/// <summary>
		/// orgImg is the source given through Image and is only read here; dstImg is the latest
		/// filter output, or a clone of orgImg when filtering fails; bgImg backs
		/// filter.TextureBrush and is disposed when a new picture replaces it.
		/// </summary>
		private Bitmap orgImg = null;
		private Bitmap dstImg = null;
		private Bitmap bgImg = null;

		/// <summary>
		/// Starts at -1 so the first Init always applies the localized texts; later calls relabel
		/// only when the language setting has changed.
		/// </summary>
		private int language = -1;
		private Random rand = new Random();
		ColorPickerForm colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		private FotoviewLibrary.Controls.ColorPick colorPick;
		private MyTrackbar trackCount;
		private System.Windows.Forms.Label lblCount;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private FotoviewLibrary.Controls.PreviewControl previewControl;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.CheckBox chkRotate;
		private System.Windows.Forms.CheckBox chkGrayscale;
		public System.Windows.Forms.CheckBox chkWikipedia;
		private System.Windows.Forms.CheckBox chkRemovePieces;
		public System.Windows.Forms.CheckBox chkShadow;
		private SolidBrush solidBrush = new SolidBrush(Settings.BLUE_GRAY);
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPageBackground;
		private System.Windows.Forms.RadioButton radioCurrentImage;
		public System.Windows.Forms.Button btnColor2;
		private System.Windows.Forms.RadioButton radioGradient;
		private System.Windows.Forms.RadioButton radioColor;
		private System.Windows.Forms.RadioButton radioImage;
		private System.Windows.Forms.RadioButton radioTransparent;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnPick2;
		private MCGradientControl mcGradientControl;
		private MyTrackbar trackRemoveCount;
		private MyTrackbar trackRotateCount;
		private System.Windows.Forms.Label lblPercentage1;
		public System.Windows.Forms.CheckBox chkRemoveEdgePieces;
		public System.Windows.Forms.CheckBox chkFade;
		private System.Windows.Forms.ComboBox cmbPuzzleStyle;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.Button btnOKExportAsLayers;
		private System.Windows.Forms.Label lblPercentage2;
		/// <summary>
		/// Last chosen background path, handed back to Utility.OpenFile; an empty result means
		/// nothing is loaded.
		/// </summary>
		private string file = "";
		/// <summary>
		/// These GDI imports let the probe read a single screen pixel from a display device
		/// context, which is created and deleted around each read.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		public PuzzleForm() {
			InitializeComponent();

			new SortTabIndex().Sort(this);
			// Keeps the color probe above the docked preview so it stays visible while floating
			// over it.
			colorPick.BringToFront();

			Utility.GetIcon(FormMain.staticVariables, this, EffectType.PuzzleForm);
			WindowState = FormWindowState.Maximized;

			try {
				Utility.InitTabControl(tabControl);
				cursorColorPick = Settings.CURSOR_COLORPICKER;
				colorPick.Visible = false;

				previewControl.SizeMode = PictureBoxSizeMode.StretchImage;

				// Replaces the designer items with one entry per Puzzle.STYLE_COUNT; the item text
				// is never shown because cmbPuzzleStyle_DrawItem draws the style shape instead.
				cmbPuzzleStyle.Items.Clear();
				for (int i = 0; i < Puzzle.STYLE_COUNT; i++){
					cmbPuzzleStyle.Items.Add(i.ToString());
				}
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PuzzleForm));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.lblStyle = new System.Windows.Forms.Label();
			this.cmbPuzzleStyle = new System.Windows.Forms.ComboBox();
			this.chkFade = new System.Windows.Forms.CheckBox();
			this.chkRemoveEdgePieces = new System.Windows.Forms.CheckBox();
			this.lblPercentage1 = new System.Windows.Forms.Label();
			this.lblPercentage2 = new System.Windows.Forms.Label();
			this.trackRotateCount = new FotoviewLibrary.MyTrackbar();
			this.trackRemoveCount = new FotoviewLibrary.MyTrackbar();
			this.lblCount = new System.Windows.Forms.Label();
			this.chkRotate = new System.Windows.Forms.CheckBox();
			this.chkGrayscale = new System.Windows.Forms.CheckBox();
			this.chkShadow = new System.Windows.Forms.CheckBox();
			this.chkWikipedia = new System.Windows.Forms.CheckBox();
			this.chkRemovePieces = new System.Windows.Forms.CheckBox();
			this.trackCount = new FotoviewLibrary.MyTrackbar();
			this.tabPageBackground = new System.Windows.Forms.TabPage();
			this.radioCurrentImage = new System.Windows.Forms.RadioButton();
			this.btnColor2 = new System.Windows.Forms.Button();
			this.radioGradient = new System.Windows.Forms.RadioButton();
			this.radioColor = new System.Windows.Forms.RadioButton();
			this.radioImage = new System.Windows.Forms.RadioButton();
			this.radioTransparent = new System.Windows.Forms.RadioButton();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.mcGradientControl = new FotoviewLibrary.Controls.MCGradientControl();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnOKExportAsLayers = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageBackground.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageGeneral);
			this.tabControl.Controls.Add(this.tabPageBackground);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Right;
			this.tabControl.Location = new System.Drawing.Point(548, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(244, 566);
			this.tabControl.TabIndex = 171;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.lblStyle);
			this.tabPageGeneral.Controls.Add(this.cmbPuzzleStyle);
			this.tabPageGeneral.Controls.Add(this.chkFade);
			this.tabPageGeneral.Controls.Add(this.chkRemoveEdgePieces);
			this.tabPageGeneral.Controls.Add(this.lblPercentage1);
			this.tabPageGeneral.Controls.Add(this.lblPercentage2);
			this.tabPageGeneral.Controls.Add(this.trackRotateCount);
			this.tabPageGeneral.Controls.Add(this.trackRemoveCount);
			this.tabPageGeneral.Controls.Add(this.lblCount);
			this.tabPageGeneral.Controls.Add(this.chkRotate);
			this.tabPageGeneral.Controls.Add(this.chkGrayscale);
			this.tabPageGeneral.Controls.Add(this.chkShadow);
			this.tabPageGeneral.Controls.Add(this.chkWikipedia);
			this.tabPageGeneral.Controls.Add(this.chkRemovePieces);
			this.tabPageGeneral.Controls.Add(this.trackCount);
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(236, 540);
			this.tabPageGeneral.TabIndex = 2;
			this.tabPageGeneral.Text = "General";
			// 
			// lblStyle
			// 
			this.lblStyle.AutoSize = true;
			this.lblStyle.Location = new System.Drawing.Point(8, 184);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(30, 13);
			this.lblStyle.TabIndex = 187;
			this.lblStyle.Text = "Style";
			// 
			// cmbPuzzleStyle
			// 
			this.cmbPuzzleStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbPuzzleStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPuzzleStyle.ItemHeight = 88;
			this.cmbPuzzleStyle.Items.AddRange(new object[] {
																 "1",
																 "2"});
			this.cmbPuzzleStyle.Location = new System.Drawing.Point(8, 204);
			this.cmbPuzzleStyle.MaxDropDownItems = 4;
			this.cmbPuzzleStyle.Name = "cmbPuzzleStyle";
			this.cmbPuzzleStyle.Size = new System.Drawing.Size(116, 94);
			this.cmbPuzzleStyle.TabIndex = 186;
			this.cmbPuzzleStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbPuzzleStyle_DrawItem);
			this.cmbPuzzleStyle.SelectedIndexChanged += new System.EventHandler(this.cmbPuzzleStyle_SelectedIndexChanged);
			// 
			// chkFade
			// 
			this.chkFade.AutoSize = true;
			this.chkFade.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chkFade.Location = new System.Drawing.Point(8, 360);
			this.chkFade.Name = "chkFade";
			this.chkFade.Size = new System.Drawing.Size(103, 17);
			this.chkFade.TabIndex = 185;
			this.chkFade.Text = "Fade into puzzle";
			this.chkFade.CheckedChanged += new System.EventHandler(this.chkFade_CheckedChanged);
			// 
			// chkRemoveEdgePieces
			// 
			this.chkRemoveEdgePieces.AutoSize = true;
			this.chkRemoveEdgePieces.Checked = true;
			this.chkRemoveEdgePieces.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRemoveEdgePieces.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chkRemoveEdgePieces.Location = new System.Drawing.Point(8, 312);
			this.chkRemoveEdgePieces.Name = "chkRemoveEdgePieces";
			this.chkRemoveEdgePieces.Size = new System.Drawing.Size(127, 17);
			this.chkRemoveEdgePieces.TabIndex = 184;
			this.chkRemoveEdgePieces.Text = "Remove edge pieces";
			this.chkRemoveEdgePieces.CheckedChanged += new System.EventHandler(this.chkRemoveEdgePieces_CheckedChanged);
			// 
			// lblPercentage1
			// 
			this.lblPercentage1.AutoSize = true;
			this.lblPercentage1.Location = new System.Drawing.Point(220, 92);
			this.lblPercentage1.Name = "lblPercentage1";
			this.lblPercentage1.Size = new System.Drawing.Size(15, 13);
			this.lblPercentage1.TabIndex = 183;
			this.lblPercentage1.Text = "%";
			// 
			// lblPercentage2
			// 
			this.lblPercentage2.AutoSize = true;
			this.lblPercentage2.Location = new System.Drawing.Point(220, 152);
			this.lblPercentage2.Name = "lblPercentage2";
			this.lblPercentage2.Size = new System.Drawing.Size(15, 13);
			this.lblPercentage2.TabIndex = 182;
			this.lblPercentage2.Text = "%";
			// 
			// trackRotateCount
			// 
			this.trackRotateCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackRotateCount.GradientColor2 = System.Drawing.Color.White;
			this.trackRotateCount.Location = new System.Drawing.Point(8, 148);
			this.trackRotateCount.Maximum = 50;
			this.trackRotateCount.Minimum = 1;
			this.trackRotateCount.Name = "trackRotateCount";
			this.trackRotateCount.Size = new System.Drawing.Size(208, 24);
			this.trackRotateCount.TabIndex = 181;
			this.trackRotateCount.Value = 2;
			this.trackRotateCount.SliderMouseUp += new System.EventHandler(this.trackRotateCount_SliderMouseUp);
			// 
			// trackRemoveCount
			// 
			this.trackRemoveCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackRemoveCount.GradientColor2 = System.Drawing.Color.White;
			this.trackRemoveCount.Location = new System.Drawing.Point(8, 88);
			this.trackRemoveCount.Maximum = 50;
			this.trackRemoveCount.Minimum = 1;
			this.trackRemoveCount.Name = "trackRemoveCount";
			this.trackRemoveCount.Size = new System.Drawing.Size(208, 24);
			this.trackRemoveCount.TabIndex = 179;
			this.trackRemoveCount.Value = 2;
			this.trackRemoveCount.SliderMouseUp += new System.EventHandler(this.trackRemoveCount_SliderMouseUp);
			// 
			// lblCount
			// 
			this.lblCount.AutoSize = true;
			this.lblCount.Location = new System.Drawing.Point(8, 8);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(113, 13);
			this.lblCount.TabIndex = 127;
			this.lblCount.Text = "Horizontal piece count";
			// 
			// chkRotate
			// 
			this.chkRotate.AutoSize = true;
			this.chkRotate.Location = new System.Drawing.Point(8, 128);
			this.chkRotate.Name = "chkRotate";
			this.chkRotate.Size = new System.Drawing.Size(127, 17);
			this.chkRotate.TabIndex = 21;
			this.chkRotate.Text = "Scatter puzzle pieces";
			this.chkRotate.UseVisualStyleBackColor = false;
			this.chkRotate.CheckedChanged += new System.EventHandler(this.chkRotate_CheckedChanged);
			// 
			// chkGrayscale
			// 
			this.chkGrayscale.AutoSize = true;
			this.chkGrayscale.Location = new System.Drawing.Point(8, 384);
			this.chkGrayscale.Name = "chkGrayscale";
			this.chkGrayscale.Size = new System.Drawing.Size(73, 17);
			this.chkGrayscale.TabIndex = 22;
			this.chkGrayscale.Text = "Grayscale";
			this.chkGrayscale.UseVisualStyleBackColor = false;
			this.chkGrayscale.CheckedChanged += new System.EventHandler(this.chkGrayscale_CheckedChanged);
			// 
			// chkShadow
			// 
			this.chkShadow.AutoSize = true;
			this.chkShadow.Checked = true;
			this.chkShadow.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkShadow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chkShadow.Location = new System.Drawing.Point(8, 336);
			this.chkShadow.Name = "chkShadow";
			this.chkShadow.Size = new System.Drawing.Size(65, 17);
			this.chkShadow.TabIndex = 173;
			this.chkShadow.Text = "Shadow";
			this.chkShadow.CheckedChanged += new System.EventHandler(this.chkShadow_CheckedChanged);
			// 
			// chkWikipedia
			// 
			this.chkWikipedia.AutoSize = true;
			this.chkWikipedia.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chkWikipedia.Location = new System.Drawing.Point(8, 408);
			this.chkWikipedia.Name = "chkWikipedia";
			this.chkWikipedia.Size = new System.Drawing.Size(100, 17);
			this.chkWikipedia.TabIndex = 23;
			this.chkWikipedia.Text = "Wikipedia Logo";
			this.chkWikipedia.CheckedChanged += new System.EventHandler(this.chkWikipedia_CheckedChanged);
			// 
			// chkRemovePieces
			// 
			this.chkRemovePieces.AutoSize = true;
			this.chkRemovePieces.Location = new System.Drawing.Point(8, 68);
			this.chkRemovePieces.Name = "chkRemovePieces";
			this.chkRemovePieces.Size = new System.Drawing.Size(133, 17);
			this.chkRemovePieces.TabIndex = 170;
			this.chkRemovePieces.Text = "Remove puzzle pieces";
			this.chkRemovePieces.UseVisualStyleBackColor = false;
			this.chkRemovePieces.CheckedChanged += new System.EventHandler(this.chkRemovePieces_CheckedChanged);
			// 
			// trackCount
			// 
			this.trackCount.GradientColor1 = System.Drawing.Color.Black;
			this.trackCount.GradientColor2 = System.Drawing.Color.White;
			this.trackCount.Location = new System.Drawing.Point(8, 28);
			this.trackCount.Maximum = 50;
			this.trackCount.Minimum = 1;
			this.trackCount.Name = "trackCount";
			this.trackCount.Size = new System.Drawing.Size(220, 24);
			this.trackCount.TabIndex = 11;
			this.trackCount.Value = 2;
			this.trackCount.SliderMouseUp += new System.EventHandler(this.trackCount_SliderMouseUp);
			// 
			// tabPageBackground
			// 
			this.tabPageBackground.Controls.Add(this.radioCurrentImage);
			this.tabPageBackground.Controls.Add(this.btnColor2);
			this.tabPageBackground.Controls.Add(this.radioGradient);
			this.tabPageBackground.Controls.Add(this.radioColor);
			this.tabPageBackground.Controls.Add(this.radioImage);
			this.tabPageBackground.Controls.Add(this.radioTransparent);
			this.tabPageBackground.Controls.Add(this.btnOpen);
			this.tabPageBackground.Controls.Add(this.btnPick2);
			this.tabPageBackground.Controls.Add(this.mcGradientControl);
			this.tabPageBackground.Location = new System.Drawing.Point(4, 22);
			this.tabPageBackground.Name = "tabPageBackground";
			this.tabPageBackground.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageBackground.Size = new System.Drawing.Size(236, 540);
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
			// btnColor2
			// 
			this.btnColor2.BackColor = System.Drawing.Color.White;
			this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor2.Location = new System.Drawing.Point(180, 60);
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
			// radioColor
			// 
			this.radioColor.AutoSize = true;
			this.radioColor.Checked = true;
			this.radioColor.Location = new System.Drawing.Point(8, 64);
			this.radioColor.Name = "radioColor";
			this.radioColor.Size = new System.Drawing.Size(49, 17);
			this.radioColor.TabIndex = 161;
			this.radioColor.TabStop = true;
			this.radioColor.Text = "Color";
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
			// btnOpen
			// 
			this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.Location = new System.Drawing.Point(180, 116);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(22, 22);
			this.btnOpen.TabIndex = 172;
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(208, 60);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 8;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// mcGradientControl
			// 
			this.mcGradientControl.Location = new System.Drawing.Point(180, 88);
			this.mcGradientControl.Name = "mcGradientControl";
			this.mcGradientControl.Size = new System.Drawing.Size(22, 22);
			this.mcGradientControl.TabIndex = 9;
			this.mcGradientControl.MCGradientChanged += new System.EventHandler(this.mcGradientControl_MCGradientChanged);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(384, 4);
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
			this.panelButtons.Size = new System.Drawing.Size(548, 38);
			this.panelButtons.TabIndex = 138;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOKExportAsLayers);
			this.panel2.Controls.Add(this.btnRefresh);
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Location = new System.Drawing.Point(24, 4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(492, 28);
			this.panel2.TabIndex = 70;
			// 
			// btnOKExportAsLayers
			// 
			this.btnOKExportAsLayers.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnOKExportAsLayers.Location = new System.Drawing.Point(112, 4);
			this.btnOKExportAsLayers.Name = "btnOKExportAsLayers";
			this.btnOKExportAsLayers.Size = new System.Drawing.Size(160, 23);
			this.btnOKExportAsLayers.TabIndex = 115;
			this.btnOKExportAsLayers.Text = "OK + Export as Layers";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(276, 4);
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
			this.previewControl.Size = new System.Drawing.Size(548, 528);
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
			// PuzzleForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.previewControl);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.tabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PuzzleForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Puzzle";
			this.Shown += new System.EventHandler(this.PuzzleForm_Shown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PuzzleForm_MouseDown);
			this.Resize += new System.EventHandler(this.PuzzleForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PuzzleForm_MouseMove);
			this.tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.tabPageBackground.ResumeLayout(false);
			this.tabPageBackground.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event methods

		private void PuzzleForm_Resize(object sender, EventArgs e) {
			// Nothing is laid out while minimized. Otherwise panel2 is centered, e.g. a 548 px
			// button panel and a 492 px panel2 give Left = 28.
			if(WindowState == FormWindowState.Minimized) return;

			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width) / 2;
			previewControl.FitPicture(dstImg, false);
		}

		/// <summary>
		/// Passes the shared static variables to the preview and gradient controls on every call,
		/// but the text block below runs only when the language differs from the last one applied.
		/// </summary>
		public void Init() {
			previewControl.Init(FormMain.staticVariables);
			mcGradientControl.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));

			if(language != FormMain.staticVariables.language) {
				language = FormMain.staticVariables.language;

				btnOKExportAsLayers.Text = LP.Text(language, LanguageItem.ok_and_export_as_layers);
				btnCancel.Text = LP.Text(language, LanguageItem.cancel);

				tabPageGeneral.Text = LP.Text(language, LanguageItem.general);
				tabPageBackground.Text = LP.Text(language, LanguageItem.background);

				tabPageGeneral.BackColor = SystemColors.Control;
				tabPageBackground.BackColor = SystemColors.Control;

				radioCurrentImage.Text = LP.Text(language, LanguageItem.current_image);
				radioColor.Text = LP.Text(language, LanguageItem.color);
				radioTransparent.Text = LP.Text(language, LanguageItem.transparent);
				radioGradient.Text = LP.Text(language, LanguageItem.dotted_gradient);
				radioImage.Text = LP.Text(language, LanguageItem.image);

				chkRemovePieces.Text = LP.Text(language, LanguageItem.remove_puzzle_pieces);
				chkRotate.Text = LP.Text(language, LanguageItem.scatter_puzzle_pieces);
				chkRemoveEdgePieces.Text = LP.Text(language, LanguageItem.remove_edge_pieces);
				chkShadow.Text = LP.Text(language, LanguageItem.shadow);
				chkFade.Text = LP.Text(language, LanguageItem.fade_into_puzzle);
				chkGrayscale.Text = LP.Text(language, LanguageItem.grayscale);

				chkWikipedia.Text = LP.Text(language, LanguageItem.wikipedia_logo);

				lblCount.Text = LP.Text(language, LanguageItem.horizontal_piece_count);
				lblStyle.Text = LP.Text(language, LanguageItem.style);
				btnRefresh.Text = LP.Text(language, LanguageItem.refresh);

				Text = LP.Name(language, EffectType.PuzzleForm);
			}
		}

		/// <summary>
		/// Returns the output that RefreshFilter last produced; the argument is not read.
		/// </summary>
		public Bitmap GetResult(Bitmap srcImg) {return dstImg;}

		/// <summary>
		/// The setter keeps the given bitmap as orgImg and shows a clone, so the preview is
		/// unfiltered until RefreshFilter runs (at the latest on Shown). A null value makes Clone
		/// throw, and that lands in the error box.
		/// </summary>
		public Bitmap Image {
			get {return dstImg;}
			set {
				orgImg = value;
				try {
					dstImg = (Bitmap)orgImg.Clone();
					previewControl.FitPicture(dstImg, true);
				} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
			}
		}

		/// <summary>
		/// Loads every control from the filter under the updating flag, so none of the assignments
		/// triggers a refresh. A value that is not a Puzzle throws on the cast, which is reported,
		/// and updating is still cleared afterwards.
		/// </summary>
		public IFilter Filter {
			get {return filter;}
			set {
				updating = true;
				try {
					filter = (PopArtLibrary.Puzzle) value;
					previewControl.Filter = filter;

					mcGradientControl.SetGradient(filter.MCGradient);

					btnColor2.BackColor = filter.Color2;

					// Any background type not matched here falls back to the Color radio.
					if(filter.BackGround == BackgroundType.CurrentImage)	radioCurrentImage.Checked = true;
					else if(filter.BackGround == BackgroundType.Transparent)radioTransparent.Checked = true;
					else if(filter.BackGround == BackgroundType.DottedGradient)radioGradient.Checked = true;
					else if(filter.BackGround == BackgroundType.TextureBrush)radioImage.Checked = true;
					else radioColor.Checked = true;
					chkRemovePieces.Checked = filter.RemovePieces;
					chkRotate.Checked = filter.Rotate;
					chkRemoveEdgePieces.Checked = filter.RemoveEdgePieces;
					chkShadow.Checked = filter.Shadow;
					chkFade.Checked = filter.Fade;
					chkGrayscale.Checked = filter.Grayscale;
					chkWikipedia.Checked = filter.Wikipedia;
					// The ranges are reset before each Value is assigned, so stored values up to
					// 100 fit the two percentage sliders, whose designer maximum is 50.
					trackCount.Minimum = 2;
					trackCount.Maximum = 50;
					trackCount.Value = filter.Count;
					trackRemoveCount.Minimum = 0;
					trackRemoveCount.Maximum = 100;
					trackRemoveCount.Value = filter.RemoveCount;
					trackRotateCount.Minimum = 0;
					trackRotateCount.Maximum = 100;
					trackRotateCount.Value = filter.RotateCount;

					cmbPuzzleStyle.SelectedIndex = filter.Style;
				} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
				updating = false;
			}
		}
		#endregion
		#region Control event methods

		private void btnColor2_Click(object sender, System.EventArgs e) {button_Click(btnColor2);}
		private void button_Click(Button button) {
			Util.SetColor(updating, colorPickerForm, button);
		}

		private void btnColor1_BackColorChanged(object sender, System.EventArgs e) {
			if(updating) return;
			RefreshFilter();
		}

		/// <summary>
		/// When another background is active, checking radioColor raises radioColor_CheckedChanged,
		/// and that handler performs the refresh, so the filter runs only once either way.
		/// </summary>
		private void btnColor2_BackColorChanged(object sender, System.EventArgs e) {
			if(updating) return;
			if(radioColor.Checked) RefreshFilter();
			else radioColor.Checked = true;
		}

		/// <summary>
		/// Any mouse button ends picking mode, but only the left button takes a color. GetPixel
		/// returns a COLORREF laid out as 0x00BBGGRR, so red is the low byte: p = 0x00336699 gives
		/// R 0x99, G 0x66, B 0x33. Setting BackColor then fires btnColor2_BackColorChanged.
		/// </summary>
		private void PuzzleForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(! pickColor2) return;
			if(e.Button == MouseButtons.Left) {
				try {
					IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
					Point pt = PointToScreen(new Point(e.X, e.Y));
					int p = GetPixel(hDC, pt.X, pt.Y);
					DeleteDC(hDC);
					Color color = Color.FromArgb(p & 0x000000FF, (p & 0x0000FF00) >> 8, (p & 0x00FF0000) >> 16);
					if(pickColor2) btnColor2.BackColor = color;
				} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
			}
			pickColor2 = false;
			Capture = false;
			Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		private void PuzzleForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(! pickColor2) return;
			try {
				IntPtr hDC = CreateDC("Display", null, null, IntPtr.Zero);
				Point pt = PointToScreen(new Point(e.X, e.Y));
				int p = GetPixel(hDC, pt.X, pt.Y);
				DeleteDC(hDC);

				// Places the probe 16 px right of and below the cursor, and flips it to the other
				// side when it would cross the client edge. With a client width of 792 and a probe
				// width of 184, X = 700 fails 716 <= 608, so the probe goes to 700 - 184 - 16 =
				// 500.
				colorPick.Location = new Point(e.X + 16 > ClientRectangle.Width - colorPick.Width ? e.X - colorPick.Width - 16 : e.X + 16,
					e.Y + 16 > ClientRectangle.Height - colorPick.Height ? e.Y - colorPick.Height - 20 : e.Y + 16);
				colorPick.color = p;
				colorPick.Visible = true;
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
		}
		private void btnPick2_Click(object sender, System.EventArgs e) {btnPick_Click(ref pickColor2);}
		/// <summary>
		/// pickColor is passed by ref so the field itself is set. Capturing the mouse routes later
		/// moves and the closing click to the form even when the pointer is over child controls.
		/// </summary>
		private void btnPick_Click(ref bool pickColor) {
			if(! pickColor) {
				pickColor = true;
				Capture = true;
				Cursor = cursorColorPick;
			}
		}

		/// <summary>
		/// Sliders refresh only on mouse up, so dragging a slider does not run the filter at every
		/// step.
		/// </summary>
		private void trackCount_SliderMouseUp(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void trackRemoveCount_SliderMouseUp(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void trackRotateCount_SliderMouseUp(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}

		/// <summary>
		/// The first render happens once the form is visible.
		/// </summary>
		private void PuzzleForm_Shown(object sender, System.EventArgs e) {RefreshFilter();}
		private void btnRefresh_Click(object sender, System.EventArgs e) {RefreshFilter();}
		/// <summary>
		/// Unchecking the previous radio also raises CheckedChanged, so each radio handler
		/// refreshes only for the radio that became checked, which avoids a double run.
		/// </summary>
		private void radioCurrentImage_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;if(radioCurrentImage.Checked) RefreshFilter();}
		private void radioColor_CheckedChanged(object sender, System.EventArgs e) {if(updating) return; if(radioColor.Checked) RefreshFilter();}
		private void radioTransparent_CheckedChanged(object sender, System.EventArgs e) {if(updating) return; if(radioTransparent.Checked) RefreshFilter();}
		private void radioGradient_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;if(radioGradient.Checked) RefreshFilter();}
		/// <summary>
		/// Editing the gradient switches the background to gradient; when it is already selected,
		/// the handler refreshes directly.
		/// </summary>
		private void mcGradientControl_MCGradientChanged(object sender, System.EventArgs e) {
			if(updating) return;
			if(radioGradient.Checked) RefreshFilter();
			else radioGradient.Checked = true;
		}
		private void radioImage_CheckedChanged(object sender, System.EventArgs e) {
			if(updating) return;
			// The first time Image is chosen without a texture, the file dialog opens instead, and
			// OpenFile refreshes once a picture loads.
			if(radioImage.Checked) {if(filter.TextureBrush == null) OpenFile(); else RefreshFilter();}
		}

		private void chkRotate_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void chkShadow_CheckedChanged(object sender, System.EventArgs e) {if(updating) return; RefreshFilter();}
		private void chkFade_CheckedChanged(object sender, System.EventArgs e) {if(updating) return; RefreshFilter();}
		private void chkGrayscale_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void chkRemovePieces_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void chkRemoveEdgePieces_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		private void chkWikipedia_CheckedChanged(object sender, System.EventArgs e) {if(updating) return;RefreshFilter();}
		#endregion

		/// <summary>
		/// Sets all controls under the updating flag and renders once at the end. Style index: half
		/// the time it is 0 to 2, otherwise any item. One draw in five picks the full scatter
		/// preset, with 10 to 40 pieces and removal and rotation at 100. Otherwise one draw in
		/// three picks the lite preset, and everything else uses wider mixed ranges.
		/// </summary>
		private void RandomValues() {
			updating = true;
			try {
				Random rand = new Random();

				cmbPuzzleStyle.SelectedIndex = rand.Next(2) == 0 ? rand.Next(3) : rand.Next(cmbPuzzleStyle.Items.Count);

				bool litePuzzle = rand.Next(3) == 0;

				if(rand.Next(5) == 0) {
					trackCount.Value = 10 + rand.Next(31);
					chkRemovePieces.Checked = true;
					trackRemoveCount.Value = 100;
					chkRotate.Checked = true;
					trackRotateCount.Value = 100;
					chkRemoveEdgePieces.Checked = false;
					chkFade.Checked = false;
					chkWikipedia.Checked = false;
				} else if(litePuzzle) {
					trackCount.Value = 10 + rand.Next(31);
					chkRemovePieces.Checked = true;
					trackRemoveCount.Value = 10 + rand.Next(11);
					chkRotate.Checked = true;
					trackRotateCount.Value = 50 + rand.Next(51);
					chkRemoveEdgePieces.Checked = (rand.Next(8) == 0);
					chkFade.Checked = true;
					chkWikipedia.Checked = false;
				} else {
					trackCount.Value = 4 + rand.Next(37);
					chkRemovePieces.Checked = rand.Next(4) != 0;
					trackRemoveCount.Value = 10 + rand.Next(41);
					chkRotate.Checked = (rand.Next(2) == 0);
					trackRotateCount.Value = 20 + rand.Next(81);
					chkRemoveEdgePieces.Checked = (rand.Next(4) == 0);
					chkFade.Checked = false;
					chkWikipedia.Checked = (rand.Next(10) == 0);
				}

				// One draw in twenty forces grayscale on a solid color. Otherwise colorType 0 to
				// 19 gives: 0 current image, 1 to 2 transparent, 3 to 9 random gradient, and 10 to
				// 19 solid color, which is white one time in four and a light palette color
				// otherwise.
				bool grayscale = rand.Next(20) == 0;
				if(grayscale) {
					chkGrayscale.Checked = true;
					radioColor.Checked = true;
				} else {
					chkGrayscale.Checked = false;
					int colorType = rand.Next(20);
					if(colorType == 0) radioCurrentImage.Checked = true;
					else if(colorType < 3) radioTransparent.Checked = true;
					else if(colorType < 10) {
						mcGradientControl.RandomValues(rand);
						radioGradient.Checked = true;
					} else {
						radioColor.Checked = true;
						btnColor2.BackColor = rand.Next(4) == 0 ? Color.White : ColorSpace.PMS.GetLightColor(rand);
					}
				}
				RefreshFilter();
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
			updating = false;
		}

		private void RefreshFilter() {
			// Does nothing until both the image and the filter are set. Refresh repaints first so
			// the wait cursor and the current state show before the blocking Apply.
			if(orgImg == null || filter == null) return;
			Cursor = Cursors.WaitCursor;
			Refresh();

			try {
				filter.Color2 = btnColor2.BackColor;

				if(radioCurrentImage.Checked) filter.BackGround = BackgroundType.CurrentImage;
				else if(radioTransparent.Checked) filter.BackGround = BackgroundType.Transparent;
				else if(radioGradient.Checked) filter.BackGround = BackgroundType.DottedGradient;
				else if(radioImage.Checked) filter.BackGround = BackgroundType.TextureBrush;
				else filter.BackGround = BackgroundType.Color;

				filter.MCGradient = mcGradientControl.GetGradient();
				filter.RemovePieces = chkRemovePieces.Checked;
				filter.RemoveCount = trackRemoveCount.Value;
				filter.RotateCount = trackRotateCount.Value;
				filter.Rotate = chkRotate.Checked;
				filter.RemoveEdgePieces = chkRemoveEdgePieces.Checked;
				filter.Shadow = chkShadow.Checked;
				filter.Fade = chkFade.Checked;
				filter.Grayscale = chkGrayscale.Checked;
				filter.Wikipedia = chkWikipedia.Checked;
				filter.Count = trackCount.Value;
				filter.Style = cmbPuzzleStyle.SelectedIndex;

				// Export as layers is disabled while the chkWikipedia option is on.
				btnOKExportAsLayers.Enabled = ! filter.Wikipedia;

				dstImg = filter.Apply(orgImg);
			} catch {
				dstImg = (Bitmap)orgImg.Clone();
			}
			try {
				if(dstImg != null) {
					previewControl.FitPicture(dstImg, true);
				}
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
			// Writes the filter's Color2 back to the button under the updating flag, so
			// BackColorChanged does not recurse into another refresh. Afterwards updating is
			// always false, including when called from RandomValues.
			updating = true;
			btnColor2.BackColor = filter.Color2;
			updating = false;

			Cursor = Cursors.Default;
		}

		private void btnOpen_Click(object sender, System.EventArgs e) {OpenFile();}
		/// <summary>
		/// The old background bitmap is disposed before the new one replaces it and feeds a new
		/// TextureBrush. If the Image radio is already checked, the refresh runs here; otherwise
		/// checking it raises radioImage_CheckedChanged, which now finds a brush and refreshes.
		/// </summary>
		private void OpenFile() {
			try {
				file = Utility.OpenFile(file);
				if(file != "") {
					Refresh();
			
					Bitmap img = MyImage.FromFile(file);
					if(img != null) {
						try {
							Utility.DisposeImage(ref bgImg);
							bgImg = img;
							filter.TextureBrush = new TextureBrush(bgImg);
						} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
						if(filter.TextureBrush != null) {
							if(radioImage.Checked) RefreshFilter();
							else radioImage.Checked = true;
						}
					}
				}
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
		}

		private void previewControl_RefreshControls(object sender, System.EventArgs e) {
			// Assigning Filter to itself reloads every control from the filter's current values
			// before rendering again.
			Filter = Filter;
			RefreshFilter();
		}

		private void previewControl_DefaultValues(object sender, System.EventArgs e) {
			// Resets the filter's own values first, then reloads the controls and renders with
			// those values.
			filter.Init();
			Filter = Filter;
			RefreshFilter();
		}

		private void previewControl_RandomValues(object sender, System.EventArgs e) {RandomValues();}

		private void cmbPuzzleStyle_SelectedIndexChanged(object sender, System.EventArgs e) {if(updating) return; RefreshFilter();}

		/// <summary>
		/// Paints the item background in the highlight color when it has focus and in the window
		/// color otherwise, then draws the style's outline path.
		/// </summary>
		private void cmbPuzzleStyle_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e) {
			if(e.Index < 0) return;
			try {
				Graphics g = e.Graphics;
				Rectangle rect = e.Bounds;
				using(SolidBrush brush = new SolidBrush(Color.White)) {
					if((e.State & DrawItemState.Focus) == 0) {
						brush.Color = SystemColors.Window;
						g.FillRectangle(brush, rect);
					} else {
						brush.Color = SystemColors.Highlight;
						g.FillRectangle(brush, rect);
					}
				}

				GraphicsPath path = filter.GetStyle(e.Index);
				if(path != null) {
					// Works on a clone so the filter's own path is not transformed. Only X is
					// shifted, so the shape's left edge starts at 0 before fitting.
					path = (GraphicsPath)path.Clone();
					RectangleF rectSource = path.GetBounds();
					Matrix matrix = new Matrix();
					matrix.Translate(- rectSource.X, 0);
					path.Transform(matrix);
					// position
					GraphicsPath pathDst = ShapeProvider.GetGraphicsPath(path, rect.X + 4, rect.Y + 2, rect.Height - 6, rect.Height - 4, 0);
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.FillPath(solidBrush, pathDst);

					path.Dispose(); path = null;
					pathDst.Dispose(); pathDst = null;
					matrix.Dispose(); matrix = null;
				}
			} catch(Exception ex) {MyMsgBox.ErrorBoxDev(this, ex);}
		}

		private void previewControl_Help(object sender, System.EventArgs e) {FormMain.ShowHelp(EffectType.PuzzleForm);}
	}
}
