/*
 * Draws a hexagonal lattice over an image, on either a copy of the source or a new canvas filled
 * with Color1. Apply reads Int1 as the number of columns, Int2 as a line-weight scale, Bool1 and
 * Bool2 as layout switches and List1 as the style. It derives the cell size, may fill cells, and
 * then strokes the lattice. The style DrawLines overload picks pen colours and widths and hands
 * each pass to the pen overload, which walks every cell and gets its corners from GetPoints.
 * RandomValues and SetParam pick a style and then refresh colours through RandomColors.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using ColorSpace;
using FotoviewLibrary;

#endregion


namespace PopArtLibrary
{
    // <summary>
    // Honeycomb = Honeycomb
    // </summary>
    public class Honeycomb : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Honeycomb;
            // The defaults are six columns, style 0 and a weight of 25, which the pen DrawLines
            // overload treats as leaving the pen width unscaled.
            info = new FilterInfo(effectType, true, true, true,
            new IntParameter(LanguageItem.Density, 6, 1, 100, LanguageItem.DensityInfo, ""),
            new IntParameter(LanguageItem.Thickness, 25, 1, 100, LanguageItem.ThicknessInfo, "%"),
            null, null, null, null,
            new BoolParameter(LanguageItem.SeamlessImage, false, LanguageItem.RotateImage),
            new BoolParameter(LanguageItem.SmoothEdge, false, LanguageItem.BackgroundFilled),
            null, null, null, 
            new ColorParameter(Color.FromArgb(162, 162, 172), LanguageItem.Outer),
            new ColorParameter(Color.White, LanguageItem.Inner),
            new ColorParameter(Color.FromArgb(174, 122, 90), LanguageItem.Edge),
            new ColorParameter(Color.FromArgb(132, 33, 55), LanguageItem.Fill),
            new ColorParameter(Color.FromArgb(44, 123, 223), LanguageItem.Random),
            null,
            new ListParameter(LanguageItem.ColorStyle, 0, 0, 7, LanguageItem.ColorStyleInfo, ""),
            null,
            null
            );
        }

        /// <summary>
        /// The style is chosen before the colours because RandomColors branches on List1.
        /// </summary>
        public override void RandomValues()
        {
            info.listPar[0].Value = Utility.Rand(rand, info.listPar[0].Maximum);
            RandomColors();
        }

        /// <summary>
        /// Style 0 sets Color1 to Color4, with a light Color2 and a dark Color4. Style 4 sets only
        /// Color1 and Color2, the line and cell colours it draws with. Every other style sets all
        /// five colours at random.
        /// </summary>
        private void RandomColors()
        {
            if (info.List1 == 0)
            {
                info.Color1 = PMS.RandomColor(rand);
                info.Color2 = PMS.GetLightColor(rand);
                info.Color3 = PMS.RandomColor(rand);
                info.Color4 = PMS.GetDarkColor(rand);
                return;
            }
            if (info.List1 == 4)
            {
                info.Color1 = PMS.GetLightColor(rand);
                info.Color2 = PMS.GetDarkColor(rand);
                return;
            }
            info.Color1 = PMS.RandomColor(rand);
            info.Color2 = PMS.RandomColor(rand);
            info.Color3 = PMS.RandomColor(rand);
            info.Color4 = PMS.RandomColor(rand);
            info.Color5 = PMS.RandomColor(rand);
            return;
        }

        public override IFilter Clone()
        {
            return info.Clone(new Honeycomb());
        }

        public override int GetParamCount()
        {
            // There are five presets per style, so presets cover List1 values from 0 up to one
            // below the list maximum.
            return 5 * info.listPar[0].Maximum;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 6;
            info.Int2 = 25;
            info.Bool1 = false;

            // Integer division groups indices in fives, so index 12 gives style 2. The five
            // presets in a group differ only in the random colours, since columns, weight and
            // Bool1 are reset to fixed values.
            info.List1 = index / 5;
            RandomColors();
        }

        public override string GetParamName(int language, int index)
        {
            // The name shows the style number, matching SetParam's index / 5, so indices 10 to 14
            // all read "= 2".
            return info.listPar[0].Name(language) + " = " + (index / 5);
        }

        public Honeycomb()
        {
            Init();
        }

        /// <summary>
        /// Fills the six corners of one hexagon whose upper-left corner is at (x, y). Here s is the
        /// cell width, d the length of the vertical side, and s2 and d2 are their halves, so point
        /// 1 is the top apex and point 4 the bottom apex. With s = 100 and d ≈ 57.7, the hexagon
        /// spans x to x+100 and y−28.9 to y+86.6.
        /// </summary>
        private void GetPoints(PointF[] points, float       x, float y, float s, float s2, float d, float d2)
        {
            points[0].X = x;
            points[0].Y = y;

            points[1].X = x + s2;
            points[1].Y = y - d2;

            points[2].X = x + s;
            points[2].Y = y;

            points[3].X = x + s;
            points[3].Y = y + d;

            points[4].X = x + s2;
            points[4].Y = y + d + d2;

            points[5].X = x;
            points[5].Y = y + d;
        }

        /// <summary>
        /// For each cell this draws the open five-edge path through the six corners, leaving out
        /// the edge from point 5 back to point 0. It also draws a vertical stem of length d down
        /// from the bottom apex. Repeated over all columns and rows, these strokes join into the
        /// full grid.
        /// </summary>
        private void DrawLines(     Graphics g, Pen pen, PointF[] points, int cx, int height, float s, float s2, float d, float d2)
        {
            float width = pen.Width;
            // The pen is scaled by Int2/25 and clamped between one pixel and one cell width, so a
            // 10-pixel pen with Int2 = 50 becomes 20 pixels. The original width is restored
            // afterwards because the caller reuses the pen for later passes.
            pen.Width = Math.Max(1, Math.Min(s, width * info.Int2 / 25f));

            // Columns start half a cell left of the image and run through cx inclusive, so partial
            // hexagons cover both side edges.
            for (int i = 0; i < cx + 1; i++)
            {
                float x = i * s - s / 2;
                // Rows start half a side above the top edge and step 3·d, which is one hexagon
                // (2·d tall) plus its stem (d). They continue until the top apex passes the bottom
                // edge.
                for (float y = -d2; y - d2 < height; y += 3 * d)
                {
                    GetPoints(points, x, y, s, s2, d, d2);
                    g.DrawLines(pen, points);
                    g.DrawLine(pen, points[4].X, points[4].Y, points[4].X, points[4].Y     + d);
                }
            }

            pen.Width = width;
        }

        /// <summary>
        /// Maps a style to stroke passes. Styles 0 and 1 stack several lines, styles 2, 3 and 5
        /// draw one line in Color2, Color3 or Color4, and any other style draws one line in Color1.
        /// </summary>
        private void DrawLines(     Graphics g, PointF[] points, int type, int cx, int height, float s, float s2, float d, float d2)
        {
            Pen pen = new Pen(info.Color2);
            pen.StartCap = pen.EndCap = LineCap.Flat;
            if (type == 0 || type == 1)
            {
                // w scales with the cell width. For s = 155, w = 60, and the four passes are 60,
                // 50, 22 and 12 pixels wide in Color2, Color3, Color2 and Color4. They are drawn
                // widest first, so each narrower line stays visible on top.
                float w = s * 60 / 155;
                for (int j = 0; j < 4; j++)
                {
                    if (j == 0) pen.Color = info.Color2;
                    else if (j != 1)
                    {
                        if (j == 2) pen.Color = info.Color2;
                        else if (j == 3) pen.Color = info.Color4;
                    }
                    else
                    {
                        pen.Color = info.Color3;
                    }
                    if (j == 0) pen.Width = w;
                    else if (j != 1)
                    {
                        if (j == 2) pen.Width = w * 22 / 60;
                        else if (j == 3) pen.Width = w * 12 / 60;
                    }
                    else
                    {
                        pen.Width = w * 50 / 60;
                    }

                    // Style 1 skips the widest and narrowest passes and keeps only the 50- and
                    // 22-width bands.
                    if (type == 1 && (j == 0 || j == 3)) continue;
                    DrawLines(g, pen, points, cx, height, s, s2, d, d2);
                }
            }
            else if (type == 2)
            {
                // Single-line styles use a tenth of the cell width, before the Int2 scaling in the
                // pen overload.
                pen.Color = info.Color2;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else if (type == 3)
            {
                pen.Color = info.Color3;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else if (type == 5)
            {
                pen.Color = info.Color4;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }
            else
            {
                pen.Color = info.Color1;
                pen.Width = s / 10;
                DrawLines(g, pen, points, cx, height, s, s2, d, d2);
            }

            if (pen != null)
            {
                pen.Dispose();
                pen = null;
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            int cx = info.Int1;
            // The cell width is the image width divided by the column count, at least one pixel;
            // 600 pixels and 6 columns give s = 100.
            float s = Math.Max(1, (float)srcImg.Width / cx);
            // d = s/√3 is the side of a regular hexagon whose flat-to-flat width is s, so s = 100
            // gives d ≈ 57.74.
            float d = s / (float)Math.Sqrt(3);

            if (info.Bool1)
            {
                width = (int)(cx * s);
                // Bool1 trims the canvas to whole cells: the width becomes cx·s and the height is
                // cut to a multiple of the row step. For example, height 400 with d ≈ 57.74 gives
                // 400 / 173 = 2 rows, or 346 pixels. An image shorter than one row is given
                // exactly one row of 173 pixels.
                height = (int)(height / (int)(3 * d) * 3 * d);
                if (height == 0) height = (int)(3 * d);
            }

            // With Bool2, drawing happens on a copy of the source and the cell fills below are
            // skipped. Without it, a new canvas of the possibly trimmed size is filled with
            // Color1.
            Bitmap result = info.Bool2 ? (Bitmap)srcImg.Clone() : MyImage.NewImage(srcImg, width, height, info.Color1);
            Graphics g = Graphics.FromImage(result);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush brush = new SolidBrush(info.Color1);

            PointF[] points = new PointF[6];
            float d2 = d / 2;
            float s2 = s / 2;

            int type = info.List1;
            // Styles 0 to 2 draw lines only, and cell fills happen only on a fresh canvas.
            if (!info.Bool2 && type != 0 && type != 1 && type != 2)
            {
                // fill background
                if (type == 3 || type == 4)
                {
                    brush.Color = info.Color2;
                    // Styles 3 and 4 fill with Color2 in every third column only. Each step paints
                    // one hexagon and the cell 1.5·s to the right and 1.5·d lower, which lies in
                    // the offset row.
                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float countY = -d2; countY - d2 < height; countY += 3 * d)
                        {
                            if (i % 3 == 0)
                            {
                                GetPoints(points, x, countY, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                                GetPoints(points, x + 2 * s - s2, countY     + d + d2, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                            }
                        }
                    }
                }
                else if (type == 5 || type == 6)
                {
                    // Styles 5 and 6 paint the same Color2 pair plus a Color3 pair one cell to the
                    // right of each.
                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float countY = -d2; countY - d2 < height; countY += 3 * d)
                        {
                            if (i % 3 == 0)
                            {
                                brush.Color = info.Color2;
                                GetPoints(points, x, countY, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                                GetPoints(points, x + 2 * s - s2, countY     + d + d2, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                                brush.Color = info.Color3;
                                GetPoints(points, x + s, countY, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                                GetPoints(points, x + 3 * s - s2, countY     + d + d2, s, s2, d, d2);
                                g.FillPolygon(brush, points);
                            }
                        }
                    }
                }
                else
                {
                    // Any other style fills every cell, with each fill independently picking one
                    // of Color2 to Color5. The second hexagon, s/2 to the right and 1.5·d lower,
                    // covers the offset row.
                    Color[] colors = new Color[4];
                    colors[0] = info.Color2;
                    colors[1] = info.Color3;
                    colors[2] = info.Color4;
                    colors[3] = info.Color5;
                    for (int i = 0; i < cx + 1; i++)
                    {
                        float x = i * s - s / 2;
                        for (float countY = -d2; countY - d2 < height; countY += 3 * d)
                        {
                            brush.Color = colors[Utility.Rand(rand, 4)];
                            GetPoints(points, x, countY, s, s2, d, d2);
                            g.FillPolygon(brush, points);
                            brush.Color = colors[Utility.Rand(rand, 4)];
                            GetPoints(points, x + s2, countY + d + d2, s, s2, d, d2);
                            g.FillPolygon(brush, points);
                        }
                    }
                }
            }

            // The lines are drawn last so they lie on top of any fills.
            DrawLines(g, points, type, cx, height, s, s2, d, d2);

            brush.Dispose();
            brush = null;

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, result);
        }
    }
}
