/*
 * Splits an image into a grid of tiles, runs a differently parameterized sub-filter on each tile,
 * and pastes the tiles onto a larger background-filled canvas with gaps between them. The effect
 * type chooses the sub-filter. The per-tile settings come from random tables that are filled
 * whenever Type is set, so constructing, opening and cloning all reroll them. Int1 counts tiles
 * across, Int2 counts tiles down, Int3 is the gap in pixels and Color1 is the background.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Panels : Filter
    {
        /// <summary>
        /// Per-tile random settings indexed [column, row], always MAX × MAX, so any grid the
        /// parameters allow fits. Par1 and Par2 hold integer settings and Par3 and Par4 hold
        /// colours, depending on the effect type.
        /// </summary>
        private int[,] Par1 = new int[MAX, MAX];
        private int[,] Par2 = new int[MAX, MAX];
        private Color[,] Par3 = new Color[MAX, MAX];
        private Color[,] Par4 = new Color[MAX, MAX];
        private const int MAX = 20;

        public override void Init()
        {
            // Only grid size, spacing and background are defined; the null slots leave the other
            // parameter positions empty.
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.ROW, 4, 1, MAX, LanguageItem.ROW_TIP),
                new IntParameter(LanguageItem.COLUMN, 3, 1, MAX, LanguageItem.COLUMN_TIP),
                new IntParameter(LanguageItem.SPACING, 5, 0, 200, LanguageItem.SPACING_TIP, "px"),
                null,
                null,
                null,
                null,
                new ColorParameter(Color.White, LanguageItem.BACKGROUND)
                );
        }

        public override void RandomValues()
        {
            int row = info.Int1;
            int col = info.Int2;
            // A single random hue offset for the whole grid, used only by HSL_COLOR.
            int a1 = Utility.Rand(rand, 361);
            for (int j = 0; j < MAX; j++)
            {
                for (int i = 0; i < MAX; i++)
                {
                    if (effectType == EffectType.PSYCHEDELIC)
                    {
                        // Psychedelic pairs: a first setting above 50 narrows the random range of
                        // the second to 8 plus Rand of 13, otherwise it is 8 plus Rand of 33.
                        Par1[i, j] = MAX + Utility.Rand(rand, 81);
                        Par2[i, j] = 8 + Utility.Rand(rand, (Par1[i, j] > 50) ? 13 : 33);
                    }
                    else
                    {
                        if (effectType == EffectType.HSL_COLOR)
                        {
                            // Spreads hues over the grid by the product of tile indices, with the
                            // integer multiplication done before the division. Example with 4 × 3
                            // tiles and a1 = 0: tile (0,0) gets 30, tile (1,1) gets 120, and tile
                            // (3,2) gets 360 % 360 = 0. Row and column counts are read now, so a
                            // later grid change keeps these values until Type is set again.
                            Par1[i, j] = (a1 + (i + 1) * (j + 1) * 360 / (row * col)) % 360;
                        }
                        else
                        {
                            if (effectType == EffectType.HUE)
                            {
                                // Hue shift starting at -180.
                                Par1[i, j] = -180 + Utility.Rand(rand, 360 + 1);
                            }
                            else
                            {
                                if (effectType == EffectType.NEONART || effectType == EffectType.UNSHARPMASK_MONO || effectType == EffectType.THRESHOLD_BITMAP)
                                {
                                    // Neon, mono unsharp mask and threshold tiles each take two
                                    // colours from ColorSpace.PMS.
                                    Par3[i, j] = ColorSpace.PMS.RandomColor(rand);
                                    Par4[i, j] = ColorSpace.PMS.RandomColor(rand);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies parameters through Save and Open. The constructor and Open's Type assignment each
        /// call RandomValues, so the clone gets fresh per-tile values, not this instance's.
        /// </summary>
        public override IFilter Clone()
        {
            Panels panels = new Panels(effectType);
            string data = Save();
            panels.Open(data);
            return panels;
        }

        public override void Open(string file)
        {
            // Token order must mirror Save: Int1, Int2, Int3, Color1, then the effect type name,
            // parsed case-insensitively. Assigning Type last rerolls the tables.
            string[] token = filterIO.Split(file);
            int t = 0;
            info.Int1 = Int32.Parse(token[t++]);
            info.Int2 = Int32.Parse(token[t++]);
            info.Int3 = Int32.Parse(token[t++]);
            info.Color1 = filterIO.StringToColor(token[t++]);
            Type = (EffectType)Enum.Parse(typeof(EffectType), token[t++], true);
        }

        public override string Save()
        {
            return filterIO.SaveInt3Color1(info.Int1, info.Int2, info.Int3, info.Color1) + filterIO.SEPERATOR + Enum.GetName(typeof(EffectType), Type);
        }

        public override int GetParamCount()
        {
            return 9;
        }

        public override void SetParam(int index)
        {
            // Square grids from 2 × 2 to 10 × 10 over the 9 presets. The gap is 5 up to index 2, 2
            // for indices 3 to 6, and 1 for indices 7 and 8; for example, index 4 gives a 6 × 6
            // grid with gap 2.
            info.Int1 = 2 + index;
            info.Int2 = 2 + index;
            info.Int3 = 5;
            if (index > 2)
            {
                info.Int3 = 2;
            }
            if (index > 6)
            {
                info.Int3 = 1;
            }
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Panels(EffectType effectType)
        {
            Init();
            // Goes through the setter so the random tables are filled for this type.
            Type = effectType;
        }

        public EffectType Type
        {
            get
            {
                return effectType;
            }
            set
            {
                effectType = value;
                RandomValues();
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int row = info.Int1;
            int col = info.Int2;
            int border = info.Int3;
            // The canvas grows by one gap per extra tile, so a 100 × 90 image with 3 × 3 tiles and
            // gap 5 becomes 110 × 100, filled with Color1.
            Bitmap dstImg = MyImage.NewImage(srcImg, srcImg.Width + (row - 1) * border, srcImg.Height + (col - 1) * border, info.Color1);
            Graphics g = Graphics.FromImage(dstImg);

            Psychedelic psychedelic = null;
            Hue hue = null;
            HSLCorrection hslCorrection = null;
            NeonArt neonArt = null;
            UnsharpMask unsharpMask = null;
            Threshold threshold = null;
            // Only the sub-filter matching effectType is created; the others stay null and are
            // skipped at disposal.
            if (effectType == EffectType.PSYCHEDELIC)
            {
                psychedelic = new Psychedelic();
            }
            else
            {
                if (effectType == EffectType.HUE)
                {
                    hue = new Hue();
                }
                else
                {
                    if (effectType == EffectType.HSL_COLOR)
                    {
                        hslCorrection = new HSLCorrection();
                    }
                    else
                    {
                        if (effectType == EffectType.NEONART)
                        {
                            neonArt = new NeonArt();
                        }
                        else
                        {
                            if (effectType == EffectType.UNSHARPMASK_MONO)
                            {
                                unsharpMask = new UnsharpMask(EffectType.UNSHARPMASK);
                                // UnsharpMask gets Int1 = MAX and Threshold a fixed 128, so per
                                // tile only their colours vary.
                                unsharpMask.info.Int1 = MAX;
                            }
                            else
                            {
                                if (effectType == EffectType.THRESHOLD_BITMAP)
                                {
                                    threshold = new Threshold();
                                    threshold.info.Int1 = 128;
                                }
                            }
                        }
                    }
                }
            }

            // Tile size is rounded up by one, and the last column or row takes what remains. Width
            // 100 in 3 columns gives 34, 34 and 32. Width 10 in 6 columns gives 2 each and nothing
            // for the last, which fails the check below and leaves that slot as background.
            int dwidth = srcImg.Width / row + 1;
            int dheigth = srcImg.Height / col + 1;
            Bitmap src = null;
            Bitmap dst = null;
            for (int y = 0; y < col; y++)
            {
                for (int x = 0; x < row; x++)
                {
                    int dw = (x == row - 1) ? srcImg.Width - x * dwidth : dwidth;
                    int dh = (y == col - 1) ? srcImg.Height - y * dheigth : dheigth;
                    if (dw > 0 && dh > 0)
                    {
                        src = srcImg.Clone(new Rectangle(x * dwidth, y * dheigth, dw, dh), PixelFormat.Format32bppArgb);
                        if (effectType == EffectType.PSYCHEDELIC)
                        {
                            psychedelic.info.Int1 = Par1[x, y];
                            psychedelic.info.Int2 = Par2[x, y];
                            dst = psychedelic.Apply(src);
                        }
                        else
                        {
                            if (effectType == EffectType.HUE)
                            {
                                hue.info.Int1 = Par1[x, y];
                                dst = hue.Apply(src);
                            }
                            else
                            {
                                if (effectType == EffectType.HSL_COLOR)
                                {
                                    hslCorrection.info.Int1 = Par1[x, y];
                                    dst = hslCorrection.Apply(src);
                                }
                                else
                                {
                                    if (effectType == EffectType.NEONART)
                                    {
                                        neonArt.Color1 = Par3[x, y];
                                        neonArt.Color2 = Par4[x, y];
                                        dst = neonArt.Apply(src);
                                    }
                                    else
                                    {
                                        if (effectType == EffectType.UNSHARPMASK_MONO)
                                        {
                                            unsharpMask.info.Color1 = Par3[x, y];
                                            dst = unsharpMask.Apply(src);
                                        }
                                        else
                                        {
                                            if (effectType == EffectType.THRESHOLD_BITMAP)
                                            {
                                                threshold.Color1 = Par3[x, y];
                                                threshold.Color2 = Par4[x, y];
                                                dst = threshold.Apply(src);
                                            }
                                            else
                                            {
                                                // Other effect types paste the tile unchanged.
                                                dst = src;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (dst != null)
                        {
                            // Tiles are shifted right and down by one gap per preceding column or
                            // row, matching the enlarged canvas.
                            g.DrawImage(dst, new Rectangle(x * dwidth + ((x > 0) ? x * border : 0), y * dheigth + ((y > 0) ? y * border : 0), dst.Width, dst.Height),
                                0, 0, dst.Width, dst.Height, GraphicsUnit.Pixel);
                            Utility.DisposeImage(ref dst);
                        }
                        Utility.DisposeImage(ref src);
                    }
                }
            }

            // Disposes whichever sub-filter was created, then the Graphics, before ApplyBrush
            // receives both images.
            if (psychedelic != null)
            {
                psychedelic.Dispose();
            }
            if (hue != null)
            {
                hue.Dispose();
            }
            if (hslCorrection != null)
            {
                hslCorrection.Dispose();
            }
            if (neonArt != null)
            {
                neonArt.Dispose();
            }
            if (unsharpMask != null)
            {
                unsharpMask.Dispose();
            }
            if (threshold != null)
            {
                threshold.Dispose();
            }
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
