/*
 * Lets the user step through the brush masks that Settings.GetMaskFile returns, with index 0
 * meaning no mask, and tick Invert. Only the buttons and the check box raise ValuesChanged.
 * Setting SelectedIndex or Invert from code is silent. The shown mask bitmap is owned here and
 * disposed whenever it is replaced.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FotoviewLibrary.Controls
{
	/// <summary>Chooses the brush mask that limits an effect, and whether it is inverted.</summary>
	public class BrushControl : UserControl
	{
		private Button btnPrevious;
		private Button btnNext;
		private PictureBox picMask;
		private CheckBox chkInvert;

		/// <summary>
		/// Shared by every instance, so the masks are counted only once.
		/// </summary>
		private static int maskCount = -1;
		private int selectedIndex;
		private int language = (int)global::Language.English;
		private bool updating;

		public event EventHandler ValuesChanged;

		public BrushControl()
		{
			InitializeComponent();
			ShowMask();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.btnPrevious = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.picMask = new System.Windows.Forms.PictureBox();
			this.chkInvert = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.picMask)).BeginInit();
			this.SuspendLayout();
			// 
			// btnPrevious
			// 
			this.btnPrevious.Location = new System.Drawing.Point(0, 0);
			this.btnPrevious.Name = "btnPrevious";
			this.btnPrevious.Size = new System.Drawing.Size(14, 60);
			this.btnPrevious.TabIndex = 0;
			this.btnPrevious.Text = "<";
			this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// picMask
			// 
			this.picMask.BackColor = System.Drawing.Color.White;
			this.picMask.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picMask.Location = new System.Drawing.Point(14, 0);
			this.picMask.Name = "picMask";
			this.picMask.Size = new System.Drawing.Size(56, 60);
			this.picMask.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picMask.TabIndex = 1;
			this.picMask.TabStop = false;
			this.picMask.Paint += new System.Windows.Forms.PaintEventHandler(this.picMask_Paint);
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(70, 0);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(14, 60);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = ">";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// chkInvert
			// 
			this.chkInvert.Location = new System.Drawing.Point(0, 62);
			this.chkInvert.Name = "chkInvert";
			this.chkInvert.Size = new System.Drawing.Size(84, 20);
			this.chkInvert.TabIndex = 3;
			this.chkInvert.Text = "Invert";
			this.chkInvert.CheckedChanged += new System.EventHandler(this.chkInvert_CheckedChanged);
			// 
			// BrushControl
			// 
			this.Controls.Add(this.btnPrevious);
			this.Controls.Add(this.picMask);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.chkInvert);
			this.Name = "BrushControl";
			this.Size = new System.Drawing.Size(84, 84);
			((System.ComponentModel.ISupportInitialize)(this.picMask)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Frees the mask bitmap that ShowMask loaded.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && picMask.Image != null)
			{
				picMask.Image.Dispose();
				picMask.Image = null;
			}
			base.Dispose(disposing);
		}

		private static int Count
		{
			get
			{
				// Probes mask numbers from 1 until one is missing. The count includes the "none"
				// slot: masks 1 to 3 exist, so 4 returns null and maskCount is 4, giving indices 0
				// to 3.
				if (maskCount < 0)
				{
					maskCount = 1;
					Bitmap mask;
					while ((mask = Settings.GetMaskFile(maskCount)) != null)
					{
						mask.Dispose();
						maskCount++;
					}
				}
				return maskCount;
			}
		}

		/// <summary>0 for no brush, or the mask index of Settings.GetMaskFile.</summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				// Clamped instead of wrapped: with Count 4 a value of 10 becomes 3.
				selectedIndex = Math.Max(0, Math.Min(Count - 1, value));
				ShowMask();
			}
		}

		public bool Invert
		{
			get { return chkInvert.Checked; }
			set
			{
				// Keeps chkInvert_CheckedChanged from raising ValuesChanged for a change made in
				// code.
				updating = true;
				chkInvert.Checked = value;
				updating = false;
			}
		}

		public int Language
		{
			get { return language; }
			set
			{
				language = value;
				chkInvert.Text = LP.Text(language, LanguageItem.Invert);
				// Repaints so the "none" text follows the new language.
				picMask.Invalidate();
			}
		}

		private void ShowMask()
		{
			// The old image is disposed only after the picture box no longer shows it.
			Image old = picMask.Image;
			picMask.Image = selectedIndex > 0 ? Settings.GetMaskFile(selectedIndex) : null;
			if (old != null)
				old.Dispose();
		}

		private void Step(int step)
		{
			// Wraps both ways: index 0 stepping -1 with Count 4 gives (0 - 1 + 4) % 4 = 3.
			selectedIndex = (selectedIndex + step + Count) % Count;
			ShowMask();
			Utility.RaiseEvent(this, ValuesChanged);
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			try
			{
				Step(-1);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			try
			{
				Step(1);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void chkInvert_CheckedChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			try
			{
				Utility.RaiseEvent(this, ValuesChanged);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		private void picMask_Paint(object sender, PaintEventArgs e)
		{
			// Text is drawn only for the "none" slot, which has no image.
			if (selectedIndex == 0)
				TextRenderer.DrawText(e.Graphics, LP.Text(language, LanguageItem.NONE), Font, picMask.ClientRectangle, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}
	}
}
