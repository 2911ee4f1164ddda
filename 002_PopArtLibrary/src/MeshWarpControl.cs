/*
 * An interactive preview for a mesh-warp filter. It fits the assigned bitmap to the client area,
 * runs the filter on the fitted copy, and draws the result over a checkerboard with the mesh
 * curves and point handles on top. Three bitmaps form a cache chain: the original, a fitted copy
 * rebuilt when the fitted size changes, and the filtered output rebuilt whenever it has been
 * disposed. The mouse handlers grab a handle within 5 pixels, drag it in coordinates normalized to
 * the drawn rectangle, and raise ValueChanged on release.
 */
namespace PopArtLibrary {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Drawing.Imaging;
  using System.Drawing.Drawing2D;

  using FotoviewLibrary;
  
  // 頂点パラメータ変形コントロール
  public class MeshWarpControl : Control {
    FotoviewLibrary.StaticVariables staticVariables;

    event EventHandler valueChanged;
    public event EventHandler ValueChanged {
      add { valueChanged += value; }
      remove { valueChanged -= value; }
    }

    [Browsable(false)]
    public Bitmap Image {
      get { return orgImg; }
      set {
        orgImg = value;
        // Dropping the fitted copy makes the next paint rebuild it, and that rebuild also disposes
        // the filtered output, so both follow the new image.
        Utility.DisposeImage(ref srcImg);
      }
    }

    Bitmap orgImg;
    Bitmap srcImg;
    Bitmap dstImg;

    MeshWarp filter;

    [Browsable(false)]
    public MeshWarp Filter {
      get { return filter; }
      set {
        filter = value;

        if (filter != null) {
        // The info is only refreshed for a non-null filter, so a null assignment leaves the
        // previous info in place.
        info = filter.GetFilterInfo();
        }

        ix = 0;
        iy = 0;

        // This only repaints; the cached filtered image survives until RefreshFilter or a size
        // change disposes it.
        Invalidate();
      }
    }

    FotoviewLibrary.FilterInfo info;
    /// <summary>
    /// Last rectangle the filtered image was drawn into. The mouse handlers map between pixels and
    /// normalized mesh coordinates through it, so it is only meaningful after a paint that drew
    /// dstImg.
    /// </summary>
    RectangleF rect;
   
    public int ix, iy;

    bool tracking;

    Pen whitePen = new Pen(Color.White, 1);
    Pen blackPen = new Pen(Color.Black, 1);
    /// <summary>
    /// Draws 4 pixels on and 4 off; with the black pen offset by 4 below, the two pens fill each
    /// other's gaps to form a black-and-white dash.
    /// </summary>
    float[] dashPattern = { 4, 4 };

    public MeshWarpControl() {
      InitializeComponent();

      FotoviewLibrary.SortTabIndex sort0 = new FotoviewLibrary.SortTabIndex();
      sort0.Sort(this);

      // コントロールの外観をセット
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

      whitePen.DashStyle = DashStyle.Custom;
      whitePen.DashPattern = dashPattern;
      blackPen.DashStyle = DashStyle.Custom;
      blackPen.DashPattern = dashPattern;
    }

    public void Init(FotoviewLibrary.StaticVariables staticVariables) {
      this.staticVariables = staticVariables;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        whitePen.Dispose();
        blackPen.Dispose();
      }
      base.Dispose(disposing);
    }

    void InitializeComponent() {
      this.Name = "MeshWarpControl";
      this.Size = new System.Drawing.Size(144, 136);
      this.MouseUp +=  new MouseEventHandler(MeshWarpControl_MouseUp);
      this.MouseMove +=  new MouseEventHandler(MeshWarpControl_MouseMove);
      this.MouseDown +=  new MouseEventHandler(MeshWarpControl_MouseDown);
    }

    LayerBackGround layerBackGround = new LayerBackGround(8);

