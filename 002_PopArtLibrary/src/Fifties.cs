/*
 * Paints a tiled retro pattern of stacked circles and arch shapes onto a new canvas filled with
 * Color1, choosing a layout from List1 and a cell size from the Int1 column count. RandomValues or
 * SetParam fill the shared info before Apply runs, and the 42 presets of SetParam combine six
 * column counts with seven layouts. Apply computes the cell grid, runs one mode branch that calls
 * the three DrawCircle overloads or FillEllipse directly, disposes its brushes and graphics, then
 * passes source and result to ApplyBrush.
 */
using System;
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;
using ColorSpace;

namespace PopArtLibrary
{
    public class Fifties : Filter
    {
        #region Constructors

        public Fifties()					: base() { Init(); }

        #endregion

        #region Init

        public override void Init()
        {
            effectType = EffectType.Fifties;
            info = new FilterInfo(effectType, false, true, true,
                new IntParameter(RM.gText717, 6, 1, 100, RM.gText224, ""),
                null, null, null, null, null,
                new BoolParameter(RM.gText818, false, RM.gText521), null, null, null, null,
                new ColorParameter(Color.White, RM.gText203),
                new ColorParameter(Color.FromArgb(246, 145, 27), RM.gText204),
                new ColorParameter(Color.FromArgb(253, 192, 13), RM.gText205),
                new ColorParameter(Color.FromArgb(200, 218, 41), RM.gText206),
                new ColorParameter(Color.FromArgb(162, 59, 26), RM.gText207), null,
                new ListParameter(RM.gText1410, 0, 0, 6, RM.gText566, ""), null, null);
        }
        #endregion

        #region RandomValues

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Keeps the column count at 1 or more, so the cell size width / cols computed in Apply
            // stays finite.
            info.Int1 = 1 + Utility.Rand(rand, 10);
            // Square output is rare: only draws above 90 turn it on.
            info.Bool1 = Utility.Rand(rand, 100) > 90;

            // Replaces the five randomized colors with one palette, written to the first five
            // color parameters in order.
            Color[] p = MyPaletteList.RandomPalette(rand, 5);
            for (int i = 0; i < 5; i++)
                info.colorPar[i].Value = p[i];
        }
        #endregion

        #region Clone

        public override IFilter Clone()
        { return info.Clone(new Fifties()); }

        #endregion

        #region 42 parameters

        #region GetParamCount

        /// <summary>
        /// 42 presets are 6 column counts times 7 layouts, decoded by SetParam.
        /// </summary>
        public override int GetParamCount()
        { return 42; }

        #endregion
        #region GetParamMainIndex

        /// <summary>
        /// Preset 3 decodes to four columns with layout 0.
        /// </summary>
        public override int GetParamMainIndex()
        { return 3; }

        #endregion

        #region SetParam

        /// <summary>
        /// The column count cycles through 1 to 6 fastest and the layout advances every six
        /// indices: index 17 gives Int1 = 6 and List1 = 2, index 41 gives 6 columns with layout 6.
        /// Bool1 is forced off, so presets take their row count from the image height.
        /// </summary>
        public override void SetParam(int index)
        {
            info.RandomValues(rand);
            info.Int1 = 1 + index % 6;
            info.Bool1 = false;
            info.List1 = index / 6;
        }

        #endregion
        #region GetParamName

        public override string GetParamName(int language, int index)
        {
            // Labels a preset only by its layout number, index / 6, so presets with the same
            // layout and different column counts share a name.
            return info.listPar[0].Name(language) + " = " + (index / 6);
        }

        #endregion

        #endregion

        #region Apply

