/*
 * Paints the image as overlapping coloured ellipse strokes on a grid and then blurs the result.
 * Int1 sets the grid step and the stroke size, and Int2 sets the colour jitter. Each stroke takes
 * its colour from the source pixel at its grid point. Its angle comes from a grayscale copy, by
 * choosing the neighbour whose brightness is closest to that pixel's. A first pass covers every
 * grid point and a second adds sparse extra strokes; a Gaussian blur then softens them, and the
 * source alpha is copied back.
 */
#region Using directives

using System;

using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;



#endregion

namespace PopArtLibrary
{
    // <summary>
    // Pointillism
    // </summary>
    public class Pointillism : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Pointillism;
            info = new FilterInfo(effectType, false, false, true,
            new IntParameter(LanguageItem.StrokeWidth, 3, 1, 10, LanguageItem.StrokeWidthInfo, "px"),
            new IntParameter(LanguageItem.Deviation, 20, 0, 255, LanguageItem.DeviationInfo, "%")
            );
        }

        public override IFilter Clone()
        {
            return info.Clone(new Pointillism());
        }

        // 8 * 3
        public override int GetParamCount()
        {
            return 24;
        }

        public override void SetParam(int index)
        {
            // The stroke width cycles from 1 to 8, and each block of eight indices steps the
            // deviation through 20, 40 and 60; index 13 gives width 6 and deviation 40.
            info.Int1 = 1 + index % 8;
            info.Int2 = index < 8 ? 20 : index < 16 ? 40 : 60;
        }

        public override string GetParamName(int language, int index)
        {
            // The preset is applied to info before formatting, so its values stay set afterwards.
            SetParam(index);
            return info.TextInt12(language);
        }

        public Pointillism()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int step = info.Int1;
            int deviation = info.Int2;
            // Strokes are painted onto a copy of the source, so gaps between strokes keep the
            // original pixels.
            Bitmap img = (Bitmap)srcImg.Clone();

            Filter filter = new Grayscale();
            Bitmap grayImg = filter.Apply(srcImg);

            int f = step;
            int f2 = f;
            // The loops below visit countX + 1 points per row, so 100 pixels at step 3 give 34
            // columns, the last at x = 99.
            int countX = img.Width / f;
            int countY = img.Height / f2;
            Graphics g = Graphics.FromImage(img);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush brush = new SolidBrush(Color.White);
            Pen pen = new Pen(Color.Black, 1);
            int c1 = 0, j = 0, width = 0, height = 0, c2 = 0, center = 0;
            Color srcPixel;
            // Pass 0 draws at every grid point. Pass 1 draws only where the random draw is below
            // 10 out of 100, with smaller size jitter.
            for (j = 0; j < 2; j++)
                for (c1 = 0; c1 < countX + 1; c1++)
                    for (c2 = 0; c2 < countY + 1; c2++)
                        if (j == 0 || Utility.Rand(rand, 100) < 10)
                        {
                            srcPixel = Utility.GetPixel(srcImg, c1 * f, c2 * f2);
                            // Each channel is shifted by −deviation plus a random amount drawn
                            // with bound 2·deviation + 1, then clamped to 0..255.
                            brush.Color = Color.FromArgb(
                                Math.Min(255, Math.Max(0, srcPixel.R - deviation + Utility.Rand(rand, 2 * deviation + 1))),
                                Math.Min(255, Math.Max(0, srcPixel.G - deviation + Utility.Rand(rand, 2 * deviation + 1))),
                                Math.Min(255, Math.Max(0, srcPixel.B - deviation + Utility.Rand(rand, 2 * deviation + 1))));
                            center = j == 0 ? Utility.Rand(rand, step) : Utility.Rand(rand, step / 2);

                            // The height is about twice the width, which makes the strokes
                            // elongated; step 4 with no random extras gives a 4 by 8 ellipse.
                            width = step + center + Utility.Rand(rand, step / 2);
                            height = 2 * step + center + Utility.Rand(rand, step);

                            // The origin moves to the grid point before the rotation, so each
                            // ellipse turns around its top-left corner there. ResetTransform at
                            // the end stops transforms from piling up between strokes.
                            g.TranslateTransform(c1 * f, c2 * f2);

                            // Neighbour lookups use the grid point clamped to the last column and
                            // row.
                            int i2 = Math.Min(img.Width - 1, c1 * f);
                            int j2 = Math.Min(img.Height - 1, c2 * f2);
                            Color[] pixels =
                            {
                                Utility.GetPixel(grayImg, i2 - f, j2 - f2),
                                Utility.GetPixel(grayImg, i2, j2 - f2),
                                Utility.GetPixel(grayImg, i2 + f, j2 - f2),

                                Utility.GetPixel(grayImg, i2 - f, j2),
                                Utility.GetPixel(grayImg, i2 + f, j2),

                                Utility.GetPixel(grayImg, i2 - f, j2 + f2),
                                Utility.GetPixel(grayImg, i2, j2 + f2),
                                Utility.GetPixel(grayImg, i2 + f, j2 + f2)
                            };

                            // Luminance uses the BT.709 weights, making it comparable with the R
                            // channel of the grayscale copy.
                            float bri = 0.2125f * srcPixel.R + 0.7154f * srcPixel.G + 0.0721f * srcPixel.B;
                            // The angle starts at 45 degrees, and a neighbour replaces it only
                            // when strictly closer in brightness, so ties keep the earlier
                            // neighbour. Horizontal neighbours give 0, vertical ones 90 and
                            // diagonal ones 45 or 135.
                            float angle = 45;
                            float dev = Math.Abs(pixels[0].R - bri);
                            if (Math.Abs(pixels[1].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[1].R - bri);
                                angle = 90;
                            }
                            if (Math.Abs(pixels[2].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[2].R - bri);
                                angle = 135;
                            }
                            if (Math.Abs(pixels[3].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[3].R - bri);
                                angle = 0;
                            }
                            if (Math.Abs(pixels[4].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[4].R - bri);
                                angle = 0;
                            }
                            if (Math.Abs(pixels[5].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[5].R - bri);
                                angle = 135;
                            }
                            if (Math.Abs(pixels[6].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[6].R - bri);
                                angle = 90;
                            }
                            if (Math.Abs(pixels[7].R - bri) < dev)
                            {
                                dev = Math.Abs(pixels[7].R - bri);
                                angle = 45;
                            }
                            g.RotateTransform(angle + Utility.Rand(rand, 1));

                            g.FillEllipse(brush, 0, 0, width, height);

                            // Some strokes get an outline whose colour differs from the fill by at
                            // most min(deviation, 20) per channel.
                            if (Utility.Rand(rand, 2) == 0)
                            {
                                int delta = Math.Min(deviation, 20);
                                pen.Width = 1 + Utility.Rand(rand, step / 2);
                                pen.Color = Color.FromArgb(
                                Math.Min(255, Math.Max(0, brush.Color.R - delta + Utility.Rand(rand, 2 * delta + 1))),
                                Math.Min(255, Math.Max(0, brush.Color.G - delta + Utility.Rand(rand, 2 * delta + 1))),
                                Math.Min(255, Math.Max(0, brush.Color.B - delta + Utility.Rand(rand, 2 * delta + 1))));
                                g.DrawEllipse(pen, 0, 0, width, height);
                            }

                            g.ResetTransform();
                        }

            g.Dispose();
            g = null;
            brush.Dispose();
            brush = null;
            pen.Dispose();
            pen = null;

            // The blur blends neighbouring strokes. The source alpha is copied back afterwards
            // because every stroke colour is fully opaque.
            filter = new GaussianBlur(5);
            Bitmap img2 = filter.Apply(img);

            Utility.DisposeImage(ref img);
            Utility.DisposeImage(ref grayImg);

            CopyAlpha(srcImg, img2);
            return ApplyBrush(srcImg, img2);
        }
    }
}