    protected override void OnPaint(PaintEventArgs pe) {
      Graphics g = pe.Graphics;

      Rectangle rect0 = this.ClientRectangle;

      ControlPaint.DrawBorder3D(g, rect0, Border3DStyle.Sunken, Border3DSide.All);
      Rectangle rect1 = rect0;
      // Inner area inside the 2-pixel sunken border.
      rect1.Inflate(-2, -2);

      SolidBrush brush0 = new SolidBrush(staticVariables == null ? SystemColors.Control : staticVariables.bgColor);
      g.FillRectangle(brush0, rect1);
      brush0.Dispose();

      try {
        const int margin = 12;

        // The image is skipped unless a 12-pixel margin fits on every side.
        if (orgImg != null && filter != null && rect0.Width > 2 * margin && rect0.Height > 2 * margin) {
          RectangleF rectf = Utility.FitPicture(rect0, orgImg.Width, orgImg.Height, margin);

          // Rebuilds only when the fitted size, truncated to int, differs from the cached copy.
          // The original is downscaled when it is larger and cloned otherwise, so any enlargement
          // happens at draw time.
          if (srcImg == null || (srcImg != null && ((int) rectf.Width != srcImg.Width || (int) rectf.Height != srcImg.Height))) {
            Utility.DisposeImage(ref srcImg);

            // 画像を適当なサイズに
            if (rectf.Width < orgImg.Width || rectf.Height < orgImg.Height) {
              srcImg = new Resize((int) rectf.Width, (int) rectf.Height).Apply(orgImg);
            } else {
              srcImg = (Bitmap) orgImg.Clone();
            }
            Utility.DisposeImage(ref dstImg);
          }

          if (srcImg != null && dstImg == null) {
            try {
              Cursor = Cursors.WaitCursor;
              // A filter failure is swallowed and leaves dstImg null, so nothing is drawn and the
              // filter is retried on the next paint.
              dstImg = filter.Apply(srcImg);
            } catch {
            }
            Cursor = Cursors.Default;
          }

          if (dstImg != null) {
            rect = FotoviewLibrary.Utility.FitPicture(rect0, dstImg.Width, dstImg.Height, margin);
            Rectangle rect2 = new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height);

            // 背景の市松模様
            layerBackGround.Draw(g, new Rectangle((int) rect.X, (int) rect.Y, (int) rect.Width, (int) rect.Height), null, 0);

            // Smoothing modes are set only when the image must be stretched into the target
            // rectangle.
            if (dstImg.Width != rect2.Width || dstImg.Height != rect2.Height) {
              g.InterpolationMode = InterpolationMode.HighQualityBilinear;
              g.PixelOffsetMode = PixelOffsetMode.Half;
              g.SmoothingMode = SmoothingMode.AntiAlias;          
            }

            g.DrawImage(dstImg, rect2, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);
            DrawSquares(g);
          }
        }
      } catch (Exception ex) {
        FotoviewLibrary.MyMsgBox.ErrorBoxDev(this, ex);
      }
    }

    void DrawSquares(Graphics g) {
      // Bool4 switches the overlay on; Int1 and Int2 give the point counts along the first and
      // second index of Points.
      if (filter != null && info.Bool4) {
        g.SmoothingMode = SmoothingMode.None;

        int w = info.Int1, h = info.Int2;
        PointF[,] points = filter.Points;

        whitePen.DashOffset = 0;
        blackPen.DashOffset = 4;

        for (int j = 0; j < w; j++) {
          // Each call asks for a 101-point curve through line j; false selects the first index and
          // true the second.
          PointF[] pv = filter.GetSpline(info.points, rect, false, j, 101);
          if (pv != null) {
            g.DrawCurve(blackPen, pv);
            g.DrawCurve(whitePen, pv);
          }
        }
        
        for (int j = 0; j < h; j++) {
          PointF[] pv = filter.GetSpline(info.points, rect, true, j, 101);
          if (pv != null) {
            g.DrawCurve(blackPen, pv);
            g.DrawCurve(whitePen, pv);
          }
        }

        for (int j = 0; j < w; j++) {
          for (int i = 0; i < h; i++) {
            // Points are normalized to the drawn rectangle. For example, X = 0.5 with rect.X = 12
            // and Width = 120 gives 72.
            MyGraphics.DrawSquare(g, rect.X + points[j, i].X * rect.Width, rect.Y + points[j, i].Y * rect.Height, Brushes.White);
          }
        }
      }
    }

    public void ClearImage() {
      // The next paint rebuilds the fitted copy and, through it, the filtered output.
      Utility.DisposeImage(ref srcImg);
      Invalidate();
    }

    public void RefreshFilter() {
      try {
        // Forces the filter to run again on the next paint, for example after its parameters
        // change.
        Utility.DisposeImage(ref dstImg);
        Invalidate();
      } catch (Exception ex) {
        MyMsgBox.ErrorBoxDev(this, ex);
      }
    }

    private void MeshWarpControl_MouseDown(object sender, MouseEventArgs e) {
      Cursor = Cursors.Default;

      try {
        if (srcImg != null && filter != null && e.Button == MouseButtons.Left) {
          PointF [,] points = filter.Points;
          int w = info.Int1, h = info.Int2;
          float s = 5;

          for (int j = 0; j < w; j++) {
            for (int i = 0; i < h; i++) {
              float x = rect.X + points[j, i].X * rect.Width;    
              float y = rect.Y + points[j, i].Y * rect.Height;

              // A 5-pixel square hit test; the first match in loop order wins. Capture keeps
              // delivering mouse events while dragging outside the control.
              if (e.X >= x - s && e.X <= x + s && e.Y >= y - s && e.Y <= y + s) {
                ix = j;
                iy = i;
                tracking = true;
                this.Capture = true;
                return;
              }
            }
          }
        }
      } catch (Exception ex) {
        MyMsgBox.ErrorBoxDev(this, ex);
      }

      // Reached on a miss, a non-left button or an exception.
      tracking = false;
      this.Capture = false;
    }

    private void MeshWarpControl_MouseMove(object sender, MouseEventArgs e) {
      try {
        if (srcImg != null && filter != null) {
          if (tracking) {
            // Pixels are converted back to normalized coordinates and are not clamped here; e.X =
            // rect.X gives 0. Only the overlay is redrawn, because dstImg is not disposed.
            filter.SetPointF(ix, iy, (e.X - rect.X) / rect.Width, (e.Y - rect.Y) / rect.Height);
            Invalidate();
          } else {
            PointF [,] points = filter.Points;
            int w = info.Int1, h = info.Int2;
            float s = 5;

            for (int j = 0; j < w; j++) {
              for (int i = 0; i < h; i++) {
                float x = rect.X + points[j, i].X * rect.Width;    
                float y = rect.Y + points[j, i].Y * rect.Height;

                if (e.X >= x - s && e.X <= x + s && e.Y >= y - s && e.Y <= y + s) {
                  Cursor = Cursors.Hand;
                  return;
                }
              }
            }

            Cursor = Cursors.Default;
          }
        }
      } catch (Exception ex) {
        MyMsgBox.ErrorBoxDev(this, ex);
      }
    }

    private void MeshWarpControl_MouseUp(object sender, MouseEventArgs e) {
      try {
        if (srcImg != null && filter != null && tracking) {
          filter.SetPointF(ix, iy, (e.X - rect.X) / rect.Width, (e.Y - rect.Y) / rect.Height);
          // The final position is written again, and ValueChanged fires once per completed drag.
          Utility.RaiseEvent(this, valueChanged);
        }
      } catch (Exception ex) {
        MyMsgBox.ErrorBoxDev(this, ex);
      }

      tracking = false;
      this.Capture = false;
      Cursor = Cursors.Default;
    }
  }
}
