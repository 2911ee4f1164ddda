/*
 * Erases by lowering pixel alpha inside a square or circular brush area of a bitmap, with a soft
 * edge set by hardness. In RECOLOR mode, only pixels near a target color are touched. The brush
 * state comes from BasicBrush: the start flag, size rectangle, ellipse, hardness, tolerance and
 * color. The two-argument Apply does all the work, in place on srcImg, while the one-argument
 * Apply returns an unchanged copy.
 */
using System;
using FotoviewLibrary;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
    public class Eraser : BasicBrush
    {
        public override void Init()
        {
        }

        public override IFilter Clone()
        {
            return new Eraser(effectType, Ellipse, Hardness, Tolerance, StartColor, FillSize);
        }

        public override void Open(string file)
        {

        }
        public override string Save()
        {
            return "";
        }
        /// <summary>
        /// Init runs before effectType and FillSize are assigned, so it sees their earlier values.
        /// </summary>
        public Eraser(EffectType effectType, bool e, int h, int t, Color c, Rectangle fillSize)
            : base(e, h, t, c)
        {
            this.Init();
            this.effectType = effectType;
            this.FillSize = fillSize;
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            return (Bitmap)srcImg.Clone();
        }
        /// <summary>
        /// Works in place on srcImg over the square at (size.X, size.Y) that is size.Width wide;
        /// orgImg is not read.
        /// </summary>
        public override void Apply(Bitmap srcImg, Bitmap orgImg)
        {
            if (!start)
                return;

            int w = size.Width;
            int l = size.X;
            int t = size.Y;

            if (w == 1)
            {
                Color c = Utility.GetPixel(srcImg, l, t);

                // One-pixel brush. Alpha is capped at (100 - hardness) percent of 255; for example,
                // hardness 40 gives at most 153.
                int a = Math.Min(c.A, (100 - hardness) * 255 / 100);

                Utility.SetPixel(srcImg, l, t, Color.FromArgb(a, c.R, c.G, c.B));
                return;
            }

            // The circle gets one extra pixel of side, so a Width of 9 gives a 10-pixel square and
            // a half of 5.
            if (ellipse) w++;

            double half = w / 2.0;
            double halfSquared = half * half;

            // The bitmap is locked as 32bppArgb, so each pixel is 4 bytes in B, G, R, A order,
            // which the indexes below rely on.
            BitmapData bdSrc = srcImg.LockBits(new Rectangle(0, 0, srcImg.Width, srcImg.Height), ImageLockMode.ReadWrite,
                                              PixelFormat.Format32bppArgb);
            unsafe
            {
                byte* src = (byte*)bdSrc.Scan0.ToPointer();

                // Rows and columns outside the bitmap are skipped, so a brush that overhangs an
                // edge is clipped.
                for (int i = 0; i < w; i++)
                    if (t + i >= 0 && t + i < srcImg.Height)
                    {
                        double dy = i - half;
                        dy = dy * dy;

                        for (int j = 0; j < w; j++)
                            if (l + j >= 0 && l + j < srcImg.Width)
                            {
                                byte* p = src + (t + i) * bdSrc.Stride + (l + j) * 4;

                                if (p[3] == 0)
                                    continue;

                                if (effectType == EffectType.RECOLOR)
                                {
                                    // A pixel is erased only when its R (p[2]), G (p[1]) and B
                                    // (p[0]) each lie within tolerance of color.
                                    if ((p[2] < color.R - tolerance || p[2] > color.R + tolerance)
                                        || (p[1] < color.G - tolerance || p[1] > color.G + tolerance)
                                        || (p[0] < color.B - tolerance || p[0] > color.B + tolerance))
                                        continue;
                                }

                                if (ellipse)
                                {
                                    double distSquared = ((j - half) * (j - half)) + dy;

                                    if (distSquared < halfSquared)
                                    {
                                        byte a = 1;
                                        // Squared distances below h get alpha 1, and from h out to
                                        // the edge alpha rises linearly to 255. With halfSquared
                                        // 25 and hardness 40, h is 10, so squared distance 17.5
                                        // gives 255 * 7.5 / 15 = 127.
                                        int h = (int)(halfSquared * hardness / 100);

                                        if (distSquared >= h)
                                            a = (byte)Math.Max(1, 255 * (distSquared - h) / (halfSquared - h));

                                        // Alpha is only lowered, so repeated passes never restore
                                        // opacity.
                                        if (a < p[3])
                                            p[3] = a;
                                    }
                                }
                                else
                                {
                                    if (hardness == 100)
                                        p[3] = 1;
                                    else
                                    {
                                        // Alpha grows with the larger of the horizontal and
                                        // vertical offsets from the centre. With half 5 and
                                        // hardness 0, the centre gets 0 and a corner gets 5 * 255
                                        // / 5 = 255.
                                        byte a = (byte)(Math.Max(Math.Abs(j - half), Math.Abs(i - half)) * 255 * (100 - hardness) / 100 / half);

                                        if (a < p[3])
                                            p[3] = a;
                                    }
                                }
                            }
                    }
            }
            srcImg.UnlockBits(bdSrc);
        }
    }
}
