/*
 * Shows a filter preview above a panel of parameter controls, and the derived dialogs differ only
 * in how many sliders, check boxes, colours and lists they have and whether they have a text
 * field. InitializeComponent creates those controls from the counts, lays them out in rows and
 * wires each kind to one shared handler. That handler finds the parameter number from the
 * control's index in its array plus one. Setting Filter loads every control from the filter's
 * FilterInfo while the updating flag is set. The handlers then hand each change, with the preview
 * and that flag, to the FilterInfo. A colour can also be picked from any screen pixel: a pick
 * button captures the mouse, mouse moves show the pixel under the cursor, and the next mouse-down
 * ends the pick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FotoviewLibrary;
using AdobeColorPicker;

namespace PopArtBooth
{
    /// <summary>Previews one filter and edits its parameters; the numbered dialogs derive from it.</summary>
    public class PreviewForm4 : System.Windows.Forms.Form
    {
        private StaticVariables staticVariables;
        private HelpDelegate helpDelegate;
        /// <summary>
        /// Filter as last assigned through the Filter setter; preview_Help asks it for the effect
        /// type.
        /// </summary>
        private IFilter filter;
        /// <summary>
        /// One colour dialog for the whole form, created black and shared by every colour button
        /// through Util.SetColor.
        /// </summary>
        private ColorPickerForm colorPickerForm;

        /// <summary>
        /// Parameter description taken from the filter each time Filter is set; every parameter
        /// handler goes through it, so they depend on Filter having been set first.
        /// </summary>
        private FotoviewLibrary.FilterInfo info;
        private Cursor cursorColorPick;
        /// <summary>The colour (from 1) being picked from the screen, 0 while none is.</summary>
        private int pickColor;
        /// <summary>
        /// Set only inside the Filter setter; txtString_TextChanged returns while it is true, and
        /// the other handlers pass it on to FilterInfo.
        /// </summary>
        private bool updating;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private Preview preview;
        /// <summary>Parameter n (from 1) of each kind is at index n - 1.</summary>
        private MyTrackbar[] trackBars;
        /// <summary>
        /// Follow the same index rule as trackBars; lblColors, btnPicks and colorButtons are
        /// parallel, as are cmbLists and lblLists.
        /// </summary>
        private System.Windows.Forms.CheckBox[] checkBoxes;
        private System.Windows.Forms.Label[] lblColors;
        private System.Windows.Forms.Button[] btnPicks;
        private System.Windows.Forms.Button[] colorButtons;
        private System.Windows.Forms.ComboBox[] cmbLists;
        private System.Windows.Forms.Label[] lblLists;
        /// <summary>Null in a dialog without a text.</summary>
        private System.Windows.Forms.Label lblString;
        /// <summary>
        /// Null together with lblString; the Filter setter tests only this one for both.
        /// </summary>
        private System.Windows.Forms.TextBox txtString;
        /// <summary>
        /// Floating swatch that follows the cursor while a colour is picked and is hidden again by
        /// any mouse-down.
        /// </summary>
        private FotoviewLibrary.Controls.ColorPick colorPick;
        private FotoviewLibrary.Controls.BrushControl brushControl;
        private System.ComponentModel.Container components = null;

        /// <summary>The screen pixel at p as a COLORREF, red in the low byte.</summary>
        private static int GetPixel(Point p)
        {
            Color c = FotoviewLibrary.Controls.ColorAndPicker.ScreenColor(p);
            // For example R 0x12, G 0x34, B 0x56 packs to 0x563412.
            return c.R | c.G << 8 | c.B << 16;
        }

        #region Create, init and close
        /// <summary>
        /// Four sliders, two check boxes, two colours, two lists and no text field.
        /// </summary>
        public PreviewForm4(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : this(staticVariables, helpDelegate, 4, 2, 2, 2, false)
        {
        }

        /// <summary>
        /// Each count sizes one control array and may be zero; text decides whether lblString and
        /// txtString exist at all.
        /// </summary>
        protected PreviewForm4(StaticVariables staticVariables, HelpDelegate helpDelegate, int ints, int bools, int colors, int lists, bool text)
        {
            this.staticVariables = staticVariables;
            this.helpDelegate = helpDelegate;
            colorPickerForm = new ColorPickerForm(Color.Black, staticVariables);

            InitializeComponent(ints, bools, colors, lists, text);

            new SortTabIndex().Sort(this);

            // Keeps the floating swatch drawn above the preview that fills the form.
            colorPick.BringToFront();
            // The height grows with the control panel. With the default counts, panel1 is 260
            // high, so the requested size is 700 by 600 - 208 + 260 = 652.
            Utility.SetWindowSize(this, 700, 600 - 208 + panel1.Height);

            cursorColorPick = Settings.CURSOR_COLORPICKER;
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

        /// <summary>
        /// Builds every array from the counts, then stacks bands in groupBox1: sliders 28 pixels
        /// apart from y 16, check boxes 24 apart two a row, colours 28 apart two a row, lists in
        /// one row, then the text, with the brush control top right. With the defaults (4, 2, 2, 2,
        /// no text) the bands start at 128, 156 and 184, the group is 216 high (never under 104),
        /// the buttons sit at 228 and the panel is 260. Sliders get tab indexes 1 to ints; the rest
        /// count up from 20.
        /// </summary>
        private void InitializeComponent(int ints, int bools, int colors, int lists, bool text)
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxes = new System.Windows.Forms.CheckBox[bools];
            for (int i = 0; i < bools; i++)
                this.checkBoxes[i] = new System.Windows.Forms.CheckBox();
            this.lblColors = new System.Windows.Forms.Label[colors];
            this.btnPicks = new System.Windows.Forms.Button[colors];
            this.colorButtons = new System.Windows.Forms.Button[colors];
            for (int i = 0; i < colors; i++)
            {
                this.lblColors[i] = new System.Windows.Forms.Label();
                this.btnPicks[i] = new System.Windows.Forms.Button();
                this.colorButtons[i] = new System.Windows.Forms.Button();
            }
            this.cmbLists = new System.Windows.Forms.ComboBox[lists];
            this.lblLists = new System.Windows.Forms.Label[lists];
            for (int i = 0; i < lists; i++)
            {
                this.cmbLists[i] = new System.Windows.Forms.ComboBox();
                this.lblLists[i] = new System.Windows.Forms.Label();
            }
            if (text)
            {
                this.lblString = new System.Windows.Forms.Label();
                this.txtString = new System.Windows.Forms.TextBox();
            }
            this.panel2 = new System.Windows.Forms.Panel();
            this.colorPick = new FotoviewLibrary.Controls.ColorPick();
            this.preview = new FotoviewLibrary.Preview();
            this.brushControl = new FotoviewLibrary.Controls.BrushControl();
            this.trackBars = new FotoviewLibrary.MyTrackbar[ints];
            for (int i = ints - 1; i >= 0; i--)
                this.trackBars[i] = new FotoviewLibrary.MyTrackbar();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Layout
            // 
            // Left of the brush control, in rows: sliders, then check boxes, colours and lists two a row, then the text.
            int boolsY = 16 + 28 * ints;
            int colorsY = boolsY + 24 * ((bools + 1) / 2) + 4;
            int listsY = colorsY + 28 * ((colors + 1) / 2);
            int textY = listsY + 28;
            int groupHeight = Math.Max(textY + (text ? 28 : 0) + 4, 104);
            int buttonsY = 4 + groupHeight + 8;
            int panelHeight = buttonsY + 32;
            int tabIndex = 20;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, panelHeight);
            this.panel1.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(296, buttonsY);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(212, buttonsY);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // groupBox1
            // 
            for (int i = 0; i < bools; i++)
                this.groupBox1.Controls.Add(this.checkBoxes[i]);
            for (int i = 0; i < colors; i++)
            {
                this.groupBox1.Controls.Add(this.lblColors[i]);
                this.groupBox1.Controls.Add(this.btnPicks[i]);
                this.groupBox1.Controls.Add(this.colorButtons[i]);
            }
            this.groupBox1.Controls.Add(this.brushControl);
            for (int i = 0; i < lists; i++)
            {
                this.groupBox1.Controls.Add(this.cmbLists[i]);
                this.groupBox1.Controls.Add(this.lblLists[i]);
            }
            if (text)
            {
                this.groupBox1.Controls.Add(this.lblString);
                this.groupBox1.Controls.Add(this.txtString);
            }
            for (int i = ints - 1; i >= 0; i--)
                this.groupBox1.Controls.Add(this.trackBars[i]);
            this.groupBox1.Location = new System.Drawing.Point(8, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, groupHeight);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            // 
            // checkBoxes
            // 
            for (int i = 0; i < bools; i++)
            {
                this.checkBoxes[i].Location = new System.Drawing.Point(8 + 232 * (i % 2), boolsY + 24 * (i / 2) + 4);
                this.checkBoxes[i].Name = "checkBox" + (i + 1);
                this.checkBoxes[i].Size = new System.Drawing.Size(224, 20);
                this.checkBoxes[i].TabIndex = tabIndex++;
                this.checkBoxes[i].Text = "checkBox" + (i + 1);
                this.checkBoxes[i].CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            }
            for (int i = 0; i < colors; i++)
            {
                int x = 8 + 232 * (i % 2);
                int y = colorsY + 28 * (i / 2);
                // 
                // colorButtons
                // 
                this.colorButtons[i].BackColor = System.Drawing.Color.White;
                this.colorButtons[i].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.colorButtons[i].Location = new System.Drawing.Point(x, y);
                this.colorButtons[i].Name = "button" + (i + 1);
                this.colorButtons[i].Size = new System.Drawing.Size(22, 22);
                this.colorButtons[i].TabIndex = tabIndex++;
                this.colorButtons[i].UseVisualStyleBackColor = false;
                this.colorButtons[i].BackColorChanged += new System.EventHandler(this.button_BackColorChanged);
                this.colorButtons[i].Click += new System.EventHandler(this.button_Click);
                // 
                // btnPicks
                // 
                this.btnPicks[i].BackColor = System.Drawing.SystemColors.Control;
                this.btnPicks[i].FlatStyle = System.Windows.Forms.FlatStyle.Popup;
                this.btnPicks[i].Location = new System.Drawing.Point(x + 28, y);
                this.btnPicks[i].Name = "btnPick" + (i + 1);
                this.btnPicks[i].Size = new System.Drawing.Size(22, 22);
                this.btnPicks[i].TabIndex = tabIndex++;
                this.btnPicks[i].UseVisualStyleBackColor = false;
                this.btnPicks[i].Click += new System.EventHandler(this.btnPick_Click);
                // 
                // lblColors
                // 
                this.lblColors[i].AutoSize = true;
                this.lblColors[i].Location = new System.Drawing.Point(x + 56, y + 4);
                this.lblColors[i].Name = "lblColor" + (i + 1);
                this.lblColors[i].Size = new System.Drawing.Size(37, 13);
                this.lblColors[i].TabIndex = tabIndex++;
                this.lblColors[i].Text = "Color" + (i + 1);
            }
            for (int i = 0; i < lists; i++)
            {
                int x = 8 + 232 * (i % 2);
                // 
                // lblLists
                // 
                this.lblLists[i].AutoSize = true;
                this.lblLists[i].Location = new System.Drawing.Point(x, listsY + 4);
                this.lblLists[i].Name = "lblList" + (i + 1);
                this.lblLists[i].Size = new System.Drawing.Size(39, 13);
                this.lblLists[i].TabIndex = tabIndex++;
                this.lblLists[i].Text = "lblList" + (i + 1);
                // 
                // cmbLists
                // 
                this.cmbLists[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.cmbLists[i].Location = new System.Drawing.Point(x + 92, listsY);
                this.cmbLists[i].Name = "cmbList" + (i + 1);
                this.cmbLists[i].Size = new System.Drawing.Size(128, 21);
                this.cmbLists[i].TabIndex = tabIndex++;
                this.cmbLists[i].SelectedIndexChanged += new System.EventHandler(this.cmbList_SelectedIndexChanged);
            }
            if (text)
            {
                // 
                // lblString
                // 
                this.lblString.AutoSize = true;
                this.lblString.Location = new System.Drawing.Point(8, textY + 4);
                this.lblString.Name = "lblString";
                this.lblString.Size = new System.Drawing.Size(39, 13);
                this.lblString.TabIndex = tabIndex++;
                this.lblString.Text = "lblString";
                // 
                // txtString
                // 
                this.txtString.Location = new System.Drawing.Point(100, textY);
                this.txtString.Name = "txtString";
                this.txtString.Size = new System.Drawing.Size(364, 20);
                this.txtString.TabIndex = tabIndex++;
                this.txtString.TextChanged += new System.EventHandler(this.txtString_TextChanged);
            }
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 360);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(692, panelHeight);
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
            this.brushControl.TabIndex = tabIndex++;
            this.brushControl.ValuesChanged += new System.EventHandler(this.brushControl_ValuesChanged);
            // 
            // trackBars
            // 
            for (int i = ints - 1; i >= 0; i--)
            {
                this.trackBars[i].GradientColor1 = System.Drawing.Color.Black;
                this.trackBars[i].GradientColor2 = System.Drawing.Color.White;
                this.trackBars[i].Location = new System.Drawing.Point(8, 16 + 28 * i);
                this.trackBars[i].Name = "trackBar" + (i + 1);
                this.trackBars[i].Size = new System.Drawing.Size(464, 24);
                this.trackBars[i].TabIndex = i + 1;
                this.trackBars[i].ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
                this.trackBars[i].SliderMouseUp += new System.EventHandler(this.trackBar_SliderMouseUp);
            }
            // 
            // PreviewForm4
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(692, 360 + panelHeight);
            this.Controls.Add(this.colorPick);
            this.Controls.Add(this.preview);
            this.Controls.Add(this.panel2);
            this.Name = this.GetType().Name;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = this.GetType().Name;
            this.Load += new System.EventHandler(this.PreviewForm4_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewForm4_MouseDown);
            this.Resize += new System.EventHandler(this.PreviewForm4_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewForm4_MouseMove);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region Properties
        /// <summary>
        /// Write-only; hands the bitmap to the preview.
        /// </summary>
        public Bitmap Image
        {
            set
            {
                preview.Image = value;
            }
        }

        /// <summary>
        /// The getter reads the preview's filter, which the setter assigns, so Filter = Filter
        /// reloads all controls from the same filter.
        /// </summary>
        public IFilter Filter
        {
            get { return preview.Filter; }
            set
            {
                filter = value;
                // Read before any control is touched, because the Init calls below and any handler
                // they raise use it.
                info = filter.GetFilterInfo();

                // Keeps the handlers from taking the loading of values for edits.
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
                // Each Init call gets parameter number i + 1, which the handlers get back as
                // Array.IndexOf plus one.
                for (int i = 0; i < trackBars.Length; i++)
                    info.InitIntParameter(i + 1, language, trackBars[i]);
                for (int i = 0; i < checkBoxes.Length; i++)
                    info.InitBoolParameter(i + 1, language, checkBoxes[i]);
                for (int i = 0; i < colorButtons.Length; i++)
                    info.InitColorParameter(i + 1, language, lblColors[i], colorButtons[i], btnPicks[i]);
                for (int i = 0; i < cmbLists.Length; i++)
                    info.InitListParameter(i + 1, language, lblLists[i], cmbLists[i]);

                if (txtString != null)
                {
                    // Hides the text row when the filter has no string parameter, even in a dialog
                    // that built one.
                    lblString.Visible = txtString.Visible = info.stringPar != null;
                    if (info.stringPar != null)
                    {
                        lblString.Text = info.stringPar.Name(language);
                        txtString.Text = info.stringPar.Value;
                    }
                }

                updating = false;
            }
        }
        #endregion

        #region Private methods
        private void PreviewForm4_Resize(object sender, System.EventArgs e)
        {
            ResizeForm();
        }

        /// <summary>
        /// Keeps panel2 as tall as panel1 and centres panel1 across it. For example, panel2 692
        /// wide and panel1 584 wide put panel1 at x 54. Skipped while minimized.
        /// </summary>
        private void ResizeForm()
        {
            if (this.WindowState == FormWindowState.Minimized)
                return;

            panel2.Height = panel1.Height;
            panel1.Location = new Point((panel2.Width - panel1.Width) / 2, 0);
        }

        private void PreviewForm4_Load(object sender, System.EventArgs e)
        {
            // Centres the panel at load as well as on each resize.
            ResizeForm();
        }

        private void preview_RefreshForm(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        // Boolean parameters

        private void checkBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // For example, the second box in checkBoxes sets parameter 2.
            info.SetBoolParameter(this, preview, updating, Array.IndexOf(checkBoxes, checkBox) + 1, checkBox.Checked);
        }

        // Integer parameters

        private void trackBar_ValueChanged(object sender, System.EventArgs e)
        {
            MyTrackbar trackBar = (MyTrackbar)sender;
            // Passes true on every value change, while trackBar_SliderMouseUp passes the same
            // value with false once the slider is released.
            info.SetIntParameter(this, preview, updating, Array.IndexOf(trackBars, trackBar) + 1, trackBar.Value, true);
        }

        private void trackBar_SliderMouseUp(object sender, System.EventArgs e)
        {
            MyTrackbar trackBar = (MyTrackbar)sender;
            info.SetIntParameter(this, preview, updating, Array.IndexOf(trackBars, trackBar) + 1, trackBar.Value, false);
        }

        // Color parameters

        private void button_Click(object sender, System.EventArgs e)
        {
            // Any change it makes to the button's BackColor reaches the filter through
            // button_BackColorChanged.
            Util.SetColor(updating, colorPickerForm, (Button)sender);
        }

        /// <summary>Starts picking the button's colour from the screen.</summary>
        private void btnPick_Click(object sender, System.EventArgs e)
        {
            // A pick click while another pick is running is ignored.
            if (pickColor == 0)
            {
                // Stored from 1 because 0 means no pick is running.
                pickColor = Array.IndexOf(btnPicks, sender) + 1;

                // Capturing the mouse lets a colour be picked outside the dialog (e.X, e.Y can be negative).
                this.Capture = true;
                this.Cursor = cursorColorPick;
            }
        }

        private void button_BackColorChanged(object sender, System.EventArgs e)
        {
            Button button = (Button)sender;
            // Runs for colours chosen in the dialog and for screen picks alike, since both change
            // BackColor.
            info.SetColorParameter(this, preview, updating, Array.IndexOf(colorButtons, button) + 1, button.BackColor);
        }

        private void PreviewForm4_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (pickColor == 0)
                return;

            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // Converted to screen coordinates because the captured mouse may be outside
                    // the form.
                    int rgb = GetPixel(this.PointToScreen(new Point(e.X, e.Y)));

                    // GetPixel returns a COLORREF with red in the low byte.
                    Color color = Color.FromArgb(rgb & 0X000000FF, (rgb & 0X0000FF00) >> 8, (rgb & 0X00FF0000) >> 16);

                    // A colour different from the current one raises button_BackColorChanged,
                    // which passes it to the filter.
                    colorButtons[pickColor - 1].BackColor = color;
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
            }
            // Any mouse-down ends the pick; only a left click samples a colour.
            pickColor = 0;
            this.Capture = false;
            this.Cursor = Cursors.Default;
            colorPick.Visible = false;
        }

        private void PreviewForm4_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (pickColor == 0)
                return;

            try
            {
                int rgb = GetPixel(this.PointToScreen(new Point(e.X, e.Y)));

                // Puts the swatch 16 pixels right of and below the cursor, and flips it left or up
                // when it would cross the client edge. For example, with a 692-wide client and the
                // 184-wide swatch, x 600 is past 508, so the swatch goes to 600 - 184 - 16 = 400.
                colorPick.Location = new Point(
                    (e.X + 16) > (this.ClientRectangle.Width - colorPick.Width) ? (e.X - colorPick.Width - 16) : e.X + 16,
                    (e.Y + 16) > (this.ClientRectangle.Height - colorPick.Height) ? (e.Y - colorPick.Height - 20) : e.Y + 16);
                // Takes the packed value as is, red in the low byte.
                colorPick.color = rgb;
                colorPick.Visible = true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void cmbList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboBox cmbList = (ComboBox)sender;
            // SelectedIndex is passed unchanged, -1 included when nothing is selected.
            info.SetListParameter(this, preview, updating, Array.IndexOf(cmbLists, cmbList) + 1, cmbList.SelectedIndex);
        }

        private void txtString_TextChanged(object sender, System.EventArgs e)
        {
            // Unlike the other handlers, this one sets the value and refreshes the preview itself.
            if (updating || info.stringPar == null)
                return;
            try
            {
                info.stringPar.Value = txtString.Text;
                preview.RefreshFilter();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        private void brushControl_ValuesChanged(object sender, System.EventArgs e)
        {
            this.Refresh();
            // Goes through the Filter getter, that is the preview's filter, which after the setter
            // is the same object as the filter field.
            Filter.SetBrushIndex(brushControl.SelectedIndex);
            Filter.SetBrushInvert(brushControl.Invert);

            preview.RefreshFilter();
        }

        private void preview_Help(object sender, System.EventArgs e)
        {
            try
            {
                // Without a help delegate, the Help event does nothing.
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
            // Reassigning the filter reloads every control from it.
            this.Filter = this.Filter;
        }
        #endregion
    }
}
