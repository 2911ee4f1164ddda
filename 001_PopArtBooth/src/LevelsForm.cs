/*
 * Shows a levels dialog that edits a filter's five integer parameters and three channel switches,
 * with a live preview and before and after histograms. Setting Filter loads the parameter values
 * from FilterInfo into the trackbars and check boxes, and setting Image keeps a private clone and
 * fills the input histogram. Each later control change writes its value back through info and then
 * calls UpdateHistogram2. That call only starts a timer, and the timer rebuilds the output
 * histogram by running the filter on the clone. Filter must be set before the user can touch any
 * control, because every handler dereferences info.
 */
using System;
using System.Windows.Forms;
using FotoviewLibrary;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using PopArtLibrary;


namespace PopArtBooth
{
    public class LevelsForm : Form
    {
        /// <summary>
        /// Filter being edited; it is applied to srcImg when the output histogram is rebuilt.
        /// </summary>
        IFilter filter;
        /// <summary>
        /// Parameter accessor taken from the filter in the Filter setter. Every Set/Init call and
        /// every color picker handler goes through it.
        /// </summary>
        FilterInfo info;
        /// <summary>
        /// True only while the Filter setter loads values into the controls. It is passed into
        /// every SetIntParameter and SetBoolParameter call, so a handler that fires during that
        /// load passes true.
        /// </summary>
        bool updating;
        /// <summary>
        /// Private clone of the last Image, used as the filter input for histogram2. It is disposed
        /// when replaced and again in Dispose.
        /// </summary>
        System.Drawing.Bitmap srcImg;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private FotoviewLibrary.Preview preview;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox chkLogarithmic;
        private Histogram histogram1;
        private MyTrackbar trackBar5;
        private MyTrackbar trackBar4;
        private MyTrackbar trackBar1;
        private MyTrackbar trackBar2;
        private System.Windows.Forms.Label lblMax2;
        private System.Windows.Forms.Label lblMin2;
        private System.Windows.Forms.Label lblMax1;
        private System.Windows.Forms.Label lblMin1;
        private Histogram histogram2;
        private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker1;
        private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker2;
        private System.Windows.Forms.Button btnReset;
        private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker3;
        private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker4;
        private System.Windows.Forms.Label lblInputLevels;
        private System.Windows.Forms.Label lblOutputLevels;
        private System.Windows.Forms.Label lblGamma;
        private MyTrackbar trackBar3;
        private System.Windows.Forms.Timer timerHistogram;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.IContainer components;

        public LevelsForm()
        {
            this.InitializeComponent();

            SortTabIndex sortTabIndex = new SortTabIndex();
            sortTabIndex.Sort(this);
            Utility.SetWindowSize(this);
        }



