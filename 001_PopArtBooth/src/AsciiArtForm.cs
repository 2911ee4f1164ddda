/*
 * A dialog that edits the settings of an AsciiArt filter and shows the result live in a preview
 * control. Each control writes its value straight into the shared filter instance and then calls
 * preview.RefreshFilter, so the preview and the form always act on the same object. The updating
 * flag runs the other way: while code pushes filter values into the controls (the Filter setter,
 * the constructor, random values), the guarded change handlers return early and do not write back.
 * Because the handlers use filter without a null check, Filter has to be assigned before the user
 * edits anything. A pick mode samples a screen pixel through GDI to pick the text color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Zusammenfassung für AsciiArt.
	/// </summary>
	public class AsciiArtForm : System.Windows.Forms.Form
	{
		#region Selbstdefinierte Fonts
		private FotoviewLibrary.FontControl fontControl;
		#endregion

		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Cursor cursorColorPick;
		/// <summary>
		/// Pick-mode flags, set by the pick buttons. While any of them is set, mouse moves and
		/// clicks on the form sample screen pixels, and the next MouseDown clears all three.
		/// </summary>
		private bool pickColor1 = false;
		private bool pickColor2 = false;
		private bool pickColor3 = false;
		private Brush highlightBrush;
		private Brush highlightTextBrush;
		private Brush windowBrush;
		private Brush windowTextBrush;
		private Font arialFont10;
		private AsciiArt filter;
		/// <summary>
		/// When true, the guarded control handlers return at once, so controls set from code do not
		/// write back into filter or refresh the preview.
		/// </summary>
		private bool updating = false;
		private FotoviewLibrary.Preview preview;
		private System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.ComboBox cmbSize;
		private System.Windows.Forms.Button btnColor2;
		private System.Windows.Forms.Button btnPick2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label lblOpacity;
		private System.Windows.Forms.ComboBox cmbOpacity;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton btnBold;
		private System.Windows.Forms.ToolBarButton btnItalic;
		private System.Windows.Forms.ToolBarButton btnUnderline;
		private System.Windows.Forms.ToolBarButton btnStrikeOut;
		private System.Windows.Forms.ToolBarButton btnVertical;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBar toolBarTextStyle;
		private System.Windows.Forms.GroupBox groupBox1;
		private FotoviewLibrary.MyTrackbar trackAngle;
		private System.Windows.Forms.CheckBox chkEmbossedText;
		private System.Windows.Forms.CheckBox chkAsciiArt;
		private System.Windows.Forms.CheckBox chkRepeatText;
		/// <summary>
		/// A single dialog instance, reused for every color choice and seeded with the current
		/// color before each showing.
		/// </summary>
		private AdobeColorPicker.ColorPickerForm colorPickerForm = new AdobeColorPicker.ColorPickerForm(Color.Black, FormMain.staticVariables);

		private FotoviewLibrary.Controls.ColorPick colorPick;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the controls, sets the window size, and fills the size and opacity lists while
		/// updating is set.
		/// </summary>
		public AsciiArtForm()
		{
			//
			// Required für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();

			new FotoviewLibrary.SortTabIndex().Sort(this);

			// colorPick is added to Controls before the docked panels, so it is moved to the top
			// of the z-order to float over them as a cursor overlay.
			this.colorPick.BringToFront();

			// Fenstergröße setzen
			FotoviewLibrary.Utility.SetWindowSize(this, 800, 600);

			this.highlightBrush = new SolidBrush(SystemColors.Highlight);
			this.highlightTextBrush = new SolidBrush(SystemColors.HighlightText);
			this.windowBrush = new SolidBrush(SystemColors.Window);
			this.windowTextBrush = new SolidBrush(SystemColors.WindowText);
			arialFont10 = FotoviewLibrary.Fonts.GetArialFont(10);
			this.updating = true;
			this.cursorColorPick = FotoviewLibrary.Settings.CURSOR_COLORPICKER;
			this.colorPick.Visible = false;
			trackAngle.Minimum = 0;
			trackAngle.Maximum = 360;
			// A list index maps to a text size as size = index + 8, so the indices run 0..1992 for
			// sizes 8..2000. For example, index 4 is size 12. The Filter setter and
			// cmbSize_SelectedIndexChanged rely on this offset.
			for (int i = 8; i <= 2000; i++)
			{
				this.cmbSize.Items.Add(i.ToString());
			}
			// Indices 0..100, where the index itself is the opacity value written to the filter.
			for (int i = 0; i < 101; i++)
			{
				this.cmbOpacity.Items.Add(i.ToString());
			}
			this.updating = false;
		}

		/// <summary>
		/// Sets the localized captions and tooltips from the language in FormMain.staticVariables
		/// and initializes the preview with the same shared settings.
		/// </summary>
		public void Init()
		{
			int language = FormMain.staticVariables.language;
			cancelButton.Text = LP.Text(language, LanguageItem.Cancel); 
			preview.Init(FormMain.staticVariables);
			
			lblOpacity.Text = LP.Text(language, LanguageItem.Opacity);

			btnBold.ToolTipText = LP.Text(language, LanguageItem.Bold);
			btnItalic.ToolTipText = LP.Text(language, LanguageItem.Italic);
			btnUnderline.ToolTipText = LP.Text(language, LanguageItem.Underline);
			btnStrikeOut.ToolTipText = LP.Text(language, LanguageItem.StrikeThrough);
			btnVertical.ToolTipText = LP.Text(language, LanguageItem.Vertical);
			chkRepeatText.Text = LP.Text(language, LanguageItem.RepeatText);
			trackAngle.Init(language, LanguageItem.Angle);
			chkEmbossedText.Text = LP.Text(language, LanguageItem.EmbossedText);

			chkAsciiArt.Text = LP.Name(language, EffectType.AsciiArt);
			this.Text = LP.Name(language, EffectType.AsciiArt);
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

		#region GDI Funktionen
		/// <summary>
		/// Screen-pixel sampling for pick mode: create a display DC, read one pixel, delete the DC.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver,string strDevice, string strOutput, IntPtr pData);
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);
		#endregion

		/// <summary>
		/// Sets the preview image
		/// </summary>
		public Bitmap Image
		{
			// Shows the image at 100% zoom right after assigning it.
			set
			{
				this.preview.Image = value;
				this.preview.Zoom100();
			}
		}

		public FotoviewLibrary.IFilter Filter
		{
			get
			{
				return this.filter;
			}
			// Copies every filter setting into the controls with updating set, then hands the same
			// instance to the preview. A value that is not an AsciiArt, or a TextSize outside
			// 8..2000 (an invalid list index), throws. The catch reports it, and updating is still
			// reset because that line follows the catch.
			set
			{
				updating = true;
				try
				{
					this.filter = (AsciiArt)value;
					Utility.GetIcon(FormMain.staticVariables, this, filter);
					fontControl.SetFont(filter.FamilyName);
					this.cmbSize.SelectedIndex = filter.TextSize - 8;
					this.btnColor2.BackColor = filter.Color2;
					this.btnBold.Pushed = filter.Bold;
					this.btnItalic.Pushed = filter.Italic;
					this.btnStrikeOut.Pushed = filter.Strikeout;
					this.btnUnderline.Pushed = filter.Underline;
					this.btnVertical.Pushed = filter.Vertical;
					this.txtText.Text = filter.Text;
					this.cmbOpacity.SelectedIndex = filter.Opacity;
					this.chkEmbossedText.Checked = filter.EmbossedText;
					// The two mode checkboxes are kept as opposites: Ascii art is shown checked
					// exactly when embossed text is off.
					this.chkAsciiArt.Checked = !filter.EmbossedText;
					this.trackAngle.Value = filter.Angle;
					this.chkRepeatText.Checked = filter.RepeatText;


					// Giving the preview the same instance means later handler edits reach it with
					// no further assignment.
					preview.Filter = filter;
					preview.RefreshFilter();
				}
				catch (Exception exc)
				{
					MyMsgBox.ErrorBoxDev(this, exc);
				}
				this.updating = false;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AsciiArtForm));
			this.btnColor2 = new System.Windows.Forms.Button();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.txtText = new System.Windows.Forms.TextBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.cmbSize = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.lblOpacity = new System.Windows.Forms.Label();
			this.cmbOpacity = new System.Windows.Forms.ComboBox();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.btnBold = new System.Windows.Forms.ToolBarButton();
			this.btnItalic = new System.Windows.Forms.ToolBarButton();
			this.btnUnderline = new System.Windows.Forms.ToolBarButton();
			this.btnStrikeOut = new System.Windows.Forms.ToolBarButton();
			this.btnVertical = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarTextStyle = new System.Windows.Forms.ToolBar();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkRepeatText = new System.Windows.Forms.CheckBox();
			this.trackAngle = new FotoviewLibrary.MyTrackbar();
			this.chkEmbossedText = new System.Windows.Forms.CheckBox();
			this.chkAsciiArt = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.fontControl = new FotoviewLibrary.FontControl();
			this.colorPick = new FotoviewLibrary.Controls.ColorPick();
			this.preview = new FotoviewLibrary.Preview();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnColor2
			// 
			this.btnColor2.BackColor = System.Drawing.Color.White;
			this.btnColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnColor2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnColor2.Location = new System.Drawing.Point(396, 8);
			this.btnColor2.Name = "btnColor2";
			this.btnColor2.Size = new System.Drawing.Size(22, 22);
			this.btnColor2.TabIndex = 79;
			this.btnColor2.UseVisualStyleBackColor = false;
			this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(424, 8);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 81;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// txtText
			// 
			this.txtText.Location = new System.Drawing.Point(8, 92);
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtText.Size = new System.Drawing.Size(632, 52);
			this.txtText.TabIndex = 75;
			this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "bold.png");
			this.imageList1.Images.SetKeyName(1, "italic.png");
			this.imageList1.Images.SetKeyName(2, "underline.png");
			this.imageList1.Images.SetKeyName(3, "strikethrough.png");
			this.imageList1.Images.SetKeyName(4, "edit-rotate.png");
			// 
			// cmbSize
			// 
			this.cmbSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSize.Location = new System.Drawing.Point(204, 8);
			this.cmbSize.Name = "cmbSize";
			this.cmbSize.Size = new System.Drawing.Size(52, 21);
			this.cmbSize.TabIndex = 71;
			this.cmbSize.SelectedIndexChanged += new System.EventHandler(this.cmbSize_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Location = new System.Drawing.Point(292, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(180, 40);
			this.panel1.TabIndex = 82;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(92, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 67;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(8, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 66;
			this.okButton.Text = "OK";
			// 
			// lblOpacity
			// 
			this.lblOpacity.AutoSize = true;
			this.lblOpacity.Location = new System.Drawing.Point(472, 12);
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Size = new System.Drawing.Size(43, 13);
			this.lblOpacity.TabIndex = 83;
			this.lblOpacity.Text = "Opacity";
			// 
			// cmbOpacity
			// 
			this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpacity.ItemHeight = 13;
			this.cmbOpacity.Location = new System.Drawing.Point(532, 8);
			this.cmbOpacity.Name = "cmbOpacity";
			this.cmbOpacity.Size = new System.Drawing.Size(48, 21);
			this.cmbOpacity.TabIndex = 84;
			this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
			// btnStrikeOut
			// 
			this.btnStrikeOut.ImageIndex = 3;
			this.btnStrikeOut.Name = "btnStrikeOut";
			this.btnStrikeOut.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnStrikeOut.Tag = "StrikeOut";
			this.btnStrikeOut.ToolTipText = "Strike Out";
			// 
			// btnVertical
			// 
			this.btnVertical.ImageIndex = 4;
			this.btnVertical.Name = "btnVertical";
			this.btnVertical.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnVertical.Tag = "Vertical";
			this.btnVertical.ToolTipText = "Vertical";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarTextStyle
			// 
			this.toolBarTextStyle.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarTextStyle.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								 this.toolBarButton1,
																								 this.btnBold,
																								 this.btnItalic,
																								 this.btnUnderline,
																								 this.btnStrikeOut,
																								 this.btnVertical,
																								 this.toolBarButton2});
			this.toolBarTextStyle.ButtonSize = new System.Drawing.Size(23, 22);
			this.toolBarTextStyle.Divider = false;
			this.toolBarTextStyle.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarTextStyle.DropDownArrows = true;
			this.toolBarTextStyle.ImageList = this.imageList1;
			this.toolBarTextStyle.Location = new System.Drawing.Point(260, 8);
			this.toolBarTextStyle.Name = "toolBarTextStyle";
			this.toolBarTextStyle.ShowToolTips = true;
			this.toolBarTextStyle.Size = new System.Drawing.Size(132, 26);
			this.toolBarTextStyle.TabIndex = 81;
			this.toolBarTextStyle.Wrappable = false;
			this.toolBarTextStyle.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarTextStyle_ButtonClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkRepeatText);
			this.groupBox1.Controls.Add(this.trackAngle);
			this.groupBox1.Controls.Add(this.chkEmbossedText);
			this.groupBox1.Controls.Add(this.chkAsciiArt);
			this.groupBox1.Location = new System.Drawing.Point(8, 36);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(692, 48);
			this.groupBox1.TabIndex = 85;
			this.groupBox1.TabStop = false;
			// 
			// chkRepeatText
			// 
			this.chkRepeatText.Location = new System.Drawing.Point(12, 20);
			this.chkRepeatText.Name = "chkRepeatText";
			this.chkRepeatText.Size = new System.Drawing.Size(120, 20);
			this.chkRepeatText.TabIndex = 91;
			this.chkRepeatText.Text = "Repeat Text";
			this.chkRepeatText.CheckedChanged += new System.EventHandler(this.chkRepeatText_CheckedChanged);
			// 
			// trackAngle
			// 
			this.trackAngle.GradientColor1 = System.Drawing.Color.Black;
			this.trackAngle.GradientColor2 = System.Drawing.Color.White;
			this.trackAngle.Location = new System.Drawing.Point(424, 16);
			this.trackAngle.Maximum = 360;
			this.trackAngle.Name = "trackAngle";
			this.trackAngle.Size = new System.Drawing.Size(260, 24);
			this.trackAngle.TabIndex = 88;
			this.trackAngle.SliderMouseUp += new System.EventHandler(this.trackAngle_SliderMouseUp);
			// 
			// chkEmbossedText
			// 
			this.chkEmbossedText.Location = new System.Drawing.Point(268, 20);
			this.chkEmbossedText.Name = "chkEmbossedText";
			this.chkEmbossedText.Size = new System.Drawing.Size(152, 20);
			this.chkEmbossedText.TabIndex = 87;
			this.chkEmbossedText.Text = "Embossed Text";
			this.chkEmbossedText.CheckedChanged += new System.EventHandler(this.chkEmbossedText_CheckedChanged);
			// 
			// chkAsciiArt
			// 
			this.chkAsciiArt.Location = new System.Drawing.Point(140, 20);
			this.chkAsciiArt.Name = "chkAsciiArt";
			this.chkAsciiArt.Size = new System.Drawing.Size(120, 20);
			this.chkAsciiArt.TabIndex = 86;
			this.chkAsciiArt.Text = "Ascii Art";
			this.chkAsciiArt.CheckedChanged += new System.EventHandler(this.chkAsciiArt_CheckedChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 528);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(792, 38);
			this.panel2.TabIndex = 88;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.fontControl);
			this.panel3.Controls.Add(this.cmbOpacity);
			this.panel3.Controls.Add(this.btnPick2);
			this.panel3.Controls.Add(this.btnColor2);
			this.panel3.Controls.Add(this.groupBox1);
			this.panel3.Controls.Add(this.toolBarTextStyle);
			this.panel3.Controls.Add(this.cmbSize);
			this.panel3.Controls.Add(this.txtText);
			this.panel3.Controls.Add(this.lblOpacity);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(792, 152);
			this.panel3.TabIndex = 89;
			// 
			// fontControl
			// 
			this.fontControl.Location = new System.Drawing.Point(8, 8);
			this.fontControl.Name = "fontControl";
			this.fontControl.Size = new System.Drawing.Size(192, 28);
			this.fontControl.TabIndex = 87;
			this.fontControl.SelectedFontChanged += new System.EventHandler(this.fontControl_SelectedFontChanged);
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(504, 312);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 86;
			this.colorPick.Visible = false;
			// 
			// preview
			// 
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 152);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(792, 376);
			this.preview.TabIndex = 64;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// AsciiArtForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel3);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AsciiArtForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Ascii Art";
			this.Load += new System.EventHandler(this.AsciiArtForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AsciiArtForm_MouseDown);
			this.Resize += new System.EventHandler(this.AsciiArtForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AsciiArtForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lays out the panels and draws the first preview.
		/// </summary>
		private void AsciiArtForm_Load(object sender, System.EventArgs e)
		{
			this.ResizeForm();
			preview.RefreshFilter();

		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			FormMain.ShowHelp(EffectType.AsciiArt);
		}

		private void AsciiArtForm_Resize(object sender, System.EventArgs e)
		{
			this.ResizeForm();
		}

		/// <summary>
		/// Skipped while minimized. Otherwise it centers the button panel horizontally, for example
		/// (792 - 180) / 2 = 306 for a 792-wide bar. It also stretches the text box and group box
		/// to the panel width minus 8 px margins on each side, giving 776 for a width of 792.
		/// </summary>
		private void ResizeForm()
		{
			if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
			{
				return;
			}			
			this.panel1.Location = new Point((this.panel2.ClientRectangle.Width - this.panel1.Width) / 2,0);
			panel1.Height = this.panel2.ClientRectangle.Height;
			groupBox1.Left = txtText.Left = 8;
			groupBox1.Width = txtText.Width = this.panel3.Width - 16;
		}

		/// <summary>
		/// Has no updating guard, so it also runs when the Filter setter assigns txtText.Text.
		/// </summary>
		private void txtText_TextChanged(object sender, System.EventArgs e)
		{
			this.filter.Text = this.txtText.Text;
			this.preview.RefreshFilter();
		}

		/// <summary>
		/// Shows the color dialog seeded with the button's color. Only on OK are the button and
		/// filter.Color2 updated together and the preview redrawn.
		/// </summary>
		private void btnColor2_Click(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			try
			{
				colorPickerForm.Init(FormMain.staticVariables, this.btnColor2.BackColor);
				if (colorPickerForm.ShowDialog() == DialogResult.OK)
				{
					this.filter.Color2 = this.btnColor2.BackColor = colorPickerForm.PrimaryColor;
					this.preview.RefreshFilter();
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void cmbSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			try
			{
				// Inverse of the list filling, for example index 4 gives size 12.
				this.filter.TextSize = this.cmbSize.SelectedIndex + 8;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void btnPick1_Click(object sender, System.EventArgs e)
		{
			if (!this.pickColor1)
			{
				this.pickColor1 = true;
				this.Capture = true;
				this.Cursor = this.cursorColorPick;
			}
		}

		/// <summary>
		/// Enters pick mode. Capturing the mouse sends the following moves and clicks to the form
		/// even over child controls. A second click while already picking does nothing.
		/// </summary>
		private void btnPick2_Click(object sender, System.EventArgs e)
		{
			if (!this.pickColor2)
			{
				this.pickColor2 = true;
				this.Capture = true;
				this.Cursor = this.cursorColorPick;
			}
		}

		/// <summary>
		/// Any mouse button ends pick mode, but only the left button takes a color.
		/// </summary>
		private void AsciiArtForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.pickColor1 && !this.pickColor2 && !this.pickColor3)
			{
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				try
				{
					IntPtr hdc = CreateDC("Display",null,null,System.IntPtr.Zero);
					Point pc = this.PointToScreen(new Point(e.X, e.Y));
					int col = GetPixel(hdc, pc.X, pc.Y);
					DeleteDC(hdc);
					// GetPixel returns a COLORREF laid out as 0x00BBGGRR, so red is in the low
					// byte. For example, 0x00336699 gives R = 0x99, G = 0x66 and B = 0x33.
					Color c = Color.FromArgb(col & 0xFF,(col & 0xFF00) >> 8,(col & 0xFF0000) >> 16);		
	
					// Only the second pick mode assigns a color. The other two modes just refresh
					// and end.
					if (this.pickColor2)
					{
						this.filter.Color2 = this.btnColor2.BackColor = c;
					}
					this.preview.RefreshFilter();
				}
				catch (Exception exc)
				{
					MyMsgBox.ErrorBoxDev(this, exc);
				}
			}
			// Reached after any button and after a caught error, so capture, cursor and overlay
			// are always reset.
			this.pickColor1 = this.pickColor2 = this.pickColor3 = false;
			this.Capture = false;
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.colorPick.Visible = false;
		}

		/// <summary>
		/// In pick mode, this shows the color under the cursor in the colorPick overlay 16 px right
		/// of and below the cursor. Near the right or bottom edge the overlay flips to the other
		/// side. For example, with a client width of 792 and an overlay width of 184, e.X = 700
		/// gives 716 &gt; 608, so x = 700 - 184 - 16 = 500.
		/// </summary>
		private void AsciiArtForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.pickColor1 && !this.pickColor2 && !this.pickColor3)
			{
				return;
			}

			try
			{
				IntPtr hdc = CreateDC("Display",null,null,System.IntPtr.Zero);
				Point pc = this.PointToScreen(new Point(e.X, e.Y));
				int col = GetPixel(hdc, pc.X, pc.Y);
				DeleteDC(hdc);
				this.colorPick.Location = new Point(e.X + 16 > this.ClientRectangle.Width - this.colorPick.Width ? e.X - this.colorPick.Width - 16 : e.X + 16,e.Y + 16 > this.ClientRectangle.Height - this.colorPick.Height ? e.Y - this.colorPick.Height - 20 : e.Y + 16);
				colorPick.color = col;
				this.colorPick.Visible = true;
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		/// <summary>
		/// Randomizes the settings with updating set, so the control assignments below do not fire
		/// their handlers and each value is written to the filter directly.
		/// </summary>
		private void preview_RandomValues(object sender, System.EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.updating = true;
			try
			{
				System.Random Rnd = new System.Random();
				filter.FamilyName = fontControl.RandomFontFamily(Rnd, false).Name;
				// Index 8..100 gives sizes 16..108. The next line derives the size from the list
				// index through the same +8 offset.
				this.cmbSize.SelectedIndex = 8 + Rnd.Next(93);
				filter.TextSize = cmbSize.SelectedIndex + 8;
				// Bold and italic each have a 1 in 5 chance. Underline and strikeout each have a 1
				// in 10 chance.
				filter.Bold = btnBold.Pushed = Rnd.Next(5) == 0;
				filter.Italic = btnItalic.Pushed = Rnd.Next(5) == 0;
				filter.Underline = btnUnderline.Pushed = Rnd.Next(10) == 0;
				filter.Strikeout = btnStrikeOut.Pushed = Rnd.Next(10) == 0;
				filter.Vertical = false;
				this.btnColor2.BackColor = filter.Color2 = ColorSpace.PMS.RandomColor(Rnd);
				filter.EmbossedText = chkEmbossedText.Checked = Rnd.Next(2) == 0;
				chkAsciiArt.Checked = !chkEmbossedText.Checked;
				// Repeat is off with a 1 in 5 chance, so it is on about 80% of the time.
				filter.RepeatText = chkRepeatText.Checked = Rnd.Next(5) == 0 ? false : true;
				// The angle changes only for embossed text, with a value of 0..360 to match the
				// slider range.
				if (filter.EmbossedText)
				{
					filter.Angle = trackAngle.Value = Rnd.Next(361);
				}

				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.updating = false;
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// For toggle buttons, Pushed already holds the new state when ButtonClick fires, and the
		/// Tag string selects which filter property takes it. The separators have no Tag and return
		/// at the null check.
		/// </summary>
		private void toolBarTextStyle_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			string s = (string)e.Button.Tag;
			if (s == null)
			{
				return;
			}
			try
			{
				if (s == "Bold")
				{
					this.filter.Bold = this.btnBold.Pushed;
					this.preview.RefreshFilter();
				}				
				else if (s == "Italic")
				{
					this.filter.Italic = this.btnItalic.Pushed;
					this.preview.RefreshFilter();
				}				
				else if (s == "Underline")
				{
					this.filter.Underline = this.btnUnderline.Pushed;
					this.preview.RefreshFilter();
				}				
				else if (s == "StrikeOut")
				{
					this.filter.Strikeout = this.btnStrikeOut.Pushed;
					this.preview.RefreshFilter();
				}
				else if (s == "Vertical")
				{
					this.filter.Vertical = this.btnVertical.Pushed;
					this.preview.RefreshFilter();
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

		private void cmbOpacity_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				// The list index is the opacity value itself.
				this.filter.Opacity = this.cmbOpacity.SelectedIndex;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Keeps the two mode checkboxes opposite. The updating flag is set around the mirrored
		/// assignment so the other checkbox's handler does not run back into this one.
		/// </summary>
		private void chkAsciiArt_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				filter.EmbossedText = !chkAsciiArt.Checked;
				this.updating = true;
				this.chkEmbossedText.Checked = filter.EmbossedText;
				this.updating = false;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// The mirror of chkAsciiArt_CheckedChanged: this handler writes EmbossedText and sets the
		/// Ascii checkbox to the opposite value.
		/// </summary>
		private void chkEmbossedText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				filter.EmbossedText = this.chkEmbossedText.Checked;
				this.updating = true;
				this.chkAsciiArt.Checked = !filter.EmbossedText;
				this.updating = false;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		private void chkRepeatText_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				filter.RepeatText = this.chkRepeatText.Checked;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// The angle is applied only when the slider is released, so a drag causes one refresh
		/// instead of one refresh per step.
		/// </summary>
		private void trackAngle_SliderMouseUp(object sender, System.EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				this.filter.Angle = trackAngle.Value;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Runs when the preview changes the filter itself. It reloads every control from the
		/// preview's filter through the Filter setter.
		/// </summary>
		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			this.Filter = (AsciiArt)preview.Filter;
		}

		/// <summary>
		/// Has no updating guard. Each font change is written to the filter and redrawn at once.
		/// </summary>
		private void fontControl_SelectedFontChanged(object sender, System.EventArgs e)
		{
			try
			{
				filter.FamilyName = this.fontControl.SelectedFontFamily.Name;
				this.preview.RefreshFilter();
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(this, exc);
			}
		}

	}
}
