/*
 * Warps an image through an editable grid of control points. The points are stored in unit
 * coordinates (0..1), with (i, j) indexing column and row. The setters keep the grid in line with
 * the symmetry and Bool5 options, and they record in borders which image edges have been touched;
 * isClean lets Apply skip the work while the grid is still the identity layout. Apply turns each
 * grid row and column into a smooth curve through GetSpline. For every destination pixel it finds
 * the surrounding curves and interpolates linearly back into the undeformed grid, building a
 * source-coordinate map that Deform.OffsetFilterAntiAlias resamples. Edges that were not touched
 * are then copied back from the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
using System.Windows.Forms;

namespace PopArtLibrary
{
    public class MeshWarp : Filter
    {
        #region Init

        public override void Init()
        {                                    
            effectType = EffectType.MeshWarp;
            // Grid sizes run from 2 to 41 per axis. The points array is allocated at the 41 by 41
            // maximum, and the rest of the class reads only the leading Int1 by Int2 block.
            int minLength = 2, maxLength = 41;
            int len = 5;
            PointF[,] points = new PointF[maxLength, maxLength];
            // Starts as an evenly spaced 5 by 5 identity grid.
            InitPoints(points, len, len);

            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.XPoints, len, minLength, maxLength, LanguageItem.XPointsInfo),
                new IntParameter(LanguageItem.YPoints, len, minLength, maxLength, LanguageItem.YPointsInfo),
                new BoolParameter(LanguageItem.Extended, false, LanguageItem.ExtendedInfo),
                new BoolParameter(LanguageItem.SymmetricX, false, LanguageItem.SymmetricXInfo),
                new BoolParameter(LanguageItem.SymmetricY, false, LanguageItem.SymmetricYInfo),
                new BoolParameter(LanguageItem.PreserveBorder, true, LanguageItem.PreserveBorderInfo),
                new BoolParameter(LanguageItem.FixateBorder, false, LanguageItem.FixateBorderInfo),
                new BoolParameter(LanguageItem.CreateNewLayer, false, LanguageItem.CreateNewLayerInfo),
                new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.BackgroundInfo),
                points);

            info.filterPar[0] = new FilterParameter(LanguageItem.TopLeftCorner, LanguageItem.TopLeftCornerInfo);
            info.filterPar[1] = new FilterParameter(LanguageItem.BottomRightCorner, LanguageItem.BottomRightCornerInfo);
        }

        public override IFilter Clone()
        {
            return info.Clone(new MeshWarp());
        }

        #endregion

        #region Init

        /// <summary>
        /// True while the grid is the identity layout, in which case Apply returns a plain copy.
        /// InitPoints sets it, and SetPointF and Invalidate clear it; SetPointF2 on its own leaves
        /// it unchanged.
        /// </summary>
        bool isClean = true;
        /// <summary>
        /// One flag per image edge: 0 is the left column (i == 0), 1 the right column, 2 the top
        /// row (j == 0) and 3 the bottom row. A set flag makes Apply pad the source by one pixel,
        /// and a clear flag makes Apply copy that edge back from the source.
        /// </summary>
        bool[] borders = new bool[4];

        public MeshWarp()
        {
            Init();
        }

        public void InitPoints()
        {
            InitPoints(info.points, info.Int1, info.Int2);
        }

        private void InitPoints(PointF[,] points, int len0, int len1)
        {
            InitPoints2(points, len0, len1);
            // Resetting the grid also clears the edge flags, so every edge is restored after the
            // next warp.
            isClean = true;
            borders[0] = borders[1] = borders[2] = borders[3] = false;
        }

        private void InitPoints2(PointF[,] points, int len0, int len1)
        {
            // Spacing in unit coordinates. The first and last entries are set to exactly 0 and 1
            // rather than computed, so the outer lines sit on the image edge; for len0 = 5 the
            // values are 0, 0.25, 0.5, 0.75 and 1.
            float d0 = 1.0f / (len0 - 1);
            float d1 = 1.0f / (len1 - 1);
            for (int i = 0; i < len0; i++)
                for (int j = 0; j < len1; j++)
                {
                    float x = (i == 0 ? 0f : i == len0 - 1 ? 1f : i * d0);
                    float y = (j == 0 ? 0f : j == len1 - 1 ? 1f : j * d1);
                    points[i, j] = new PointF(x, y);
                }
        }

        public void Invalidate()
        {
            // Forces a full warp on the next Apply with every edge treated as moved, so the source
            // is padded and no edge pixels are copied back.
            isClean = false;
            borders[0] = borders[1] = borders[2] = borders[3] = true;
        }

        public PointF[,] Points
        {
            get { return info.points; }
        }

        public void SetPointF(int i, int j, float x, float y)
        {
            SetPointF2(i, j, x, y);
            // i1 and j1 are the opposite column and row. With Int1 = 5 and Bool2 on, setting (1,
            // j) to x = 0.2 also sets (3, j) to 0.8; the middle column maps onto itself and is
            // skipped.
            int i1 = info.Int1 - 1 - i;
            int j1 = info.Int2 - 1 - j;

            if (info.Bool2 && i1 != i)
                SetPointF2(i1, j, 1 - x, y);

            if (info.Bool3 && j1 != j)
                SetPointF2(i, j1, x, 1 - y);

            // With both options on, the point opposite through the center gets (1 - x, 1 - y).
            // Only the center point, where both indices map to themselves, is skipped.
            if (info.Bool2 && info.Bool3)
            {
                if (i1 != i || j1 != j)
                    SetPointF2(i1, j1, 1 - x, 1 - y);
            }

            isClean = false;
        }

        public void SetPointF2(int i, int j, float x, float y)
        {
            // Indices are checked against the full 41 by 41 array, not against Int1 and Int2.
            if (i < 0 || i >= info.points.GetLength(0) || j < 0 || j >= info.points.GetLength(1)) return;

            int xPoints = info.Int1;
            int yPoints = info.Int2;

            // When Bool5 is false, corners snap to their unit-square positions and edge points
            // keep only the coordinate along their edge; for example (0, 2) given (0.1, 0.4) is
            // stored as (0, 0.4). The corner cases return early, so they set no edge flag below.
            if (!info.Bool5)
            {
                if (i == 0 && j == 0) { info.points[i, j] = new PointF(0, 0); return; }
                else if (i == 0 && j == yPoints - 1) { info.points[i, j] = new PointF(0, 1); return; }
                else if (i == xPoints - 1 && j == 0) { info.points[i, j] = new PointF(1, 0); return; }
                else if (i == xPoints - 1 && j == yPoints - 1) { info.points[i, j] = new PointF(1, 1); return; }
                else if (i == 0) info.points[i, j] = new PointF(0f, y);
                else if (i == xPoints - 1) info.points[i, j] = new PointF(1f, y);
                else if (j == 0) info.points[i, j] = new PointF(x, 0f);
                else if (j == yPoints - 1) info.points[i, j] = new PointF(x, 1f);
                else info.points[i, j] = new PointF(x, y);
            }
            else
                info.points[i, j] = new PointF(x, y);

            // Records which image edges this point lies on, for padding and border restore in
            // Apply.
            if (i == 0) borders[0] = true;
            if (i == xPoints - 1) borders[1] = true;
            if (j == 0) borders[2] = true;
            if (j == yPoints - 1) borders[3] = true;
        }

        public void FixatePoints()
        {
            if (info.Bool5) return;

            int xPoints = info.Int1;
            int yPoints = info.Int2;

            // Same snapping as SetPointF2, applied to the whole active grid in place. Assigning .X
            // or .Y through the array index writes into the stored PointF, because an array
            // element of struct type is a variable, not a copy.
            for (int i = 0; i < xPoints; i++)
                for (int j = 0; j < yPoints; j++)
                {
                    if (i == 0 && j == 0) info.points[i, j] = new PointF(0, 0);
                    else if (i == 0 && j == yPoints - 1) info.points[i, j] = new PointF(0, 1);
                    else if (i == xPoints - 1 && j == 0) info.points[i, j] = new PointF(1, 0);
                    else if (i == xPoints - 1 && j == yPoints - 1) info.points[i, j] = new PointF(1, 1);
                    else if (i == 0) info.points[i, j].X = 0f;
                    else if (i == xPoints - 1) info.points[i, j].X = 1f;
                    else if (j == 0) info.points[i, j].Y = 0f;
                    else if (j == yPoints - 1) info.points[i, j].Y = 1f;
                }
        }

        /// <summary>
        /// Fits a spline through one grid row (horizontal, index = j) or column (index = i), scaled
        /// to rect's pixel size, and samples it at len evenly spaced positions. Row knots give y as
        /// a function of x; column knots are swapped and give x as a function of y. A failure is
        /// reported through MyMsgBox.ErrorBoxDev and null is returned.
        /// </summary>
        public PointF[] GetSpline(PointF[,] points, RectangleF rect, bool horizontal, int index, int len)
        {
            try
            {
                PointF[] spline = new PointF[len];
                SplineInterpolator si = new SplineInterpolator(true);
                int n0 = info.Int1;
                int n1 = info.Int2;

                if (horizontal)
                {
                    for (int i = 0; i < n0; i++)
                        si.Add(points[i, index].X * rect.Width, points[i, index].Y * rect.Height);

                    // Sample step in pixels. Apply passes len = width + 1, so the step is exactly
                    // 1 and sample k sits at pixel column k.
                    double x0 = rect.Width / (len - 1);

                    for (int i = 0; i < len; i++)
                    {
                        double x = i * x0;
                        spline[i].X = rect.X + (float)(x);
                        spline[i].Y = rect.Y + (float)si.Interpolate(x);
                    }
                }
                else
                {
                    for (int j = 0; j < n1; j++)
                        si.Add(points[index, j].Y * rect.Height, points[index, j].X * rect.Width);

                    double y0 = rect.Height / (len - 1);

                    for (int i = 0; i < len; i++)
                    {
                        double y = i * y0;
                        spline[i].X = rect.X + (float)si.Interpolate(y);
                        spline[i].Y = rect.Y + (float)(y);
                    }
                }

                return spline;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return null;
        }

        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            return Apply(srcImg, info.points);
        }

        public Bitmap Apply(Bitmap srcImg, int frameCount, int index)
        {
            // Builds one animation frame by blending each point from the identity grid toward the
            // current grid by index / (frameCount - 1). Index 0 gives the identity, index
            // frameCount - 1 the full warp, and with frameCount 5, index 2 lands halfway; the
            // arithmetic is float, not integer, division.
            int xPoints = info.Int1;
            int yPoints = info.Int2;
            PointF[,] points1 = new PointF[xPoints, yPoints];
            PointF[,] points = new PointF[xPoints, yPoints];
            InitPoints2(points1, xPoints, yPoints);

            for (int i = 0; i < xPoints; i++)
                for (int j = 0; j < yPoints; j++)
                {
                    float x = points1[i, j].X + (info.points[i,j].X - points1[i, j].X) * index / (frameCount - 1);
                    float y = points1[i, j].Y + (info.points[i,j].Y - points1[i, j].Y) * index / (frameCount - 1);
                    points[i, j] = new PointF(x, y);
                }

            return Apply(srcImg, points);
        }

        public unsafe Bitmap Apply(Bitmap srcImg, PointF[,] points)
        {
            // An identity grid needs no warp, so a copy of the source is returned.
            if (isClean) return srcImg.Clone() as Bitmap;

            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap srcImage = null;

            // When any edge point was set, the source is drawn onto an image one pixel larger on
            // each side, created with Color1 unless Bool1 is set. Pixels mapped past the edge then
            // sample this padding, and the result is cropped back afterwards.
            if (borders[0] || borders[1] || borders[2] || borders[3])
            {
                srcImage = info.Bool1 ? MyImage.NewImage(srcImg, srcImg.Width + 2, srcImg.Height + 2) : MyImage.NewImage(srcImg, srcImg.Width + 2, srcImg.Height + 2, info.Color1);
                Graphics g1 = Graphics.FromImage(srcImage);
                g1.DrawImage(srcImg, 1, 1);
                g1.Dispose();
                g1 = null;
                width = srcImage.Width;
                height = srcImage.Height;
            }

            // For each destination pixel (w, h), MAP holds the source x and y in this image's
            // pixel space.
            double[, ,] MAP = new double[width, height, 2];
            double srcX, srcY;
            int xPoints = info.Int1;
            int yPoints = info.Int2;
            // splines0 holds, for each grid row, the curve's y at every pixel column; splines1
            // holds, for each grid column, the curve's x at every pixel row. The extra sample
            // keeps the step at one pixel.
            PointF[,] splines0 = new PointF[yPoints, width + 1];
            PointF[,] splines1 = new PointF[xPoints, height + 1];
            RectangleF rect = new RectangleF(0, 0, width, height);

            for (int j = 0; j < xPoints; j++)
            {
                PointF[] spline = GetSpline(points, rect, false, j, height + 1);
                for (int i = 0; i < height + 1; i++)
                    splines1[j, i] = spline[i];
            }

            for (int j = 0; j < yPoints; j++)
            {
                PointF[] spline = GetSpline(points, rect, true, j, width + 1);
                for (int i = 0; i < width + 1; i++)
                    splines0[j, i] = spline[i];
            }
            
            // Pixel spacing of the undeformed grid lines; each warped cell is mapped back onto
            // this regular cell.
            double dx = (double)width / (xPoints - 1);
            double dy = (double)height / (yPoints - 1);
            
            for (int w = 0; w < width; w++)
            {
                for (int h = 0; h < height; h++)
                {
                    // Pixels on or outside the outermost curves map to source (0, 0), which is a
                    // padding pixel when the image was padded. Edges that were never moved are
                    // overwritten later by the restore step.
                    if (w <= splines1[0, h].X || w > splines1[xPoints - 1, h].X ||
                        h <= splines0[0, w].Y || h > splines0[yPoints - 1, w].Y)
                    {
                        srcX = srcY = 0;
                    }
                    else
                    {
                        int ip1 = 1, i0 = 0;
                        // Finds the first column curve to the right of w; if there is none, ip1
                        // stays at the last column.
                        for (int i = 1; i < xPoints; i++)
                        {
                            ip1 = i;
                            if (splines1[i, h].X > w)
                                break;
                        }

                        i0 = ip1 - 1;

                        float spl0x = splines1[i0, h].X;
                        float spl1x = splines1[ip1, h].X;
                        float al = w - spl0x;
                        float ar = spl1x - w;
                        // Interpolates linearly between the two columns' undeformed positions,
                        // weighted by the distance to each curve. Example: dx = 100, curves of
                        // columns 1 and 2 at x = 120 and 200, w = 140 gives al = 20, ar = 60 and
                        // srcX = (100 * 60 + 200 * 20) / 80 = 125.
                        srcX = (i0 * dx * ar + ip1 * dx * al) / (al + ar);

                        // Same search and interpolation vertically, against the row curves.
                        int jp1 = 1, j0 = 0;
                        for (int j = 1; j < yPoints; j++)
                        {
                            jp1 = j;
                            if (splines0[j, w].Y > h)
                                break;
                        }

                        j0 = jp1 - 1;

                        float spl0y = splines0[j0, w].Y;
                        float spl1y = splines0[jp1, w].Y;
                        float bu = h - spl0y;
                        float bd = spl1y - h;
                        srcY = (j0 * dy * bd + jp1 * dy * bu) / (bu + bd);

                        // Keeps the map inside the image: w exactly on the last curve gives ar = 0
                        // and srcX = width, which becomes width - 1.
                        if (srcX < 0) srcX = 0;
                        if (srcY < 0) srcY = 0;
                        if (srcX >= width) srcX = width - 1;
                        if (srcY >= height) srcY = height - 1;
                    }

                    MAP[w, h, 0] = srcX;
                    MAP[w, h, 1] = srcY;
                }
            }
            
            Bitmap dstImg = null;
            if (srcImage == null)
                dstImg = Deform.OffsetFilterAntiAlias(srcImg, MAP);
            else
            {
                // The padded result is cropped at offset (1, 1) back to the original size, and
                // both intermediate images are disposed.
                Bitmap result = Deform.OffsetFilterAntiAlias(srcImage, MAP);
                dstImg = result.Clone(new Rectangle(1, 1, srcImg.Width, srcImg.Height), srcImg.PixelFormat);
                Utility.DisposeImage(ref srcImage);
                Utility.DisposeImage(ref result);
            }

            // Restore border
            if (!borders[0] || !borders[1] || !borders[2] || !borders[3])
            {
                // Runs when at least one edge is untouched. For each such edge, the outermost row
                // or column of the result is overwritten with the source's pixels.
                int w = srcImg.Width;
                int h = srcImg.Height;
                // Both images are locked as 32bpp ARGB at the same size, so each pixel is 4 bytes
                // and offset skips the row padding in each.
                BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int offset = srcData.Stride - w * 4;
                byte* pixel0 = (byte*)srcData.Scan0.ToPointer();
                byte* pixel1 = (byte*)dstData.Scan0.ToPointer();
                
                for (int i = 0; i < h; ++i)
                {
                    for (int j = 0; j < w; ++j)
                    {
                        // Here j is the column and i the row, matching borders 0/1 for left/right
                        // and 2/3 for top/bottom.
                        if ((!borders[0] && j == 0) || (!borders[1] && j == w - 1) || (!borders[2] && i == 0) || (!borders[3] && i == h - 1))
                        {
                            *(pixel1 + 3) = *(pixel0 + 3);
                            *(pixel1 + 2) = *(pixel0 + 2);
                            *(pixel1 + 1) = *(pixel0 + 1);
                            *pixel1 = *pixel0;
                        }
                        // Advances one 4-byte pixel in both images, whether or not it was copied.
                        ++pixel0;
                        ++pixel0;
                        ++pixel0;
                        ++pixel0;
                        ++pixel1;
                        ++pixel1;
                        ++pixel1;
                        ++pixel1;
                    }

                    pixel0 += offset;
                    pixel1 += offset;
                }
                dstImg.UnlockBits(dstData);
                srcImg.UnlockBits(srcData);
            }

            return dstImg;
        }
    }
}