        /// <summary>
        /// The source clone is released whether or not disposing is true; the designer components
        /// are released only when it is.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            Utility.DisposeImage(ref srcImg);
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: the preview fills the left side and panel1 is docked right. The sliders
        /// sit beside their labels: trackBar1 Min and trackBar2 Max (input), trackBar3 Gam, and
        /// trackBar4 Min and trackBar5 Max (output). timerHistogram ticks every 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelsForm));
            this.lblMax2 = new System.Windows.Forms.Label();
            this.lblMin2 = new System.Windows.Forms.Label();
            this.lblMax1 = new System.Windows.Forms.Label();
            this.lblMin1 = new System.Windows.Forms.Label();
            this.chkLogarithmic = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblOutputLevels = new System.Windows.Forms.Label();
            this.lblGamma = new System.Windows.Forms.Label();
            this.lblInputLevels = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.timerHistogram = new System.Windows.Forms.Timer(this.components);
            this.preview = new FotoviewLibrary.Preview();
            this.histogram1 = new PopArtLibrary.Histogram();
            this.trackBar3 = new FotoviewLibrary.MyTrackbar();
            this.colorAndPicker3 = new FotoviewLibrary.Controls.ColorAndPicker();
            this.colorAndPicker4 = new FotoviewLibrary.Controls.ColorAndPicker();
            this.trackBar5 = new FotoviewLibrary.MyTrackbar();
            this.trackBar4 = new FotoviewLibrary.MyTrackbar();
            this.trackBar1 = new FotoviewLibrary.MyTrackbar();
            this.histogram2 = new PopArtLibrary.Histogram();
            this.trackBar2 = new FotoviewLibrary.MyTrackbar();
            this.colorAndPicker1 = new FotoviewLibrary.Controls.ColorAndPicker();
            this.colorAndPicker2 = new FotoviewLibrary.Controls.ColorAndPicker();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMax2
            // 
            this.lblMax2.AutoSize = true;
            this.lblMax2.Location = new System.Drawing.Point(4, 424);
            this.lblMax2.Name = "lblMax2";
            this.lblMax2.Size = new System.Drawing.Size(27, 13);
            this.lblMax2.TabIndex = 122;
            this.lblMax2.Text = "Max";
            // 
            // lblMin2
            // 
            this.lblMin2.AutoSize = true;
            this.lblMin2.Location = new System.Drawing.Point(4, 396);
            this.lblMin2.Name = "lblMin2";
            this.lblMin2.Size = new System.Drawing.Size(24, 13);
            this.lblMin2.TabIndex = 121;
            this.lblMin2.Text = "Min";
            // 
            // lblMax1
            // 
            this.lblMax1.AutoSize = true;
            this.lblMax1.Location = new System.Drawing.Point(4, 188);
            this.lblMax1.Name = "lblMax1";
            this.lblMax1.Size = new System.Drawing.Size(27, 13);
            this.lblMax1.TabIndex = 120;
            this.lblMax1.Text = "Max";
            // 
            // lblMin1
            // 
            this.lblMin1.AutoSize = true;
            this.lblMin1.Location = new System.Drawing.Point(4, 160);
            this.lblMin1.Name = "lblMin1";
            this.lblMin1.Size = new System.Drawing.Size(24, 13);
            this.lblMin1.TabIndex = 119;
            this.lblMin1.Text = "Min";
            // 
            // chkLogarithmic
            // 
            this.chkLogarithmic.AutoSize = true;
            this.chkLogarithmic.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.chkLogarithmic.Location = new System.Drawing.Point(288, 468);
            this.chkLogarithmic.Name = "chkLogarithmic";
            this.chkLogarithmic.Size = new System.Drawing.Size(86, 18);
            this.chkLogarithmic.TabIndex = 115;
            this.chkLogarithmic.Text = "Logarithmic";
            this.chkLogarithmic.CheckedChanged += new System.EventHandler(this.chkLog_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.checkBox2.Location = new System.Drawing.Point(120, 468);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(61, 18);
            this.checkBox2.TabIndex = 117;
            this.checkBox2.Text = "Green";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Checked = true;
            this.checkBox3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox3.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.checkBox3.Location = new System.Drawing.Point(204, 468);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(53, 18);
            this.checkBox3.TabIndex = 118;
            this.checkBox3.Text = "Blue";
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.checkBox1.Location = new System.Drawing.Point(36, 468);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(52, 18);
            this.checkBox1.TabIndex = 116;
            this.checkBox1.Text = "Red";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cancelButton.Location = new System.Drawing.Point(220, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(104, 23);
            this.cancelButton.TabIndex = 64;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.okButton.Location = new System.Drawing.Point(112, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(104, 23);
            this.okButton.TabIndex = 63;
            this.okButton.Text = "OK";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.histogram1);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.lblMin1);
            this.panel1.Controls.Add(this.checkBox3);
            this.panel1.Controls.Add(this.lblMax1);
            this.panel1.Controls.Add(this.checkBox2);
            this.panel1.Controls.Add(this.trackBar3);
            this.panel1.Controls.Add(this.lblOutputLevels);
            this.panel1.Controls.Add(this.lblGamma);
            this.panel1.Controls.Add(this.colorAndPicker3);
            this.panel1.Controls.Add(this.colorAndPicker4);
            this.panel1.Controls.Add(this.trackBar5);
            this.panel1.Controls.Add(this.lblInputLevels);
            this.panel1.Controls.Add(this.trackBar4);
            this.panel1.Controls.Add(this.trackBar1);
            this.panel1.Controls.Add(this.histogram2);
            this.panel1.Controls.Add(this.chkLogarithmic);
            this.panel1.Controls.Add(this.trackBar2);
            this.panel1.Controls.Add(this.lblMax2);
            this.panel1.Controls.Add(this.colorAndPicker1);
            this.panel1.Controls.Add(this.lblMin2);
            this.panel1.Controls.Add(this.colorAndPicker2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(412, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(380, 566);
            this.panel1.TabIndex = 129;
            // 
            // lblOutputLevels
            // 
            this.lblOutputLevels.AutoSize = true;
            this.lblOutputLevels.ForeColor = System.Drawing.Color.Blue;
            this.lblOutputLevels.Location = new System.Drawing.Point(40, 244);
            this.lblOutputLevels.Name = "lblOutputLevels";
            this.lblOutputLevels.Size = new System.Drawing.Size(73, 13);
            this.lblOutputLevels.TabIndex = 126;
            this.lblOutputLevels.Text = "Output Levels";
            // 
            // lblGamma
            // 
            this.lblGamma.AutoSize = true;
            this.lblGamma.Location = new System.Drawing.Point(4, 216);
            this.lblGamma.Name = "lblGamma";
            this.lblGamma.Size = new System.Drawing.Size(29, 13);
            this.lblGamma.TabIndex = 128;
            this.lblGamma.Text = "Gam";
            // 
            // lblInputLevels
            // 
            this.lblInputLevels.AutoSize = true;
            this.lblInputLevels.ForeColor = System.Drawing.Color.Blue;
            this.lblInputLevels.Location = new System.Drawing.Point(40, 8);
            this.lblInputLevels.Name = "lblInputLevels";
            this.lblInputLevels.Size = new System.Drawing.Size(65, 13);
            this.lblInputLevels.TabIndex = 122;
            this.lblInputLevels.Text = "Input Levels";
            // 
            // btnReset
            // 
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.btnReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnReset.Location = new System.Drawing.Point(4, 8);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(104, 23);
            this.btnReset.TabIndex = 116;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // timerHistogram
            // 
            this.timerHistogram.Interval = 1000;
            this.timerHistogram.Tick += new System.EventHandler(this.timerHistogram_Tick);
            // 
            // preview
            // 
            this.preview.Cursor = System.Windows.Forms.Cursors.Default;
            this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preview.Filter = null;
            this.preview.Image = null;
            this.preview.Location = new System.Drawing.Point(0, 0);
            this.preview.Name = "preview";
            this.preview.Size = new System.Drawing.Size(412, 566);
            this.preview.TabIndex = 61;
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
            // 
            // histogram1
            // 
            this.histogram1.BackColor = System.Drawing.SystemColors.Control;
            this.histogram1.Blue = true;
            this.histogram1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.histogram1.Green = true;
            this.histogram1.IsLevels = true;
            this.histogram1.Location = new System.Drawing.Point(44, 24);
            this.histogram1.Max = 0;
            this.histogram1.Name = "histogram1";
            this.histogram1.Red = true;
            this.histogram1.Size = new System.Drawing.Size(260, 124);
            this.histogram1.TabIndex = 114;
            // 
            // trackBar3
            // 
            this.trackBar3.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar3.GradientColor2 = System.Drawing.Color.White;
            this.trackBar3.IsGradient = true;
            this.trackBar3.Location = new System.Drawing.Point(40, 212);
            this.trackBar3.Name = "trackBar3";
            this.trackBar3.Size = new System.Drawing.Size(304, 24);
            this.trackBar3.TabIndex = 127;
            this.trackBar3.SliderMouseUp += new System.EventHandler(this.trackBar3_SliderMouseUp);
            // 
            // colorAndPicker3
            // 
            this.colorAndPicker3.Color = System.Drawing.Color.White;
            this.colorAndPicker3.ColorButtonVisible = false;
            this.colorAndPicker3.Location = new System.Drawing.Point(352, 392);
            this.colorAndPicker3.Name = "colorAndPicker3";
            this.colorAndPicker3.Size = new System.Drawing.Size(24, 24);
            this.colorAndPicker3.TabIndex = 125;
            this.colorAndPicker3.ColorChanged += new System.EventHandler(this.colorAndPicker3_ColorChanged);
            // 
            // colorAndPicker4
            // 
            this.colorAndPicker4.Color = System.Drawing.Color.White;
            this.colorAndPicker4.ColorButtonVisible = false;
            this.colorAndPicker4.Location = new System.Drawing.Point(352, 420);
            this.colorAndPicker4.Name = "colorAndPicker4";
            this.colorAndPicker4.Size = new System.Drawing.Size(24, 24);
            this.colorAndPicker4.TabIndex = 124;
            this.colorAndPicker4.ColorChanged += new System.EventHandler(this.colorAndPicker4_ColorChanged);
            // 
            // trackBar5
            // 
            this.trackBar5.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar5.GradientColor2 = System.Drawing.Color.White;
            this.trackBar5.IsGradient = true;
            this.trackBar5.Location = new System.Drawing.Point(40, 420);
            this.trackBar5.Name = "trackBar5";
            this.trackBar5.Size = new System.Drawing.Size(304, 24);
            this.trackBar5.TabIndex = 120;
            this.trackBar5.SliderMouseUp += new System.EventHandler(this.trackBar5_SliderMouseUp);
            // 
            // trackBar4
            // 
            this.trackBar4.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar4.GradientColor2 = System.Drawing.Color.White;
            this.trackBar4.IsGradient = true;
            this.trackBar4.Location = new System.Drawing.Point(40, 392);
            this.trackBar4.Name = "trackBar4";
            this.trackBar4.Size = new System.Drawing.Size(304, 24);
            this.trackBar4.TabIndex = 119;
            this.trackBar4.SliderMouseUp += new System.EventHandler(this.trackBar4_SliderMouseUp);
            // 
            // trackBar1
            // 
            this.trackBar1.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar1.GradientColor2 = System.Drawing.Color.White;
            this.trackBar1.IsGradient = true;
            this.trackBar1.Location = new System.Drawing.Point(40, 156);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(304, 24);
            this.trackBar1.TabIndex = 117;
            this.trackBar1.SliderMouseUp += new System.EventHandler(this.trackBar1_SliderMouseUp);
            // 
            // histogram2
            // 
            this.histogram2.BackColor = System.Drawing.SystemColors.Control;
            this.histogram2.Blue = true;
            this.histogram2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.histogram2.Green = true;
            this.histogram2.Location = new System.Drawing.Point(40, 260);
            this.histogram2.Max = 0;
            this.histogram2.Name = "histogram2";
            this.histogram2.Red = true;
            this.histogram2.Size = new System.Drawing.Size(260, 124);
            this.histogram2.TabIndex = 121;
            // 
            // trackBar2
            // 
            this.trackBar2.GradientColor1 = System.Drawing.Color.Black;
            this.trackBar2.GradientColor2 = System.Drawing.Color.White;
            this.trackBar2.IsGradient = true;
            this.trackBar2.Location = new System.Drawing.Point(40, 184);
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Size = new System.Drawing.Size(304, 24);
            this.trackBar2.TabIndex = 118;
            this.trackBar2.SliderMouseUp += new System.EventHandler(this.trackBar2_SliderMouseUp);
            // 
            // colorAndPicker1
            // 
            this.colorAndPicker1.Color = System.Drawing.Color.White;
            this.colorAndPicker1.ColorButtonVisible = false;
            this.colorAndPicker1.Location = new System.Drawing.Point(352, 156);
            this.colorAndPicker1.Name = "colorAndPicker1";
            this.colorAndPicker1.Size = new System.Drawing.Size(24, 24);
            this.colorAndPicker1.TabIndex = 123;
            this.colorAndPicker1.ColorChanged += new System.EventHandler(this.colorAndPicker1_ColorChanged);
            // 
            // colorAndPicker2
            // 
            this.colorAndPicker2.Color = System.Drawing.Color.White;
            this.colorAndPicker2.ColorButtonVisible = false;
            this.colorAndPicker2.Location = new System.Drawing.Point(352, 184);
            this.colorAndPicker2.Name = "colorAndPicker2";
            this.colorAndPicker2.Size = new System.Drawing.Size(24, 24);
            this.colorAndPicker2.TabIndex = 122;
            this.colorAndPicker2.ColorChanged += new System.EventHandler(this.colorAndPicker2_ColorChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cancelButton);
            this.panel2.Controls.Add(this.btnReset);
            this.panel2.Controls.Add(this.okButton);
            this.panel2.Location = new System.Drawing.Point(28, 516);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(328, 40);
            this.panel2.TabIndex = 129;
            // 
            // LevelsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LevelsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Levels";
            this.Load += new System.EventHandler(this.LevelsForm_Load);
            this.Resize += new System.EventHandler(this.LevelsForm_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Reads the shared language index, initialises the four color pickers and the preview, and
        /// localises the fixed texts.
        /// </summary>
        public void Init()
        {
            StaticVariables sv = FormMain.staticVariables;
            int index = sv.language;

            colorAndPicker1.Init(sv);
            colorAndPicker2.Init(sv);
            colorAndPicker3.Init(sv);
            colorAndPicker4.Init(sv);

            // change language
            cancelButton.Text       = LP.Text(index, LanguageItem.Cancel);
            btnReset.Text           = LP.Text(index, LanguageItem.Reset);
            preview.Init(FormMain.staticVariables);
            chkLogarithmic.Text     = LP.Text(index, LanguageItem.Logarithmic);
            lblInputLevels.Text     = LP.Text(index, LanguageItem.InputLevels);
            lblOutputLevels.Text    = LP.Text(index, LanguageItem.OutputLevels);
            lblMin1.Text = lblMin2.Text = LP.Text(index, LanguageItem.Min);
            lblMax1.Text = lblMax2.Text = LP.Text(index, LanguageItem.Max);
        }


        public IFilter Filter
        {
            // The order matters: info must exist before any control is set, and updating stays
            // true while the Init calls push values into trackBar1..5 (int parameters 1..5) and
            // checkBox1..3 (bool parameters 1..3).
            set
            {
                filter = value;
                info = filter.GetFilterInfo();

                updating = true;
                int index = FormMain.staticVariables.language;

                Utility.GetIcon( FormMain.staticVariables, this, filter );
                preview.Filter = filter;
                preview.UndoRedoVisible = true;
                preview.Init(FormMain.staticVariables);
                cancelButton.Text = LP.Text(index, LanguageItem.Cancel);

                this.Text = filter.Name(index);
                info.InitIntParameter(1, index, trackBar1, false);
                info.InitIntParameter(2, index, trackBar2, false);
                info.InitIntParameter(3, index, trackBar3, false);
                info.InitIntParameter(4, index, trackBar4, false);
                info.InitIntParameter(5, index, trackBar5, false);
                info.InitBoolParameter(1, index, checkBox1);
                info.InitBoolParameter(2, index, checkBox2);
                info.InitBoolParameter(3, index, checkBox3);
                
                // The input histogram markers follow parameters 1 and 2; the output histogram is
                // only scheduled here.
                histogram1.SetInputLevels(info);
                this.UpdateHistogram2();

                updating = false;
            }
            // Returns the preview's filter, not the field. preview_RefreshControls relies on this
            // to reload the controls from whatever filter the preview now holds.
            get
            {
                return preview.Filter;
            }
        }

        public System.Drawing.Bitmap Image
        {
            set
            {
                // A null value throws at Clone and ends up in the error box, like any other
                // failure here.
                try
                {
                    Utility.DisposeImage(ref srcImg);
                    srcImg = (Bitmap)value.Clone();
                    // The preview gets the caller's bitmap itself; only srcImg is the form's own
                    // copy.
                    preview.Image = value;
                    ImageStatistics psrc = new ImageStatistics(value);
                    if (psrc != null)
                    {
                        // For a colour image the three channel arrays are loaded and Max is reset
                        // to 0. In every case Values receives the red channel, which is the one
                        // shown for greyscale.
                        if (!psrc.IsGrayscale)
                        {
                            histogram1.Max = 0;
                            histogram1.RedValues = psrc.Red.Values;
                            histogram1.GreenValues = psrc.Green.Values;
                            histogram1.BlueValues = psrc.Blue.Values;
                        }
                        histogram1.Values = psrc.Red.Values;
                    }
                    else
                    {
                        histogram1.Values = null;
                    }
                    this.UpdateHistogram2();
                }
                catch(Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
        }

        /// <summary>
        /// Does no work itself: it records the request time and starts the timer, so several quick
        /// changes lead to one filter run.
        /// </summary>
        public void UpdateHistogram2()
        {
            dateTime = DateTime.Now;
            timerHistogram.Start();
        }

        /// <summary>
        /// Time of the most recent UpdateHistogram2 request, read by the timer to hold the rebuild
        /// back.
        /// </summary>
        DateTime dateTime = DateTime.Now;

        private void timerHistogram_Tick(object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;

            // The rebuild runs only if the last request is more than 100 ms old. Example: a
            // request at 0 ms and a tick at 1000 ms rebuilds. A new request at 950 ms makes 1050 >
            // 1000, so the timer keeps running and the rebuild waits for the next tick.
            if (dateTime.AddMilliseconds(100) < now)
            {
                dateTime = now;
                timerHistogram.Stop();

                try
                {
                    ImageStatistics pdest = null;
                    // The filtered bitmap is needed only for its statistics and is disposed at
                    // once. Without a filter or source, histogram2 is cleared instead.
                    if (filter != null && srcImg != null)
                    {
                        Bitmap bitmap = filter.Apply(srcImg);
                        pdest = new ImageStatistics(bitmap);
                        Utility.DisposeImage(ref bitmap);
                    }

                    if (pdest != null)
                    {
                        if (!pdest.IsGrayscale)
                        {
                            histogram2.Max = 0;
                            histogram2.RedValues = pdest.Red.Values;
                            histogram2.GreenValues = pdest.Green.Values;
                            histogram2.BlueValues = pdest.Blue.Values;
                        }
                        histogram2.Values = pdest.Red.Values;
                    }
                    else
                    {
                        histogram2.Values = null;
                    }

                    // Forces a repaint after the arrays have been replaced.
                    histogram2.Invalidate();
                }
                catch(Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
        }

        private void LevelsForm_Load(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Centres the button panel in panel1 and pins it to the bottom, for example (380 - 328) /
        /// 2 = 26 left and 566 - 40 = 526 top. A minimized window is skipped so its collapsed size
        /// is not used.
        /// </summary>
        private void ResizeForm()
        {
            if (this.WindowState == FormWindowState.Minimized)
                return;

            panel2.Left = (panel1.Width - panel2.Width) / 2;
            panel2.Top = panel1.Bottom - panel2.Height;
        }

        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        private void LevelsForm_Resize(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        private void chkLog_CheckedChanged(object sender, System.EventArgs e)
        {
            // One check box sets the log view for both histograms together.
            histogram1.LogView = histogram2.LogView = chkLogarithmic.Checked;
        }

        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 1, checkBox1.Checked);
            UpdateColor(1);
        }

        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 2, checkBox2.Checked);
            UpdateColor(2);
        }

        private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
        {
            info.SetBoolParameter(this, preview, updating, 3, checkBox3.Checked);
            UpdateColor(3);
        }

        /// <summary>
        /// index 1..3 selects Red, Green or Blue on both histograms. The four level sliders, but
        /// not gamma, get an end colour made of the checked channels; Red and Blue checked gives
        /// (255, 0, 255).
        /// </summary>
        private void UpdateColor(int index)
        {
            if (index == 1)
                histogram1.Red = histogram2.Red = checkBox1.Checked;
            else if (index == 2)
                histogram1.Green = histogram2.Green = checkBox2.Checked;
            else if (index == 3)
                histogram1.Blue = histogram2.Blue = checkBox3.Checked;

            trackBar1.GradientColor2 = trackBar2.GradientColor2 = trackBar4.GradientColor2 = trackBar5.GradientColor2 =
                Color.FromArgb(checkBox1.Checked ? 255 : 0, checkBox2.Checked ? 255 : 0, checkBox3.Checked ? 255 : 0);
            UpdateHistogram2();
        }

        private void trackBar1_SliderMouseUp(object sender, System.EventArgs e)
        {
            trackBar1_SliderMouseUp();
        }

        private void trackBar2_SliderMouseUp(object sender, System.EventArgs e)
        {
            trackBar2_SliderMouseUp();
        }

        private void trackBar3_SliderMouseUp(object sender, System.EventArgs e)
        {
            trackBar3_SliderMouseUp();
        }

        private void trackBar4_SliderMouseUp(object sender, System.EventArgs e)
        {
            trackBar4_SliderMouseUp();
        }

        /// <summary>
        /// The parameterless versions let the color pickers reuse the same update path after
        /// setting a slider in code.
        /// </summary>
        private void trackBar1_SliderMouseUp()
        {
            info.SetIntParameter(this, preview, updating, 1, trackBar1.Value, false);
            // Only input-level changes move the markers on histogram1; gamma and output changes
            // only reschedule histogram2.
            histogram1.SetInputLevels(info);
            UpdateHistogram2();
        }

        private void trackBar2_SliderMouseUp()
        {
            info.SetIntParameter(this, preview, updating, 2, trackBar2.Value, false);
            histogram1.SetInputLevels(info);
            UpdateHistogram2();
        }

        private void trackBar3_SliderMouseUp()
        {
            info.SetIntParameter(this, preview, updating, 3, trackBar3.Value, false);
            UpdateHistogram2();
        }

        private void trackBar4_SliderMouseUp()
        {
            info.SetIntParameter(this, preview, updating, 4, trackBar4.Value, false);
            UpdateHistogram2();
        }

        /// <summary>
        /// No parameterless version exists for trackBar5, so picker 4 calls this event handler
        /// directly.
        /// </summary>
        private void trackBar5_SliderMouseUp(object sender, System.EventArgs e)
        {
            info.SetIntParameter(this, preview, updating, 5, trackBar5.Value, false);
            UpdateHistogram2();
        }

        private void colorAndPicker1_ColorChanged(object sender, System.EventArgs e)
        {
            colorAndPicker_ColorChanged(colorAndPicker1.Color, 1);
        }

        private void colorAndPicker2_ColorChanged(object sender, System.EventArgs e)
        {
            colorAndPicker_ColorChanged(colorAndPicker2.Color, 2);
        }

        private void colorAndPicker3_ColorChanged(object sender, System.EventArgs e)
        {
            colorAndPicker_ColorChanged(colorAndPicker3.Color, 3);
        }

        private void colorAndPicker4_ColorChanged(object sender, System.EventArgs e)
        {
            colorAndPicker_ColorChanged(colorAndPicker4.Color, 4);
        }

        /// <summary>
        /// Averages the picked colour over the channels enabled in info, not in the check boxes.
        /// For example (200, 100, 50) with Red and Blue on gives (200 + 50) / 2 = 125. With no
        /// channel on, count is 0 and nothing changes.
        /// </summary>
        private void colorAndPicker_ColorChanged(Color color, int index)
        {
            int value = 0, count = 0;

            if (info.Bool1)
            {
                value += color.R;
                count++;
            }
            if (info.Bool2)
            {
                value += color.G;
                count++;
            }
            if (info.Bool3)
            {
                value += color.B;
                count++;
            }

            // Pickers 1 and 2 drive the input sliders, and pickers 3 and 4 drive trackBar4 and
            // trackBar5; gamma has no picker.
            if (count != 0)
            {
                if (index == 1)
                {
                    trackBar1.Value = value / count;
                    trackBar1_SliderMouseUp();
                }
                else if (index == 2)
                {
                    trackBar2.Value = value / count;
                    trackBar2_SliderMouseUp();
                }
                else if (index == 3)
                {
                    trackBar4.Value = value / count;
                    trackBar4_SliderMouseUp();
                }
                else if (index == 4)
                {
                    trackBar5.Value = value / count;
                    trackBar5_SliderMouseUp(this, EventArgs.Empty);
                }
            }
        }

        private void btnReset_Click(object sender, System.EventArgs e)
        {
            // Reset goes through the preview; the controls follow when the preview raises
            // RefreshControls.
            preview.Reload();
        }

        private void preview_Help(object sender, System.EventArgs e)
        {
            FormMain.ShowHelp(filter.GetEffectType());
        }

        private void preview_RefreshControls(object sender, System.EventArgs e)
        {
            // Re-runs the setter with the preview's current filter, reloading every control and
            // both histograms after the preview changes the filter.
            Filter = Filter;
        }

        private void preview_RandomValues(object sender, System.EventArgs e)
        {
            
        }
    }
}
