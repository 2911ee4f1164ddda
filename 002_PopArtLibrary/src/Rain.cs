/*
 * Paints streaks of rain over an image. ApplyRain draws noise on a black canvas, scales it up,
 * motion-blurs it along angle Int3, thresholds it and blurs again. It then uses the streak mask to
 * blend Color1 into a copy of the source, which may be desaturated first. Apply builds one layer
 * at scale Int1 and, when Int1 is above 1, a second finer layer over the first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary {
    public class Rain : Filter {

        public Rain() {
            Init();
        }

        public override void Init() {
            effectType = EffectType.RAIN;
            info = new FilterInfo(effectType, false, true, true, new IntParameter(1388, 2, 1, 10, 537),
                new IntParameter(1389, 12, 1, 20, 248),
                new IntParameter(1390, 110, 0, 180, 133),
                new IntParameter(1391, 25, 0, 100, 323, "%"),
                null, null, null,
                new ColorParameter(1392, Color.FromArgb(208, 208, 208), 202),
                null, null, null, null);
        }

        /// <summary>
        /// The grey level l feeds all three channels, so the random rain colour is always a neutral
        /// grey.
        /// </summary>
        public override void RandomValues() {
            info.Int1 = 1 + Utility.Rand(rand, 3);
            info.Int2 = 8 + Utility.Rand(rand, 9);
            info.Int3 = 60 + Utility.Rand(rand, 61);
            info.Int4 = Utility.Rand(rand, 51);

            int l = 192 + Utility.Rand(rand, 32);
            info.Color1 = System.Drawing.Color.FromArgb(l, l, l);
        }

        public override IFilter Clone() {
            return info.Clone(new Rain());
        }

        public override int GetParamCount() {
            return 24;
        }

        /// <summary>
        /// Index 4 is the preset with Int1 = 1 and Int2 = 12.
        /// </summary>
        public override int GetParamMainIndex() {
            return 4;
        }

        /// <summary>
        /// The 24 presets form four blocks of six. index / 6 picks Int1 from 1 to 4 and index % 6
        /// adds 0 to 5 to Int2's base of 8; index 14 gives Int1 = 3, Int2 = 10.
        /// </summary>
        public override void SetParam(int index) {
            if (index < 6) {
                info.Int1 = 1;
                info.Int2 = 8 + index;
            }
            else if (index < 12) {
                info.Int1 = 2;
                info.Int2 = 8 + (index - 6);
            }
            else if (index < 18) {
                info.Int1 = 3;
                info.Int2 = 8 + (index - 12);
            }
            else {
                info.Int1 = 4;
                info.Int2 = 8 + (index - 18);
            }
        }

        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt12(language);
        }

		public override Bitmap Apply(Bitmap srcImg) {
            Bitmap dstImg = ApplyRain(srcImg, info.Int1, info.Int4);

            // Int4 desaturates the source only in the first layer; the second pass gets 0 so the
            // image is not greyed twice.
            if (info.Int1 == 1)
                return ApplyBrush(srcImg, dstImg);

            // The second layer uses scale Int1 - 1 over the first result. For example, Int1 = 3
            // gives layers at 3 and then 2.
            Bitmap dstImg2 = ApplyRain(dstImg, info.Int1 - 1, 0);
            Utility.DisposeImage(ref dstImg);
            return ApplyBrush(srcImg, dstImg2);
        }

        public unsafe Bitmap ApplyRain(Bitmap srcImg, int size, int grayScale) {
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap dstImg;

            // Drawing noise on a canvas shrunk by size and then scaling it up makes each noise dot
            // a blob about size pixels wide, so larger scales give thicker drops.
            if (size == 1)
                dstImg = MyImage.NewImage(srcImg, Color.Black);
            else
                dstImg = MyImage.NewImage(srcImg, width / size, height / size, Color.Black);

            AddNoise noise = new AddNoise();
            noise.info.Int1 = 300;
            noise.Apply(ref dstImg);

            // Only the shrunk canvas needs the bilinear resize, which brings it back to the source
            // size for the pixel loop below.
            if (dstImg.Width != width || dstImg.Height != height) {
                Resize resize = new Resize(width, height, InterpolationMode.Bilinear);
                resize.Apply(ref dstImg);
            }

            // The blur length comes from info.Int1, not from the size argument, so both layers of
            // one Apply use the same length.
            MotionBlur move = new MotionBlur(info.Int1 * 10, info.Int3);
            move.Apply(ref dstImg);

            // A larger Int2 lowers the cut-off and keeps more streaks; the default 12 gives 56.
            Threshold thr = new Threshold(68 - info.Int2);
            thr.Apply(ref dstImg);

            // Sets the motion blur's Int2 to 8 and blurs again, softening the hard edges left by
            // the threshold.
            move.info.Int2 = 8;
            move.Apply(ref dstImg);

            Bitmap tmp;
            // A grayScale of 0 means the source is copied without desaturation.
            if (grayScale == 0) {
                tmp = (Bitmap)srcImg.Clone();
            }
            else {
                tmp = new Grayscale(grayScale).Apply(srcImg);
            }

            System.Drawing.Imaging.BitmapData tmpData = tmp.LockBits(new Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            int dstOffset = dstData.Stride - width * 4;

            byte* douPixel = (byte*)dstData.Scan0.ToPointer();
            byte* dstPixel = (byte*)tmpData.Scan0.ToPointer();

            // The rain colour is split into channels once, outside the loop.
            int N = info.Color1.R;
            int M = info.Color1.G;
            int P = info.Color1.B;

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    // The mask's red byte sets the blend weight, which runs from 16 to 101 since
                    // 255 / 3 = 85. Even black mask pixels tint slightly. At mask 255, a channel
                    // of 100 with colour 208 becomes (154 * 100 + 101 * 208) / 255 = 142.
                    int alpha = Math.Min(255, 16 + (int)douPixel[2] / 3);
                    int a = 255 - alpha;
                    dstPixel[2] = Utility.ClampToByte((a * dstPixel[2] + alpha * N) / 255);
                    dstPixel[1] = Utility.ClampToByte((a * dstPixel[1] + alpha * M) / 255);
                    dstPixel[0] = Utility.ClampToByte((a * dstPixel[0] + alpha * P) / 255);

                    douPixel += 4;
                    dstPixel += 4;
                }

                douPixel += dstOffset;
                dstPixel += dstOffset;
            }

            tmp.UnlockBits(tmpData);
            dstImg.UnlockBits(dstData);
            Utility.DisposeImage(ref dstImg);

            return tmp;
        }
    }
}
