/*
 * A horizontal thumbnail strip that paints the non-null, non-removed entries of wcImages from
 * srcIndex onward between a left and a right arrow, each thumbnail topped by a close glyph. Mouse
 * handlers rerun the same layout to turn a point into index and remove, which a listener reads
 * once IndexChanged fires. Space raises TakePicture. Nothing is drawn until Update supplies
 * srcIndex and the video size. The painting and hit-testing loops share d, w and the thumbnail
 * sizing, so they must be changed together.
 */
namespace PopArtBooth.Controls {
  using System;
  using System.Drawing;

  using System.Drawing.Imaging;
  using System.Drawing.Drawing2D;
  using System.Drawing.Text;
  using System.Windows.Forms;
  using System.Reflection;
  using PopArtLibrary;
  using FotoviewLibrary;

  public class ImagesControl:Control {
    private System.ComponentModel.IContainer components=null;

    /// <summary>
    /// Stays -1 until Update is called, and while it is negative OnPaint draws only a black
    /// background.
    /// </summary>
    private int srcIndex=-1;
    public WebcamImage[] wcImages=null;
    /// <summary>
    /// Result of the last hit test: -1 for nothing, -2 when hovering over an arrow, otherwise an
    /// array position; remove is true when the point is also on that thumbnail's close glyph.
    /// </summary>
    public int index=-1;
    public bool remove=false;
    Bitmap closeFile=null;
    private int videoWidth=800;
    private int videoHeight=600;
    /// <summary>
    /// Gap and arrow width; OnPaint recomputes both, so GetIndex uses the values from the most
    /// recent paint.
    /// </summary>
    private int d=5;
    private int w=20;
    bool isFolder=false;
    private SolidBrush brush=new SolidBrush(Color.LightGray);
    private SolidBrush darkGrayBrush=new SolidBrush(Color.FromArgb(32, 32, 32));

