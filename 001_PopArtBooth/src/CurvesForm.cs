/*
 * A dialog for editing a Curves filter: the user picks the RGB or HSB color model, edits control
 * points on the matching curve control, toggles channels and curve smoothing, and each change is
 * written into the filter before the preview is refreshed. A histogram of the filtered image is
 * recomputed after a delay by a timer, not on every change. The caller sets Image, which is cloned
 * into srcImg for the histogram, and Filter; the Filter setter copies control points between the
 * filter and the controls. Init reads the language and localizes the texts. The updating flag
 * stops refreshes and mode handling while the code itself changes control values.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
	public class CurvesForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Stays -1 until Init reads the language from the shared static variables.
        /// </summary>
        private int language = -1;
        /// <summary>
        /// Time of the latest histogram request; timerHistogram_Tick compares against it.
        /// </summary>
        DateTime dateTime = DateTime.Now;
        private System.ComponentModel.IContainer components;

        public CurvesForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            new SortTabIndex().Sort(this);

            Utility.SetWindowSize(this);

            // Both curve controls get the same size and position, so they are stacked and
            // UpdateCurveControls shows only the one for the selected color model.
            curveControlRgb.Size = new Size(260, 260);
            curveControlHsb.Size = new Size(260, 260);
            curveControlRgb.Location = new Point(8, 8);
            curveControlHsb.Location = new Point(8, 8);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The private image copy is disposed whether or not disposing is true.
            Utility.DisposeImage(ref srcImg);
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurvesForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkCurve = new System.Windows.Forms.CheckBox();
            this.lblColorModel = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.chkChannel0 = new System.Windows.Forms.CheckBox();
            this.chkChannel1 = new System.Windows.Forms.CheckBox();
            this.chkChannel2 = new System.Windows.Forms.CheckBox();
            this.lblRemoveControlPoint = new System.Windows.Forms.Label();
            this.curveControlHsb = new PopArtLibrary.CurveControlHsb();
            this.curveControlRgb = new PopArtLibrary.CurveControlRgb();
            this.histogram2 = new PopArtLibrary.Histogram();
            this.timerHistogram = new System.Windows.Forms.Timer(this.components);
            this.preview = new FotoviewLibrary.Preview();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.lblRemoveControlPoint);
            this.panel1.Controls.Add(this.curveControlHsb);
            this.panel1.Controls.Add(this.curveControlRgb);
            this.panel1.Controls.Add(this.histogram2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(516, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(276, 606);
            this.panel1.TabIndex = 58;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnReset);
            this.panel2.Controls.Add(this.cancelButton);
            this.panel2.Controls.Add(this.okButton);
            this.panel2.Location = new System.Drawing.Point(4, 568);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(268, 40);
            this.panel2.TabIndex = 123;
            // 
            // btnReset
            // 
            this.btnReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnReset.Location = new System.Drawing.Point(4, 8);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(92, 23);
            this.btnReset.TabIndex = 112;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cancelButton.Location = new System.Drawing.Point(184, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.TabIndex = 64;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.okButton.Location = new System.Drawing.Point(100, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 23);
            this.okButton.TabIndex = 63;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkCurve);
            this.groupBox1.Controls.Add(this.lblColorModel);
            this.groupBox1.Controls.Add(this.cmbMode);
            this.groupBox1.Controls.Add(this.chkChannel0);
            this.groupBox1.Controls.Add(this.chkChannel1);
            this.groupBox1.Controls.Add(this.chkChannel2);
            this.groupBox1.Location = new System.Drawing.Point(8, 404);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 116);
            this.groupBox1.TabIndex = 113;
            this.groupBox1.TabStop = false;
            // 
            // chkCurve
            // 
            this.chkCurve.AutoSize = true;
            this.chkCurve.Checked = true;
            this.chkCurve.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCurve.Location = new System.Drawing.Point(152, 92);
            this.chkCurve.Name = "chkCurve";
            this.chkCurve.Size = new System.Drawing.Size(54, 17);
            this.chkCurve.TabIndex = 114;
            this.chkCurve.Text = "Curve";
            this.chkCurve.CheckedChanged += new System.EventHandler(this.chkCurve_CheckedChanged);
            // 
            // lblColorModel
            // 
            this.lblColorModel.AutoSize = true;
            this.lblColorModel.Location = new System.Drawing.Point(12, 20);
            this.lblColorModel.Name = "lblColorModel";
            this.lblColorModel.Size = new System.Drawing.Size(63, 13);
            this.lblColorModel.TabIndex = 113;
            this.lblColorModel.Text = "Color Model";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.Items.AddRange(new object[] {
            "RGB",
            "HSB"});
            this.cmbMode.Location = new System.Drawing.Point(152, 16);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size(100, 21);
            this.cmbMode.TabIndex = 111;
            this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
            // 
            // chkChannel0
            // 
            this.chkChannel0.AutoSize = true;
            this.chkChannel0.Checked = true;
            this.chkChannel0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkChannel0.Location = new System.Drawing.Point(12, 44);
            this.chkChannel0.Name = "chkChannel0";
            this.chkChannel0.Size = new System.Drawing.Size(71, 17);
            this.chkChannel0.TabIndex = 106;
            this.chkChannel0.Text = "Channel0";
            this.chkChannel0.CheckedChanged += new System.EventHandler(this.chkChannel0_CheckedChanged);
            // 
            // chkChannel1
            // 
            this.chkChannel1.AutoSize = true;
            this.chkChannel1.Checked = true;
            this.chkChannel1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkChannel1.Location = new System.Drawing.Point(12, 68);
            this.chkChannel1.Name = "chkChannel1";
            this.chkChannel1.Size = new System.Drawing.Size(71, 17);
            this.chkChannel1.TabIndex = 107;
            this.chkChannel1.Text = "Channel1";
            this.chkChannel1.CheckedChanged += new System.EventHandler(this.chkChannel1_CheckedChanged);
            // 
            // chkChannel2
            // 
            this.chkChannel2.AutoSize = true;
            this.chkChannel2.Checked = true;
            this.chkChannel2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkChannel2.Location = new System.Drawing.Point(12, 92);
            this.chkChannel2.Name = "chkChannel2";
            this.chkChannel2.Size = new System.Drawing.Size(71, 17);
            this.chkChannel2.TabIndex = 108;
            this.chkChannel2.Text = "Channel2";
            this.chkChannel2.CheckedChanged += new System.EventHandler(this.chkChannel2_CheckedChanged);
            // 
            // lblRemoveControlPoint
            // 
            this.lblRemoveControlPoint.Location = new System.Drawing.Point(8, 532);
            this.lblRemoveControlPoint.Name = "lblRemoveControlPoint";
            this.lblRemoveControlPoint.Size = new System.Drawing.Size(260, 36);
            this.lblRemoveControlPoint.TabIndex = 115;
            this.lblRemoveControlPoint.Text = "Right Click to remove control point";
            // 
            // curveControlHsb
            // 
            this.curveControlHsb.BackColor = System.Drawing.Color.White;
            this.curveControlHsb.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.curveControlHsb.ControlPoints = new System.Collections.Generic.SortedList<int, int>[] {
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlHsb.ControlPoints"))),
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlHsb.ControlPoints1"))),
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlHsb.ControlPoints2")))};
            this.curveControlHsb.Curve = false;
            this.curveControlHsb.Location = new System.Drawing.Point(8, 8);
            this.curveControlHsb.Name = "curveControlHsb";
            this.curveControlHsb.Size = new System.Drawing.Size(260, 260);
            this.curveControlHsb.TabIndex = 62;
            this.curveControlHsb.ValueChanged += new System.EventHandler(this.curveControlHsb_ValueChanged);
            // 
            // curveControlRgb
            // 
            this.curveControlRgb.BackColor = System.Drawing.Color.White;
            this.curveControlRgb.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.curveControlRgb.ControlPoints = new System.Collections.Generic.SortedList<int, int>[] {
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlRgb.ControlPoints"))),
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlRgb.ControlPoints1"))),
            ((System.Collections.Generic.SortedList<int, int>)(resources.GetObject("curveControlRgb.ControlPoints2")))};
            this.curveControlRgb.Curve = false;
            this.curveControlRgb.Location = new System.Drawing.Point(8, 8);
            this.curveControlRgb.Name = "curveControlRgb";
            this.curveControlRgb.Size = new System.Drawing.Size(260, 260);
            this.curveControlRgb.TabIndex = 0;
            this.curveControlRgb.TabStop = false;
            this.curveControlRgb.ValueChanged += new System.EventHandler(this.curveControlRgb_ValueChanged);
            // 
            // histogram2
            // 
            this.histogram2.BackColor = System.Drawing.SystemColors.Control;
            this.histogram2.Blue = true;
            this.histogram2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.histogram2.Green = true;
            this.histogram2.Location = new System.Drawing.Point(8, 272);
            this.histogram2.Max = 0;
            this.histogram2.Name = "histogram2";
            this.histogram2.Red = true;
            this.histogram2.Size = new System.Drawing.Size(260, 124);
            this.histogram2.TabIndex = 122;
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
            this.preview.Size = new System.Drawing.Size(516, 606);
            this.preview.TabIndex = 61;
            this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
            this.preview.Help += new System.EventHandler(this.preview_Help);
            this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
            this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
            // 
            // CurvesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 606);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CurvesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Curves";
            this.Load += new System.EventHandler(this.CurvesForm_Load);
            this.Resize += new System.EventHandler(this.CurvesForm_Resize);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public void Init()
        {
            language = FormMain.staticVariables.language;

            cancelButton.Text = LP.Text(language, LanguageItem.idCancel);
            preview.Init(FormMain.staticVariables);
            Text = LP.Name(language, EffectType.efCurves);
            lblColorModel.Text = LP.Text(language, LanguageItem.idColorModel);
            btnReset.Text = LP.Text(language, LanguageItem.idReset);
            chkCurve.Text = LP.Text(language, LanguageItem.idCurve);
            lblRemoveControlPoint.Text = LP.Text(language, LanguageItem.idRemoveControlPoint);

            updating = true;
            try
            {
                // Keeps the current model across refilling the list; Math.Max turns -1 (nothing
                // selected yet) into 0, so the first Init selects RGB.
                int t = Math.Max(0, cmbMode.SelectedIndex);
                // Clearing and reselecting can raise SelectedIndexChanged; updating is set above
                // so cmbMode_SelectedIndexChanged returns without touching the filter.
                cmbMode.Items.Clear();
                cmbMode.Items.AddRange(new object[] {
                    LP.Text(language, LanguageItem.idColorModeRgb),
                    LP.Text(language, LanguageItem.idColorModeHsb)});
                cmbMode.SelectedIndex = t;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Reset after the try/catch so the flag is cleared even when localization fails.
            updating = false;
        }

        /// <summary>
        /// Null until Filter is set; the refresh, mode, channel, curve and ValueChanged handlers
        /// dereference it without a check, so Filter must be assigned before the dialog is used.
        /// </summary>
        Curves filter = null;
        bool updating = false;
        Bitmap srcImg = null;

        public IFilter Filter
        {
            get
            {
                return filter;
			}
			set
			{
				// The cast throws if the value is not a Curves filter; the controls and the filter's
				// points are then matched as on a preview refresh.
				filter = (Curves)value;
				Utility.GetIcon(FormMain.staticVariables, this, filter);
				preview.Filter = filter;
                preview_RefreshControls(this, EventArgs.Empty);
            }
        }

        System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		public Bitmap Image
		{
			set
			{
                // The previous copy is disposed before the new clone replaces it. The preview gets
                // the caller's bitmap, while srcImg is an owned copy used only to build the
                // histogram; a null value throws at Clone.
                Utility.DisposeImage(ref srcImg);
                srcImg = (Bitmap)value.Clone();
                preview.Image = value;
			}
		}
        Preview preview;
		private CurveControlRgb curveControlRgb;
		private System.Windows.Forms.CheckBox chkChannel0;
		private System.Windows.Forms.CheckBox chkChannel2;
		private System.Windows.Forms.CheckBox chkChannel1;
        private System.Windows.Forms.ComboBox cmbMode;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblColorModel;
        private CurveControlHsb curveControlHsb;
        private System.Windows.Forms.CheckBox chkCurve;
        private System.Windows.Forms.Label lblRemoveControlPoint;
        Histogram histogram2;
        private System.Windows.Forms.Timer timerHistogram;
        private System.Windows.Forms.Panel panel2;

        /// <summary>
        /// Each call records the request time and starts the timer (interval 1000 ms); the actual
        /// work happens in timerHistogram_Tick.
        /// </summary>
        public void UpdateHistogram2()
        {
            dateTime = DateTime.Now;
            timerHistogram.Start();
        }
        private void timerHistogram_Tick(object sender, EventArgs e)
        {
            DateTime dt = DateTime.Now;
            // A tick that comes less than 100 ms after the latest request returns without stopping
            // the timer, so the work moves to the next tick; for example, a request at 950 ms
            // skips the tick at 1000 ms and is handled at 2000 ms.
            if (dateTime.AddMilliseconds(100) >= dt) return;
            dateTime = dt;
            timerHistogram.Stop();
            try
            {
                ImageStatistics stat = null;
                if (filter != null && srcImg != null)
                {
                    // The filter is applied to a new bitmap each time, which is disposed once its
                    // statistics are built.
                    Bitmap bmp = filter.Apply(srcImg);
                    stat = new ImageStatistics(bmp);
                    Utility.DisposeImage(ref bmp);
                }
                if (stat != null)
                {
                    // Per-channel arrays are set only for color images, with Max reset to 0;
                    // Values is always set to the red channel, and grayscale images get only that.
                    if (!stat.IsGrayscale)
                    {
                        histogram2.Max = 0;
                        histogram2.RedValues = stat.Red.Values;
                        histogram2.GreenValues = stat.Green.Values;
                        histogram2.BlueValues = stat.Blue.Values;
                    }
                    histogram2.Values = stat.Red.Values;
                }
                else
                {
                    // With no filter or no source image, the histogram is cleared.
                    histogram2.Values = null;
                }
                histogram2.Invalidate();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void preview_Help(object sender, System.EventArgs e)
        {
            FormMain.ShowHelp(EffectType.efCurves);
        }

        private void CurvesForm_Load(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        void ResizeForm()
        {
            // Panel sizes are meaningless while minimized, so layout is skipped.
            if (WindowState == FormWindowState.Minimized) return;

            // Centers the button panel horizontally and pins it to the bottom of panel1.
            panel2.Left = (panel1.Width - panel2.Width) / 2;
            panel2.Top = panel1.Bottom - panel2.Height;
        }

        private void preview_RandomValues(object sender, System.EventArgs e)
        {

        }

        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void CurvesForm_Resize(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        private void preview_RefreshControls(object sender, System.EventArgs e)
        {
            // If the filter already holds both point sets, they are shown in the controls;
            // otherwise the filter takes the controls' current points, which come from the
            // designer resources. Either way the controls are then matched to the mode, channels
            // and curve flag.
            if (filter.controlPointsRgb != null && filter.controlPointsHsb != null)
            {
                curveControlRgb.ControlPoints = filter.controlPointsRgb;
                curveControlHsb.ControlPoints = filter.controlPointsHsb;
            }
            else
            {
                filter.SetControlPoints(curveControlRgb.ControlPoints, curveControlHsb.ControlPoints);
            }
            UpdateCurveControls();
        }

        private void chkChannel0_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateChannels(0, chkChannel0.Checked);
        }

        private void chkChannel1_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateChannels(1, chkChannel1.Checked);
        }

        private void chkChannel2_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateChannels(2, chkChannel2.Checked);
        }

        private void btnReset_Click(object sender, System.EventArgs e)
        {
            ResetControlPoints();
        }

        /// <summary>
        /// reset control points
        /// </summary>
        private void ResetControlPoints()
        {
            // Index 1 is HSB; any other index, including -1, is treated as RGB. Only the control
            // for the current model is reset.
            if (cmbMode.SelectedIndex == 1)
            {
                curveControlHsb.ResetControlPoints();
            }
            else
            {
                curveControlRgb.ResetControlPoints();
            }
        }

        private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the changes Init makes while refilling the list.
            if (updating) return;
            UpdateCurveControls();
        }

        /// <summary>
        /// Update curve controls
        /// </summary>
        private void UpdateCurveControls()
        {
            // Setting the Checked properties below raises the CheckedChanged handlers; with
            // updating set they skip their own refresh, and one refresh runs at the end.
            updating = true;
            try
            {
                if (cmbMode.SelectedIndex == 1) // HSB
                {
                    // In HSB mode the filter's transfer mode is ctHue.
                    filter.ColorTransferMode = ColorTransferMode.ctHue;
                    curveControlRgb.Visible = false;
                    curveControlHsb.Visible = true;

                    chkChannel0.Text = LP.Text(language, LanguageItem.idHue);
                    chkChannel1.Text = LP.Text(language, LanguageItem.idSaturation);
                    chkChannel2.Text = LP.Text(language, LanguageItem.idBrightness);
                }
                else
                {
                    filter.ColorTransferMode = ColorTransferMode.ctRgb;
                    curveControlRgb.Visible = true;
                    curveControlHsb.Visible = false;

                    chkChannel0.Text = LP.Text(language, LanguageItem.idRed);
                    chkChannel1.Text = LP.Text(language, LanguageItem.idGreen);
                    chkChannel2.Text = LP.Text(language, LanguageItem.idBlue);
                }
                // Each checkbox takes its state from the filter; the resulting UpdateChannels call
                // writes the same value back into the visible control and the filter.
                chkChannel0.Checked = filter.GetSelected(0);
                chkChannel1.Checked = filter.GetSelected(1);
                chkChannel2.Checked = filter.GetSelected(2);
                chkCurve.Checked = filter.Curve;
                // Called directly because assigning chkCurve.Checked raises no event when the
                // value is unchanged.
                UpdateCurve(chkCurve.Checked);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Cleared after the try/catch, so the preview and histogram are refreshed even if an
            // error was shown.
            updating = false;
            preview.RefreshFilter();
            UpdateHistogram2();
        }

        /// <summary>
        /// Update channel(0-2)
        /// </summary>
        private void UpdateChannels(int channel, bool val)
        {
            // The channel selection is set on the control for the current model only; the filter
            // always receives it.
            if (cmbMode.SelectedIndex == 1)
            {
                curveControlHsb.SetSelected(channel, val);
            }
            else
            {
                curveControlRgb.SetSelected(channel, val);
            }
            filter.SetSelected(channel, val);
            // While UpdateCurveControls is setting the checkboxes, the refresh is left to it.
            if (!updating)
            {
                preview.RefreshFilter();
                UpdateHistogram2();
            }
        }

        private void curveControlRgb_ValueChanged(object sender, System.EventArgs e)
        {
            // Both point sets are passed whichever control changed, so the filter always holds the
            // RGB and HSB points together.
            filter.SetControlPoints(curveControlRgb.ControlPoints, curveControlHsb.ControlPoints);
            preview.RefreshFilter();
            UpdateHistogram2();
        }

        private void curveControlHsb_ValueChanged(object sender, EventArgs e)
        {
            filter.SetControlPoints(curveControlRgb.ControlPoints, curveControlHsb.ControlPoints);
            preview.RefreshFilter();
            UpdateHistogram2();
        }

        private void chkCurve_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCurve(chkCurve.Checked);
        }

        /// <summary>
        /// Update Curve
        /// </summary>
        private void UpdateCurve(bool val)
        {
            // Same model selection as ResetControlPoints: index 1 is HSB, anything else RGB.
            if (cmbMode.SelectedIndex==1)
            {
                curveControlHsb.Curve = val;
            }
            else
            {
                curveControlRgb.Curve = val;
            }
            filter.Curve = val;
            if (!updating)
            {
                preview.RefreshFilter();
                UpdateHistogram2();
            }
        }
    }
}
