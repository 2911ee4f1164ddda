/*
 * Draws outlined squares or circles scattered over a cell grid, either on a copy of the source or
 * on a canvas filled with Color1, then hands the result to ApplyBrush. Apply walks the grid, and
 * for some free cells it draws a multi-cell shape, sometimes with a smaller concentric outline,
 * then marks the covered cells so they start no new shape. The pen and the color index are
 * instance state shared by Apply and DrawShape and kept between calls, so outline colors keep
 * rotating from one image to the next. SetParam and RandomValues fill info and call RandomColors
 * before Apply runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class RetroPopSquares : Filter
    {
        /// <summary>
        /// Shared by Apply and DrawShape; each outline overwrites its color and width, and once
        /// Bool2 sets a round line join, nothing in this class resets it.
        /// </summary>
        Pen pen = new Pen(Color.White, 5);
        /// <summary>
        /// Position in the outline palette, advanced before every outline, inner ones included, so
        /// consecutive outlines take different colors when the palette holds more than one; it is
        /// not reset for each image.
        /// </summary>
        int index = 0;

        #region Constructors

        public RetroPopSquares() 	: base() { Init(); }

        #endregion
        #region Init

        public override void Init()
        {
            effectType = EffectType.RetroPopSquares;
            info = new FilterInfo(effectType, true, true, true,
                new IntParameter(RM.gText1323, 100, 10, 1000, RM.gText537, "px"),
                null, null, null,
                new BoolParameter(RM.gText964, false, RM.gText609),
                new BoolParameter(RM.gText816, true, RM.gText512),
                new BoolParameter(RM.gText1325, false, RM.gText194), null,
                new ColorParameter(RM.gText678, Color.Black, RM.gText146),
                new ColorParameter(Color.FromArgb(0, 98, 178), RM.gText203),
                new ColorParameter(Color.FromArgb(255, 153, 25), RM.gText204),
                new ColorParameter(Color.FromArgb(232, 17, 45), RM.gText205),
                new ColorParameter(Color.FromArgb(128, 0, 128), RM.gText206),
                new ColorParameter(Color.FromArgb(0, 135, 81), RM.gText207));
        }
        #endregion
        #region RandomValues

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Int1 starts from 50, a 12 px cell, before the random offset is added; copying the
            // source is rare (draws above 90) while round joins are common (draws above 25).
            info.Int1 = 50 + Utility.Rand(rand, 151);
            info.Bool1 = Utility.Rand(rand, 100) > 90;
            info.Bool2 = Utility.Rand(rand, 100) > 25;
            RandomColors();
        }

        #endregion
        #region Clone

        public override IFilter Clone()
        { return info.Clone(new RetroPopSquares()); }

        #endregion

        #region 40 parameters
        #region GetParamCount

        public override int GetParamCount()
        { return 40; }

        #endregion
        #region GetParamMainIndex

        /// <summary>
        /// Preset 5 decodes to Int1 = 60 drawn as rectangles.
        /// </summary>
        public override int GetParamMainIndex()
        { return 5; }

        #endregion

        #region SetParam

        /// <summary>
        /// Indices 0 to 19 give rectangles and 20 to 39 give the same sizes as ellipses, with Int1
        /// = 40 + 4 * (index mod 20), from 40 to 116; index 25 gives Int1 = 60, a 15 px cell, drawn
        /// as ellipses. Every preset draws on a Color1 background with round joins.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 20)
            {
                info.Int1 = 40 + 4 * index;
                info.Bool3 = false;
            }
            else
            {
                info.Int1 = 40 + 4 * (index - 20);
                info.Bool3 = true;
            }
            info.Bool1 = false;
            info.Bool2 = true;
            RandomColors();
        }

        #endregion

        #endregion
        #region RandomColors

        void RandomColors()
        {
            // Color1 and Color2 come from opposite brightness sets, one dark and one light in
            // random order, so the Color1 background contrasts with the first outline color.
            if (Utility.Rand(rand, 100) > 50)
            {
                info.Color1 = PMS.GetDarkColor(rand);
                info.Color2 = PMS.GetLightColor(rand);
            }
            else
            {
                info.Color1 = PMS.GetLightColor(rand);
                info.Color2 = PMS.GetDarkColor(rand);
            }
            info.Color3 = PMS.RandomColor(rand);
            info.Color4 = PMS.GetDarkColor(rand);
            info.Color5 = PMS.GetLightColor(rand);
            info.Color6 = PMS.RandomColor(rand);
        }

        #endregion
        #region Apply

        public override Bitmap Apply(Bitmap srcImg)
        {
            int wd = srcImg.Width;
            int ht = srcImg.Height;
            // One Int1 spans four cells: Int1 = 100 gives 25 px cells, a 12.5 px half cell and a
            // 6.25 px border. On an 800 by 600 image that makes 32 columns and 32 * 600 / 800 = 24
            // rows, which keeps the image's aspect ratio.
            int sqSize = Math.Max(1, info.Int1 / 4);
            float normSize = sqSize / 2f;

            int cols = Math.Max(1, wd / sqSize);
            int rows = Math.Max(1, cols * ht / wd);


            Bitmap dstImg;
            if (info.Bool1) dstImg = (Bitmap)srcImg.Clone();
            else dstImg = MyImage.NewImage(srcImg, info.Color1);

            Graphics g = Graphics.FromImage(dstImg);
            float borderSize = normSize / 2;

            Color[] colors = { info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };

            // store the FillObjects
            bool[,] placed = new bool[cols, rows];

            // try to place the object randomly
            for (int y = 0; y < cols; y++)
                for (int x = 0; x < rows; x++)
                {
                    // is the position available ?
                    if (placed[y, x] == false)
                    {
                        // A free cell starts a shape only when this draw is at most 25.
                        if (Utility.Rand(rand, 100) <= 25)
                        {
                            int scale = 2 + Utility.Rand(rand, 3);

                            // subtract a random int between 0 & scale
                            int left = y - Utility.Rand(rand, scale);
                            // Moving the shape's corner up and left lets it overlap earlier shapes
                            // and run past the top or left border; only in-range cells get marked
                            // below.
                            int top = x - Utility.Rand(rand, scale);

                            // This keeps a quarter-cell margin on every side: with scale 3 and 25
                            // px cells the outline starts 6.25 px in and is 75 - 12.5 = 62.5 px
                            // wide, ending 6.25 px before the far edge of the span.
                            float pixX = left * sqSize + borderSize;
                            float pixY = top * sqSize + borderSize;
                            float pixS = scale * sqSize - normSize;

                            DrawShape(g, colors, pixX, pixY, pixS);
                            if (scale > 2)
                            {
                                // The inner outline is two cells smaller and centered: scale 3
                                // with 25 px cells gives a 25 px shape offset by (62.5 - 25) / 2 =
                                // 18.75 px. Advancing index first gives it a different color from
                                // the outer outline, and Bool3 picks its shape as it does in
                                // DrawShape.
                                float smallSize = (scale - 2) * sqSize;
                                index = (index + 1) % colors.Length;
                                pen.Color = colors[index];
                                pen.Width = Math.Max(1, smallSize / 20);
                                if (Utility.Rand(rand, 100) > 75)
                                    pen.Width *= (2 + Utility.Rand(rand, 3));

                                if (info.Bool3) //ellipse
                                    g.DrawEllipse(pen, pixX + (pixS - smallSize) / 2,
                                        pixY + (pixS - smallSize) / 2, smallSize, smallSize);
                                else
                                    g.DrawRectangle(pen, pixX + (pixS - smallSize) / 2,
                                        pixY + (pixS - smallSize) / 2, smallSize, smallSize);
                            }

                            // Marks each in-range cell of the span so the grid walk skips it;
                            // cells the random shift moved outside the grid are ignored.
                            for (int i = left; i < left + scale; i++)
                                for (int j = top; j < top + scale; j++)
                                    if (i >= 0 && i < cols && j >= 0 && j < rows)
                                        placed[i, j] = true;
                        }
                    }
                }
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, dstImg);
        }

        #endregion
        #region DrawShape

        /// <summary>
        /// Draws the figure
        /// </summary>
        /// <param name="g">The graphics object</param>
        /// <param name="colors">if null takes the default colors</param>
        /// <param name="x">The x position</param>
        /// <param name="y">The y position</param>
        /// <param name="dia">diametro</param>
        public void DrawShape(Graphics g, Color[] colors, float x, float y, float dia)
        {
            try
            {
                // A null palette falls back to Color2 through Color6, in the same order Apply
                // uses.
                if (colors == null)
                {
                    colors = new Color[5];
                    colors[0] = info.Color2;
                    colors[1] = info.Color3;
                    colors[2] = info.Color4;
                    colors[3] = info.Color5;
                    colors[4] = info.Color6;
                }

                g.SmoothingMode = SmoothingMode.AntiAlias;
                if (info.Bool2 == true) pen.LineJoin = LineJoin.Round;

                // all lines must have differents colors (modulus colors.lenght)
                index = (index + 1) % colors.Length;
                pen.Color = colors[index];
                // Outline thickness is a twentieth of the size, at least 1 px, and is sometimes
                // multiplied for a heavier line.
                pen.Width = Math.Max(1, dia / 20);
                if (Utility.Rand(rand, 100) > 75)
                    pen.Width *= (2 + Utility.Rand(rand, 2));

                if (true == info.Bool3)
                    g.DrawEllipse(pen, x, y, dia, dia);
                else
                    g.DrawRectangle(pen, x, y, dia, dia);
            }
            catch
            {
            }
        }

        #endregion
    }
}
