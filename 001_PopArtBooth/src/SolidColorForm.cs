/*
 * A dialog that edits a SolidColor filter and shows the result live in a Preview control:
 * foreground and background colors, opacity 0 to 100, a solid or hatch fill style, and an optional
 * image file. Assigning Filter copies the filter's values into the controls with the updating flag
 * raised, so the controls' change handlers do not write back. After that, each handler writes its
 * control's value into the shared filter field and calls RefreshFilter to redraw the preview. A
 * color can also be picked from any screen pixel: the pick button captures the mouse, mouse moves
 * show the pixel under the pointer in a floating ColorPick, and the next click stores it into a
 * color button. That button's BackColorChanged handler then updates the filter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using FotoviewLibrary;
using FotoviewLibrary.Controls;
using PopArtLibrary;
using AdobeColorPicker;
using ColorSpace;

namespace PopArtBooth
{
	public class SolidColorForm : Form
	{
		/// <summary>
		/// GDI calls used to read one screen pixel: a display device context is created, read with
		/// GetPixel, then deleted again.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		/// ////////////////////////////////////////////////////////////////////////////////////////////////
		public void Init() {
			// Language index taken from the main form's shared variables; every localized text
			// below uses it.
			language = FormMain.staticVariables.language;

			cancelButton.Text = FotoviewLibrary.LP.Text(language, LanguageItem.BUTTON_CANCEL);
			preview.Init(FormMain.staticVariables);
			lblOpacity.Text = FotoviewLibrary.LP.Text(language, LanguageItem.LABEL_OPACITY);
			lblStyle.Text = FotoviewLibrary.LP.Text(language, LanguageItem.LABEL_STYLE);
			chkImage.Text = FotoviewLibrary.LP.Text(language, LanguageItem.CHECK_IMAGE);
			Text = FotoviewLibrary.LP.Name(language, EffectType.FILTER_SOLIDCOLOR);
		}

		/// ////////////////////////////////////////////////////////////////////////////
		public Bitmap Image {
			set {
				this.preview.Image = value;
				this.preview.Zoom100();
			}
		}

		/// ////////////////////////////////////////////////////////////////////////////
		public IFilter Filter {
			get {
				return filter;
			}
			set {
				// While updating is true, each control handler returns early, so filling the
				// controls from the filter does not write back into it. The flag is reset after
				// the try/catch, so an exception does not leave handlers blocked.
				updating = true;
				try {
					// The cast throws if value is not a SolidColor; the catch below reports it.
					filter = (SolidColor)value;
					Utility.GetIcon(FormMain.staticVariables, this, filter);

					btnForeColor.BackColor = filter.ForeColor;
					btnBackColor.BackColor = filter.BackColor;
					// Opacity is used directly as an index: the constructor adds items 0 to 100,
					// so index and percentage are the same number.
					cmbOpacity.SelectedIndex = filter.Opacity;
					// Starts at "Solid"; this is replaced below only when a non-solid filter's
					// FillStyle matches a hatch entry.
					cmbBrush.SelectedIndex = 0;
					chkImage.Checked = filter.UseImage;
					txtImage.Text = filter.Image;
					if (!filter.Solid) {
						// We --might-- have a solid+HatchStyle combination...
						for (int i=1; i<cmbBrush.Items.Count; ++i) {
							if (filter.FillStyle == GetHatchStyle((string)cmbBrush.Items[i])) {
								cmbBrush.SelectedIndex = i;
								break;
							}
						}
					}
					preview.Filter = filter;
					RefreshFilter();
				} catch (Exception e) {
					MyMsgBox.ErrorBoxDev(this, e);
				}
				updating = false;
			}
		}

		/// //////////////////////////////////////////
		private int language = -1;
		/// <summary>
		/// One picker instance is shared by both color buttons through Util.SetColor.
		/// </summary>
		private ColorPickerForm colorPickerForm = new ColorPickerForm(Color.Black, FormMain.staticVariables);
		private Cursor cursorColorPick;
		/// <summary>
		/// True while a screen-pixel pick is armed; btnPick_Click sets it and the next mouse-down
		/// clears it.
		/// </summary>
		private bool pickColor1;
		/// <summary>
		/// Every handler edits this object; it stays null until Filter is assigned.
		/// </summary>
		public SolidColor filter;
		private bool updating;
		private Preview preview;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.ComboBox cmbOpacity;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cmbBrush;
		private System.Windows.Forms.Label lblOpacity;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.Button btnForeColor;
		private System.Windows.Forms.Button btnBackColor;
		private System.Windows.Forms.Panel panel1;
		private ColorPick colorPick;
		private System.Windows.Forms.TextBox txtImage;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.CheckBox chkImage;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnPick1;

		//////////////////////////////////////////////////////////////////////////
		public SolidColorForm() {
			InitializeComponent();

			SortTabIndex sort = new SortTabIndex();
			sort.Sort(this);

			///////////////////////
			colorPick.BringToFront();

			// Suppresses the handlers while the combo boxes are filled; setting SelectedIndex
			// below would otherwise run cmbBrush_SelectedIndexChanged while filter is still null.
			updating = true;
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			colorPick.Visible = false;

			// Adds 101 entries, 0 to 100, so SelectedIndex equals the opacity value.
			for (int i=0; i<=100; ++i) {
				cmbOpacity.Items.Add(i.ToString());
			}

			// Index 0 is "Solid" and indices 1 and up are HatchStyle names. DrawItem, the
			// selection handler and RandomValues all rely on this split.
			cmbBrush.Items.Add("Solid");
			foreach(string s in Enum.GetNames(typeof(HatchStyle))) {
				cmbBrush.Items.Add(s);
			}
			cmbBrush.SelectedIndex = 0;
			updating = false;
		}

		/// //////////////////////////////////////////////////////
		protected override void Dispose( bool disposing ) {
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = 
				new System.ComponentModel.ComponentResourceManager(typeof(SolidColorForm));
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cmbOpacity = new System.Windows.Forms.ComboBox();
			this.lblOpacity = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtImage = new System.Windows.Forms.TextBox();
			this.btnOpen = new System.Windows.Forms.Button();
			this.chkImage = new System.Windows.Forms.CheckBox();
			this.lblStyle = new System.Windows.Forms.Label();
			this.btnForeColor = new System.Windows.Forms.Button();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.btnPick1 = new System.Windows.Forms.Button();
			this.cmbBrush = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.colorPick = new ColorPick();
			this.preview = new Preview();
			this.panel2 = new System.Windows.Forms.Panel();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();

			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(240, 112);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 67;
			this.cancelButton.Text = "Cancel";
			
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(156, 112);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 66;
			this.okButton.Text = "OK";

			this.cmbOpacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpacity.Location = new System.Drawing.Point(396, 20);
			this.cmbOpacity.Name = "cmbOpacity";
			this.cmbOpacity.Size = new System.Drawing.Size(48, 21);
			this.cmbOpacity.TabIndex = 84;
			this.cmbOpacity.SelectedIndexChanged += new System.EventHandler(this.cmbOpacity_SelectedIndexChanged);
			
			this.lblOpacity.AutoSize = true;
			this.lblOpacity.Location = new System.Drawing.Point(332, 24);
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Size = new System.Drawing.Size(43, 13);
			this.lblOpacity.TabIndex = 83;
			this.lblOpacity.Text = "Opacity";
			
			this.groupBox1.Controls.Add(this.txtImage);
			this.groupBox1.Controls.Add(this.btnOpen);
			this.groupBox1.Controls.Add(this.chkImage);
			this.groupBox1.Controls.Add(this.lblStyle);
			this.groupBox1.Controls.Add(this.btnForeColor);
			this.groupBox1.Controls.Add(this.btnBackColor);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.cmbBrush);
			this.groupBox1.Controls.Add(this.cmbOpacity);
			this.groupBox1.Controls.Add(this.lblOpacity);
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(456, 100);
			this.groupBox1.TabIndex = 127;
			this.groupBox1.TabStop = false;
			
			this.txtImage.Location = new System.Drawing.Point(116, 68);
			this.txtImage.Name = "txtImage";
			this.txtImage.ReadOnly = true;
			this.txtImage.Size = new System.Drawing.Size(328, 20);
			this.txtImage.TabIndex = 133;

			this.btnOpen.BackColor = System.Drawing.SystemColors.Control;
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
			this.btnOpen.Location = new System.Drawing.Point(88, 68);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(22, 22);
			this.btnOpen.TabIndex = 131;
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			
			this.chkImage.Location = new System.Drawing.Point(12, 68);
			this.chkImage.Name = "chkImage";
			this.chkImage.Size = new System.Drawing.Size(72, 20);
			this.chkImage.TabIndex = 132;
			this.chkImage.Text = "Image";
			this.chkImage.CheckedChanged += new System.EventHandler(this.chkImage_CheckedChanged);
			

			this.lblStyle.AutoSize = true;
			this.lblStyle.Location = new System.Drawing.Point(104, 28);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(30, 13);
			this.lblStyle.TabIndex = 129;
			this.lblStyle.Text = "Style";
			
			this.btnForeColor.BackColor = System.Drawing.Color.Black;
			this.btnForeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnForeColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnForeColor.Location = new System.Drawing.Point(12, 16);
			this.btnForeColor.Name = "btnForeColor";
			this.btnForeColor.Size = new System.Drawing.Size(24, 24);
			this.btnForeColor.TabIndex = 128;
			this.btnForeColor.UseVisualStyleBackColor = false;
			this.btnForeColor.BackColorChanged += new System.EventHandler(this.btnForeColor_BackColorChanged);
			this.btnForeColor.Click += new System.EventHandler(this.btnForeColor_Click);
			
			this.btnBackColor.BackColor = System.Drawing.Color.White;
			this.btnBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBackColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnBackColor.Location = new System.Drawing.Point(24, 28);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(24, 24);
			this.btnBackColor.TabIndex = 126;
			this.btnBackColor.UseVisualStyleBackColor = false;
			this.btnBackColor.BackColorChanged += new System.EventHandler(this.btnBackColor_BackColorChanged);
			this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
			
			this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
			this.btnPick1.Location = new System.Drawing.Point(60, 24);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(22, 22);
			this.btnPick1.TabIndex = 127;
			this.btnPick1.UseVisualStyleBackColor = false;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			
			this.cmbBrush.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbBrush.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBrush.DropDownWidth = 60;
			this.cmbBrush.Location = new System.Drawing.Point(140, 24);
			this.cmbBrush.Name = "cmbBrush";
			this.cmbBrush.Size = new System.Drawing.Size(60, 21);
			this.cmbBrush.TabIndex = 116;
			this.cmbBrush.TabStop = false;
			this.cmbBrush.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbBrush_DrawItem);
			this.cmbBrush.SelectedIndexChanged += new System.EventHandler(this.cmbBrush_SelectedIndexChanged);
			
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(472, 144);
			this.panel1.TabIndex = 128;
			
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(384, 96);
			this.colorPick.Name = "colorPick";
			this.colorPick.Size = new System.Drawing.Size(184, 60);
			this.colorPick.TabIndex = 129;
			this.colorPick.Visible = false;
			
			this.preview.Cursor = System.Windows.Forms.Cursors.Default;
			this.preview.Dock = DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(592, 344);
			this.preview.TabIndex = 64;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 344);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(592, 142);
			this.panel2.TabIndex = 130;
			
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 486);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SolidColorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Color and Texture";
			this.Load += new System.EventHandler(this.SolidColorForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SolidColorForm_MouseDown);
			this.Resize += new System.EventHandler(this.SolidColorForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SolidColorForm_MouseMove);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void SolidColorForm_Load(object sender, EventArgs e) {
			ResizeForm();
			RefreshFilter();
		}

		/// //////////////////////////////////////////////////////////////////////
		private void preview_Help(object sender, EventArgs e) {
			FormMain.ShowHelp(EffectType.FILTER_SOLIDCOLOR);
		}

		/// //////////////////////////////////////////////////////////////////////
		private void SolidColorForm_Resize(object sender, EventArgs e) {
			ResizeForm();
		}
 
		private void ResizeForm(){
			if (this.WindowState == FormWindowState.Minimized) {
				return;
			}
			// Centers the fixed-size button panel inside the bottom-docked panel2; for example,
			// with panel2 592 wide and panel1 472 wide, Left becomes 60.
			this.panel1.Left = (this.panel2.Width - this.panel1.Width) / 2;
		}

		/// ////////////////////////////////////////////////////////
		private void SolidColorForm_MouseDown(object sender, MouseEventArgs e) {
			// Acts only while a pick is armed. The mouse capture set in btnPick_Click sends the
			// click here even when it lands outside the form.
			if (!pickColor1) {
				return;
			}
			try {
				// A display DC spans the whole screen, so the pixel is read in screen coordinates.
				// e.X and e.Y are form client coordinates and are converted first.
				IntPtr hdc1 = CreateDC("Display", null, null, (IntPtr)(0));
				Point p = PointToScreen(new Point(e.X, e.Y));
				int pixelColor = GetPixel(hdc1, p.X, p.Y);
				DeleteDC(hdc1);

				// GetPixel returns a COLORREF laid out as 0x00BBGGRR, so red is the low byte. For
				// example, 0x000000FF becomes FromArgb(255, 0, 0).
				Color color = Color.FromArgb(
						pixelColor & 0x000000FF,
						(pixelColor & 0x0000FF00) >> 8,
						(pixelColor & 0x00FF0000) >> 16);

				if (pickColor1) {
					// The left button sets the foreground color and any other button sets the
					// background. The button's BackColorChanged handler then pushes the color into
					// the filter.
					if (e.Button == MouseButtons.Left) {
						btnForeColor.BackColor = color;
					} else {
						btnBackColor.BackColor = color;
					}
				}
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}

			// The pick is one-shot: the flag, capture, cursor and readout are reset even after an
			// error.
			pickColor1 = false;
			this.Capture = false;
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.colorPick.Visible = false;
		}

		/// //////////////////////////////////////////////////////////////
		private void SolidColorForm_MouseMove(object sender, MouseEventArgs e) {
			if (!pickColor1) {
				return;
			}
			try {
				IntPtr hdc1 = CreateDC("Display",null,null,(IntPtr)(0));
				Point p = PointToScreen(new Point(e.X, e.Y));
				int pixelColor = GetPixel(hdc1, p.X, p.Y);
				DeleteDC(hdc1);

				// Places the readout 16 px right of and below the pointer, flipping it left or up
				// when it would overflow the client area. For example, with width 592, colorPick
				// 184 wide and e.X 500: 516 > 408, so X = 500 - 184 - 16 = 300.
				this.colorPick.Location = new Point(
					(e.X+ 16) > (this.ClientRectangle.Width- colorPick.Width) ? e.X - colorPick.Width - 16 : e.X + 16,
					(e.Y+ 16) > (this.ClientRectangle.Height- colorPick.Height) ? e.Y - colorPick.Height- 20 : e.Y + 16);

				// The raw COLORREF integer is passed on unconverted.
				colorPick.color = pixelColor;
				colorPick.Visible = true;
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
		}

		/// ///////////////////////////////////////////////////////////
		private void preview_RefreshForm(object sender, EventArgs e) {
			this.Refresh();
		}

		/// //////////////////////////////
		private void preview_RandomValues(object sender, EventArgs e) {
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			// The random values are written to both the filter and the buttons. updating stops the
			// buttons' BackColorChanged handlers from writing the filter again and refreshing
			// extra times.
			updating = true;
			try {
				Random r = new Random();

				filter.ForeColor = btnForeColor.BackColor = PMS.RandomColor(r);
				filter.BackColor = btnBackColor.BackColor = PMS.RandomColor(r);

				if (r.Next(100)%2 == 0) {
					filter.Solid = false;
					// r.Next(Count-1) yields 0 to Count-2; adding 1 gives 1 to Count-1, so the
					// "Solid" entry is never chosen here.
					cmbBrush.SelectedIndex = 1 + r.Next(cmbBrush.Items.Count-1);
					filter.FillStyle = GetHatchStyle((string)cmbBrush.Items[cmbBrush.SelectedIndex]);
				} else {
					filter.Solid = true;
					cmbBrush.SelectedIndex = 0;
				}

				// This will redraw the current color combo boxes...
				cmbBrush.Invalidate();
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
			updating = false;

			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// /////////////////////////////////////////////////////////
		private void btnForeColor_Click(object sender, EventArgs e) {
			button_Click(btnForeColor);
		}

		/// //////////////////////////////////////////////////////////
		private void btnBackColor_Click(object sender, EventArgs e) {
			button_Click(btnBackColor);
		}

		/// ////////////////////////////////////////////////////////
		private void button_Click(Button button) {
			// a button (on color change) causes an event, which (foolishly?)
			// changes the background of the other button resulting in a second
			// event. so we fool it by setting the "updating" flag true...
			Util.SetColor(updating, colorPickerForm, button);
		}

		/// //////////////////////////////////////////////////////////
		private void btnForeColor_BackColorChanged(object sender, EventArgs e) {
			// While updating is set, the caller has already put this color into the filter.
			if (updating) {
				return;
			}
			try {
				filter.ForeColor = btnForeColor.BackColor;
				// The hatch swatches in the combo are drawn in the current fore and back colors,
				// so they are repainted.
				cmbBrush.Invalidate();
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
		}

		/// //////////////////////////////////////////////////////////
		private void btnBackColor_BackColorChanged(object sender, EventArgs e) {
			if (updating) {
				return;
			}
			try {
				filter.BackColor = btnBackColor.BackColor;
				cmbBrush.Invalidate();
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
		}

		///////////////////////////////////////////////////////////////////////////
		private void btnPick1_Click(object sender, EventArgs e) {
			btnPick_Click(ref pickColor1);
		}

		///////////////////////////////////////////////////////////////////////
		private void btnPick_Click(ref bool pickColor) {
			if (!pickColor) {
				pickColor = true;
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		/// ///////////////////////////////////////////////////////////
		private void cmbOpacity_SelectedIndexChanged(object sender, EventArgs e) {
			if (updating) {
				return;
			}
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			try {
				filter.Opacity = cmbOpacity.SelectedIndex;
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}

			this.Cursor = System.Windows.Forms.Cursors.Default;
		}		

		/// /////////////////////////////////////////////////////////
		// To reflect a change done by the user anywhere in the prog.
		/// /////////////////////////////////////////////////////////
		private void preview_RefreshControls(object sender, EventArgs e) {
			// Reassigning Filter reloads every control from the preview's filter under the
			// updating flag.
			this.Filter = (SolidColor)preview.Filter;
		}		

		/// ////////////////////////////////////////////////////////////////////////
		public void RefreshFilter() {
			preview.RefreshFilter();
		}

		/// ////////////////////////////////////////////////////////////////////////
		private void cmbBrush_DrawItem(object sender, DrawItemEventArgs e) {
			// An index of -1 means there is no item to draw.
			if (e.Index < 0) {
				return;
			}
			Rectangle r = e.Bounds;

			// Hatch entries are drawn as a swatch inset by 2 px in the current colors, with no
			// text and no focus highlight; entry 0 is drawn as text, highlighted when focused.
			if (e.Index > 0) {
				string s = cmbBrush.Items[e.Index].ToString();
				HatchStyle h = GetHatchStyle(s);

				using (HatchBrush hb = new HatchBrush(h, btnForeColor.BackColor, btnBackColor.BackColor)) {
					e.Graphics.FillRectangle(hb, new Rectangle(r.X+2, r.Y+2, r.Width-4, r.Height-4));
				}
			} else {
				using (SolidBrush b = new SolidBrush(Color.White)) {
					// Draw the background of the ComboBox control for each item.
					if ((e.State & DrawItemState.Focus) == 0) {
						b.Color = SystemColors.Window;
						e.Graphics.FillRectangle(b, e.Bounds);
						// Draw the text of the list item.
						string s = cmbBrush.Items[e.Index].ToString();
						b.Color = SystemColors.WindowText;
						e.Graphics.DrawString(s, this.Font, b, e.Bounds);
					} else {
						b.Color = SystemColors.Highlight;
						e.Graphics.FillRectangle(b, e.Bounds);

						// Draw the text of the list item.
						string s = cmbBrush.Items[e.Index].ToString();
						b.Color = SystemColors.HighlightText;
						e.Graphics.DrawString(s, this.Font, b, e.Bounds);
					}
				}
			}
		}

		/// ////////////////////////////////////////////////////////////////
		private HatchStyle GetHatchStyle(string s) {
			// The parse ignores case and throws for names that are not HatchStyle members, such as
			// "Solid"; this is why callers skip index 0.
			return (HatchStyle)Enum.Parse(typeof(HatchStyle), s, true);
		}

		/// ////////////////////////////////////////////////////////////////
		private void cmbBrush_SelectedIndexChanged(object sender, EventArgs e) {
			if (updating) {
				return;
			}
			try {
				// For a solid fill, FillStyle is left untouched, so switching back to a hatch
				// overwrites it.
				if (cmbBrush.SelectedIndex == 0) {
					filter.Solid = true;
				} else {
					filter.Solid = false;
					filter.FillStyle = GetHatchStyle((string)cmbBrush.Items[cmbBrush.SelectedIndex]);
				}
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
		}

		/// ////////////////////////////////////////////////////////////////
		private void chkImage_CheckedChanged(object sender, EventArgs e) {
			if (updating) {
				return;
			}
			try {
				filter.UseImage = chkImage.Checked;
				RefreshFilter();
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
		}

		/// ////////////////////////////////////////////////////////////////
		private void btnOpen_Click(object sender, EventArgs e) {
			if (updating) {
				return;
			}
			try {
				// The current image path is passed to Utility.OpenFile; an empty string result is
				// treated as nothing chosen.
				string path = Utility.OpenFile(filter.Image);
				if (path != "") {
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					try {
						filter.Image = path;
						// The checkbox reads UseImage back from the filter. If its state changes,
						// chkImage_CheckedChanged runs, writes the same value back and refreshes
						// once more.
						chkImage.Checked = filter.UseImage;
						txtImage.Text = filter.Image;
						RefreshFilter();
					} catch (Exception ee) {
						// Errors while applying the chosen path are reported as an open error for
						// that file; the outer catch handles errors from the dialog itself.
						MyMsgBox.ErrorBoxOpen(this, ee, path, FormMain.staticVariables);
					}
				}
			} catch (Exception oError) {
				MyMsgBox.ErrorBoxDev(this, oError);
			}
			// Reset on every path, including when the dialog returned nothing and the wait cursor
			// was never set.
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}
	}
}
