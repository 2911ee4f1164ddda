/*
 * Dialog for editing the up to four colours of a BasicWarhol filter with a live preview. The host
 * calls Init first, since it stores staticVariables and creates the shared colorPickerForm, then
 * sets Image and Filter. The Filter setter copies the filter's colours into button1 to button4
 * while the updating flag is raised. Afterwards any change to a button's BackColor, whether from
 * the colour dialog, the random-values command or the screen eyedropper, reaches
 * button_BackColorChanged, which writes it into the filter and redraws the preview. The eyedropper
 * works in three steps: a pick button sets its flag and captures the mouse, mouse moves show the
 * pixel under the cursor, and the next click applies it and ends pick mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using FotoviewLibrary;
using FotoviewLibrary.Controls;
using AdobeColorPicker;

namespace PopArtLibrary
{
	public class WarholForm : Form
	{
		private StaticVariables staticVariables;
		private HelpDelegate helpDelegate;
		private ColorPickerForm colorPickerForm;
		private Cursor cursorColorPick;
		/// <summary>
		/// Eyedropper flags, one per colour row; while any is set, mouse moves and clicks on the
		/// captured form are treated as screen-colour picking.
		/// </summary>
		private bool pickColor1, pickColor2, pickColor3, pickColor4;
		
		private BasicWarhol filter;
		/// <summary>
		/// Raised while code sets several button colours at once, so button_BackColorChanged
		/// ignores the resulting events instead of updating the filter and preview once per button.
		/// </summary>
		private bool updating;

		private Panel panel1;
		private Button cancelButton;
		private Button okButton;
		private Preview preview;
		private GroupBox groupBox1;
		private Label lblColor2;
		private Label lblColor1;
		private ColorPick colorPick;
		private Label lblColor4;
		private Label lblColor3;
		private Button btnPick1;
		private Button btnPick2;
		private Button btnPick3;
		private Button btnPick4;
		public Button button1;
		public Button button2;
		public Button button3;
		public Button button4;
		private Button btnReset;
		private Panel panel2;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Win32 GDI imports used by the eyedropper to read a pixel anywhere on the screen rather
		/// than only inside this form.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int GetPixel(IntPtr hdc, int x, int y);

		public WarholForm()
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);	// sorts Tab index in Controls

			// init controls
			colorPick.BringToFront();
			cursorColorPick = Settings.CURSOR_COLORPICKER;
			// colorPick floats over the Fill-docked preview, so it is brought to the front and
			// stays hidden until an eyedropper pick starts.
			colorPick.Visible = false;
		}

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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarholForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnReset = new System.Windows.Forms.Button();
			this.lblColor4 = new System.Windows.Forms.Label();
			this.lblColor3 = new System.Windows.Forms.Label();
			this.btnPick3 = new System.Windows.Forms.Button();
			this.lblColor1 = new System.Windows.Forms.Label();
			this.button3 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnPick4 = new System.Windows.Forms.Button();
			this.btnPick1 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.lblColor2 = new System.Windows.Forms.Label();
			this.btnPick2 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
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
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Location = new System.Drawing.Point(108, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(376, 120);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.cancelButton.Location = new System.Drawing.Point(192, 88);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.okButton.Location = new System.Drawing.Point(108, 88);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnReset);
			this.groupBox1.Controls.Add(this.lblColor4);
			this.groupBox1.Controls.Add(this.lblColor3);
			this.groupBox1.Controls.Add(this.btnPick3);
			this.groupBox1.Controls.Add(this.lblColor1);
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.btnPick4);
			this.groupBox1.Controls.Add(this.btnPick1);
			this.groupBox1.Controls.Add(this.button4);
			this.groupBox1.Controls.Add(this.lblColor2);
			this.groupBox1.Controls.Add(this.btnPick2);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(360, 76);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			// 
			// btnReset
			// 
			this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.btnReset.Location = new System.Drawing.Point(264, 44);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(88, 23);
			this.btnReset.TabIndex = 110;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// lblColor4
			// 
			this.lblColor4.AutoSize = true;
			this.lblColor4.Location = new System.Drawing.Point(140, 48);
			this.lblColor4.Name = "lblColor4";
			this.lblColor4.Size = new System.Drawing.Size(37, 13);
			this.lblColor4.TabIndex = 105;
			this.lblColor4.Text = "Color4";
			// 
			// lblColor3
			// 
			this.lblColor3.AutoSize = true;
			this.lblColor3.Location = new System.Drawing.Point(140, 20);
			this.lblColor3.Name = "lblColor3";
			this.lblColor3.Size = new System.Drawing.Size(37, 13);
			this.lblColor3.TabIndex = 109;
			this.lblColor3.Text = "Color3";
			// 
			// btnPick3
			// 
			this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick3.Image = ((System.Drawing.Image)(resources.GetObject("btnPick3.Image")));
			this.btnPick3.Location = new System.Drawing.Point(220, 16);
			this.btnPick3.Name = "btnPick3";
			this.btnPick3.Size = new System.Drawing.Size(22, 22);
			this.btnPick3.TabIndex = 108;
			this.btnPick3.UseVisualStyleBackColor = false;
			this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
			// 
			// lblColor1
			// 
			this.lblColor1.AutoSize = true;
			this.lblColor1.Location = new System.Drawing.Point(12, 20);
			this.lblColor1.Name = "lblColor1";
			this.lblColor1.Size = new System.Drawing.Size(37, 13);
			this.lblColor1.TabIndex = 103;
			this.lblColor1.Text = "Color1";
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(192, 16);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(22, 22);
			this.button3.TabIndex = 107;
			this.button3.UseVisualStyleBackColor = false;
			this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.White;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(64, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(22, 22);
			this.button1.TabIndex = 65;
			this.button1.UseVisualStyleBackColor = false;
			this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnPick4
			// 
			this.btnPick4.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick4.Image = ((System.Drawing.Image)(resources.GetObject("btnPick4.Image")));
			this.btnPick4.Location = new System.Drawing.Point(220, 44);
			this.btnPick4.Name = "btnPick4";
			this.btnPick4.Size = new System.Drawing.Size(22, 22);
			this.btnPick4.TabIndex = 106;
			this.btnPick4.UseVisualStyleBackColor = false;
			this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
			// 
			// btnPick1
			// 
			this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick1.Image = ((System.Drawing.Image)(resources.GetObject("btnPick1.Image")));
			this.btnPick1.Location = new System.Drawing.Point(92, 16);
			this.btnPick1.Name = "btnPick1";
			this.btnPick1.Size = new System.Drawing.Size(22, 22);
			this.btnPick1.TabIndex = 67;
			this.btnPick1.UseVisualStyleBackColor = false;
			this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.White;
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Location = new System.Drawing.Point(192, 44);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(22, 22);
			this.button4.TabIndex = 104;
			this.button4.UseVisualStyleBackColor = false;
			this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// lblColor2
			// 
			this.lblColor2.AutoSize = true;
			this.lblColor2.Location = new System.Drawing.Point(12, 48);
			this.lblColor2.Name = "lblColor2";
			this.lblColor2.Size = new System.Drawing.Size(37, 13);
			this.lblColor2.TabIndex = 66;
			this.lblColor2.Text = "Color2";
			// 
			// btnPick2
			// 
			this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
			this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnPick2.Image = ((System.Drawing.Image)(resources.GetObject("btnPick2.Image")));
			this.btnPick2.Location = new System.Drawing.Point(92, 44);
			this.btnPick2.Name = "btnPick2";
			this.btnPick2.Size = new System.Drawing.Size(22, 22);
			this.btnPick2.TabIndex = 102;
			this.btnPick2.UseVisualStyleBackColor = false;
			this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.White;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(64, 44);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(22, 22);
			this.button2.TabIndex = 101;
			this.button2.UseVisualStyleBackColor = false;
			this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// colorPick
			// 
			this.colorPick.BackColor = System.Drawing.SystemColors.Control;
			this.colorPick.color = 0;
			this.colorPick.Location = new System.Drawing.Point(384, 112);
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
			this.preview.Size = new System.Drawing.Size(592, 396);
			this.preview.TabIndex = 2;
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 396);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(592, 120);
			this.panel2.TabIndex = 67;
			// 
			// WarholForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 516);
			this.Controls.Add(this.colorPick);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WarholForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Custom Colors";
			this.Load += new System.EventHandler(this.WarholForm_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WarholForm_MouseDown);
			this.Resize += new System.EventHandler(this.WarholForm_Resize);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WarholForm_MouseMove);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void WarholForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		/// <summary>
		/// Must run before Filter is set or a colour button is clicked, since both use
		/// staticVariables and button clicks use the colorPickerForm created here; label texts are
		/// localised from staticVariables.language.
		/// </summary>
		public void Init(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;
			this.colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);

			int language = staticVariables.language;
			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			preview.Init(staticVariables);
			btnReset.Text = LP.Text(language, LanguageItem.Reset);
			lblColor1.Text = LP.Text(language, LanguageItem.Color) + "1";
			lblColor2.Text = LP.Text(language, LanguageItem.Color) + "2";
			lblColor3.Text = LP.Text(language, LanguageItem.Color) + "3";
			lblColor4.Text = LP.Text(language, LanguageItem.Color) + "4";

			this.Text = LP.Text(language, LanguageItem.CustomColors);
		}

		public Bitmap Image
		{
			set
			{
				preview.Image = value;
			}
		}

		/// <summary>
		/// Setting it casts the value to BasicWarhol, so any other IFilter ends in the catch below;
		/// the getter returns that cast field.
		/// </summary>
		public IFilter Filter
		{
			set
			{
				updating = true;
				try
				{
					filter = (BasicWarhol) value;
					Utility.GetIcon(staticVariables, this, filter);

					//---------------------------------
					// get size (get focus)
					//---------------------------------
					filter.width = filter.height = 1;
					updating = true;

					// Warhol filter has max. 4 different colors
					lblColor1.Visible = button1.Visible = btnPick1.Visible = filter.count >= 1;
					// A row is shown only when filter.count reaches its index: with count 3, rows
					// 1 to 3 are visible and row 4 is hidden, and count 0 hides them all.
					lblColor2.Visible = button2.Visible = btnPick2.Visible = filter.count >= 2;
					lblColor3.Visible = button3.Visible = btnPick3.Visible = filter.count >= 3;
					lblColor4.Visible = button4.Visible = btnPick4.Visible = filter.count >= 4;
					// Button colours are set while updating is true, so the BackColorChanged
					// handlers do not write them straight back into the filter.
					if (filter.count >= 1) button1.BackColor = filter.GetColor(1);
					if (filter.count >= 2) button2.BackColor = filter.GetColor(2);
					if (filter.count >= 3) button3.BackColor = filter.GetColor(3);
					if (filter.count >= 4) button4.BackColor = filter.GetColor(4);

					preview.Filter = value;
					preview.RefreshFilter();
				}
				catch(Exception e)
				{
					MyMsgBox.ErrorBoxDev(this, e);
				}
				// Sits after the catch, so updating is cleared even when the cast or a filter call
				// throws.
				updating = false;
			}

			get
			{
				return filter;
			}
		}

		/// <summary>
		/// Centres panel1 horizontally in the bottom panel2; with panel2 592 wide and panel1 376
		/// wide, Left becomes (592 - 376) / 2 = 108.
		/// </summary>
		private void ResizeForm()
		{
			// don't resize if form isn't visible
			if (this.WindowState == FormWindowState.Minimized) return;

			// move panel with buttons to center
			panel1.Left = (panel2.Width - panel1.Width) / 2;
		}

		private void WarholForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RandomValues(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// updating stops the four BackColor changes from each refreshing the preview; the
			// colours are pushed into the filter explicitly below and the preview redraws once.
			updating = true;
			try
			{
				Random random = new Random();
				if (filter.count >= 1) button1.BackColor = ColorSpace.PMS.GetDarkColor(random);
				if (filter.count >= 2) button2.BackColor = ColorSpace.PMS.RandomColor(random);
				if (filter.count >= 3) button3.BackColor = ColorSpace.PMS.GetLightColor(random);
				if (filter.count >= 4) button4.BackColor = ColorSpace.PMS.RandomColor(random);
				// SetColor runs for all four indices whatever filter.count is; rows beyond the
				// count pass their button's current BackColor.
				filter.SetColor(1, button1.BackColor);
				filter.SetColor(2, button2.BackColor);
				filter.SetColor(3, button3.BackColor);
				filter.SetColor(4, button4.BackColor);

				preview.RefreshFilter();
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			updating = false;
			Cursor = Cursors.Default;
		}

		private void preview_RefreshForm(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void preview_Help(object sender, System.EventArgs e)
		{
			// Help is requested only when a delegate was supplied in Init, and always for
			// EffectType.Custom.
			if (helpDelegate != null) helpDelegate (EffectType.Custom);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			button_Click(button1);
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			button_Click(button2);
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			button_Click(button3);
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			button_Click(button4);
		}

		/// <summary>
		/// Utility.SetColor receives the current updating flag and the shared colorPickerForm; if
		/// it changes button.BackColor, the matching BackColorChanged handler applies the colour.
		/// </summary>
		private void button_Click(Button button)
		{
			Utility.SetColor(updating, colorPickerForm, button, staticVariables);
		}

		private void button1_BackColorChanged(object sender, System.EventArgs e)
		{
			button_BackColorChanged(button1, 1);
		}

		private void button2_BackColorChanged(object sender, System.EventArgs e)
		{
			button_BackColorChanged(button2, 2);
		}

		private void button3_BackColorChanged(object sender, System.EventArgs e)
		{
			button_BackColorChanged(button3, 3);
		}

		private void button4_BackColorChanged(object sender, System.EventArgs e)
		{
			button_BackColorChanged(button4, 4);
		}

		/// <summary>
		/// index is the 1-based colour slot matching the button. The early return while updating
		/// lets bulk updates refresh the preview only once.
		/// </summary>
		private void button_BackColorChanged(Button button, int index)
		{
			if (updating) return;

			Cursor = Cursors.WaitCursor;
			try
			{
				filter.SetColor(index, button.BackColor);
				preview.RefreshFilter();
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			Cursor = Cursors.Default;
		}

		private void WarholForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Returns early unless an eyedropper flag is set, so ordinary clicks on the form do
			// nothing.
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4) return;

			// Only a left click takes a colour; any other button falls through to the reset below
			// and cancels pick mode without changing anything.
			if (e.Button == MouseButtons.Left)
			{
				try
				{
					//------------------------------------
					// get color from screen pixel
					//------------------------------------
					IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
					// GetPixel on the display DC takes screen coordinates, hence PointToScreen;
					// the DC is deleted right after the read.
					Point point = this.PointToScreen(new Point(e.X,e.Y));
					int color = GetPixel(dc, point.X, point.Y);
					DeleteDC(dc);

					// GetPixel returns a COLORREF with red in the low byte, so 0x00336699 gives
					// red 0x99, green 0x66 and blue 0x33.
					Color c = System.Drawing.Color.FromArgb(
						((int)(color & 0x000000FF)),
						((int)(color & 0x0000FF00) >> 8),
						((int)(color & 0x00FF0000) >> 16));

					//------------------------------------
					// set color
					//------------------------------------
					if (pickColor1)
					{
						// If several flags were set, the first in order 1 to 4 wins; setting
						// BackColor triggers button_BackColorChanged, which updates the filter.
						button1.BackColor = c;
					}
					else if (pickColor2)
					{
						button2.BackColor = c;
					}
					else if (pickColor3)
					{
						button3.BackColor = c;
					}
					else if (pickColor4)
					{
						button4.BackColor = c;
					}
				}
				catch(Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}
			}

			// Ends pick mode whatever happened above: clears every flag, releases mouse capture,
			// restores the cursor and hides the colour tooltip.
			pickColor1 = pickColor2 = pickColor3 = pickColor4 = false;
			this.Capture = false;
			this.Cursor = Cursors.Default;
			colorPick.Visible = false;
		}

		private void WarholForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!pickColor1 && !pickColor2 && !pickColor3 && !pickColor4) return;

			try
			{
				// Reads the pixel under the cursor the same way as MouseDown and hands its raw
				// COLORREF value to colorPick.
				IntPtr dc = CreateDC("Display", null, null, IntPtr.Zero);
				Point point = this.PointToScreen(new Point(e.X,e.Y));
				int color = GetPixel (dc, point.X, point.Y);
				DeleteDC (dc);

				// change location
				colorPick.Location = new Point(
					e.X + 16 > ClientRectangle.Width - colorPick.Width
					? e.X - colorPick.Width - 16 
					: e.X + 16,
					e.Y + 16 > ClientRectangle.Height - colorPick.Height
					? e.Y - colorPick.Height - 20 
					: e.Y + 16);

				// The preceding statement puts colorPick 16 pixels right of and below the cursor,
				// flipping left or up when it would leave the client area: with width 592,
				// colorPick width 184 and e.X 500, 516 exceeds 408, so X becomes 500 - 184 - 16 =
				// 300.
				colorPick.color = color;
				colorPick.Visible = true;
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void btnPick1_Click(object sender, System.EventArgs e)
		{
			btnPick_Click(ref pickColor1);
		}

		private void btnPick2_Click(object sender, System.EventArgs e)
		{
			btnPick_Click(ref pickColor2);
		}

		private void btnPick3_Click(object sender, System.EventArgs e)
		{
			btnPick_Click(ref pickColor3);
		}

		private void btnPick4_Click(object sender, System.EventArgs e)
		{
			btnPick_Click(ref pickColor4);
		}

		/// <summary>
		/// pickColor is passed by ref so this shared routine sets the caller's field; a flag
		/// already set is left alone. Capture keeps mouse events on the form even over child
		/// controls, so MouseMove and MouseDown see the pick.
		/// </summary>
		private void btnPick_Click(ref bool pickColor)
		{
			if (!pickColor)
			{
				pickColor = true;
				this.Capture = true;
				this.Cursor = cursorColorPick;
			}
		}

		private void preview_RefreshControls(object sender, System.EventArgs e)
		{
			// Re-running the setter with its own value rereads the filter's colours into the
			// buttons, updates row visibility and refreshes the preview.
			Filter = Filter;
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			Reset();
		}

		/// <summary>
		/// Restores the filter's default colours through filter.Init and shows them. updating is
		/// not raised here, so each button whose colour actually changes also fires
		/// button_BackColorChanged, which writes that same colour back and refreshes the preview
		/// before the final refresh.
		/// </summary>
		private void Reset()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				// create filter
				filter.Init();

				// Warhol filter has max. 4 different colors
				if (filter.count >= 1) button1.BackColor = filter.GetColor(1);
				if (filter.count >= 2) button2.BackColor = filter.GetColor(2);
				if (filter.count >= 3) button3.BackColor = filter.GetColor(3);
				if (filter.count >= 4) button4.BackColor = filter.GetColor(4);

				preview.RefreshFilter();
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			Cursor = Cursors.Default;
		}
	}	// class
}	// namespace