    public ImagesControl() {
      InitializeComponent();

      // Opaque plus double buffering means OnPaint must paint every pixel itself, which its
      // opening Clear does.
      SetStyle(ControlStyles.UserPaint
               | ControlStyles.Opaque
               | ControlStyles.ResizeRedraw
               | ControlStyles.AllPaintingInWmPaint
               | ControlStyles.OptimizedDoubleBuffer,
               true);

      // The glyph is drawn at each thumbnail's top-right corner, and GetIndex tests that same
      // rectangle for removal.
      closeFile=MyImage.FromResource(System.Reflection.Assembly.GetExecutingAssembly(), "PopArtBooth.Resources.Images.closefile.png");
    }
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.SuspendLayout();
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImagesControl_MouseMove);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImagesControl_MouseDown);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImagesControl_KeyDown);
      this.ResumeLayout(false);

    }
    #endregion
    #region events
    public event EventHandler IndexChanged;
    public event EventHandler TakePicture;
    #endregion
    public void Update(int srcIndex, int videoWidth, int videoHeight) {
      this.srcIndex=srcIndex;
      this.videoWidth=videoWidth;
      this.videoHeight=videoHeight;
      Refresh();
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
      Cursor=System.Windows.Forms.Cursors.WaitCursor;
      try {
        Graphics g=pe.Graphics;
        Rectangle rc=this.ClientRectangle;
        g.Clear(Color.Black);
  
        if(srcIndex<0 || wcImages==null) {
          Cursor=Cursors.Default;
          return;
        }
        int count=wcImages.Length;
        bool any=false;
        for(int i=0; i<count; i++) {
          if(wcImages[i]!=null) {
            any=true;
            break;
          }
        }
        if(!any) {
          Cursor=Cursors.Default;
          return;
        }
        // Thumbnail box is the control height with the video aspect ratio: a 120-pixel-high
        // control with 800x600 video gives 160x120. A zero videoHeight throws here, and the empty
        // catch leaves the control black.
        Rectangle rcThumb=new Rectangle(0, 0, (rc.Height*videoWidth)/videoHeight, rc.Height);

        g.InterpolationMode=InterpolationMode.HighQualityBilinear;

        // Arrow width is a tenth of the height but at least 20, and the gap is a quarter of it:
        // height 120 gives w 20 and d 5, height 300 gives w 30 and d 7.
        w=Math.Max(20, rc.Height/10);
        d=w/4;

        g.SmoothingMode=SmoothingMode.AntiAlias;
        g.FillPolygon(brush, new Point[]{new Point(rc.X+d, rc.Y+rc.Height/2), new Point(rc.X+d+w, rc.Y+d), new Point(rc.X+d+w, rc.Bottom-d)});

        // First thumbnail starts after the left gap, the arrow and a second gap.
        float x=rc.X+d+w+d;

        g.SmoothingMode=SmoothingMode.None;
        for(int i=srcIndex; i<count; i++) {
          if(wcImages[i]!=null && !wcImages[i].remove) {
            bool nullb=false;
            Bitmap b=null;
            Rectangle r=this.ClientRectangle;

            if(isFolder && wcImages[i].thumb==null && i>srcIndex) {
              isFolder=false;
              break;
            }
            // nullb is taken before GetThumb, so it reflects the thumbnail state before this
            // paint.
            nullb=wcImages[i].ThumbNull(rcThumb);
            b=wcImages[i].GetThumb(rcThumb, d, false);
            if(b!=null) {
              r=new Rectangle((int)x, rc.Y+(rc.Height-b.Height)/2, b.Width, b.Height);
              g.DrawImage(b, r, new Rectangle(0, 0, b.Width, b.Height), GraphicsUnit.Pixel);
              if(closeFile!=null )
                g.DrawImage(closeFile, new Rectangle(r.X+r.Width-closeFile.Width+1, r.Y-1, closeFile.Width, closeFile.Height), new Rectangle(0, 0, closeFile.Width, closeFile.Height), GraphicsUnit.Pixel);
              x+=r.Width+d;
            } else {// just don't show it, but still needs remove
              // An entry that yields no bitmap is flagged, so later paints and hit tests skip it.
              wcImages[i].remove=true;
            }
            if(x>rc.Right)
              break;

            // When a thumbnail was just built or an entry was flagged, the remaining width is
            // filled with dark placeholders and another paint is queued, so the strip fills in
            // over successive paints and the right arrow waits for a pass that completes.
            if(nullb || wcImages[i].remove) {
              if(b!=null) {
                while(x<rc.Right) {
                  r.X=(int)x;
                  g.FillRectangle(darkGrayBrush, r);
                  x+=(r.Width+d);
                }
              }
              Invalidate();
              return;
            }
          }
        }

        g.SmoothingMode=SmoothingMode.AntiAlias;
        // Blacks out any thumbnail overlapping the right arrow area before the arrow is drawn.
        g.FillRectangle(Brushes.Black, rc.Right-d-w-d, rc.Y, d+w+d, rc.Height);

        g.SmoothingMode=SmoothingMode.AntiAlias;
        g.FillPolygon(brush, new Point[]{new Point(rc.Right-d, rc.Y+rc.Height/2), new Point(rc.Right-d-w, rc.Y+d), new Point(rc.Right-d-w, rc.Bottom-d)});

      } catch {
      }
      Cursor=Cursors.Default;
    }
    private void ImagesControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
      GetIndex(e, false);
      // Nothing to do for empty space or a plain hover over the first visible image; the hand
      // cursor appears only over a close glyph.
      if(index==-1 || (index==srcIndex && !remove)) {
        Cursor=Cursors.Default;
        return;
      }
      Cursor=remove?Cursors.Hand:Cursors.Default;
    }
    private void ImagesControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
      GetIndex(e, true);
      if(index==-1 || (index==srcIndex && !remove)) {
        Cursor=Cursors.Default;
        return;
      }
      Cursor=remove?Cursors.Hand:Cursors.Default;

      // index is never -2 here, because clicks on arrows yield either a neighbour index or -1.
      if(index!=-1 )
        Utility.RaiseEvent(this, IndexChanged);
    }
    private void GetIndex(System.Windows.Forms.MouseEventArgs e, bool mouseDown) {
      index=-1;
      remove=false;

      if(wcImages==null || wcImages[0]==null)
        return;
      int count=wcImages.Length;

      Rectangle rc=this.ClientRectangle; 
      // These rectangles cover the bounds of the painted arrow triangles.
      Rectangle rcLeft=new Rectangle(rc.X+d, rc.Y+d, w, rc.Height-d-d);
      Rectangle rcRight=new Rectangle(rc.Right-d-w, rc.Y+d, w, rc.Height-d-d);

      // A click on an arrow selects the neighbouring entry only if it exists and is not null; a
      // hover reports -2.
      if(rcLeft.Contains(e.X, e.Y) || rcRight.Contains(e.X, e.Y)) {
        if(mouseDown) {
          if(rcLeft.Contains(e.X, e.Y)) {
            if(srcIndex>0 && wcImages[srcIndex-1]!=null) {
              index=srcIndex-1;
            } else
              index=-1;
          } else if(rcRight.Contains(e.X, e.Y)) {
            if(srcIndex<count-1 && wcImages[srcIndex+1]!=null) {
              index=srcIndex+1;
            } else
              index=-1;
          }
        } else {
          index=-2;
        }
        return;
      }
      try {
        if(srcIndex<0 || wcImages==null)
          return;
        Rectangle rcThumb=new Rectangle(0, 0, (rc.Height*videoWidth)/videoHeight, rc.Height);

        float x=rc.X+d+w+d;

        // Mirrors the OnPaint loop so each hit rectangle matches what was drawn.
        for(int i=srcIndex; i<count; i++) {
          if(wcImages[i]!=null && !wcImages[i].remove) {
            Bitmap b=wcImages[i].GetThumb(rcThumb, d, false);
            if(b!=null) {
              Rectangle r=new Rectangle((int)x, rc.Y+(rc.Height-b.Height)/2, b.Width, b.Height);
              if(e.X>=r.X && e.X<r.Right && e.Y>=r.Y && e.Y<r.Bottom) {
                index=i;
                if(closeFile!=null) {
                  float xp=r.X+r.Width-closeFile.Width+1; 
                  float yp=r.Y-1;
                  // The point must also fall inside the close glyph, placed exactly as OnPaint
                  // draws it.
                  if(e.X>=xp && e.X<xp+closeFile.Width && e.Y>=yp && e.Y<yp+closeFile.Height) {
                    remove=true;
                  }
                }
                return;
              }
              x+=r.Width+d;
            }
            if(x>rc.Right)
              break;
          }
        }
      } catch {
      }
    }
    private void ImagesControl_KeyDown(object sender, KeyEventArgs e) {
      // Only Space is acted on; any other key is left unhandled for further processing.
      if(e.KeyCode==Keys.Space) {
        Utility.RaiseEvent(this, TakePicture);
      } else
        e.Handled=false;
    }
  }
}
