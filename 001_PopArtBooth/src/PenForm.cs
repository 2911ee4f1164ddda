/*
 * A line style dialog that edits a private clone of a BrushPen's pen and shows the result as a
 * zigzag in a sample box. Init must run before the dialog is used: it localizes the texts, clones
 * the pen and loads every control while the updating flag is set. After that, each width, dash or
 * join handler writes to the clone and repaints the sample. The two colours and the gap check box
 * are never written back to the clone by the handlers; the caller reads them from the public
 * controls, and painting copies the main colour onto the clone. The form disposes the clone.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FotoviewLibrary;
using FotoviewLibrary.Controls;

namespace PopArtBooth
{
	/// <summary>Line style dialog for a BrushPen.</summary>
	public class PenForm : Form
	{
		/// <summary>
		/// Stays -1 until Init copies the current language from staticVariables.
		/// </summary>
		int                      language = -1;
		StaticVariables          staticVariables;
		HelpDelegate             helpDelegate;
		bool                     antialias;
		/// <summary>
		/// True while Init loads the controls, so the change handlers fired by that loading return
		/// without touching the pen.
		/// </summary>
		bool                     updating;

		/// <summary>A copy of the pen given to Init.</summary>
		public Pen pen = null;

		/// <summary>The item index picks the value.</summary>
		static readonly DashStyle[] DASH_STYLES = new DashStyle[] { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot };
		/// <summary>
		/// The combo item index picks the value, so the order must match the items added in the
		/// constructor.
		/// </summary>
		static readonly LineJoin[] LINE_JOINS = new LineJoin[] { LineJoin.Miter, LineJoin.Bevel, LineJoin.Round };

		private System.Windows.Forms.PictureBox picSample;
		private FotoviewLibrary.MyTrackbar trackWidth;
		private System.Windows.Forms.Label lblLineStyle;
		private System.Windows.Forms.ComboBox cmbDashStyle;
		private System.Windows.Forms.ComboBox cmbLineJoin;
		private System.Windows.Forms.Label lblColor;
		public FotoviewLibrary.Controls.ColorAndPicker colorAndPicker1;
		public System.Windows.Forms.CheckBox chkUseGapColor;
		public FotoviewLibrary.Controls.ColorAndPicker colorAndPicker2;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button btnHelp;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PenForm(StaticVariables staticVariables, HelpDelegate helpDelegate)
		{
			this.staticVariables = staticVariables;
			this.helpDelegate = helpDelegate;

			InitializeComponent();

			new SortTabIndex().Sort(this);

			Utility.GetIcon(staticVariables, this, EffectType.ClipArtPen);

			// Items are added in the same order as the arrays, which keeps combo index and array
			// index equal.
			foreach (DashStyle dashStyle in DASH_STYLES)
			{
				cmbDashStyle.Items.Add(dashStyle.ToString());
			}
			foreach (LineJoin lineJoin in LINE_JOINS)
			{
				cmbLineJoin.Items.Add(lineJoin.ToString());
			}
			colorAndPicker1.Init(staticVariables);
			colorAndPicker2.Init(staticVariables);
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
				if (pen != null)
				{
					pen.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.picSample = new System.Windows.Forms.PictureBox();
			this.trackWidth = new FotoviewLibrary.MyTrackbar();
			this.lblLineStyle = new System.Windows.Forms.Label();
			this.cmbDashStyle = new System.Windows.Forms.ComboBox();
			this.cmbLineJoin = new System.Windows.Forms.ComboBox();
			this.lblColor = new System.Windows.Forms.Label();
			this.colorAndPicker1 = new FotoviewLibrary.Controls.ColorAndPicker();
			this.chkUseGapColor = new System.Windows.Forms.CheckBox();
			this.colorAndPicker2 = new FotoviewLibrary.Controls.ColorAndPicker();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.picSample)).BeginInit();
			this.SuspendLayout();
			// 
			// picSample
			// 
			this.picSample.BackColor = System.Drawing.Color.White;
			this.picSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picSample.Location = new System.Drawing.Point(8, 8);
			this.picSample.Name = "picSample";
			this.picSample.Size = new System.Drawing.Size(404, 64);
			this.picSample.TabIndex = 0;
			this.picSample.TabStop = false;
			this.picSample.Paint += new System.Windows.Forms.PaintEventHandler(this.picSample_Paint);
			// 
			// trackWidth
			// 
			this.trackWidth.GradientColor1 = System.Drawing.Color.Black;
			this.trackWidth.GradientColor2 = System.Drawing.Color.White;
			this.trackWidth.Location = new System.Drawing.Point(8, 80);
			this.trackWidth.Maximum = 100;
			this.trackWidth.Minimum = 0;
			this.trackWidth.Name = "trackWidth";
			this.trackWidth.Size = new System.Drawing.Size(404, 24);
			this.trackWidth.TabIndex = 1;
			this.trackWidth.ValueChanged += new System.EventHandler(this.trackWidth_ValueChanged);
			// 
			// lblLineStyle
			// 
			this.lblLineStyle.AutoSize = true;
			this.lblLineStyle.Location = new System.Drawing.Point(8, 116);
			this.lblLineStyle.Name = "lblLineStyle";
			this.lblLineStyle.Size = new System.Drawing.Size(56, 13);
			this.lblLineStyle.TabIndex = 2;
			this.lblLineStyle.Text = "Line styles";
			// 
			// cmbDashStyle
			// 
			this.cmbDashStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDashStyle.Location = new System.Drawing.Point(120, 112);
			this.cmbDashStyle.Name = "cmbDashStyle";
			this.cmbDashStyle.Size = new System.Drawing.Size(140, 21);
			this.cmbDashStyle.TabIndex = 3;
			this.cmbDashStyle.SelectedIndexChanged += new System.EventHandler(this.cmbDashStyle_SelectedIndexChanged);
			// 
			// cmbLineJoin
			// 
			this.cmbLineJoin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineJoin.Location = new System.Drawing.Point(272, 112);
			this.cmbLineJoin.Name = "cmbLineJoin";
			this.cmbLineJoin.Size = new System.Drawing.Size(140, 21);
			this.cmbLineJoin.TabIndex = 4;
			this.cmbLineJoin.SelectedIndexChanged += new System.EventHandler(this.cmbLineJoin_SelectedIndexChanged);
			// 
			// lblColor
			// 
			this.lblColor.AutoSize = true;
			this.lblColor.Location = new System.Drawing.Point(8, 148);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(31, 13);
			this.lblColor.TabIndex = 5;
			this.lblColor.Text = "Color";
			// 
			// colorAndPicker1
			// 
			this.colorAndPicker1.Location = new System.Drawing.Point(120, 144);
			this.colorAndPicker1.Name = "colorAndPicker1";
			this.colorAndPicker1.Size = new System.Drawing.Size(52, 24);
			this.colorAndPicker1.TabIndex = 6;
			this.colorAndPicker1.ColorChanged += new System.EventHandler(this.colorAndPicker1_ColorChanged);
			// 
			// chkUseGapColor
			// 
			this.chkUseGapColor.Location = new System.Drawing.Point(212, 146);
			this.chkUseGapColor.Name = "chkUseGapColor";
			this.chkUseGapColor.Size = new System.Drawing.Size(140, 20);
			this.chkUseGapColor.TabIndex = 7;
			this.chkUseGapColor.Text = "Gap";
			this.chkUseGapColor.CheckedChanged += new System.EventHandler(this.chkUseGapColor_CheckedChanged);
			// 
			// colorAndPicker2
			// 
			this.colorAndPicker2.Location = new System.Drawing.Point(360, 144);
			this.colorAndPicker2.Name = "colorAndPicker2";
			this.colorAndPicker2.Size = new System.Drawing.Size(52, 24);
			this.colorAndPicker2.TabIndex = 8;
			this.colorAndPicker2.ColorChanged += new System.EventHandler(this.colorAndPicker2_ColorChanged);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(80, 184);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 9;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(168, 184);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = "Cancel";
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(256, 184);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 23);
			this.btnHelp.TabIndex = 11;
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// PenForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(420, 216);
			this.Controls.Add(this.picSample);
			this.Controls.Add(this.trackWidth);
			this.Controls.Add(this.lblLineStyle);
			this.Controls.Add(this.cmbDashStyle);
			this.Controls.Add(this.cmbLineJoin);
			this.Controls.Add(this.lblColor);
			this.Controls.Add(this.colorAndPicker1);
			this.Controls.Add(this.chkUseGapColor);
			this.Controls.Add(this.colorAndPicker2);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.btnHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PenForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Line styles";
			((System.ComponentModel.ISupportInitialize)(this.picSample)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>antialias is used only for the sample line.</summary>
		public void Init(BrushPen brushPen, bool antialias)
		{
			language = staticVariables.language;
			this.antialias = antialias;

			Text = LP.Text(language, LanguageItem.FILTER_384_LINE_STYLES);
			lblLineStyle.Text = LP.Text(language, LanguageItem.FILTER_384_LINE_STYLES);
			lblColor.Text = LP.Text(language, LanguageItem.FILTER_202_COLOR);
			chkUseGapColor.Text = LP.Text(language, LanguageItem.Gap);
			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);
			btnHelp.Text = LP.Text(language, LanguageItem.Help);
			trackWidth.Init(language, LanguageItem.StrokeWidth);

			updating = true;
			try
			{
				// Init can run more than once, so the clone from an earlier call is disposed
				// before it is replaced.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = (Pen)brushPen.pen.Clone();

				colorAndPicker1.Color = brushPen.Color;
				colorAndPicker2.Color = brushPen.GapColor;
				chkUseGapColor.Checked = brushPen.UseGapColor;
				// The width is truncated for the trackbar, e.g. 2.7 shows as 2; the clone keeps
				// 2.7 until the user moves the slider.
				trackWidth.Value = (int)pen.Width;
				// A style missing from the list, e.g. DashStyle.Custom, gives IndexOf -1, so the
				// combo falls back to Solid; since updating is set, the clone keeps its own style
				// until the user picks one.
				cmbDashStyle.SelectedIndex = Math.Max(0, Array.IndexOf(DASH_STYLES, pen.DashStyle));
				cmbLineJoin.SelectedIndex = Math.Max(0, Array.IndexOf(LINE_JOINS, pen.LineJoin));
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			// Cleared after the try/catch, so the handlers work again even when loading failed.
			updating = false;
			picSample.Invalidate();
		}

		/// <summary>A zigzag, over a line in the gap colour when that is used.</summary>
		private void picSample_Paint(object sender, PaintEventArgs e)
		{
			if (pen == null)
				return;
			try
			{
				int w = picSample.ClientSize.Width;
				int h = picSample.ClientSize.Height;
				// Four points make a zigzag 16 pixels in from the edges; for a 400 by 64 client
				// area they are (16,48), (133,16), (266,48), (384,16).
				Point[] points = new Point[] { new Point(16, h - 16), new Point(w / 3, 16), new Point(2 * w / 3, h - 16), new Point(w - 16, 16) };

				e.Graphics.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
				if (chkUseGapColor.Checked)
				{
					// A solid clone of the pen in the gap colour is drawn first, so the gaps of
					// the dashed line drawn over it show that colour.
					using (Pen gapPen = (Pen)pen.Clone())
					{
						gapPen.DashStyle = DashStyle.Solid;
						gapPen.Color = colorAndPicker2.Color;
						e.Graphics.DrawLines(gapPen, points);
					}
				}
				// The main colour reaches the clone only here, when the sample is painted.
				pen.Color = colorAndPicker1.Color;
				e.Graphics.DrawLines(pen, points);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void trackWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			pen.Width = trackWidth.Value;
			picSample.Invalidate();
		}

		private void cmbDashStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			pen.DashStyle = DASH_STYLES[cmbDashStyle.SelectedIndex];
			picSample.Invalidate();
		}

		private void cmbLineJoin_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			pen.LineJoin = LINE_JOINS[cmbLineJoin.SelectedIndex];
			picSample.Invalidate();
		}

		private void colorAndPicker1_ColorChanged(object sender, System.EventArgs e)
		{
			picSample.Invalidate();
		}

		private void colorAndPicker2_ColorChanged(object sender, System.EventArgs e)
		{
			picSample.Invalidate();
		}

		private void chkUseGapColor_CheckedChanged(object sender, System.EventArgs e)
		{
			picSample.Invalidate();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			helpDelegate(EffectType.ClipArtPen);
		}
	}
}
