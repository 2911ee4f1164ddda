/*
 * Draws a freehand stroke, stored as a point array, with a BrushPen onto bitmaps or any Graphics.
 * Callers configure it through Reset or the properties and pass points through the write-only
 * Points setter before applying. Apply clones and draws. The tolerance overload additionally
 * whitens every pixel whose luminance is far from that of a reference point in orgImg. In
 * selection mode Draw outlines the stroke with a half-transparent black pen instead of the brush.
 * Every drawing path reports exceptions through MyMsgBox.ErrorBoxDev rather than rethrowing.
 * LineSegments, also declared here, only stores a position and four edge flags.
 */
#region Using

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    #region ---------- Pencil ----------
    public unsafe class Pencil : Filter
    {
        Point[] points = null;
        public BrushPen brushPen = null;
        bool antiAlias = false, selection = false, start = false;

        #region ---------- Public ----------

        public override void Init()
        {
            
        }

        #endregion

        #region ---------- Serialization ----------

        /// <summary>
        /// The copy carries only the effect type; brushPen, points and the flags start out empty on
        /// it.
        /// </summary>
        public override IFilter Clone()
        {
            return new Pencil(effectType);
        }

        public override void Open(string file)
        {
        }

        /// <summary>
        /// Nothing is persisted: Save returns an empty string and Open ignores its argument.
        /// </summary>
        public override string Save()
        {
            return "";
        }

        #endregion

        #region ---------- Constructors ----------

        public Pencil(EffectType effectType)
        {
            this.effectType = effectType;
        }
        /// <summary>
        /// Clears points, so a stroke from an earlier use is never redrawn with new settings.
        /// </summary>
        public void Reset(EffectType effectType, BrushPen brushPen, bool antiAlias, bool selection)
        {
            this.effectType = effectType;
            this.brushPen = brushPen;
            this.antiAlias = antiAlias;
            Selection = selection;
            points = null;
        }

        #endregion

        #region ---------- Properties ----------
        public bool Start
        {
            get { return start; }
            set { start = value; }
        }
        public Point[] Points
        {
            set { points = value; }
        }
        public bool AntiAlias
        {
            get { return antiAlias; }
            set { antiAlias = value; }
        }
        public bool Selection
        {
            get { return selection; }
            set { selection = value; }
        }


        #endregion

        #region ---------- Apply ----------
        /// <summary>
        /// Draws on a copy so the caller's bitmap is left unchanged.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            Apply(dstImg, null);
            return dstImg;
        }


        /// <summary>
        /// Draws directly onto srcImg at 100 percent scale; orgImg is not read here.
        /// </summary>
        public override void Apply(Bitmap srcImg, Bitmap orgImg)
        {
            if (brushPen == null || points == null || points.Length == 0)
                return;

            try
            {
                Graphics g = Graphics.FromImage(srcImg);
                Draw(g, 100f);
                g.Dispose();
                g = null;

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return;
        }

        /// <summary>
        /// Unlike the two-argument Apply, this works on a clone and returns it even when there is
        /// nothing to draw or an exception occurs.
        /// </summary>
        public Bitmap Apply(Bitmap srcImg, Bitmap orgImg, Point p, int tolerance)
        {
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            if (brushPen == null || points == null || points.Length == 0)
                return dstImg;

            try
            {
                Graphics g = Graphics.FromImage(dstImg);
                Draw(g, 100f);
                g.Dispose();
                g = null;

                Color color = Utility.GetPixel(orgImg, p.X, p.Y);
                // Reference brightness uses the BT.709 luma weights on the orgImg pixel at p;
                // orgImg must cover the same width and height as srcImg because both are locked
                // with the same rectangle.
                float valuePoint = 0.2125f * color.R + 0.7154f * color.G + 0.0721f * color.B;

                int w = dstImg.Width;
                int h = dstImg.Height;
                BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData orgData = orgImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // One row-padding value from orgData is used for both pointers, which assumes both
                // bitmaps are w pixels wide at 4 bytes per pixel.
                int offset = orgData.Stride - w * 4;

                byte* org = (byte*)orgData.Scan0.ToPointer();
                byte* dst = (byte*)dstData.Scan0.ToPointer();
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        float value = 0.2125f * org[2] + 0.7154f * org[1] + 0.0721f * org[0];
                        // Example: reference luma 100 and tolerance 30 turn a pixel of luma 135
                        // white but keep one at 120; alpha and the stroke pixels within tolerance
                        // stay as drawn.
                        if (Math.Abs(valuePoint - value) > tolerance)
                        {
                            dst[2] = 255;
                            dst[1] = 255;
                            dst[0] = 255;
                        }

                        org += 4;
                        dst += 4;
                    }
                    org += offset;
                    dst += offset;
                }
                dstImg.UnlockBits(dstData);
                orgImg.UnlockBits(orgData);


            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return dstImg;
        }


        #endregion

        #region ---------- Draw ----------

        /// <summary>
        /// Scale is a percentage: 100 draws at the pen's own width and 50 halves it.
        /// </summary>
        public void Draw(Graphics g, float scale)
        {
            if ((brushPen == null && !selection) || (points == null || points.Length == 0))
                return;

            try
            {
                // The caller's smoothing mode is saved and restored at the end so Draw and
                // DrawPoint leave the Graphics as they found it on success.
                SmoothingMode smoothingMode = g.SmoothingMode;
                g.SmoothingMode = (antiAlias && !selection) ? SmoothingMode.AntiAlias : SmoothingMode.None;

                if (selection)
                {
                    // Selection strokes are half-transparent black with round caps and joins, at
                    // the brush width times scale/100.
                    Color color = Color.FromArgb(128, 0, 0, 0);
                    Pen pen = new Pen(color, scale * (float)brushPen.Width / 100f);
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    pen.LineJoin = LineJoin.Round;
                    pen.DashStyle = DashStyle.Solid;
                    // A single point goes to DrawPoint because GDI+ DrawLines needs at least two
                    // points.
                    if (points.Length == 1)
                        DrawPoint(g, pen, color, points);
                    else
                        g.DrawLines(pen, points);
                    pen.Dispose();
                    pen = null;
                }
                else
                {
                    // Width is scaled temporarily, never below 1, then restored, so the shared
                    // BrushPen keeps its real width. For example width 10 at scale 50 draws at 5.
                    float width = brushPen.Width;
                    if (scale != 100f)
                        brushPen.Width = Math.Max(1, scale * brushPen.Width / 100f);
                    if (points.Length == 1)
                        DrawPoint(g, brushPen.pen, brushPen.Color, points);
                    else
                        brushPen.DrawLines(g, points);
                    brushPen.Width = width;

                }

                g.SmoothingMode = smoothingMode;

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return;
        }

        /// <summary>
        /// A one-point stroke becomes a filled shape centred on the point. Pens up to 1 pixel wide
        /// set a single pixel with smoothing off. Round-capped pens give a circle of the pen's
        /// diameter, and other pens a square.
        /// </summary>
        public void DrawPoint(Graphics g, Pen pen, Color color, Point[] points)
        {
            try
            {
                SolidBrush solidBrush = new SolidBrush(color);
                if (pen.Width <= 1)
                {
                    g.SmoothingMode = SmoothingMode.None;
                    g.FillRectangle(solidBrush, points[0].X, points[0].Y, 1, 1);
                }
                else if (pen.StartCap == LineCap.Round)
                    g.FillEllipse(solidBrush, Utility.RectangleFromCenter(points[0], pen.Width / 2f));
                else
                    g.FillRectangle(solidBrush, Utility.RectangleFromCenter(points[0], pen.Width / 2f));
                solidBrush.Dispose();
                solidBrush = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        #endregion
    }
    #endregion

    #region ---------- LineSegments ----------
    /// <summary>
    /// Stores a cell position, kept private, and four public flags for which of its edges have a
    /// line segment.
    /// </summary>
    public class LineSegments
    {
        int x, y;
        public bool top, right, bottom, left;

        public LineSegments(int x, int y, bool top, bool right, bool bottom, bool left)
        {
            this.x = x;
            this.y = y;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.left = left;
        }
    }
    #endregion
}
