/*
 * Repaints a copy of the image as overlapping, jittered color blocks. Each box-sized grid cell is
 * covered by a larger rectangle filled with the cell's top-left source color plus random
 * variation, and some rectangles are outlined in a nearby color. Int1 sets the box size and Int2
 * sets the variation. The source alpha is copied back before ApplyBrush combines the result with
 * the source.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Klee : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Klee;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.Size, 10, 5, 100, LanguageItem.Alone, "px"),
                new IntParameter(LanguageItem.Brighter, 40, 0, 255, LanguageItem.Variation, ""));
        }

        public override void RandomValues()
        {
            info.Int1 = 5 + Utility.Rand(rand, 36);
            info.Int2 = Utility.Rand(rand, 101);
        }

        public override IFilter Clone()
        {
            return info.Clone(new Klee());
        }

        public override int GetParamCount()
        {
            return 24;
        }

        /// <summary>
        /// The presets step the box size up from 5 by one per index and alternate the variation
        /// between 20 and 40.
        /// </summary>
        public override void SetParam(int index)
        {
            info.Int1 = 5 + index;
            info.Int2 = (index % 2 == 0) ? 20 : 40;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Klee()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            int box = info.Int1;
            int variance = info.Int2;

            int xbox = box;
            int ybox = xbox;

            // Integer division drops any partial cell. The loops run up to wBoxes and hBoxes
            // inclusive, so blocks still reach the right and bottom edges.
            int wBoxes = dstImg.Width / xbox;
            int hBoxes = dstImg.Height / ybox;

            Graphics grp = Graphics.FromImage(dstImg);
            grp.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush sbrush = new SolidBrush(Color.White);
            Pen pen = new Pen(Color.Black, 1);

            int x, y, w, h;
            // Pass k = 0 paints every cell. Pass k = 1 paints again only where Utility.Rand(rand,
            // 100) is below 10, which scatters extra blocks on top.
            for (int k = 0; k < 2; k++)
                for (int i = 0; i < wBoxes + 1; i++)
                    for (int j = 0; j < hBoxes + 1; j++)
                        if (k == 0 || Utility.Rand(rand, 100) < 10)
                        {
                            // Colors are sampled from srcImg rather than dstImg, so blocks already
                            // painted never affect later ones.
                            Color c = Utility.GetPixel(srcImg, i * xbox, j * ybox);
                            // Each channel is shifted by a random amount within plus or minus
                            // variance and then clamped. For example, red 100 with variance 40
                            // becomes 60 plus Rand(81).
                            sbrush.Color = Color.FromArgb(
                                    Math.Min(255, Math.Max(0, (c.R - variance) + Utility.Rand(rand, 2 * variance + 1))),
                                    Math.Min(255, Math.Max(0, (c.G - variance) + Utility.Rand(rand, 2 * variance + 1))),
                                    Math.Min(255, Math.Max(0, (c.B - variance) + Utility.Rand(rand, 2 * variance + 1))));

                            // Width and height exceed box by delta plus a further random amount,
                            // so each rectangle spills into neighbouring cells. The second pass
                            // draws delta from a smaller range, box / 2.
                            int delta = k == 0 ? Utility.Rand(rand, box) : Utility.Rand(rand, box / 2);
                            w = box + (int)(delta) + (int)(Utility.Rand(rand, box / 2));
                            h = box + (int)(delta) + (int)(Utility.Rand(rand, box / 2));
                            grp.FillRectangle(sbrush, i * xbox, j * ybox, w, h);

                            if (Utility.Rand(rand, 2) == 0)
                            {
                                // The outline differs from the fill by at most 20 per channel,
                                // even when variance is larger.
                                int lineVariance = Math.Min(variance, 20);
                                pen.Width = 1 + Utility.Rand(rand, box / 2);
                                pen.Color = Color.FromArgb(
                                        Math.Min(255, Math.Max(0, (sbrush.Color.R - lineVariance) + Utility.Rand(rand, 2 * lineVariance + 1))),
                                        Math.Min(255, Math.Max(0, (sbrush.Color.G - lineVariance) + Utility.Rand(rand, 2 * lineVariance + 1))),
                                        Math.Min(255, Math.Max(0, (sbrush.Color.B - lineVariance) + Utility.Rand(rand, 2 * lineVariance + 1))));

                                grp.DrawRectangle(pen, i * xbox, j * ybox, w, h);
                            }
                        }

            grp.Dispose(); grp = null;
            sbrush.Dispose(); sbrush = null;
            pen.Dispose(); pen = null;

            CopyAlpha(srcImg, dstImg);
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
