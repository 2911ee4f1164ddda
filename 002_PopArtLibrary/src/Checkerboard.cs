/*
 * Draws a grid of squares in the image's proportions and passes it, with the source, to the base
 * class's ApplyBrush. The squares either alternate between two colors or each get a random color.
 * Init declares the parameters in FilterInfo, and RandomValues, SetParam and Apply share its Int1,
 * Bool1, Bool2, Color1 and Color2 slots.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class Checkerboard : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Checkerboard;
            info = new FilterInfo(effectType, true, true, true,
                new IntParameter(LanguageItem.Squares, 8, 1, 200, LanguageItem.cm, ""),
                new BoolParameter(LanguageItem.Square, false, LanguageItem.Random),
                new BoolParameter(LanguageItem.Proportional, false, LanguageItem.KeepProportions),
                new ColorParameter(Color.Black, LanguageItem.Color1),
                new ColorParameter(Color.White, LanguageItem.Color2));
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);

            // Replaces the square count that info.RandomValues chose. The two colors are always
            // one dark and one light, and a coin flip decides their order.
            info.Int1 = 1 + Utility.Rand(rand, 20);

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
        }

        public override IFilter Clone()
        {
            return info.Clone(new Checkerboard());
        }

        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 7;
        }

        /// <summary>
        /// Indices 0 to 19 give an alternating board with 1 to 20 squares across and new colors.
        /// Indices 20 to 39 give 1 to 20 squares with random colors per square, which matches the
        /// 40 from GetParamCount.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 20)
            {
                info.Int1 = 1 + index;
                info.Bool1 = false;
                info.Color1 = PMS.RandomColor(rand);
                info.Color2 = PMS.GetLightColor(rand);
            }
            else
            {
                info.Int1 = 1 + (index - 20);
                info.Bool1 = true;
            }
        }

        public override string GetParamName(int language, int index)
        {
            // The preset is written into info before it is formatted, so asking for a name also
            // changes the current settings.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public Checkerboard()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            // The square side depends on the width alone. For example, 810x600 with 8 squares
            // gives S = 101, 8 squares across and 4800 / 810 = 5 down, so the board is 808x505,
            // slightly smaller than the source. Math.Max keeps S at least 1.
            int S = Math.Max(1, width / info.Int1);

            int wSquares = info.Int1;
            int hSquares = Math.Max(1, wSquares * height / width);
            // With Bool2 set, the larger count is used in both directions, so 8 by 5 becomes 8 by
            // 8.
            if (info.Bool2 == true)
            {
                wSquares = hSquares = Math.Max(wSquares, hSquares);
            }


            // The canvas starts as Color1, so the alternating mode only paints the squares where x
            // + y is odd.
            Bitmap dstImage = MyImage.NewImage(srcImg, wSquares * S, hSquares * S, info.Color1);
            Graphics g = Graphics.FromImage(dstImage);
            g.SmoothingMode = SmoothingMode.None;

            SolidBrush brush = new SolidBrush(info.Color2);

            for (int x = 0; x < wSquares; x++)
            {
                for (int y = 0; y < hSquares; y++)
                {
                    if (info.Bool1)
                    {
                        brush.Color = PMS.RandomColor(rand);
                        g.FillRectangle(brush, x * S, y * S, S, S);
                    }
                    else if ((x + y) % 2 == 1)
                    {
                        g.FillRectangle(brush, x * S, y * S, S, S);
                    }
                }
            }

            brush.Dispose(); brush = null;

            g.Dispose(); g = null;
            return ApplyBrush(srcImg, dstImage);
        }
    }
}
