/*
 * Lets the user pick one clip-art shape for a filter and shows the filtered image in a preview.
 * The constructor fills an owner-drawn, multi-column list with one entry per item, and the item
 * list is shared with the filter. Assigning Filter stores the filter as either a TomSlaughter or a
 * ClipArt, depending on its effect type, and moves the list selection to the filter's index. Later
 * selection changes write the index back and refresh the preview. The updating flag mutes
 * selection handling and drawing while code moves the selection itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using PopArtLibrary;
using FotoviewLibrary;

namespace PopArtBooth
{
	public class ClipArtSelectionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays -1 until Init runs, yet the Filter setter titles the form with it.
		/// </summary>
		int							language = -1;
		private EffectType			effectType;
		public List<ClipArtItem>	clipArtItems;
		private ClipArt				clipArt;
		private TomSlaughter		tomSlaughter;
		/// <summary>
		/// True while code sets the list selection itself, so the handler does not write that index
		/// back into the filter.
		/// </summary>
		bool						updating = false;

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private FotoviewLibrary.Preview preview;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ListBox listClipArt;

		public ClipArtSelectionForm(List<ClipArtItem> clipArtItems)
		{
			InitializeComponent();
			new SortTabIndex().Sort(this);

			this.clipArtItems = clipArtItems;
			listClipArt.Items.Clear();
			for (int i = 0; i < clipArtItems.Count; i++)
				listClipArt.Items.Add(i.ToString());
			// No filter is assigned yet, so the selection handler returns at its null check.
			listClipArt.SelectedIndex = 0;
			// Gives each cell a 48-pixel square.
			listClipArt.ColumnWidth = listClipArt.ItemHeight = 48;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClipArtSelectionForm));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.listClipArt = new System.Windows.Forms.ListBox();
			this.preview = new FotoviewLibrary.Preview();
			this.panelButtons.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.panel2);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 608);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(784, 38);
			this.panelButtons.TabIndex = 1;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.okButton);
			this.panel2.Controls.Add(this.cancelButton);
			this.panel2.Location = new System.Drawing.Point(276, 4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(172, 28);
			this.panel2.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.okButton.Location = new System.Drawing.Point(4, 4);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.cancelButton.Location = new System.Drawing.Point(88, 4);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			// 
			// listClipArt
			// 
			this.listClipArt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listClipArt.ColumnWidth = 100;
			this.listClipArt.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.listClipArt.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listClipArt.IntegralHeight = false;
			this.listClipArt.ItemHeight = 48;
			this.listClipArt.Location = new System.Drawing.Point(0, 348);
			this.listClipArt.MultiColumn = true;
			this.listClipArt.Name = "listClipArt";
			this.listClipArt.Size = new System.Drawing.Size(784, 260);
			this.listClipArt.TabIndex = 62;
			this.listClipArt.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listClipArt_DrawItem);
			this.listClipArt.SelectedIndexChanged += new System.EventHandler(this.listClipArt_SelectedIndexChanged);
			// 
			// preview
			// 
			this.preview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preview.Filter = null;
			this.preview.Image = null;
			this.preview.Location = new System.Drawing.Point(0, 0);
			this.preview.Name = "preview";
			this.preview.Size = new System.Drawing.Size(784, 348);
			this.preview.TabIndex = 2;
			this.preview.RefreshControls += new System.EventHandler(this.preview_RefreshControls);
			this.preview.RandomValues += new System.EventHandler(this.preview_RandomValues);
			this.preview.RefreshForm += new System.EventHandler(this.preview_RefreshForm);
			this.preview.Help += new System.EventHandler(this.preview_Help);
			// 
			// ClipArtSelectionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 646);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.listClipArt);
			this.Controls.Add(this.panelButtons);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ClipArtSelectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Clip Art Selection";
			this.Load += new System.EventHandler(this.ClipArtSelectionForm_Load);
			this.Resize += new System.EventHandler(this.ClipArtSelectionForm_Resize);
			this.panelButtons.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ClipArtSelectionForm_Resize(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		public void Init()
		{
			language = FormMain.staticVariables.language;
			cancelButton.Text = LP.Text(language, LanguageItem.Cancel);

			preview.Init(FormMain.staticVariables);
		}

		public Bitmap Image
		{
			set
			{
				// Each new image is shown at 100% zoom.
				preview.Image = value;
				preview.Zoom100();
			}
		}

		public IFilter Filter
		{
			get
			{
				// Returns whichever field matches the current effect type; the other field may be
				// null or stale.
				if (TomSlaughter.IsTomSlaughter(effectType))
					return tomSlaughter;
				else
					return clipArt;
			}
			set
			{
				updating = true;

				effectType = value.GetEffectType();
				this.Text = LP.Name(language, effectType);
				Utility.GetIcon(FormMain.staticVariables, this, value);

				try
				{
					if (TomSlaughter.IsTomSlaughter(effectType))
					{
						tomSlaughter = (TomSlaughter)value;
						tomSlaughter.clipArtItems = clipArtItems;
						// This selection change is ignored because updating is set, so the
						// filter's own index survives.
						listClipArt.SelectedIndex = tomSlaughter.ClipArtIndex;
					}
					else
					{
						clipArt = (ClipArt)value;
						clipArt.clipArtItems = clipArtItems;
						listClipArt.SelectedIndex = clipArt.ClipArtIndex;
					}
					// The preview applies the filter, and RefreshFilter also repaints the list,
					// which DrawItem skipped while updating was set.
					preview.Filter = value;
					RefreshFilter();
				}
				catch (Exception ex)
				{
					MyMsgBox.ErrorBoxDev(this, ex);
				}

				updating = false;
			}
		}

		private void ResizeForm()
		{
			if (this.WindowState == FormWindowState.Minimized) return;

			// Centers the button strip, e.g. (784 - 172) / 2 = 306.
			panel2.Left = (panelButtons.ClientRectangle.Width - panel2.Width) / 2;
		}

		private void ClipArtSelectionForm_Load(object sender, System.EventArgs e)
		{
			ResizeForm();
		}

		private void preview_RandomValues(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			updating = true;
			try
			{
				if (TomSlaughter.IsTomSlaughter(effectType))
				{
					tomSlaughter.RandomValues();
					listClipArt.SelectedIndex = tomSlaughter.ClipArtIndex;
				}
				else
				{
					// Passes the image's shorter side, e.g. 300 for an 800×300 image.
					clipArt.RandomValues(true, Math.Min(preview.ImageSize.Width, preview.ImageSize.Height));
					listClipArt.SelectedIndex = clipArt.ClipArtIndex;
				}
				RefreshFilter();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

			updating = false;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Runs the Filter setter again with the preview's filter, so the title, icon and selection
		/// catch up with it.
		/// </summary>
		private void preview_RefreshControls(object sender, EventArgs e)
		{
			if (TomSlaughter.IsTomSlaughter(effectType))
				Filter = (TomSlaughter)preview.Filter;
			else
				Filter = (ClipArt)preview.Filter;
			ResizeForm();
		}

		private void preview_RefreshForm(object sender, EventArgs e)
		{
			this.Refresh();
		}

		void preview_Help(object sender, EventArgs e)
		{
			FormMain.ShowHelp(effectType);
		}

		private void DrawItem(Graphics g, Rectangle rect, int index)
		{
			// Skipped cells are repainted when RefreshFilter invalidates the list.
			if (updating) return;
			try
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				g.FillRectangle(Brushes.DarkGray, rect);
				// Filling the whole cell dark gray and then a box one pixel smaller leaves a gray
				// line on the right and bottom edges.
				g.FillRectangle(index == listClipArt.SelectedIndex ? SystemBrushes.Highlight : Brushes.White, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);

				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				using (SolidBrush brush = new SolidBrush(clipArtItems[index].color))
				{
					// Insets the shape, e.g. a 48-pixel cell gets a 41×41 path drawn from 3,3.
					System.Drawing.Drawing2D.GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[index].gp, rect.X + 3, rect.Y + 3, rect.Width - 7, rect.Height - 7, 0);
					// A selected shape is drawn white on the highlight color.
					g.FillPath(index == listClipArt.SelectedIndex ? Brushes.White : brush, gp);
					gp.Dispose();
				}


			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

		}

		private void RefreshFilter()
		{
			preview.RefreshFilter();
			listClipArt.Invalidate();
		}

		private void listClipArt_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (updating) return;
			// Both fields stay null until Filter is first assigned.
			if (tomSlaughter == null && clipArt == null) return;

			this.Cursor = Cursors.WaitCursor;
			try
			{
				if (TomSlaughter.IsTomSlaughter(effectType))
					tomSlaughter.ClipArtIndex = listClipArt.SelectedIndex;
				else
					clipArt.ClipArtIndex = listClipArt.SelectedIndex;

				RefreshFilter();
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.Cursor = Cursors.Default;
		}

		private void listClipArt_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			DrawItem(e.Graphics, e.Bounds, e.Index);
		}

	}
}