        public override Bitmap Apply(Bitmap srcImg)
        {
            int wd = srcImg.Width;
            int ht = srcImg.Height;

            // dstImg size
            int cols = info.Int1;
            int rows = cols;

            float grid;
            // Cell edge in pixels, the width split into cols columns and never below 1; a 600 px
            // wide image with 6 columns gives 100.
            grid = grid = Math.Max(1, (float)wd / cols);

            Bitmap dstImg;
            // Square output uses a wd by wd canvas and keeps rows equal to cols, so the grid fills
            // it exactly.
            if (info.Bool1)
                dstImg = MyImage.NewImage(srcImg, wd, wd, info.Color1);
            else
            {
                // One extra row covers the remainder of the height: 450 px high with a 100 px cell
                // gives (int)4.5 + 1 = 5 rows, the last one partly off the canvas.
                rows = (int)Math.Max(1, ht / grid) + 1;
                dstImg = MyImage.NewImage(srcImg, info.Color1);
            }

            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush col1 = new SolidBrush(info.Color1);
            SolidBrush col2 = new SolidBrush(info.Color2);
            SolidBrush col3 = new SolidBrush(info.Color3);
            SolidBrush col4 = new SolidBrush(info.Color4);
            SolidBrush col5 = new SolidBrush(info.Color5);

            int mode = info.List1;
            // The layouts below measure shapes in half cells and eighth cells; with a 100 px cell
            // these are 50 and 12.5.
            float normSize = grid / 2;
            float step88 = grid / 8;

            #region modes

            #region modes 2 & 3
            // Horizontal/Vertical Circles
            if (mode == 2 || mode == 3)
            {
                // The upper shapes of each cell paint col2 at four eighths down to col1 at zero,
                // so each later shape covers most of the one before and leaves a colored sliver to
                // the right of col1. The lower shapes, half a cell down, paint in reverse order,
                // so their slivers sit to the left of col1.
                for (int y = 0; y < rows; y++)
                {
                    for (int x = 0; x < cols; x++)
                    {
                        float pixX = x * grid;
                        float pixY = y * grid;
                        DrawCircle(g, col2, pixX, pixY, normSize, step88, 4, 1);
                        DrawCircle(g, col3, pixX, pixY, normSize, step88, 3, 1);
                        DrawCircle(g, col4, pixX, pixY, normSize, step88, 2, 1);
                        DrawCircle(g, col5, pixX, pixY, normSize, step88, 1, 1);
                        DrawCircle(g, col1, pixX, pixY, normSize, step88, 0, 1);
                        pixY = y * grid + normSize;
                        DrawCircle(g, col5, pixX, pixY, normSize, step88, 0, 2);
                        DrawCircle(g, col4, pixX, pixY, normSize, step88, 1, 2);
                        DrawCircle(g, col3, pixX, pixY, normSize, step88, 2, 2);
                        DrawCircle(g, col2, pixX, pixY, normSize, step88, 3, 2);
                        DrawCircle(g, col1, pixX, pixY, normSize, step88, 4, 2);
                        // Aggiungo 2 Detail Circles
                        if (mode == 2)
                        {
                            // Mode 2 adds two concentric targets, 8/9 of a half cell wide,
                            // centered in the top-left and bottom-right quarters of the cell. Each
                            // inner ring is offset by half the width it loses, for example 13/20
                            // offset by 7/40, which keeps the rings concentric; a 100 px cell
                            // gives an outer disc of about 44.4 px, inset about 2.8 px.
                            float detailSize = normSize * 8 / 9;
                            pixX = x * grid + (normSize - detailSize) / 2;
                            pixY = y * grid + (normSize - detailSize) / 2;
                            g.FillEllipse(col2, pixX, pixY, detailSize, detailSize);
                            g.FillEllipse(col3, pixX + detailSize * 7 / 40,
                             pixY + detailSize * 7 / 40,
                             detailSize * 13 / 20, detailSize * 13 / 20);
                            g.FillEllipse(col4, pixX + detailSize * 6 / 20,
                             pixY + detailSize * 6 / 20,
                             detailSize * 8 / 20, detailSize * 8 / 20);
                            g.FillEllipse(col5, pixX + detailSize * 8 / 20,
                             pixY + detailSize * 8 / 20,
                             detailSize * 4 / 20, detailSize * 4 / 20);
                            // Moves to the bottom-right quarter, where the same rings repeat with
                            // the color order reversed.
                            pixX += normSize;
                            pixY += normSize;
                            g.FillEllipse(col5, pixX, pixY, detailSize, detailSize);
                            g.FillEllipse(col4, pixX + detailSize * 7 / 40,
                             pixY + detailSize * 7 / 40,
                             detailSize * 13 / 20, detailSize * 13 / 20);
                            g.FillEllipse(col3, pixX + detailSize * 6 / 20,
                             pixY + detailSize * 6 / 20,
                             detailSize * 8 / 20, detailSize * 8 / 20);
                            g.FillEllipse(col2, pixX + detailSize * 8 / 20,
                             pixY + detailSize * 8 / 20,
                             detailSize * 4 / 20, detailSize * 4 / 20);
                        }
                    }
                }

            }
            #endregion
            #region mode 4
            else if (mode == 4)
            {
                // Mode 4 replaces cells with continuous bands: each row lays shapes one eighth of
                // a cell apart, cycling through these five brushes.
                SolidBrush[] cols55 = { col1, col2, col3, col4, col5 };

                for (int y = 0; y < rows; y++)
                {
                    float pixY = y * grid;
                    int count = 0;
                    int first1 = -1;
                    float pixX;
                    // Walks right to left from the right edge until it passes -normSize, so the
                    // leftmost shape reaches the left border; count ends as the number N of shapes
                    // drawn.
                    for (pixX = wd; pixX >= -normSize; pixX -= step88)
                    {
                        if (pixX >= -1 && pixX <= 1 && first1 == -1)
                            first1 = count % 5;
                        DrawCircle(g, cols55[count % 5], pixX, pixY, normSize, step88, 0, 1);
                        count++;
                    }
                    // Un minimo pixel dopo la 1° riga disegnata si intervallano subito i punti
                    pixY = y * grid + normSize;
                    // With k = (N - 1) % 5, the color of the leftmost upper shape, the lower pass
                    // starts one step further left with index 4 - (4 - k) % 5 = k and then counts
                    // down. At each x it therefore uses the color the upper band has one step to
                    // its right; k = 2 gives colors 2, 1, 0, 4, 3 from left to right.
                    count = (count - 1) % 5;
                    count = 4 - count;
                    // The second pass runs left to right with d2 = 2 until it passes the right
                    // edge.
                    while (pixX <= wd)
                    {
                        DrawCircle(g, cols55[4 - count % 5], pixX, pixY, normSize, step88, 0, 2);
                        pixX += step88;
                        count++;
                    }
                }
            }
            #endregion
            #region modes 5 & 6
            else if (mode == 5 || mode == 6)
            {
                // Starting at -1 lets the corner discs, centered on each cell's bottom-right
                // corner, also cover the top and left borders.
                for (int y = -1; y < rows; y++)
                    for (int x = -1; x < cols; x++)
                    {
                        // Both discs, 96% and 75% of a cell wide, are centered on the grid point
                        // ((x + 1) * grid, (y + 1) * grid), so neighbouring large discs leave only
                        // a 4% gap.
                        float pixS = grid * 96 / 100;
                        float pixX = x * grid + normSize + (grid - pixS) / 2;
                        float pixY = y * grid + normSize + (grid - pixS) / 2;
                        g.FillEllipse(col2, pixX, pixY, pixS, pixS);

                        pixS = grid * 45 / 60;
                        pixX = x * grid + normSize + (grid - pixS) / 2;
                        pixY = y * grid + normSize + (grid - pixS) / 2;
                        g.FillEllipse(col3, pixX, pixY, pixS, pixS);

                        // Only real cells get the two small clusters, measured in 122nds of a
                        // cell. In the top-left cluster the discs shrink toward the corner, with
                        // centers at 42, 37, 32 and 29; in the bottom-right cluster they move
                        // toward the opposite corner, with centers at 94, 98 and 101.
                        if (y >= 0 && x >= 0)
                        {
                            pixS = grid * 84 / 122;
                            pixX = x * grid;
                            pixY = y * grid;
                            g.FillEllipse(col5, pixX, pixY, pixS, pixS);

                            pixS = grid * 58 / 122;
                            pixX = x * grid + grid * 8 / 122;
                            pixY = y * grid + grid * 8 / 122;
                            g.FillEllipse(col2, pixX, pixY, pixS, pixS);

                            pixS = grid * 36 / 122;
                            pixX = x * grid + grid * 14 / 122;
                            pixY = y * grid + grid * 14 / 122;
                            g.FillEllipse(col3, pixX, pixY, pixS, pixS);

                            pixS = grid * 22 / 122;
                            pixX = x * grid + grid * 18 / 122;
                            pixY = y * grid + grid * 18 / 122;
                            g.FillEllipse(col1, pixX, pixY, pixS, pixS);

                            pixS = grid * 56 / 122;
                            pixX = x * grid + grid * 66 / 122;
                            pixY = y * grid + grid * 66 / 122;
                            // Only these three colors differ between mode 5 and mode 6.
                            g.FillEllipse((mode == 5 ? col5 : col4), pixX, pixY, pixS, pixS);
                            pixS = grid * 36 / 122;
                            pixX = x * grid + grid * 80 / 122;
                            pixY = y * grid + grid * 80 / 122;
                            g.FillEllipse((mode == 5 ? col2 : col1), pixX, pixY, pixS, pixS);
                            pixS = grid * 22 / 122;
                            pixX = x * grid + grid * 90 / 122;
                            pixY = y * grid + grid * 90 / 122;
                            g.FillEllipse((mode == 5 ? col1 : col5), pixX, pixY, pixS, pixS);
                        }
                    }
            }
            #endregion
            else
            {
                // Modes 0 and 1, and any other List1 value, draw a grid of nine-layer arches plus
                // a second grid shifted half a cell left and down; row -1 and column cols let the
                // shifted grid reach the top and right borders. Rows run top to bottom, so each
                // row covers the rectangular tails of the row above.
                for (int y = -1; y < rows; y++)
                {
                    for (int x = 0; x < cols + 1; x++)
                    {
                        if (y >= 0 && x < cols)
                            DrawCircle(g, col1, col2, col3, col4, x * grid, y * grid, grid);
                        // Mode 0 swaps col2 and col4 in the shifted grid, so its outer and inner
                        // bands trade colors with those of the aligned grid.
                        if (mode == 0)
                            DrawCircle(g, col1, col4, col3, col2, x * grid - normSize, y * grid + normSize, grid);
                        else
                            DrawCircle(g, col1, col2, col3, col4, x * grid - normSize, y * grid + normSize, grid);
                    }
                }
            }
            #endregion


            // Brushes and the Graphics are released before ApplyBrush receives the finished
            // canvas.
            col1.Dispose();
            col2.Dispose();
            col3.Dispose();
            col4.Dispose();
            col5.Dispose();

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, dstImg);
        }

        #endregion
        #region DrawCircle

        /// <summary>
        /// Builds one arch from nine layers, drawn largest first and each inset further, so only a
        /// band of each remains visible: brush2 between the 8% and 30% insets, brush3 from 35% to
        /// 45% and again from 50% to 66%, brush4 from 70% to 78%. Thin brush1 gaps separate the
        /// bands, and brush1 also fills the core.
        /// </summary>
        void DrawCircle(Graphics g, SolidBrush brush1, SolidBrush brush2,
                   SolidBrush brush3, SolidBrush brush4, float x, float y, float s)
        {
            // filled with 1° color
            DrawCircle(g, brush1, x, y, s, 0);
            // filled with 2° color
            DrawCircle(g, brush2, x, y, s, 8);

            DrawCircle(g, brush1, x, y, s, 30);
            DrawCircle(g, brush3, x, y, s, 35);

            DrawCircle(g, brush1, x, y, s, 45f);
            DrawCircle(g, brush3, x, y, s, 50f);

            DrawCircle(g, brush1, x, y, s, 66f);
            DrawCircle(g, brush4, x, y, s, 70f);

            DrawCircle(g, brush1, x, y, s, 78);
        }

        void DrawCircle(Graphics g, SolidBrush solidBrush,
               float x, float y, float size, float percentage)
        {
            // -----
            // | O |  percentage = % width of a side ( O ) of a square imginary (----)
            // -----
            float width = size * percentage / 100;
            // With size 100 and percentage 30 the inset is 15 per side, giving a 70 by 70 circle
            // at (15, 15) and a 70-wide rectangle from the circle's center at y = 50 down 100
            // pixels, so the shape has a round top and a tail reaching below its cell.
            float metaWidth = width / 2;

            g.FillEllipse(solidBrush, x + metaWidth, y + metaWidth,
                              size - width, size - width);

            g.FillRectangle(solidBrush, x + metaWidth, y + metaWidth + (size - width) / 2,
                               size - width, size);
        }

        void DrawCircle(Graphics g, SolidBrush solidBrush,
                float x, float y, float s2, float s8, int d1, int d2)
        {
            // A half-cell ellipse shifted right by d1 eighths, plus an eighth-wide strip d2
            // eighths further right; both extend half a pixel above y and below y + s2, so
            // vertically stacked shapes overlap by a pixel.
            g.FillEllipse(solidBrush, x + d1 * s8, y - 0.5f, s2, s2 + 1);
            g.FillRectangle(solidBrush, x + d1 * s8 + d2 * s8, y - 0.5f, s8, s2 + 1);
        }
        #endregion

    }
}
