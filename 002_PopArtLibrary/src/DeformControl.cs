/*
 * Shows a filtered, downscaled preview of an image and lets the user drag four handles that edit
 * the points of a BasicDistort filter. OnPaint keeps two cached bitmaps: srcImg, the original
 * fitted to the client area, and dstImg, the filter's output on srcImg. Clearing srcImg also
 * forces dstImg to be rebuilt, while clearing dstImg alone only reruns the filter. Handle
 * positions computed during painting are reused by the mouse handlers for hit testing and
 * coordinate mapping. UpdateSliders is raised while dragging and ValueChanged on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class DeformControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Supplies the background fill colour; until Init is called it stays null and OnPaint uses
		/// the system control colour.
		/// </summary>
		private StaticVariables staticVariables;
		[field: NonSerializedAttribute()]
		public event EventHandler UpdateSliders;
		[field: NonSerializedAttribute()]
		public event EventHandler ValueChanged;

		[Browsable(false)]
		public Bitmap Image
		{
			get { return orgImg; }

			// Only the scaled copy is dropped here; the next paint finds srcImg null, rebuilds it
			// and also discards dstImg, so the filter reruns.
			set
			{
				orgImg = value;
				Utility.DisposeImage(ref srcImg);
			}
		}

		[Browsable(false)]
		public BasicDistort Filter
		{
			get { return filter; }

			// Selection returns to the first handle and the old preview is discarded so the next
			// paint runs the new filter.
			set
			{
				filter = value;
				index = 0;
				Utility.DisposeImage(ref dstImg);
				Invalidate();
			}
		}

		private Bitmap orgImg = null;
		private Bitmap srcImg = null;
		private Bitmap dstImg = null;
		private readonly Pen blackPen = new Pen(Color.Black, 1);
		private readonly SolidBrush greyBrush = new SolidBrush(Color.Gray);
		private BasicDistort filter = null;
		/// <summary>
		/// Handle positions in client coordinates, recomputed on every paint, so mouse hit tests
		/// use the layout of the last paint.
		/// </summary>
		private PointF[] p = new PointF[4];
		/// <summary>
		/// Area the preview filled in the last paint; both handle drawing and mouse mapping scale
		/// filter points through it.
		/// </summary>
		private RectangleF rect;
		private readonly LayerBackGround layerBackGround = new LayerBackGround(8);
		/// <summary>
		/// Selected handle, drawn in OrangeRed and moved while dragging.
		/// </summary>
		public int index = 0;
		private bool tracking = false;

		public DeformControl()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
			new SortTabIndex().Sort(this);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public void Init(StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				blackPen.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "DeformControl";
			this.Size = new System.Drawing.Size(144, 136);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseDown);
		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics graphics = pe.Graphics;
			Rectangle clientRect = this.ClientRectangle;

			ControlPaint.DrawBorder3D(graphics, clientRect, Border3DStyle.Sunken, Border3DSide.All);

			Rectangle rectangle2 = clientRect;
			rectangle2.Inflate(-2, -2);
			SolidBrush brush = new SolidBrush((staticVariables == null) ? SystemColors.Control : staticVariables.bgColor);
			graphics.FillRectangle(brush, rectangle2);
			brush.Dispose();

			try
			{
				// With a client area of 24 pixels or less in either direction, only the border and
				// background are drawn.
				int offset = 12;

				if (orgImg != null && filter != null && clientRect.Width > 2 * offset && clientRect.Height > 2 * offset)
				{
					RectangleF r = Utility.FitPicture(clientRect, orgImg.Width, orgImg.Height, offset);

					// Rebuilt whenever the fitted size changes, for example after a resize
					// repaint; the image is only ever shrunk, so a small original is cloned at
					// full size and stretched later when drawn.
					if (srcImg == null || (srcImg != null && ((int)r.Width != srcImg.Width || (int)r.Height != srcImg.Height)))
					{
						Utility.DisposeImage(ref srcImg);

						if (r.Width < orgImg.Width || r.Height < orgImg.Height)
						{
							srcImg = new Resize((int)r.Width, (int)r.Height).Apply(orgImg);
						}
						else
						{
							srcImg = (Bitmap)orgImg.Clone();
						}

						Utility.DisposeImage(ref dstImg);
					}

					if (srcImg != null && dstImg == null)
					{
						try
						{
							Cursor = Cursors.WaitCursor;
							// Filter exceptions are swallowed: dstImg stays null, nothing is drawn
							// this time, and the filter is tried again on the next paint.
							dstImg = filter.Apply(srcImg);
						}
						catch
						{
						}
						Cursor = Cursors.Default;
					}

					if (dstImg != null)
					{
						rect = Utility.FitPicture(clientRect, dstImg.Width, dstImg.Height, offset);
						Rectangle r1 = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)(rect.Height));
						layerBackGround.Draw(graphics, r1, null, 0);

						// Smoothing is only switched on when the preview has to be scaled to fit.
						if ((dstImg.Width != r1.Width) || (dstImg.Height != r1.Height))
						{
							graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
							graphics.PixelOffsetMode = PixelOffsetMode.Half;
							graphics.SmoothingMode = SmoothingMode.AntiAlias;
						}

						graphics.DrawImage(dstImg, r1, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);
						DrawSquares(graphics);
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void DrawSquares(Graphics g)
		{
			if (filter != null)
			{
				g.SmoothingMode = SmoothingMode.None;
				int i;
				for (i = 0; i < 4; i++)
				{
					// Filter coordinates are scaled so that BasicDistort.Max reaches the far edge
					// of rect; MouseMove and MouseUp use the inverse mapping.
					p[i].X = rect.X + filter.GetPointF(i).X * rect.Width / BasicDistort.Max;
					p[i].Y = rect.Y + filter.GetPointF(i).Y * rect.Height / BasicDistort.Max;
					MyGraphics.DrawSquare(g, p[i].X, p[i].Y, (i == index) ? Brushes.OrangeRed : Brushes.White);
				}

				if (tracking)
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;

					// Neighbour tables: handle 0 links to 1 and 2, 1 to 0 and 3, 2 to 0 and 3, 3
					// to 1 and 2, so a drag shows the two edges meeting at the dragged handle.
					int[] a = { 1, 0, 0, 1 };
					int[] b = { 2, 3, 3, 2 };

					g.DrawLine(Pens.Gray, p[index], p[a[index]]);
					g.DrawLine(Pens.Gray, p[index], p[b[index]]);
				}
			}
		}

		public void ClearImage()
		{
			// srcImg being null makes the next paint rebuild it from orgImg, which also discards
			// dstImg.
			Utility.DisposeImage(ref srcImg);
			Invalidate();
		}

		public void RefreshFilter()
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// Discarding dstImg makes the next paint rerun the filter with its current points.
				Utility.DisposeImage(ref dstImg);
				Invalidate();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

			Cursor = Cursors.Default;
		}

		private void DeformControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Cursor = Cursors.Default;

			try
			{
				if (srcImg != null && filter != null && e.Button == MouseButtons.Left)
				{
					for (int i = 0; i < 4; i++)
					{
						// The grab box is 5 pixels each way, wider than the 3-pixel hover box in
						// MouseMove; capturing the mouse keeps events coming if the pointer leaves
						// the control.
						if (e.X >= p[i].X - 5 && e.X <= p[i].X + 5 && e.Y >= p[i].Y - 5 && e.Y <= p[i].Y + 5)
						{
							index = i;
							tracking = true;
							Capture = true;
							return;
						}
					}
				}

			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

			// Reached on a miss, a non-left button, or a missing image or filter.
			tracking = false;
			Capture = false;

		}

		private void DeformControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if (srcImg != null && filter != null)
				{
					if (tracking)
					{
						// Inverse of the DrawSquares mapping, e.g. e.X equal to rect.X +
						// rect.Width gives BasicDistort.Max. Only the handles are repainted;
						// dstImg is kept, so the filter does not rerun during the drag.
						filter.SetPointF(index, (e.X - rect.X) * BasicDistort.Max / rect.Width, (e.Y - rect.Y) * BasicDistort.Max / rect.Height);
						Invalidate();
						Utility.RaiseEvent(this, UpdateSliders);
					}
					else
					{
						for (int i = 0; i < 4; i++)
						{
							if (e.X >= p[i].X - 3 && e.X <= p[i].X + 3 && e.Y >= p[i].Y - 3 && e.Y <= p[i].Y + 3)
							{
								Cursor = Cursors.Hand;
								return;
							}
						}
						Cursor = Cursors.Default;
					}
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

		}

		private void DeformControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if (srcImg != null && filter != null && tracking)
				{
					// The final position is set once more before ValueChanged; dstImg is not
					// discarded here, RefreshFilter does that.
					filter.SetPointF(index, (e.X - rect.X) * BasicDistort.Max / rect.Width, (e.Y - rect.Y) * BasicDistort.Max / rect.Height);
					Utility.RaiseEvent(this, ValueChanged);
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}

			tracking = false;
			Capture = false;
			Cursor = Cursors.Default;
		}

	}
}
