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
    /// This dialog previews one filter and edits up to three integer, four boolean, six colour and
    /// one list parameter plus a brush. It can also sample colours from the screen.
    /// </summary>
    public class PreviewForm36 : System.Windows.Forms.Form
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
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.Label lblColor1;
        private System.Windows.Forms.Button btnPick1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblColor2;
        private System.Windows.Forms.Button btnPick2;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label lblColor3;
        private System.Windows.Forms.Button btnPick3;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label lblColor4;
        private System.Windows.Forms.Button btnPick4;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Label lblColor5;
        private System.Windows.Forms.Button btnPick5;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Label lblColor6;
        private System.Windows.Forms.Button btnPick6;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.ComboBox cmbList1;
        private System.Windows.Forms.Label lblList1;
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
        public PreviewForm36(StaticVariables staticVariables, HelpDelegate helpDelegate)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);

            InitializeComponent();
            colorButtons = new Button[] { button1, button2, button3, button4, button5, button6 };

            new SortTabIndex().Sort(this);

            // This keeps the floating colour readout above the preview and the bottom panels.
            colorPick.BringToFront();
            Utility.SetWindowSize(this, 700, 704);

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
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.btnPick1 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.btnPick2 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.lblColor3 = new System.Windows.Forms.Label();
            this.btnPick3 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.lblColor4 = new System.Windows.Forms.Label();
            this.btnPick4 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.lblColor5 = new System.Windows.Forms.Label();
            this.btnPick5 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.lblColor6 = new System.Windows.Forms.Label();
            this.btnPick6 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.cmbList1 = new System.Windows.Forms.ComboBox();
            this.lblList1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.preview = new FotoviewLibrary.Preview();
            this.brushControl = new FotoviewLibrary.Controls.BrushControl();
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
            this.panel1.Size = new System.Drawing.Size(584, 312);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(296, 280);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(212, 280);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.checkBox2);
            this.groupBox1.Controls.Add(this.checkBox3);
            this.groupBox1.Controls.Add(this.checkBox4);
            this.groupBox1.Controls.Add(this.lblColor1);
            this.groupBox1.Controls.Add(this.btnPick1);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.lblColor2);
            this.groupBox1.Controls.Add(this.btnPick2);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.lblColor3);
            this.groupBox1.Controls.Add(this.btnPick3);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.lblColor4);
            this.groupBox1.Controls.Add(this.btnPick4);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.lblColor5);
            this.groupBox1.Controls.Add(this.btnPick5);
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.lblColor6);
            this.groupBox1.Controls.Add(this.btnPick6);
            this.groupBox1.Controls.Add(this.button6);
            this.groupBox1.Controls.Add(this.brushControl);
            this.groupBox1.Controls.Add(this.cmbList1);
            this.groupBox1.Controls.Add(this.lblList1);
            this.groupBox1.Controls.Add(this.trackBar3);
            this.groupBox1.Controls.Add(this.trackBar2);
            this.groupBox1.Controls.Add(this.trackBar1);
            this.groupBox1.Location = new System.Drawing.Point(8, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 268);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(8, 104);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(224, 20);
            this.checkBox1.TabIndex = 20;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(240, 104);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(224, 20);
            this.checkBox2.TabIndex = 21;
            this.checkBox2.Text = "checkBox2";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox3
            // 
            this.checkBox3.Location = new System.Drawing.Point(8, 128);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(224, 20);
            this.checkBox3.TabIndex = 22;
            this.checkBox3.Text = "checkBox3";
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox4
            // 
            this.checkBox4.Location = new System.Drawing.Point(240, 128);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(224, 20);
            this.checkBox4.TabIndex = 23;
            this.checkBox4.Text = "checkBox4";
            this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(8, 152);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(22, 22);
            this.button1.TabIndex = 24;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.BackColorChanged += new System.EventHandler(this.button1_BackColorChanged);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnPick1
            // 
            this.btnPick1.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick1.Location = new System.Drawing.Point(36, 152);
            this.btnPick1.Name = "btnPick1";
            this.btnPick1.Size = new System.Drawing.Size(22, 22);
            this.btnPick1.TabIndex = 25;
            this.btnPick1.UseVisualStyleBackColor = false;
            this.btnPick1.Click += new System.EventHandler(this.btnPick1_Click);
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(64, 156);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(37, 13);
            this.lblColor1.TabIndex = 26;
            this.lblColor1.Text = "Color1";
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(240, 152);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(22, 22);
            this.button2.TabIndex = 27;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.BackColorChanged += new System.EventHandler(this.button2_BackColorChanged);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnPick2
            // 
            this.btnPick2.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick2.Location = new System.Drawing.Point(268, 152);
            this.btnPick2.Name = "btnPick2";
            this.btnPick2.Size = new System.Drawing.Size(22, 22);
            this.btnPick2.TabIndex = 28;
            this.btnPick2.UseVisualStyleBackColor = false;
            this.btnPick2.Click += new System.EventHandler(this.btnPick2_Click);
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(296, 156);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(37, 13);
            this.lblColor2.TabIndex = 29;
            this.lblColor2.Text = "Color2";
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(8, 180);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(22, 22);
            this.button3.TabIndex = 30;
            this.button3.UseVisualStyleBackColor = false;
            this.button3.BackColorChanged += new System.EventHandler(this.button3_BackColorChanged);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnPick3
            // 
            this.btnPick3.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick3.Location = new System.Drawing.Point(36, 180);
            this.btnPick3.Name = "btnPick3";
            this.btnPick3.Size = new System.Drawing.Size(22, 22);
            this.btnPick3.TabIndex = 31;
            this.btnPick3.UseVisualStyleBackColor = false;
            this.btnPick3.Click += new System.EventHandler(this.btnPick3_Click);
            // 
            // lblColor3
            // 
            this.lblColor3.AutoSize = true;
            this.lblColor3.Location = new System.Drawing.Point(64, 184);
            this.lblColor3.Name = "lblColor3";
            this.lblColor3.Size = new System.Drawing.Size(37, 13);
            this.lblColor3.TabIndex = 32;
            this.lblColor3.Text = "Color3";
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.Location = new System.Drawing.Point(240, 180);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(22, 22);
            this.button4.TabIndex = 33;
            this.button4.UseVisualStyleBackColor = false;
            this.button4.BackColorChanged += new System.EventHandler(this.button4_BackColorChanged);
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // btnPick4
            // 
            this.btnPick4.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick4.Location = new System.Drawing.Point(268, 180);
            this.btnPick4.Name = "btnPick4";
            this.btnPick4.Size = new System.Drawing.Size(22, 22);
            this.btnPick4.TabIndex = 34;
            this.btnPick4.UseVisualStyleBackColor = false;
            this.btnPick4.Click += new System.EventHandler(this.btnPick4_Click);
            // 
            // lblColor4
            // 
            this.lblColor4.AutoSize = true;
            this.lblColor4.Location = new System.Drawing.Point(296, 184);
            this.lblColor4.Name = "lblColor4";
            this.lblColor4.Size = new System.Drawing.Size(37, 13);
            this.lblColor4.TabIndex = 35;
            this.lblColor4.Text = "Color4";
            // 
            // button5
            // 
            this.button5.BackColor = System.Drawing.Color.White;
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button5.Location = new System.Drawing.Point(8, 208);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(22, 22);
            this.button5.TabIndex = 36;
            this.button5.UseVisualStyleBackColor = false;
            this.button5.BackColorChanged += new System.EventHandler(this.button5_BackColorChanged);
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // btnPick5
            // 
            this.btnPick5.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick5.Location = new System.Drawing.Point(36, 208);
            this.btnPick5.Name = "btnPick5";
            this.btnPick5.Size = new System.Drawing.Size(22, 22);
            this.btnPick5.TabIndex = 37;
            this.btnPick5.UseVisualStyleBackColor = false;
            this.btnPick5.Click += new System.EventHandler(this.btnPick5_Click);
            // 
            // lblColor5
            // 
            this.lblColor5.AutoSize = true;
            this.lblColor5.Location = new System.Drawing.Point(64, 212);
            this.lblColor5.Name = "lblColor5";
            this.lblColor5.Size = new System.Drawing.Size(37, 13);
            this.lblColor5.TabIndex = 38;
            this.lblColor5.Text = "Color5";
            // 
            // button6
            // 
            this.button6.BackColor = System.Drawing.Color.White;
            this.button6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button6.Location = new System.Drawing.Point(240, 208);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(22, 22);
            this.button6.TabIndex = 39;
            this.button6.UseVisualStyleBackColor = false;
            this.button6.BackColorChanged += new System.EventHandler(this.button6_BackColorChanged);
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // btnPick6
            // 
            this.btnPick6.BackColor = System.Drawing.SystemColors.Control;
            this.btnPick6.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnPick6.Location = new System.Drawing.Point(268, 208);
            this.btnPick6.Name = "btnPick6";
            this.btnPick6.Size = new System.Drawing.Size(22, 22);
            this.btnPick6.TabIndex = 40;
            this.btnPick6.UseVisualStyleBackColor = false;
            this.btnPick6.Click += new System.EventHandler(this.btnPick6_Click);
            // 
            // lblColor6
            // 
            this.lblColor6.AutoSize = true;
            this.lblColor6.Location = new System.Drawing.Point(296, 212);
            this.lblColor6.Name = "lblColor6";
            this.lblColor6.Size = new System.Drawing.Size(37, 13);
            this.lblColor6.TabIndex = 41;
            this.lblColor6.Text = "Color6";
            // 
            // lblList1
            // 
            this.lblList1.AutoSize = true;
            this.lblList1.Location = new System.Drawing.Point(8, 240);
            this.lblList1.Name = "lblList1";
            this.lblList1.Size = new System.Drawing.Size(39, 13);
            this.lblList1.TabIndex = 42;
            this.lblList1.Text = "lblList1";
            // 
            // cmbList1
            // 
            this.cmbList1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbList1.Location = new System.Drawing.Point(100, 236);
            this.cmbList1.Name = "cmbList1";
            this.cmbList1.Size = new System.Drawing.Size(128, 21);
            this.cmbList1.TabIndex = 43;
            this.cmbList1.SelectedIndexChanged += new System.EventHandler(this.cmbList1_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 360);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(692, 312);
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
            this.brushControl.TabIndex = 44;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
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
            // PreviewForm36
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(692, 672);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Name = "PreviewForm36";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PreviewForm36";
            this.Load += new System.EventHandler(this.PreviewForm36_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm36_MouseDown);
            this.Resize += new System.EventHandler(this.PreviewForm36_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm36_MouseMove);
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
                info.InitBoolParameter(1, language, checkBox1);
                info.InitBoolParameter(2, language, checkBox2);
                info.InitBoolParameter(3, language, checkBox3);
                info.InitBoolParameter(4, language, checkBox4);
                info.InitColorParameter(1, language, lblColor1, button1, btnPick1);
                info.InitColorParameter(2, language, lblColor2, button2, btnPick2);
                info.InitColorParameter(3, language, lblColor3, button3, btnPick3);
                info.InitColorParameter(4, language, lblColor4, button4, btnPick4);
                info.InitColorParameter(5, language, lblColor5, button5, btnPick5);
                info.InitColorParameter(6, language, lblColor6, button6, btnPick6);
                info.InitListParameter(1, language, lblList1, cmbList1);

                updating = false;
            }
        }
        #endregion

        #region Private methods
        private void PreviewForm36_Resize(object sender, System.EventArgs e)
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

        private void PreviewForm36_Load(object sender, System.EventArgs e)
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

        private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 3, checkBox3.Checked);
        }

        private void checkBox4_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 4, checkBox4.Checked);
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

        // Color parameters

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

        private void button5_Click(object sender, System.EventArgs e)
        {
            button_Click(button5);
        }

        private void button6_Click(object sender, System.EventArgs e)
        {
            button_Click(button6);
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

        private void btnPick3_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(3);
        }

        private void btnPick4_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(4);
        }

        private void btnPick5_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(5);
        }

        private void btnPick6_Click(object sender, System.EventArgs e)
        {
            btnPick_Click(6);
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

        private void button3_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 3, button3.BackColor);
        }

        private void button4_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 4, button4.BackColor);
        }

        private void button5_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 5, button5.BackColor);
        }

        private void button6_BackColorChanged(object sender, System.EventArgs e)
        {
            info.SetColorParameter(this, preview, updating, 6, button6.BackColor);
        }

        private void PreviewForm36_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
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

        private void PreviewForm36_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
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
