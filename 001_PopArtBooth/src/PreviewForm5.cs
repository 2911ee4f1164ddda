using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using FotoviewLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to five integer, two boolean, two colour and
    /// two list parameters plus a brush. It can also sample colours from the screen.
    /// </summary>
    public class PreviewForm5 : System.Windows.Forms.Form
    {
        private StaticVariables staticVariables;
        private HelpDelegate helpDelegate;
        private IFilter filter;
        /// <summary>
        /// A single picker form is shared by all colour buttons for the life of the dialog.
        /// </summary>
        private ColorPickerForm colorPickerForm;

        private FotoviewLibrary.FilterInfo info;
        private Cursor cursorColorPick;
        /// <summary>
        /// The colour (from 1) being picked from the screen, 0 while none is.
        /// </summary>
        private int pickColor;
        private Button[] colorButtons;
        private bool updating;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private Preview preview;
        private MyTrackbar trackBar1;
        private MyTrackbar trackBar2;
        private MyTrackbar trackBar3;
        private MyTrackbar trackBar4;
        private MyTrackbar trackBar5;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label lblColor1;
        private System.Windows.Forms.Button btnPick1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblColor2;
        private System.Windows.Forms.Button btnPick2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox cmbList1;
        private System.Windows.Forms.Label lblList1;
        private System.Windows.Forms.ComboBox cmbList2;
        private System.Windows.Forms.Label lblList2;
        private FotoviewLibrary.Controls.ColorPick colorPick;
        private FotoviewLibrary.Controls.BrushControl brushControl;
        private System.ComponentModel.Container components = null;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, Int32 x, Int32 y);

        #region Create, init and close
        public PreviewForm5(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);

            InitializeComponent();
            colorButtons = new Button[] { button1, button2 };

            new SortTabIndex().Sort(this);

            // This keeps the floating colour readout above the preview and the bottom panels.
            colorPick.BringToFront();
            Utility.SetWindowSize(this, 700, 680);

            cursorColorPick = Settings.CURSOR_COLORPICKER;
            // The readout stays hidden until a pick starts and the mouse moves.
            colorPick.Visible = false;
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.btnPick1 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.btnPick2 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.lblList1 = new System.Windows.Forms.Label();
            this.cmbList2 = new System.Windows.Forms.ComboBox();
            this.lblList2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.preview = new FotoviewLibrary.Preview();
            this.brushControl = new FotoviewLibrary.Controls.BrushControl();
            this.trackBar5 = new FotoviewLibrary.MyTrackbar();
            this.trackBar4 = new FotoviewLibrary.MyTrackbar();
            this.trackBar3 = new FotoviewLibrary.MyTrackbar();
            this.trackBar2 = new FotoviewLibrary.MyTrackbar();
            this.trackBar1 = new FotoviewLibrary.MyTrackbar();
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
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 288);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(296, 256);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(212, 256);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.lblColor1);
            this.groupBox1.Controls.Add(this.btnPick1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.lblColor2);
            this.groupBox1.Controls.Add(this.btnPick2);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.brushControl);
            this.groupBox1.Controls.Add(this.cmbList1);
            this.groupBox1.Controls.Add(this.lblList1);
            this.groupBox1.Controls.Add(this.cmbList2);
            this.groupBox1.Controls.Add(this.lblList2);
            this.groupBox1.Controls.Add(this.trackBar5);
            this.groupBox1.Controls.Add(this.trackBar4);
            this.groupBox1.Controls.Add(this.trackBar3);
            this.groupBox1.Controls.Add(this.trackBar2);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Location = new System.Drawing.Point(8, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 244);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(8, 160);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(224, 20);
            this.checkBox1.TabIndex = 20;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(240, 160);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(224, 20);
            this.checkBox2.TabIndex = 21;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(8, 184);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(22, 22);
            this.button1.TabIndex = 22;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick1.Location = new System.Drawing.Point(36, 184);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(22, 22);
            this.btnPick1.TabIndex = 23;
            this.btnPick1.UseVisualStyleBackColor = false;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(64, 188);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(37, 13);
            this.lblColor1.TabIndex = 24;
            this.lblColor1.Text = "Color1";
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(240, 184);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(22, 22);
            this.button2.TabIndex = 25;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick2.Location = new System.Drawing.Point(268, 184);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(22, 22);
            this.btnPick2.TabIndex = 26;
            this.btnPick2.UseVisualStyleBackColor = false;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(296, 188);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(37, 13);
            this.lblColor2.TabIndex = 27;
            this.lblColor2.Text = "Color2";
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(8, 216);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(39, 13);
            this.lblList1.TabIndex = 28;
            this.lblList1.Text = "lblList1";
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(100, 212);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(128, 21);
            this.cmbList1.TabIndex = 29;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // lblList2
            // 
            this.lblList2.AutoSize = true;
            this.lblList2.Location = new System.Drawing.Point(240, 216);
            this.lblList2.Name = "lblList2";
            this.lblList2.Size = new System.Drawing.Size(39, 13);
            this.lblList2.TabIndex = 30;
            this.lblList2.Text = "lblList2";
            // 
            // cmbList2
            // 
            this.cmbList2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList2.Location = new System.Drawing.Point(332, 212);
            this.cmbList2.Name = "cmbList2";
            this.cmbList2.Size = new System.Drawing.Size(128, 21);
            this.cmbList2.TabIndex = 31;
            this.cmbList2.SelectedIndexChanged += new System.EventHandler(this.cmbList2_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 360);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(692, 288);
            this.panel2.TabIndex = 8;
            // 
            // colorPick
            // 
            this.colorPick.BackColor = System.Drawing.SystemColors.Control;
            this.colorPick.color = 0;
            this.colorPick.Location = new System.Drawing.Point(356, 136);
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
            this.preview.Size = new System.Drawing.Size(692, 360);
            this.preview.TabIndex = 2;
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
            // 
            // brushControl
            // 
            this.brushControl.Invert = false;
            this.brushControl.Location = new System.Drawing.Point(480, 12);
            this.brushControl.Name = "brushControl";
            this.brushControl.SelectedIndex = 0;
            this.brushControl.Size = new System.Drawing.Size(84, 84);
            this.brushControl.TabIndex = 32;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
            // 
            // trackBar5
            // 
            this.trackBar5.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar5.GradientColor2 = System.Drawing.Color.White;
            this.trackBar5.Location = new System.Drawing.Point(8, 128);
            this.trackBar5.Name = "trackBar5";
            this.trackBar5.Size = new System.Drawing.Size(464, 24);
            this.trackBar5.TabIndex = 5;
            this.trackBar5.ValueChanged += new System.EventHandler(this.trackBar5_ValueChanged);
            this.trackBar5.SliderMouseUp += new System.EventHandler(this.trackBar5_SliderMouseUp);
            // 
            // trackBar4
            // 
            this.trackBar4.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar4.GradientColor2 = System.Drawing.Color.White;
            this.trackBar4.Location = new System.Drawing.Point(8, 100);
            this.trackBar4.Name = "trackBar4";
            this.trackBar4.Size = new System.Drawing.Size(464, 24);
            this.trackBar4.TabIndex = 4;
            this.trackBar4.ValueChanged += new System.EventHandler(this.trackBar4_ValueChanged);
            this.trackBar4.SliderMouseUp += new System.EventHandler(this.trackBar4_SliderMouseUp);
            // 
            // trackBar3
            // 
            this.trackBar3.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar3.GradientColor2 = System.Drawing.Color.White;
            this.trackBar3.Location = new System.Drawing.Point(8, 72);
            this.trackBar3.Name = "trackBar3";
            this.trackBar3.Size = new System.Drawing.Size(464, 24);
            this.trackBar3.TabIndex = 3;
            this.trackBar3.ValueChanged += new System.EventHandler(this.trackBar3_ValueChanged);
            this.trackBar3.SliderMouseUp += new System.EventHandler(this.trackBar3_SliderMouseUp);
            // 
            // trackBar2
            // 
            this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar2.GradientColor2 = System.Drawing.Color.White;
            this.trackBar2.Location = new System.Drawing.Point(8, 44);
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Size = new System.Drawing.Size(464, 24);
            this.trackBar2.TabIndex = 2;
            this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
            this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
            // 
            // trackBar1
            // 
            this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar1.GradientColor2 = System.Drawing.Color.White;
            this.trackBar1.Location = new System.Drawing.Point(8, 16);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(464, 24);
            this.trackBar1.TabIndex = 1;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
            // 
            // PreviewForm5
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(692, 648);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Name = "PreviewForm5";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm5";
            this.Load += new System.EventHandler(this.PreviewForm5_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm5_MouseDown);
            this.Resize += new System.EventHandler(this.PreviewForm5_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm5_MouseMove);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region Properties
        public Bitmap Image
        {
            set
            {
                preview.Image = value;
            }
        }

        public IFilter Filter
        {
            // This returns the preview's filter, which the setter makes the same object as the
            // field.
            get { return preview.Filter; }
            set
            {
                filter = value;
                // info is derived from the new filter, so the value must not be null.
                info = filter.GetFilterInfo();

                // While true, the Init calls below still raise the controls' change events. The
                // handlers pass this flag on so that loading values is not treated as user edits.
                updating = true;

                int language = staticVariables.language;

                Utility.GetIcon(staticVariables, this, filter);

                preview.Filter = filter;
                preview.UndoRedoVisible = true;
                preview.Init(staticVariables);

                brushControl.Language = language;
                brushControl.SelectedIndex = filter.GetBrushIndex();
                brushControl.Invert = filter.GetBrushInvert();

                cancelButton.Text = LP.Text(language, LanguageItem.cancel);

                this.Text = filter.Name(language);

                info.InitBrushControl(brushControl);
                info.InitIntParameter(1, language, trackBar1);
                info.InitIntParameter(2, language, trackBar2);
                info.InitIntParameter(3, language, trackBar3);
                info.InitIntParameter(4, language, trackBar4);
                info.InitIntParameter(5, language, trackBar5);
                info.InitBoolParameter(1, language, checkBox1);
                info.InitBoolParameter(2, language, checkBox2);
                info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
                info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
                info.InitListParameter(1, language, lblList1, cmbList1);
                info.InitListParameter(2, language, lblList2, cmbList2);

                updating = false;
            }
        }
        #endregion

        #region Private methods
        private void PreviewForm5_Resize(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        private void ResizeForm()
        {
            // This skips layout while minimized.
            if (this.WindowState == FormWindowState.Minimized)
                return;

            // panel2 is docked at the bottom, so matching panel1's height keeps the preview filling the
            // rest.
            panel2.Height = panel1.Height;
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
        }

        private void PreviewForm5_Load(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        // Boolean parameters

        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
        }

        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
        }

        // Integer parameters

        private void trackBar1_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, true);
        }

        private void trackBar1_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
        }

        private void trackBar2_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, true);
        }

        private void trackBar2_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
        }

        private void trackBar3_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, true);
        }

        private void trackBar3_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, false);
        }

        private void trackBar4_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, true);
        }

        private void trackBar4_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, false);
        }

        private void trackBar5_ValueChanged(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 5, trackBar5.Value, true);
        }

        private void trackBar5_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 5, trackBar5.Value, false);
        }

        // Color parameters

        private void button1_Click(object sender, System.EventArgs e)
        {
            button_Click(button1);
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            button_Click(button2);
        }

        private void button_Click(Button button)
        {
            // The updating flag is passed along with the button whose colour is being edited.
            Util.SetColor(updating, colorPickerForm, button);
        }

        private void btnPick1_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(1);
        }

        private void btnPick2_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(2);
        }

        /// <summary>
        /// Starts picking colour index from the screen. While a pick is active, nothing changes.
        /// </summary>
        private void btnPick_Click(int index)
        {
            if (pickColor == 0)
            {
                pickColor = index;

                // Capturing the mouse routes clicks and moves anywhere on screen to this form.
                // This lets a colour be picked outside the dialog, and e.X or e.Y can then be
                // negative.
                this.Capture = true;
                this.Cursor = cursorColorPick;
            }
        }

        private void button1_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 1, button1.BackColor);
        }

        private void button2_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 2, button2.BackColor);
        }

        private void PreviewForm5_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (pickColor == 0)
                return;

            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // A display DC reads the whole screen rather than just this window.
                    IntPtr dc1 = CreateDC("Display", null, null, IntPtr.Zero);
                    Point p = this.PointToScreen(new Point(e.X, e.Y));
                    int rgb = GetPixel(dc1, p.X, p.Y);
                    DeleteDC(dc1);

                    // GetPixel returns a COLORREF with red in the low byte and blue in the third.
                    Color color = Color.FromArgb(rgb & 0X000000FF, (rgb & 0X0000FF00) >> 8, (rgb & 0X00FF0000) >> 16);

                    // Setting BackColor raises BackColorChanged, and that handler pushes the
                    // picked colour into the filter.
                    colorButtons[pickColor - 1].BackColor = color;
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
            // Any mouse-down in pick mode ends pick mode. Only a left click samples a colour; any
            // other button just cancels.
            pickColor = 0;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        private void PreviewForm5_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (pickColor == 0)
                return;

            try
            {
                IntPtr dc1 = CreateDC("Display", null, null, IntPtr.Zero);
                Point p = this.PointToScreen(new Point(e.X, e.Y));
                int rgb = GetPixel(dc1, p.X, p.Y);
                DeleteDC(dc1);

                // The readout follows the cursor and moves to its other side near the edges.
                colorPick.Location = new Point(
                    (e.X + 16) > (this.ClientRectangle.Width - colorPick.Width) ? (e.X - colorPick.Width - 16) : e.X + 16,
                    (e.Y + 16) > (this.ClientRectangle.Height - colorPick.Height) ? (e.Y - colorPick.Height - 20) : e.Y + 16);
                colorPick.color = rgb;
                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void cmbList1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            info.SetListParameter(this, preview, updating, 1, cmbList1.SelectedIndex);
        }

        private void cmbList2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            info.SetListParameter(this, preview, updating, 2, cmbList2.SelectedIndex);
        }

        private void brushControl_ValuesChanged(object sender, System.EventArgs e)
        {
            // The new brush index and invert flag are copied into the filter before the preview
            // recomputes.
            this.Refresh();
            Filter.SetBrushIndex(brushControl.SelectedIndex);
            Filter.SetBrushInvert(brushControl.Invert);

            preview.RefreshFilter();
        }

        private void preview_Help(object sender, System.EventArgs e)
        {
            try
            {
                if (helpDelegate != null)
                    helpDelegate(filter.GetEffectType());
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void preview_RefreshControls(object sender, EventArgs e)
        {
            // Reassigning the same filter reruns the setter, which reloads every control from the
            // filter's current values.
            this.Filter = this.Filter;
        }
        #endregion
    }
}
