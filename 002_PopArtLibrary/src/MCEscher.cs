/*
 * Renders a tessellation of interlocking figures over an image. Each of seven tile types keeps its
 * own editable edges and eye points. Apply builds one closed outline from those edges plus
 * rotated, mirrored or shifted copies of them, then stamps it across a grid of cells with
 * alternating colours and optional eyes. Every point accessor reads or writes the MCEscherData
 * slot picked by the current List1, so changing the type also changes which point set is edited
 * and drawn. Open and Save handle info first and then the seven slots in index order, passing a
 * running count along. SetParam and GetParamName expose 35 presets, and GetParamName changes info
 * as a side effect.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary
{
    /// <summary>
    /// Holds one point set per tile type, so edits to one type's shape are kept when another type
    /// is selected.
    /// </summary>
    public class MCEscher : Filter
    {
        /// <summary>
        /// Sizes mcEscherData and bounds every per-type loop; each index from 0 to 6 is cast to an
        /// EscherType.
        /// </summary>
        const int TYPE_COUNT = 7;

        #region Basic Filter Methods

        /// <summary>
        /// Called from the constructor. C# runs the mcEscherData field initializer before the
        /// constructor body, so the array exists when the loop below fills it.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.MCEscher;
            // As Apply uses them: Bool1 turns on outline strokes and pupils, Bool2 picks closed
            // curves over straight polygons, Bool3 picks round line joins and Bool4 turns on eyes.
            // Color1 to Color3 fill figures and eyes. Color4 is the pen colour and the pupil
            // colour for Fish, Swans and StrongMen.
            info = new FilterInfo(effectType, false,
                                          true, true,
                                          new IntParameter(LanguageItem.tileSize, 4, 1, 100, LanguageItem.tileSizeInfo, ""),
                                          null, null, null, null, null,
                                          new BoolParameter(LanguageItem.borderLines, true, LanguageItem.drawBorderLines),
                                          new BoolParameter(LanguageItem.perspective, false, LanguageItem.filterOne),
                                          new BoolParameter(LanguageItem.border, true, LanguageItem.filterTwo),
                                          new BoolParameter(LanguageItem.useBorderLineColor4, true, LanguageItem.drawLinesInColor),
                                          null,
                                          new ColorParameter(Color.FromArgb(90, 118, 158), LanguageItem.color1),
                                          new ColorParameter(Color.FromArgb(234, 224, 220), LanguageItem.color2),
                                          new ColorParameter(Color.FromArgb(204, 122, 40), LanguageItem.color3),
                                          new ColorParameter(LanguageItem.borderLineColor4, Color.FromArgb(0, 0, 0), LanguageItem.filterFour),
                                          null, null,
                                          new ListParameter(LanguageItem.type, 0, LanguageItem.filterThree,
                                                            "", LanguageItem.fish, LanguageItem.birds, LanguageItem.flyingFish,
                                                            LanguageItem.pegasus, LanguageItem.swans, LanguageItem.horsemen,
                                                            LanguageItem.strongMen),
                                          null, null);

            for (int i = 0; i < TYPE_COUNT; i++)
            {
                // Slot i is created for EscherType i, so List1 indexes the slot of the same type.
                mcEscherData[i] = new MCEscherData((EscherType)i);
            }
            // Resets every slot, not only the selected one, and turns eyes on.
            ResetPoints(true);
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Replaces the tile count drawn by info.RandomValues with 2 plus a value from
            // Utility.Rand(rand, 19), and keeps the other randomised settings.
            info.Int1 = 2 + Utility.Rand(rand, 19);
        }

        public override IFilter Clone()
        {
            // The new instance runs its own Init. This method copies no point data, so only what
            // info.Clone transfers reaches the copy.
            return info.Clone(new MCEscher());
        }

        public override void Open(string file)
        {
            // count is the running value returned by info.Open. Each slot continues from it and
            // returns the next one, so the slots must be read in the same index order that Save
            // writes them.
            int count = info.Open(file, true);

            for (int i = 0; i < TYPE_COUNT; i++)
            {
                count = mcEscherData[i].Open(filterIO, file, count);
            }
        }

        public override string Save()
        {
            // The seven slots are appended after the info text in index order, which matches the
            // order Open reads them back.
            string s = info.Save();

            for (int i = 0; i < TYPE_COUNT; i++)
            {
                s += mcEscherData[i].Save(filterIO);
            }
            return s;
        }

        public override int GetParamCount()
        {
            // Seven types times five tile counts. SetParam decodes an index from 0 to 34 into that
            // pair.
            return 7 * 5;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Example: index 17 gives type 17 / 5 = 3 and tile count 4 + (17 - 15) = 6. Every type
            // gets the tile counts 4 to 8.
            int type = index / 5;
            info.List1 = type;
            info.Int1 = 4 + (index - type * 5);
            // These settings are shared by every preset: outlines on, round joins through Bool3,
            // eyes on, and a black pen and pupils.
            info.Bool1 = true;//draw border lines
            info.Bool3 = true;
            info.Bool4 = true;//draw eyes
            info.Color4 = Color.Black;

            // Only colours vary per type. Color3 is set only for Swans, Horsemen and StrongMen,
            // and Bool2 only for Swans, so other presets keep whatever those held before.
            EscherType et = (EscherType)info.List1;
            if (et == EscherType.Birds)
            {
                info.Color1 = Color.FromArgb(90, 118, 158);
                info.Color2 = Color.FromArgb(234, 224, 220);
            }
            else if (et == EscherType.FlyingFish)
            {
                info.Color1 = Color.FromArgb(255, 64, 64);
                info.Color2 = Color.White;
            }
            else if (et == EscherType.Pegasus)
            {
                info.Color1 = Color.FromArgb(200, 68, 24);
                info.Color2 = Color.FromArgb(255, 248, 192);
            }
            else if (et == EscherType.Swans)
            {
                info.Color1 = Color.FromArgb(128, 102, 64);
                info.Color2 = Color.FromArgb(224, 221, 188);
                info.Color3 = Color.FromArgb(25, 20, 13);
                info.Bool2 = true;
            }
            else if (et == EscherType.Horsemen)
            {
                info.Color1 = Color.FromArgb(49, 157, 166);
                info.Color2 = Color.FromArgb(255, 248, 192);
                info.Color3 = Color.FromArgb(204, 122, 40);
            }
            else if (et == EscherType.StrongMen)
            {
                info.Color1 = Color.FromArgb(49, 157, 166);
                info.Color2 = Color.FromArgb(255, 248, 192);
                info.Color3 = Color.FromArgb(204, 122, 40);
            }
            else if (et == EscherType.Fish)
            {
                info.Color1 = Color.FromArgb(90, 24, 22);
                info.Color2 = Color.FromArgb(205, 133, 63);
            }
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset to info first, so asking for a name changes the current filter
            // settings. The name is the tile count text plus the selected type's list entry.
            SetParam(index);
            return info.TextInt1(language, 1) + ", " + info.listPar[0].Text(language);
        }

        #endregion

        #region Variables and Properties

        /// <summary>
        /// Indexed by List1. Each slot keeps its own edges, eyes and eye size.
        /// </summary>
        private MCEscherData[] mcEscherData = new MCEscherData[TYPE_COUNT];

        public EscherType EscherType
        {
            // Taken from the selected slot rather than by casting List1.
            get { return mcEscherData[info.List1].type; }
        }

        private MCEscherData data
        {
            // The selected slot. Every point property below goes through it, so its target moves
            // whenever List1 changes.
            get { return mcEscherData[info.List1]; }
        }

        public PointF[] P1
        {
            // First edge of the selected type, in edge units that Apply converts to pixels with
            // its scale factor.
            get { return data.p1; }
            set { data.p1 = value; }
        }

        public PointF[] P2
        {
            // Second edge. Horsemen and Swans also take the cell height from its last point's Y;
            // StrongMen never reads it.
            get { return data.p2; }
            set { data.p2 = value; }
        }

        public PointF Eye1
        {
            // Eye centres are in the same units as the edges and are multiplied by the scale
            // factor before drawing.
            get { return data.eye1; }
            set { data.eye1 = value; }
        }

        public PointF Eye2
        {
            get { return data.eye2; }
            set { data.eye2 = value; }
        }

        public float EyeSize
        {
            // Outer eye diameter in edge units. The inner dot is half of it and the pupil a
            // quarter.
            get { return data.eyeSize; }
            set { data.eyeSize = value; }
        }

        #endregion

        #region Create MC Escher

        public MCEscher()
        {
            Init();
        }

        public void ClearPoints()
        {
            // Clears only the selected type's points and turns eyes back on.
            data.ClearPoints();
            info.Bool4 = true;
        }

        public void ResetPoints(bool all)
        {
            for (int i = 0; i < TYPE_COUNT; i++)
            {
                if (info.List1 == i || all)
                {
                    mcEscherData[i].ResetPoints();
                }
            }
            info.Bool4 = true;
        }

        #endregion

        #region Apply

        /// <summary>
        /// Each type branch builds its outline pfa once, in pixels relative to a cell origin, then
        /// places it per cell with Graphics transforms, so all tile placement lives in the
        /// transforms. Both images then go to ApplyBrush, whose result is returned.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            EscherType et = (EscherType)info.List1;
            // Edge points are laid out on a grid of Norm units per tile; f below converts them to
            // pixels.
            float Norm = 100f;
            PointF[] pfa1 = P1;
            PointF[] pfa2 = P2;
            // Integer division: an 800 px wide image with Int1 = 4 gives 200 px tiles. Max keeps
            // the size at 1 or more when Int1 exceeds the width.
            int tileSizeX = Math.Max(1, width / info.Int1);
            int tileSizeY = tileSizeX;
            // Horsemen and Swans use cells whose height is twice the last P2 point's Y, scaled.
            // With tileSizeX 200 and that Y at 40, tileSizeY = (int)(200 * 2 * 40 / 100) = 160.
            if (et == EscherType.Horsemen)
            {
                tileSizeY = (int)(tileSizeX * 2 * pfa2[pfa2.Length - 1].Y / Norm);
            }
            else if (et == EscherType.Swans)
            {
                tileSizeY = (int)(tileSizeX * 2 * pfa2[pfa2.Length - 1].Y / Norm);
            }
            int tileCountX = info.Int1;
            // Rows follow the aspect ratio: 4 tiles across an 800 x 600 image give 4 * 600 / 800 =
            // 3 rows, with 1 row as the minimum.
            int tileCountY = Math.Max(1, tileCountX * height / width);

            // Color1 goes to NewImage, and brush1 below uses the same colour.
            Bitmap newImg = MyImage.NewImage(srcImg, info.Color1);
            Graphics g = Graphics.FromImage(newImg);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush brush1 = new SolidBrush(info.Color1);
            SolidBrush brush2 = new SolidBrush(info.Color2);
            SolidBrush brush3 = new SolidBrush(info.Color3);
            SolidBrush brush4 = new SolidBrush(info.Color4);
            // Stroke width grows with the tile, e.g. 200 / 40 = 5 px. Each branch sets its own
            // divisor again.
            Pen pen = new Pen(info.Color4, Math.Max(1, tileSizeX / 40));
            pen.LineJoin = info.Bool3 ? LineJoin.Round : LineJoin.Miter;

            // Pixels per edge unit, e.g. 200 / 100 = 2. StrongMen replaces this value.
            float f = (float)tileSizeX / Norm;
            // t first indexes the outline being filled; each branch then reuses it as its row
            // counter.
            int t = 0;

            if (et == EscherType.Fish)
            {
                #region Fish
                // p1 and p2 are sized from the opposite edges because they are built from them: p1
                // from P2 and p2 from P1.
                PointF[] p1 = new PointF[pfa2.Length];
                PointF[] p2 = new PointF[pfa1.Length];
                int n1 = pfa1.Length;
                int n2 = pfa2.Length;
                int nn1 = p1.Length;
                int nn2 = p2.Length;
                // Four edges, each losing its first point in the copy loops below, hence the minus
                // four.
                PointF[] pfa = new PointF[n1 + n2 + nn1 + nn2 - 4];

                for (int i = 0; i < nn1; i++)
                {
                    // p1 walks P2 backwards and turns it a quarter turn: (x, y) becomes (100 + y,
                    // 100 - x), so (0, 0) lands at (100, 100).
                    p1[i] = new PointF(Norm + pfa2[nn1 - 1 - i].Y, Norm - pfa2[nn1 - 1 - i].X);
                }
                for (int i = 0; i < nn2; i++)
                {
                    // p2 walks P1 backwards with (x, y) becoming (100 - y, 100 + x).
                    p2[i] = new PointF(Norm - pfa1[nn2 - 1 - i].Y, Norm + pfa1[nn2 - 1 - i].X);
                }
                // The outline order is P1, P2, p1, p2. Starting each loop at index 1 drops the
                // first point of every edge.
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < n2; i++)
                {
                    pfa[t++] = new PointF(pfa2[i].X * f, pfa2[i].Y * f);
                }
                for (int i = 1; i < nn1; i++)
                {
                    pfa[t++] = new PointF(p1[i].X * f, p1[i].Y * f);
                }
                for (int i = 1; i < nn2; i++)
                {
                    pfa[t++] = new PointF(p2[i].X * f, p2[i].Y * f);
                }

                pen.Width = Math.Max(1, tileSizeX / 40);
                // Eye diameters in pixels: EyeSize 10 at f = 2 gives a 20 px ring, a 10 px dot
                // and, with Bool1, a 5 px pupil.
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;

                // Two extra columns and rows add cells beyond the counted grid for the shifted and
                // rotated placements below.
                for (int i = 0; i < tileCountX + 2; i++)
                {
                    for (t = 0; t < tileCountY + 2; t++)
                    {
                        // Figures are drawn only on cells where i + t is odd, as on a
                        // checkerboard.
                        if ((i + t) % 2 == 1)
                        {
                            g.ResetTransform();
                            // Even rows turn the figure half a turn about the point (i, t) in
                            // tiles. Odd rows shift it one tile up and left without turning.
                            if (t % 2 == 0)
                            {
                                g.TranslateTransform(i * tileSizeX, t * tileSizeX);
                                g.RotateTransform(180);
                            }
                            else
                            {
                                g.TranslateTransform(i * tileSizeX - tileSizeX, t * tileSizeX - tileSizeX);
                            }
                            // Bool2 draws a smooth cardinal spline through the points; otherwise
                            // the points are joined by straight segments.
                            if (info.Bool2)
                            {
                                g.FillClosedCurve(brush2, pfa);
                                if (info.Bool1)
                                {
                                    g.DrawClosedCurve(pen, pfa);
                                }
                            }
                            else
                            {
                                g.FillPolygon(brush2, pfa);
                                if (info.Bool1)
                                {
                                    g.DrawPolygon(pen, pfa);
                                }
                            }
                            // Each eye is three concentric discs: a Color1 ring, a Color2 dot and,
                            // with Bool1, a Color4 pupil.
                            if (info.Bool4)
                            {
                                g.FillEllipse(brush1, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                                g.FillEllipse(brush2, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                                if (info.Bool1)
                                {
                                    g.FillEllipse(brush4, Eye1.X * f - eyeSize2 / 4, Eye1.Y * f - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                                }

                                g.FillEllipse(brush1, Eye2.X * f - eyeSize / 2, Eye2.Y * f - eyeSize / 2, eyeSize, eyeSize);
                                g.FillEllipse(brush2, Eye2.X * f - eyeSize2 / 2, Eye2.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                                if (info.Bool1)
                                {
                                    g.FillEllipse(brush4, Eye2.X * f - eyeSize2 / 4, Eye2.Y * f - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                                }
                            }
                        }
                        else if (info.Bool4)
                        {
                            g.ResetTransform();
                            if (i % 2 == 0)
                            {
                                g.TranslateTransform(i * tileSizeX, t * tileSizeX - tileSizeX);
                                g.RotateTransform(270);
                            }
                            else
                            {
                                g.TranslateTransform(i * tileSizeX + tileSizeX, t * tileSizeX);
                                g.RotateTransform(90);
                            }

                            g.FillEllipse(brush2, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush1, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            if (info.Bool1)
                            {
                                g.FillEllipse(brush4, Eye1.X * f - eyeSize2 / 4, Eye1.Y * f - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                            }

                            g.FillEllipse(brush2, Eye2.X * f - eyeSize / 2, Eye2.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush1, Eye2.X * f - eyeSize2 / 2, Eye2.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            if (info.Bool1)
                            {
                                g.FillEllipse(brush4, Eye2.X * f - eyeSize2 / 4, Eye2.Y * f - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                            }
                        }
                    }
                }
                #endregion
            }
            else if (et == EscherType.Pegasus)
            {
                #region Pegasus
                // Here each derived edge comes from its own edge. p1 is P1 reversed and shifted
                // one tile right, p2 is P2 reversed and shifted one tile down, and the loop below
                // only translates.
                PointF[] p1 = new PointF[pfa1.Length];
                PointF[] p2 = new PointF[pfa2.Length];
                int n1 = pfa1.Length;
                int n2 = pfa2.Length;
                int nn1 = p1.Length;
                int nn2 = p2.Length;
                PointF[] pfa = new PointF[n1 + n2 + nn1 + nn2 - 4];

                for (int i = 0; i < nn1; i++)
                {
                    p1[i] = new PointF(Norm + pfa1[nn1 - 1 - i].X, pfa1[nn1 - 1 - i].Y);
                }
                for (int i = 0; i < nn2; i++)
                {
                    p2[i] = new PointF(pfa2[nn2 - 1 - i].X, Norm + pfa2[nn2 - 1 - i].Y);
                }
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < n2; i++)
                {
                    pfa[t++] = new PointF(pfa2[i].X * f, pfa2[i].Y * f);
                }
                for (int i = 1; i < nn1; i++)
                {
                    pfa[t++] = new PointF(p1[i].X * f, p1[i].Y * f);
                }
                for (int i = 1; i < nn2; i++)
                {
                    pfa[t++] = new PointF(p2[i].X * f, p2[i].Y * f);
                }

                // Thinner stroke: 200 px tiles give 4 px.
                pen.Width = Math.Max(1, tileSizeX / 50);
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;

                for (int i = 0; i < tileCountX + 2; i++)
                {
                    for (t = 0; t < tileCountY + 2; t++)
                    {
                        g.ResetTransform();
                        // Every cell is moved one tile up and left of (i, t), with no rotation for
                        // this type.
                        g.TranslateTransform(i * tileSizeX - tileSizeX, t * tileSizeX - tileSizeX);
                        if ((i + t) % 2 == 1)
                        {
                            if (info.Bool2)
                            {
                                g.FillClosedCurve(brush2, pfa);
                                if (info.Bool1)
                                {
                                    g.DrawClosedCurve(pen, pfa);
                                }
                            }
                            else
                            {
                                g.FillPolygon(brush2, pfa);
                                if (info.Bool1)
                                {
                                    g.DrawPolygon(pen, pfa);
                                }
                            }
                        }

                        // Eyes go on every cell, with colours swapped by parity. Only Eye1 is
                        // drawn, and no pupil is added.
                        if (info.Bool4)
                        {
                            g.FillEllipse(((i + t) % 2 == 1) ? brush1 : brush2, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(((i + t) % 2 == 1) ? brush2 : brush1, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);
                        }
                    }
                }
                #endregion
            }
            else if (et == EscherType.Horsemen)
            {
                #region Horsemen
                PointF[] p1 = new PointF[pfa2.Length];
                PointF[] p2 = new PointF[pfa1.Length];
                int n1 = pfa1.Length;
                int n2 = pfa2.Length;
                int nn1 = p1.Length;
                int nn2 = p2.Length;
                PointF[] pfa = new PointF[n1 + n2 + nn1 + nn2 - 4];
                // x2 is the last P2 point's Y, which is the vertical shift of the mirrored copies
                // and, in edge units, half the cell height. x1 is P2's first X.
                float x2 = pfa2[pfa2.Length - 1].Y;
                float x1 = pfa2[0].X;

                for (int i = 0; i < nn1; i++)
                {
                    // p1 mirrors P2 horizontally and shifts it down by x2, keeping point order:
                    // (x, y) becomes (100 + x1 - x, x2 + y).
                    p1[i] = new PointF(Norm + (x1 - pfa2[i].X), x2 + pfa2[i].Y);
                }
                for (int i = 0; i < nn2; i++)
                {
                    // p2 mirrors P1 the same way without the 100 shift: (x, y) becomes (x1 - x, x2
                    // + y).
                    p2[i] = new PointF(x1 - pfa1[i].X, x2 + pfa1[i].Y);
                }
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < n2; i++)
                {
                    pfa[t++] = new PointF(pfa2[i].X * f, pfa2[i].Y * f);
                }
                for (int i = 1; i < nn1; i++)
                {
                    pfa[t++] = new PointF(p1[i].X * f, p1[i].Y * f);
                }
                for (int i = 1; i < nn2; i++)
                {
                    pfa[t++] = new PointF(p2[i].X * f, p2[i].Y * f);
                }

                // 200 px tiles give a 3 px stroke.
                pen.Width = Math.Max(1, tileSizeX / 60);
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;

                for (int i = 0; i < tileCountX + 2; i++)
                {
                    for (t = 0; t < tileCountY + 2; t++)
                    {
                        g.ResetTransform();
                        // Cells step by tileSizeX across and tileSizeY down, pulled back a third
                        // of a tile, so the first row and column start partly above and left of
                        // the image.
                        g.TranslateTransform(i * tileSizeX - tileSizeX / 3, t * tileSizeY - tileSizeY / 3);
                        // Every cell is filled, with Color2 where i + t is even and Color3 where
                        // it is odd.
                        if (info.Bool2)
                        {
                            g.FillClosedCurve(((i + t) % 2 == 0) ? brush2 : brush3, pfa);
                            if (info.Bool1)
                            {
                                g.DrawClosedCurve(pen, pfa);
                            }
                        }
                        else
                        {
                            g.FillPolygon(((i + t) % 2 == 0) ? brush2 : brush3, pfa);
                            if (info.Bool1)
                            {
                                g.DrawPolygon(pen, pfa);
                            }
                        }

                        if (info.Bool4)
                        {
                            // Eyes of the figure itself: Color1 ring with a Color2 dot.
                            g.FillEllipse(brush1, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush2, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            g.FillEllipse(brush1, Eye2.X * f - eyeSize / 2, Eye2.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush2, Eye2.X * f - eyeSize2 / 2, Eye2.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

							// This pair belongs to the mirrored figure, in swapped colours.
							// tileSizeY / 2 = tileSizeX * x2 / 100, so ys is about x2 * f. Eye.X *
							// f - xs works out to (x1 - 100 - Eye.X) * f. The result is the eye
							// mirrored as in p2, moved one tile left and up by x2.
							float ys = tileSizeY / 2f;
							float xs = (Norm - x1 + 2 * Eye1.X) * f;
							g.FillEllipse(brush2, Eye1.X * f - xs - eyeSize / 2, Eye1.Y * f - ys - eyeSize / 2, eyeSize, eyeSize);
							g.FillEllipse(brush1, Eye1.X * f - xs - eyeSize2 / 2, Eye1.Y * f - ys - eyeSize2 / 2, eyeSize2, eyeSize2);
							xs = (Norm - x1 + 2 * Eye2.X) * f;
							g.FillEllipse(brush2, Eye2.X * f - xs - eyeSize / 2, Eye2.Y * f - ys - eyeSize / 2, eyeSize, eyeSize);
							g.FillEllipse(brush1, Eye2.X * f - xs - eyeSize2 / 2, Eye2.Y * f - ys - eyeSize2 / 2, eyeSize2, eyeSize2);
                        }
                    }
                }
                #endregion
            }
            else if (et == EscherType.Swans)
            {
                #region Swans
                // Builds the same mirrored-and-shifted outline as the Horsemen branch.
                PointF[] p1 = new PointF[pfa2.Length];
                PointF[] p2 = new PointF[pfa1.Length];
                int n1 = pfa1.Length;
                int n2 = pfa2.Length;
                int nn1 = p1.Length;
                int nn2 = p2.Length;
                PointF[] pfa = new PointF[n1 + n2 + nn1 + nn2 - 4];
                float x2 = pfa2[pfa2.Length - 1].Y;
                float x1 = pfa2[0].X;

                for (int i = 0; i < nn1; i++)
                {
                    p1[i] = new PointF(Norm + (x1 - pfa2[i].X), x2 + pfa2[i].Y);
                }
                for (int i = 0; i < nn2; i++)
                {
                    p2[i] = new PointF(x1 - pfa1[i].X, x2 + pfa1[i].Y);
                }
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < n2; i++)
                {
                    pfa[t++] = new PointF(pfa2[i].X * f, pfa2[i].Y * f);
                }
                for (int i = 1; i < nn1; i++)
                {
                    pfa[t++] = new PointF(p1[i].X * f, p1[i].Y * f);
                }
                for (int i = 1; i < nn2; i++)
                {
                    pfa[t++] = new PointF(p2[i].X * f, p2[i].Y * f);
                }

                pen.Width = Math.Max(1, tileSizeX / 60);
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;

                for (int i = 0; i < tileCountX + 2; i++)
                {
                    for (t = 0; t < tileCountY + 2; t++)
                    {
                        g.ResetTransform();
                        // Pulled back half a tile instead of a third.
                        g.TranslateTransform(i * tileSizeX - tileSizeX / 2, t * tileSizeY - tileSizeY / 2);
                        if (info.Bool2)
                        {
                            g.FillClosedCurve(((i + t) % 2 == 0) ? brush2 : brush3, pfa);
                            if (info.Bool1)
                            {
                                g.DrawClosedCurve(pen, pfa);
                            }
                        }
                        else
                        {
                            g.FillPolygon(((i + t) % 2 == 0) ? brush2 : brush3, pfa);
                            if (info.Bool1)
                            {
                                g.DrawPolygon(pen, pfa);
                            }
                        }

                        // Only Eye1 and its mirrored copy are drawn, each with a Color4 pupil
                        // under Bool1.
                        if (info.Bool4)
                        {
                            g.FillEllipse(brush1, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush2, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            if (info.Bool1)
                            {
                                g.FillEllipse(brush4, Eye1.X * f - eyeSize2 / 4, Eye1.Y * f - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                            }

                            // ys and xs place the mirrored eye exactly as in the Horsemen branch.
                            float ys = tileSizeY / 2f;
                            float xs = (Norm - x1 + 2 * Eye1.X) * f;
                            g.FillEllipse(brush2, Eye1.X * f - xs - eyeSize / 2, Eye1.Y * f - ys - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush1, Eye1.X * f - xs - eyeSize2 / 2, Eye1.Y * f - ys - eyeSize2 / 2, eyeSize2, eyeSize2);

                            if (info.Bool1)
                            {
                                g.FillEllipse(brush4, Eye1.X * f - xs - eyeSize2 / 4, Eye1.Y * f - ys - eyeSize2 / 4, eyeSize2 / 2, eyeSize2 / 2);
                            }
                        }
                    }
                }
                #endregion
            }
            else if (et == EscherType.StrongMen)
            {
                #region StrongMen
                // Built only from P1: three copies of it form the other sides, and P2 is not read.
                PointF[] p1 = new PointF[pfa1.Length];
                PointF[] p2 = new PointF[pfa1.Length];
                PointF[] p3 = new PointF[pfa1.Length];
                int n1 = pfa1.Length;
                int nn1 = p1.Length;
                int nn2 = p2.Length;
                int nn3 = p3.Length;
                // Four sides of n1 points each, minus the four dropped first points.
                PointF[] pfa = new PointF[n1 + nn1 + nn2 + nn3 - 4];

                for (int i = 0; i < nn1; i++)
                {
                    // p1 mirrors P1 about x = 100 and reverses it: (x, y) becomes (200 - x, y).
                    p1[i] = new PointF(Norm + (Norm - pfa1[n1 - 1 - i].X), pfa1[n1 - 1 - i].Y);
                }
                for (int i = 0; i < nn3; i++)
                {
                    // p3 walks P1 backwards with (x, y) becoming (100 - y, 100 + x), a quarter
                    // turn. It is built before p2 because p2 reads it.
                    p3[i] = new PointF(Norm - pfa1[n1 - 1 - i].Y, Norm + pfa1[n1 - 1 - i].X);
                }
                for (int i = 0; i < nn2; i++)
                {
                    // p2 mirrors p3 about x = 100 and reverses its order again.
                    p2[i] = new PointF(Norm + (Norm - p3[nn3 - 1 - i].X), p3[nn3 - 1 - i].Y);
                }
                // p1 reaches out to 200 - x, so this f maps 200 units onto one tile: 200 px tiles
                // give f = 1. The eye sizes below use this f.
                f = tileSizeX / 2f / Norm;
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < nn1; i++)
                {
                    pfa[t++] = new PointF(p1[i].X * f, p1[i].Y * f);
                }
                for (int i = 1; i < nn2; i++)
                {
                    pfa[t++] = new PointF(p2[i].X * f, p2[i].Y * f);
                }
                for (int i = 1; i < nn3; i++)
                {
                    pfa[t++] = new PointF(p3[i].X * f, p3[i].Y * f);
                }

                pen.Width = Math.Max(1, tileSizeX / 60);
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;

                for (int i = 0; i < tileCountX + 2; i++)
                {
                    for (t = 0; t < tileCountY + 2; t++)
                    {
                        // Colour roles shift every two diagonals: i + t modulo 6 of 0-1, 2-3 and
                        // 4-5 picks brushes (1, 2, 3), (2, 3, 1) and (3, 1, 2). i and t are never
                        // negative, so one case always applies and the defaults are replaced.
                        int rest = (i + t) % 6;
                        SolidBrush bru1 = brush1;
                        SolidBrush bru2 = brush2;
                        SolidBrush bru3 = brush4;
                        if (rest == 0 || rest == 1)
                        {
                            bru1 = brush1;
                            bru2 = brush2;
                            bru3 = brush3;
                        }
                        else if (rest == 2 || rest == 3)
                        {
                            bru1 = brush2;
                            bru2 = brush3;
                            bru3 = brush1;
                        }
                        else if (rest == 4 || rest == 5)
                        {
                            bru1 = brush3;
                            bru2 = brush1;
                            bru3 = brush2;
                        }

                        // First figure, placed half a tile up and left of the cell corner. It is
                        // turned 270 degrees on odd cells and 90 on even ones, filled with bru2
                        // and given bru3 eyes.
                        g.ResetTransform();
                        g.TranslateTransform(i * tileSizeX - tileSizeX / 2, t * tileSizeX - tileSizeX / 2);
                        if ((i + t) % 2 == 1)
                        {
                            g.RotateTransform(270);
                        }
                        else
                        {
                            g.RotateTransform(90);
                        }
                        if (info.Bool2)
                        {
                            g.FillClosedCurve(bru2, pfa);
                            if (info.Bool1)
                            {
                                g.DrawClosedCurve(pen, pfa);
                            }
                        }
                        else
                        {
                            g.FillPolygon(bru2, pfa);
                            if (info.Bool1)
                            {
                                g.DrawPolygon(pen, pfa);
                            }
                        }
                        if (info.Bool4)
                        {
                            g.FillEllipse(bru3, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush4, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            g.FillEllipse(bru3, Eye2.X * f - eyeSize / 2, Eye2.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush4, Eye2.X * f - eyeSize2 / 2, Eye2.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);
                        }

                        // Second figure, at the cell corner and half-turned on odd cells. It is
                        // filled with bru1 and given bru2 eyes, so each cell holds two figures in
                        // different colours.
                        g.ResetTransform();
                        g.TranslateTransform(i * tileSizeX, t * tileSizeX);
                        if ((i + t) % 2 == 1)
                        {
                            g.RotateTransform(180);
                        }
                        if (info.Bool2)
                        {
                            g.FillClosedCurve(bru1, pfa);
                            if (info.Bool1)
                            {
                                g.DrawClosedCurve(pen, pfa);
                            }
                        }
                        else
                        {
                            g.FillPolygon(bru1, pfa);
                            if (info.Bool1)
                            {
                                g.DrawPolygon(pen, pfa);
                            }
                        }
                        if (info.Bool4)
                        {
                            g.FillEllipse(bru2, Eye1.X * f - eyeSize / 2, Eye1.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush4, Eye1.X * f - eyeSize2 / 2, Eye1.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);

                            g.FillEllipse(bru2, Eye2.X * f - eyeSize / 2, Eye2.Y * f - eyeSize / 2, eyeSize, eyeSize);
                            g.FillEllipse(brush4, Eye2.X * f - eyeSize2 / 2, Eye2.Y * f - eyeSize2 / 2, eyeSize2, eyeSize2);
                        }
                    }
                }
                brush4.Dispose();
                brush4 = null;
                #endregion
            }
            else if (et == EscherType.Birds || et == EscherType.FlyingFish)
            {
                #region Birds, FlyingFish
                // Three sides: P1, P2, and P1 reversed and turned by π/3 with MyMath.Rotate. The
                // three dropped first points give the minus three.
                PointF[] p = new PointF[pfa1.Length];
                int n1 = pfa1.Length;
                int n2 = pfa2.Length;
                int nn = p.Length;
                PointF[] pfa = new PointF[n1 + n2 + nn - 3];

                for (int i = 0; i < nn; i++)
                {
                    p[i] = MyMath.Rotate(Math.PI / 3, pfa1[nn - 1 - i]);
                }
                for (int i = 1; i < n1; i++)
                {
                    pfa[t++] = new PointF(pfa1[i].X * f, pfa1[i].Y * f);
                }
                for (int i = 1; i < n2; i++)
                {
                    pfa[t++] = new PointF(pfa2[i].X * f, pfa2[i].Y * f);
                }
                for (int i = 1; i < nn; i++)
                {
                    pfa[t++] = new PointF(p[i].X * f, p[i].Y * f);
                }

                pen.Width = Math.Max(1, tileSizeX / 60);
                float eyeSize = EyeSize * f;
                float eyeSize2 = eyeSize / 2f;
                float angle = 0;
                // For equilateral triangles of side tileSizeX, x is the row height (√3 / 2 of the
                // side, 173.2 px for 200). y is the distance from a side to the centre, computed
                // after integer halving (100 / √3 = 57.7 px for 200).
                float x = (float)(Math.Sqrt(3) * tileSizeX / 2);
                float y = (float)(tileSizeX / 2 / Math.Sqrt(3));
                // Converts the row count to triangle rows of height x: 3 rows of 200 px give
                // (int)(3 * 200 / 173.2) = 3 after truncation.
                tileCountY = (int)(tileCountY * tileSizeX / x);
                Matrix m = new Matrix();

                // Rows start at 0 or -120 degrees by parity, and each figure turns a further -120,
                // so orientations cycle through three rotations along a row.
                for (t = 0; t < tileCountY + 2; t++)
                {
                    if (t % 2 == 0)
                    {
                        angle = 0;
                    }
                    else
                    {
                        angle = -120;
                    }
                    for (int i = 0; i < tileCountX + 2; i++)
                    {
                        m.Reset();
                        // Odd rows are shifted half a tile left of even ones.
                        if (t % 2 == 0)
                        {
                            m.Translate(i * tileSizeX, t * x);
                        }
                        else
                        {
                            m.Translate(i * tileSizeX - tileSizeX / 2, t * x);
                        }
                        // Matrix operations prepend by default, so each point is first rotated
                        // about (tileSizeX / 2, y) and then translated. That point is the centre
                        // of an equilateral triangle of side tileSizeX on the segment from (0, 0)
                        // to (tileSizeX, 0).
                        m.RotateAt(angle, new PointF(tileSizeX / 2, y));
                        g.ResetTransform();
                        g.Transform = m;
                        angle -= 120;
                        if (info.Bool2)
                        {
                            g.FillClosedCurve(brush2, pfa);
                            if (info.Bool1)
                            {
                                g.DrawClosedCurve(pen, pfa);
                            }
                        }
                        else
                        {
                            g.FillPolygon(brush2, pfa);
                            if (info.Bool1)
                            {
                                g.DrawPolygon(pen, pfa);
                            }
                        }
                        // Birds get one eye, FlyingFish two; DrawBirdEye also adds each eye's
                        // rotated copy.
                        if (info.Bool4)
                        {
                            DrawBirdEye(g, brush1, brush2, brush3, Eye1, f, eyeSize, eyeSize2);
                            if (et == EscherType.FlyingFish)
                            {
                                DrawBirdEye(g, brush1, brush2, brush3, Eye2, f, eyeSize, eyeSize2);
                            }
                        }
                    }
                }
                #endregion
            }

            // Releases the pen, the first three brushes and the Graphics before the drawn image is
            // handed on.
            pen.Dispose();
            pen = null;
            brush1.Dispose();
            brush1 = null;
            brush2.Dispose();
            brush2 = null;
            brush3.Dispose();
            brush3 = null;
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, newImg);
        }

        /// <summary>
        /// Draws an eye as concentric discs at the eye point scaled by f. It then draws the eye
        /// again, turned by π/3 in edge units, the same turn that produced the third side from P1,
        /// with ring and dot colours swapped. With Bool1, brush3 adds a pupil to both.
        /// </summary>
        private void DrawBirdEye(Graphics g, Brush brush1, Brush brush2, Brush brush3, PointF eye, float f, float size1, float size2)
        {
            g.FillEllipse(brush1, eye.X * f - size1 / 2, eye.Y * f - size1 / 2, size1, size1);
            g.FillEllipse(brush2, eye.X * f - size2 / 2, eye.Y * f - size2 / 2, size2, size2);

            if (info.Bool1)
            {
                g.FillEllipse(brush3, eye.X * f - size2 / 4, eye.Y * f - size2 / 4, size2 / 2, size2 / 2);
            }

            PointF eye2 = MyMath.Rotate(Math.PI / 3, eye);
            g.FillEllipse(brush2, eye2.X * f - size1 / 2, eye2.Y * f - size1 / 2, size1, size1);
            g.FillEllipse(brush1, eye2.X * f - size2 / 2, eye2.Y * f - size2 / 2, size2, size2);

            if (info.Bool1)
            {
                g.FillEllipse(brush3, eye2.X * f - size2 / 4, eye2.Y * f - size2 / 4, size2 / 2, size2 / 2);
            }
        }

        public void RandomColors()
        {
            // Gives each non-null, visible colour parameter, Color4 included, a random colour from
            // ColorSpace.PMS. Null and hidden entries keep their values.
            for (int i = 0; i < info.colorPar.Length; i++)
            {
                if (info.colorPar[i] != null && !info.colorPar[i].Hide)
                {
                    info.colorPar[i].Value = ColorSpace.PMS.RandomColor(rand);
                }
            }
        }

        #endregion
    }
}
