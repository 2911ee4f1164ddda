/*
 * Makes a shaded relief map coloured like a terrain chart. The source is blurred by Int2 and
 * posterized by Int1. A 3x3 directional kernel, rebuilt by UpdateAngle whenever angle Int3
 * changes, turns the intensity of that image into a light value around 128. The Rec. 709 luminance
 * of the posterized pixel then picks one of five colours, and that colour is scaled by the light
 * value.
 */
using System;
using System.Drawing;

using FotoviewLibrary;

namespace PopArtLibrary {
    public class ReliefMap : Filter {

        /// <summary>
        /// A 3x3 matrix of cosines of the eight compass directions, offset by the light angle. It
        /// is built in UpdateAngle and read by Apply.
        /// </summary>
        public double[,] kernel;
        /// <summary>
        /// The Int3 angle the kernel was built for, compared in Apply to skip needless rebuilds.
        /// </summary>
        int angle;
        int size = 3;

        public ReliefMap() {
            Init();
        }

        public override void Init() {
            effectType = EffectType.POPART_REILEF;
            // Int1 is the posterize level, Int2 the blur amount and Int3 the light angle in
            // degrees. The five colours fill Color1 to Color5 for the luminance bands, darkest
            // first.
            info = new FilterInfo(effectType, false, false, true, new IntParameter(776, 180, 0, 255, 379),
                new IntParameter(681, 5, 5, 200, 156),
                new IntParameter(676, 45, 0, 360, 133),
                null, null, null, null,
                new ColorParameter(Color.FromArgb(58, 207, 224), 520),
                new ColorParameter(Color.FromArgb(117, 215, 106), 335),
                new ColorParameter(Color.FromArgb(55, 160, 44), 460),
                new ColorParameter(Color.FromArgb(179, 120, 32), 507),
                new ColorParameter(Color.FromArgb(247, 247, 247), 545));
        }

        public override IFilter Clone() {
            return info.Clone(new ReliefMap());
        }

        /// <summary>
        /// Rebuilds the kernel for the angle in Int3, e.g. 45 degrees gives theta = pi/4. The
        /// centre tap is zero, so a flat area sums to zero and lands on mid-grey 128 after the
        /// offset.
        /// </summary>
        public void UpdateAngle() {
            angle = info.Int3;

            if (kernel != null) {
                kernel = null;
            }

            kernel = new double[size, size];
            double theta = (((double)angle) * 2 * Math.PI) / 360;
            double a = Math.PI / 4;
            kernel[0, 0] = Math.Cos(theta + a); kernel[0, 1] = Math.Cos(theta + (2 * a)); kernel[0, 2] = Math.Cos(theta + (3 * a));
            kernel[1, 0] = Math.Cos(theta); kernel[1, 1] = 0; kernel[1, 2] = Math.Cos(theta + (4 * a));
            kernel[2, 0] = Math.Cos(theta - a); kernel[2, 1] = Math.Cos(theta - (2 * a)); kernel[2, 2] = Math.Cos(theta - (3 * a));
        }

        public override int GetParamCount() {
            return 20;
        }

        /// <summary>
        /// The 20 presets set the posterize level from 12 to 240 in steps of 12; index 14 gives
        /// 180, the default.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 = 12 + 12 * index;
        }

        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

