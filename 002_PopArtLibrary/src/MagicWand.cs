/*
 * Turns a flood-filled region into a GraphicsPath outline. Apply asks PaintBucket for the filled
 * pixels and marks, for every region pixel, which of its four sides face outside the region. It
 * then traces those sides into closed polygons on the pixel-corner grid, one figure per contour.
 * AddPixel does the tracing and shares the fields ls, p and cur with Apply, so overlapping Apply
 * calls on one instance would share that state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class MagicWand
    {
        private byte[,] pixelsChecked;
        /// <summary>
        /// Exposed sides per pixel; a null entry means nothing is left to trace there. LineSegments
        /// is a reference type, so clearing a flag through the local t in AddPixel updates the
        /// object held in this array.
        /// </summary>
        private LineSegments[,] ls;
        private int width, height;
        private GraphicsPath gp;

        /// <summary>
        /// The cell where the next AddPixel round resumes after the depth cap stops recursion.
        /// </summary>
        private Point cur = new Point(-1, -1);
        /// <summary>
        /// Corner points of the contour being traced. p[0] is its start, and the contour is closed
        /// when a newly added point equals it.
        /// </summary>
        private List<Point> p = new List<Point>();

        public MagicWand()
        {
        }

        /// <summary>
        /// Adds the unused sides of pixel (x, y) to p in clockwise order (top, right, bottom,
        /// left), each side running between two corners. It returns true when the contour closes or
        /// the depth d reaches 20, and false when nothing connects here. A side is taken only when
        /// p is empty or p ends at that side's start corner. When the next side of the same pixel
        /// is absent, the outline turns into a neighbour, trying the diagonal one first (a concave
        /// corner) and then the straight one.
        /// </summary>
        private bool AddPixel(int x, int y, int d)
        {
            if (x < 0 || x >= width || y < 0 || y >= height || ls[x, y] == null)
            {
                return false;
            }

            LineSegments t = ls[x, y];
            if (!t.top && !t.right && !t.bottom && !t.left)
            {
                ls[x, y] = null;
                return false;
            }

            // Depth cap: instead of recursing further, this cell is stored in cur and the call
            // unwinds. Apply's loop then calls AddPixel again from cur with d = 0, which bounds
            // the stack depth on long contours.
            if (d == 20)
            {
                cur.X = x;
                cur.Y = y;
                return true;
            }

            bool bNew = (p.Count == 0);
            Point lastP = (p.Count > 0) ? p[p.Count - 1] : new Point(-1, -1);
            bool done = false;

            // Two passes let a contour that entered mid-pixel come round to sides earlier in the
            // order; left is handled only in the first pass.
            for (int i = 0; i < 2; i++)
            {
                if (t.top)
                {
                    if (bNew || (lastP.X == x && lastP.Y == y))
                    {
                        t.top = false;
                        if (bNew)
                        {
                            p.Add(new Point(x, y));
                        }
                        p.Add(new Point(x + 1, y));
                        // Example: for pixel (3, 5), the top side adds corner (4, 5), and if the
                        // trace began at (4, 5) the loop is closed.
                        if (p[0].X == x + 1 && p[0].Y == y)
                        {
                            return true;
                        }
                        if (!t.right)
                        {
                            done = AddPixel(x + 1, y - 1, d + 1);
                            if (done)
                            {
                                return true;
                            }

                            done = AddPixel(x + 1, y, d + 1);
                            if (done)
                            {
                                return true;
                            }
                        }
                        bNew = false;
                        if (p.Count > 0)
                        {
                            lastP = p[p.Count - 1];
                        }
                    }
                }
                if (t.right)
                {
                    if (bNew || (lastP.X == x + 1 && lastP.Y == y))
                    {
                        t.right = false;
                        if (bNew)
                        {
                            p.Add(new Point(x + 1, y));
                        }
                        p.Add(new Point(x + 1, y + 1));
                        if (p[0].X == x + 1 && p[0].Y == y + 1)
                        {
                            return true;
                        }
                        if (!t.bottom)
                        {
                            done = AddPixel(x + 1, y + 1, d + 1);
                            if (done)
                            {
                                return true;
                            }

                            done = AddPixel(x, y + 1, d + 1);
                            if (done)
                            {
                                return true;
                            }
                        }
                        bNew = false;
                        if (p.Count > 0)
                        {
                            lastP = p[p.Count - 1];
                        }
                    }
                }
                if (t.bottom)
                {
                    if (bNew || (lastP.X == x + 1 && lastP.Y == y + 1))
                    {
                        t.bottom = false;
                        if (bNew)
                        {
                            p.Add(new Point(x + 1, y + 1));
                        }
                        p.Add(new Point(x, y + 1));
                        if (p[0].X == x && p[0].Y == y + 1)
                        {
                            return true;
                        }
                        if (!t.left)
                        {
                            done = AddPixel(x - 1, y + 1, d + 1);
                            if (done)
                            {
                                return true;
                            }

                            done = AddPixel(x - 1, y, d + 1);
                            if (done)
                            {
                                return true;
                            }
                        }
                        bNew = false;
                        if (p.Count > 0)
                        {
                            lastP = p[p.Count - 1];
                        }
                    }
                }
                if (i == 0)
                {
                    if (t.left)
                    {
                        if (bNew || (lastP.X == x && lastP.Y == y + 1))
                        {
                            t.left = false;
                            if (bNew)
                            {
                                p.Add(new Point(x, y + 1));
                            }
                            p.Add(new Point(x, y));
                            if (p[0].X == x && p[0].Y == y)
                            {
                                return true;
                            }
                            if (!t.top)
                            {
                                done = AddPixel(x - 1, y - 1, d + 1);
                                if (done)
                                {
                                    return true;
                                }

                                done = AddPixel(x, y - 1, d + 1);
                                if (done)
                                {
                                    return true;
                                }
                            }
                            bNew = false;
                            if (p.Count > 0)
                            {
                                lastP = p[p.Count - 1];
                            }
                        }
                    }
                }
            }

            // A fully consumed pixel is dropped so that Apply's scan skips it.
            if (!t.top && !t.right && !t.bottom && !t.left)
            {
                ls[x, y] = null;
            }
            return false;
        }

        public GraphicsPath Apply(Bitmap srcImg, Point pt, FloodModeType floodMode, int toleranceARGB)
        {
            try
            {
                // A seed point outside the image yields null without running the fill.
                if (pt.X < 0 || pt.X >= srcImg.Width || pt.Y < 0 || pt.Y >= srcImg.Height)
                {
                    return null;
                }
                PaintBucket paintBucket = new PaintBucket(pt, floodMode, toleranceARGB);
                paintBucket.Apply(srcImg);
                pixelsChecked = paintBucket.pixelsChecked;

                // ls is one smaller than pixelsChecked in each dimension, so the array's last row
                // and column are never read.
                width = pixelsChecked.GetLength(0) - 1;
                height = pixelsChecked.GetLength(1) - 1;
                ls = new LineSegments[width, height];
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        ls[x, y] = null;
                        // Value 2 marks a pixel of the filled region. A side is exposed when the
                        // neighbour across it is not 2 or lies beyond width or height, so sides on
                        // the border of the traced area always count.
                        if (pixelsChecked[x, y] == 2)
                        {
                            bool tLine = true, rLine = true, bLine = true, lLine = true;
                            if (y > 0 && pixelsChecked[x, y - 1] == 2)
                            {
                                tLine = false;
                            }
                            if (x < width - 1 && pixelsChecked[x + 1, y] == 2)
                            {
                                rLine = false;
                            }
                            if (y < height - 1 && pixelsChecked[x, y + 1] == 2)
                            {
                                bLine = false;
                            }
                            if (x > 0 && pixelsChecked[x - 1, y] == 2)
                            {
                                lLine = false;
                            }
                            // Interior pixels whose four neighbours are all in the region get no
                            // entry.
                            if (tLine || rLine || bLine || lLine)
                            {
                                ls[x, y] = new LineSegments(x, y, tLine, rLine, bLine, lLine);
                            }
                        }
                    }
                }

                // Each closed contour becomes its own figure; under Winding fill, whether an inner
                // contour leaves a hole depends on its direction relative to the outer one.
                gp = new GraphicsPath(FillMode.Winding);
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        if (ls[x, y] != null)
                        {
                            p.Clear();
                            bool done = false;
                            cur = new Point(x, y);
                            // Keeps calling AddPixel from cur until p is empty or its last point
                            // equals its first. A depth-capped return moves cur, and the next call
                            // continues the same contour.
                            while (!done)
                            {
                                AddPixel(cur.X, cur.Y, 0);
                                if (p.Count != 0)
                                {
                                    if (p[0].X != p[p.Count - 1].X)
                                    {
                                        continue;
                                    }
                                    if (p[0].Y != p[p.Count - 1].Y)
                                    {
                                        continue;
                                    }
                                }
                                done = true;
                            }

                            if (p.Count > 0)
                            {
                                gp.AddLines(p.ToArray());
                                gp.CloseFigure();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the error is reported and gp is returned as it stands. That can
                // be a partly built path, or the path from a previous call if the failure came
                // before it was replaced.
                MyMsgBox.ErrorBoxDev(ex);
            }
            return gp;
        }
    }
}
