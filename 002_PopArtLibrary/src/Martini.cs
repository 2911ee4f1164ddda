/*
 * Builds a poster in a chain of steps, each making a new bitmap from the previous one. A two-color
 * threshold of the image is centered on a square white canvas and passed through InsideCircles. An
 * overlay image from MySettings is optionally added, and then a frame. Color1 and Color2 carry
 * through the threshold, the circles and the frame, and the intermediate bitmaps are disposed at
 * the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Martini : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Martini;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.Threshold, LanguageItem.Amount),
                new BoolParameter(LanguageItem.Invert, true, LanguageItem.Invert2),
                null,
                new ColorParameter(LanguageItem.ForeGround, Color.Black, LanguageItem.ForeGround2),
                new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.Background2));
        }

        public override IFilter Clone()
        {
            return info.Clone(new Martini());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        /// <summary>
        /// The presets set thresholds of 50, 55 and so on up to 145, and they turn off the overlay
        /// that Init enables by default.
        /// </summary>
        public override void SetParam(int index)
        {
            info.Int1 = 50 + 5 * index;
            info.Bool1 = false;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Martini()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Threshold th = new Threshold((byte)info.Int1, 255, info.Color1, info.Color2); 
            Bitmap tmp = th.Apply(srcImg);
            th.Dispose(); th = null;

            int width1 = tmp.Width;
            int height1 = tmp.Height;
            // The canvas side is 1.5 times the shorter side. For example, 800x600 gives 900, so
            // the image fits with margins of 50 and 150. With 1200x600 the canvas is also 900, and
            // 150 pixels are cropped from each side.
            int width2 = Math.Min(width1, height1) * 6 / 4;
            Bitmap bm1 = MyImage.NewImage(srcImg, width2, width2);
            Graphics g = Graphics.FromImage(bm1);
            g.Clear(Color.White);
            g.DrawImage(tmp, new Rectangle((width2 - width1) / 2, (width2 - height1) / 2, width1, height1), 0, 0, width1 - 1, height1, GraphicsUnit.Pixel);
            g.Dispose(); g = null;

            int width3 = width2 * 2 / 3;
            // The radius grows with the gap between the canvas diagonal and two thirds of its
            // side. For width2 = 900, (1272.8 - 600) / 32 floors to 21, and adding 1 gives 22.
            int radius = (int)Math.Floor((Math.Sqrt(2 * width2 * width2) - width3) / 32) + 1;

            InsideCircles filter = new InsideCircles(EffectType.InsideCircle3, 16, radius, info.Color1, info.Color2);
            Bitmap bm2 = filter.Apply(bm1);
            filter.Dispose();
            filter = null;

            if (info.Bool1 == true)
            {
                // Any failure while reading or drawing the overlay is reported through
                // MyMsgBox.ErrorBoxDev, and the poster is finished without it.
                try
                {
                    Bitmap bm3 = MySettings.Martini;
                    if (bm3 != null)
                    {
                        g = Graphics.FromImage(bm2);
                        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        // The overlay is scaled to twice the radius in height with its aspect
                        // ratio kept. It is centered horizontally, with its top below five sixths
                        // of the canvas side.
                        int h = 2 * radius;
                        int w = bm3.Width * h / bm3.Height;
                        int y = (int)((double)5 * width2 / 6 + radius * 2 + h / 4);
                        g.DrawImage(bm3, new Rectangle((bm2.Width - w) / 2, y, w, h), 0, 0, bm3.Width, bm3.Height, GraphicsUnit.Pixel);
                        bm3.Dispose(); bm3 = null;
                        g.Dispose(); g = null;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }

            // The frame is radius pixels wide on every side and drawn in Color1.
            OutsideFrame Frame = new OutsideFrame(radius, radius, info.Color1);
            Bitmap bm = Frame.Apply(bm2);
            Frame.Dispose(); Frame = null;

            Utility.DisposeImage(ref tmp);
            Utility.DisposeImage(ref bm1);
            Utility.DisposeImage(ref bm2);

            return ApplyBrush(srcImg, bm);
        }

    }
}