		public override unsafe Bitmap Apply(Bitmap srcImg) {

            // A new instance has angle 0 and a null kernel, so the first Apply always builds the
            // kernel.
            if (angle != info.Int3 || kernel == null) {
                UpdateAngle();
            }
            angle = info.Int3;

            // The posterized blur is what both the relief and the colour bands are read from;
            // dstImg only supplies alpha and the output buffer.
            Bitmap tmp = new GaussianBlur(info.Int2).Apply(srcImg);
            new Posterize(info.Int1).Apply(ref tmp);

            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap dstImg = (Bitmap)srcImg.Clone();
            System.Drawing.Imaging.BitmapData dstData = dstImg.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData tmpData = tmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            int offset = tmpData.Stride - width * 4;
            // The full stride, padding included, is the distance to the same column one row up or
            // down.
            int tmpOffset = tmpData.Stride;
            
            double r;
            int rr;
            int halfsize = size >> 1;
            byte* tmpPixel, dstPixel, ptr;
            int x, i, j, k, m, p, luminance;

            tmpPixel = (byte*)tmpData.Scan0.ToPointer();
            dstPixel = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; y++) {
                for (x = 0; x < width; x++) {

                    r = 0;
                    for (i = 0; i < size; i++) {

                        // m is the row step (-1, 0, 1). On the first or last row the step is
                        // pulled back to 0, so the edge row is reused instead of reading outside
                        // the buffer.
                        m = i - halfsize;
                        k = y + m;
                        if (k < 0) {
                            m++;
                        }

                        if (k > height - 1) {
                            m--;
                        }

                        for (j = 0; j < size; j++) {
                            // The same clamping as for rows, applied to columns through p.
                            p = j - halfsize;
                            k = x + p;
                            if (k < 0) {
                                p++;
                            }

                            if (k > width - 1) {
                                p--;
                            }

                            // Neighbours are reached from the current pixel pointer, not from
                            // Scan0, so no absolute row or column index is needed.
                            ptr = tmpPixel + m * tmpOffset + p * 4;
                            // GetIntensity returns 0 to 1, so each tap adds up to 255 times its
                            // kernel weight.
                            r += kernel[i, j] * 255 * GetIntensity(ptr[2], ptr[1], ptr[0]);
                        }
                    }

                    // The kernel sum is signed: slopes facing the light give positive values and
                    // the others negative. Adding 128 and clamping to 0 to 255 makes flat ground
                    // mid-grey.
                    rr = (int)r;
                    rr += 128;
                    if (rr > 255) {
                        rr = 255;
                    }
                    if (rr < 0) {
                        rr = 0;
                    }

                    if (rr != 128 || tmpPixel[2] >= 50) {
                        dstPixel[2] = (byte)(rr);
                    }

                    // Rec. 709 weights scaled so they sum to 10000, giving 0 to 2,550,000. The
                    // band limits below are scaled the same way, so 500000 means luminance 50.
                    luminance = 2125 * tmpPixel[2] + 7154 * tmpPixel[1] + 721 * tmpPixel[0];

                    // Only an all-black pixel has luminance below 1, so Color1 is used for pure
                    // black alone.
                    if (luminance < 1) {
                        // Each channel is the band colour scaled by rr / 128 and capped at 255. A
                        // flat area (rr = 128) shows the colour itself; with Color2's red of 117,
                        // rr = 192 gives 192 * 117 / 128 = 175.
                        dstPixel[2] = (byte)System.Math.Min(255, (rr * info.Color1.R) / 128);
                        dstPixel[1] = (byte)System.Math.Min(255, (rr * info.Color1.G) / 128);
                        dstPixel[0] = (byte)System.Math.Min(255, (rr * info.Color1.B) / 128);
                    }
                    else if (luminance < 500000) {
                        dstPixel[2] = (byte)System.Math.Min(255, (rr * info.Color2.R) / 128);
                        dstPixel[1] = (byte)System.Math.Min(255, (rr * info.Color2.G) / 128);
                        dstPixel[0] = (byte)System.Math.Min(255, (rr * info.Color2.B) / 128);
                    }
                    else if (luminance < 1200000) {
                        dstPixel[2] = (byte)System.Math.Min(255, (rr * info.Color3.R) / 128);
                        dstPixel[1] = (byte)System.Math.Min(255, (rr * info.Color3.G) / 128);
                        dstPixel[0] = (byte)System.Math.Min(255, (rr * info.Color3.B) / 128);
                    }
                    else if (luminance < 1850000) {
                        dstPixel[2] = (byte)System.Math.Min(255, (rr * info.Color4.R) / 128);
                        dstPixel[1] = (byte)System.Math.Min(255, (rr * info.Color4.G) / 128);
                        dstPixel[0] = (byte)System.Math.Min(255, (rr * info.Color4.B) / 128);
                    }
                    else if (luminance < 2560000) {
                        dstPixel[2] = (byte)System.Math.Min(255, (rr * info.Color5.R) / 128);
                        dstPixel[1] = (byte)System.Math.Min(255, (rr * info.Color5.G) / 128);
                        dstPixel[0] = (byte)System.Math.Min(255, (rr * info.Color5.B) / 128);
                    }
                    else {
                        dstPixel[2] = (byte)rr;
                        dstPixel[1] = (byte)rr;
                        dstPixel[0] = (byte)rr;
                    }

                    tmpPixel += 4;
                    dstPixel += 4;
                }

                tmpPixel += offset;
                dstPixel += offset;
            }

            dstImg.UnlockBits(dstData);
            tmp.UnlockBits(tmpData);
            Utility.DisposeImage(ref tmp);

            return ApplyBrush(srcImg, dstImg);
        }

        /// <summary>
        /// Rec. 601 weights normalised to the range 0 to 1; these differ from the Rec. 709 weights
        /// used for the bands.
        /// </summary>
        private double GetIntensity(byte R, byte G, byte B) {
            return (0.114 * B + 0.587 * G + 0.299 * R) / 255.0;
        }
    }
}
