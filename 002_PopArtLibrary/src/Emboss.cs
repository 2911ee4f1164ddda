/*
 * Produces a grayscale emboss of a bitmap. A 3×3 kernel is rebuilt from the angle parameter on
 * every Apply, convolved with each pixel's luma, offset to mid-gray and clamped. The angle in
 * info.Int1 is the only setting, and the preset list steps it in 15-degree increments. Each
 * constructor calls Init first, because info only exists after Init, and then sets the angle where
 * one is given.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Emboss : Filter
    {
        /// <summary>
        /// UpdateKernel rebuilds this at the start of each Apply, so values written here from
        /// outside are overwritten. Opposite cells hold cosines of angles a full π apart, so the
        /// nine weights sum to zero and a flat area maps to 128.
        /// </summary>
        public double[,] kernel;

        public override void Init()
        {
            effectType = EffectType.EMBOSS;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.ANGLE, 45, 0, 360, LanguageItem.DEGREE)
                );
        }

        public override IFilter Clone()
        {
            return info.Clone(new Emboss());
        }

        public override int GetParamCount()
        {
            return 24;
        }

        public override void SetParam(int index)
        {
            // The 24 presets from GetParamCount cover 0 to 345 degrees in steps of 15, so index 3
            // gives 45.
            info.Int1 = 3 * 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Emboss()
        {
            Init();
        }

        public Emboss(Emboss emboss)
        {
            Init();
            info.Int1 = emboss.info.Int1;
        }

        public Emboss(int angle)
        {
            Init();
            info.Int1 = angle;
        }

        private void UpdateKernel()
        {
            if (kernel != null)
            {
                kernel = null;
            }
            kernel = new double[3, 3];

            // The angle is converted from degrees to radians. Each ring cell sits 45 degrees (da)
            // further round, with the left-middle cell taking a itself. For a = 0 the left column
            // is 0.707, 1, 0.707, the right column holds the negatives, and the middle column is
            // 0.
            double a = info.Int1 * 2 * Math.PI / 360.0;
            double da = Math.PI / 4;
            kernel[0, 0] = Math.Cos(a + da);
            kernel[0, 1] = Math.Cos(a + 2 * da);
            kernel[0, 2] = Math.Cos(a + 3 * da);
            kernel[1, 0] = Math.Cos(a);
            kernel[1, 1] = 0.0;
            kernel[1, 2] = Math.Cos(a + 4 * da);
            kernel[2, 0] = Math.Cos(a - da);
            kernel[2, 1] = Math.Cos(a - 2 * da);
            kernel[2, 2] = Math.Cos(a - 3 * da);
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            UpdateKernel();
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int stride = srcData.Stride;
            // Row padding in bytes, skipped after each row. dst is advanced by the same value,
            // which relies on both locks having one stride since they share size and format.
            int offset = stride - width * 4;
            int i, j, k, l, tt, rr;
            double pixel;
            const int size = 3;
            const int halfSize = size >> 1;
            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixel = 0;
                    for (i = 0; i < size; i++)
                    {
                        // k and l are row and column offsets from the current pixel. A neighbour
                        // outside the image is pulled one step back toward the centre, so edge
                        // pixels reuse their own row or column instead of reading past the buffer.
                        k = i - halfSize;
                        tt = y + k;
                        if (tt < 0)
                        {
                            k++;
                        }
                        if (tt > height - 1)
                        {
                            k--;
                        }

                        for (j = 0; j < size; j++)
                        {
                            l = j - halfSize;
                            tt = x + l;
                            if (tt < 0)
                            {
                                l++;
                            }
                            if (tt > width - 1)
                            {
                                l--;
                            }
                            // p is relative to src, which always points at the current pixel.
                            // Memory order is B, G, R, A, hence p[2] is red.
                            byte* p = src + k * stride + l * 4;
                            pixel += (kernel[i, j] * 255 * GetIntensity(p[2], p[1], p[0]));
                        }
                    }

                    // Worked example at angle 0: a vertical edge with a white left column
                    // (intensity 1) and a black right column sums to (0.707+1+0.707)×255 ≈ 615.
                    // Adding 128 gives a value that clamps to 255.
                    rr = (int)pixel;
                    rr += 128;
                    if (rr > 255)
                    {
                        rr = 255;
                    }
                    if (rr < 0)
                    {
                        rr = 0;
                    }
                    // The same value goes to blue, green and red, while alpha stays as Clone
                    // copied it.
                    dst[2] = (byte)rr;
                    dst[1] = (byte)rr;
                    dst[0] = (byte)rr;

                    dst += 4;
                    src += 4;
                }
                src += offset;
                dst += offset;
            }

            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);
            return ApplyBrush(srcImg, dstImg);
        }

        private double GetIntensity(byte R, byte G, byte B)
        {
            // Rec. 601 luma weights, scaled to 0..1, so Apply multiplies the product back by 255.
            return ((0.114 * B) + (0.587 * G) + (0.299 * R)) / 255.0;
        }
    }
}
