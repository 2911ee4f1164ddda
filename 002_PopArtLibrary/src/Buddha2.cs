/*
 * Turns an image into a poster with six flat colours. It first builds a brightness image with
 * gamma correction driven by Int1, optionally after an edge-preserving blur. Each pixel of that
 * image is then sorted into one of six bands and painted with the band's colour. The result is
 * redrawn one column narrower in source and passed, with the original, to ApplyBrush.
 */
using System.Drawing;

using FotoviewLibrary;

namespace PopArtLibrary {
    public class Buddha2 : Filter {

        /// <summary>
        /// Colour for the brightest band. It is a fixed field rather than one of the FilterInfo
        /// colour parameters, so users cannot change it.
        /// </summary>
        Color color6 = Color.FromArgb(251, 235, 209);
        EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
        GammaCorrection gammaCorrection = new GammaCorrection();
        
        public Buddha2() {
            Init();
        }

        public override void Init() {
            effectType = EffectType.POPART_BUDDHA2;
            // The gamma amount goes in Int1 and the edge-preserving blur switch in Bool1. The five
            // ColorParameters become Color1 to Color5, ordered from the darkest band to the
            // lightest.
            info = new FilterInfo(effectType, false, false, true, new IntParameter(715, 80, 10, 500, 222),
                null, null, null,
                new BoolParameter(810, false, 488),
                null, null,
                new ColorParameter(Color.FromArgb(0, 0, 0), 203), 
                new ColorParameter(Color.FromArgb(98, 24, 25), 204), 
                new ColorParameter(Color.FromArgb(216, 111, 56), 205), 
                new ColorParameter(Color.FromArgb(218, 125, 68), 206), 
                new ColorParameter(Color.FromArgb(232, 174, 124), 207));
        }

        public override IFilter Clone() {
            return info.Clone(new Buddha2());
        }

        public override int GetParamCount() {
            return 20;
        }

        /// <summary>
        /// Maps the 20 preset indices to gamma values from 50 to 240 in steps of 10; index 3 gives
        /// 80, the default.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 = 50 + 10 * index;
        }

        /// <summary>
        /// Overwrites info.Int1 as a side effect, so the filter is left set to the named preset.
        /// </summary>
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public override unsafe Bitmap Apply(Bitmap srcImg) {

            int width = srcImg.Width;
            int height = srcImg.Height;

            // Copied on every call, so a change to Int1 takes effect on the next Apply.
            gammaCorrection.info.Int1 = info.Int1;

            Bitmap gray = null;
            // Both branches leave gray as a separate bitmap that this method disposes. The blurred
            // image is gamma-corrected in place, while the plain path gets a new bitmap back.
            if (info.Bool1) {
                gray = edgePreservingBlur.Apply(srcImg);
                gammaCorrection.Apply(ref gray);
            }
            else {
                gray = gammaCorrection.Apply(srcImg);
            }

            // Working on a clone keeps srcImg untouched for ApplyBrush. Only bytes 0 to 2 (B, G, R
            // in Format32bppArgb) are written, so alpha stays as cloned.
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            System.Drawing.Imaging.BitmapData dstData = dstImg.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData grayData = gray.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Bytes of row padding after the last pixel. The same value is used to advance both
            // pointers.
            int offset = grayData.Stride - width * 4;
            byte* grayPixel = (byte*)grayData.Scan0.ToPointer();
            byte* dstPixel = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {

                    // A pixel joins a band only if all three channels are below its limit, so the
                    // highest channel decides. For example, (40, 60, 30) misses the under-50 band
                    // but fits under 100 and gets Color2.
                    if (grayPixel[2] < 50 &&
                        grayPixel[1] < 50 &&
                        grayPixel[0] < 50) {
                        dstPixel[2] = info.Color1.R;
                        dstPixel[1] = info.Color1.G;
                        dstPixel[0] = info.Color1.B;
                    }
                    else if (grayPixel[2] < 100 &&
                        grayPixel[1] < 100&&
                        grayPixel[0] < 100) {
                        dstPixel[2] = info.Color2.R;
                        dstPixel[1] = info.Color2.G;
                        dstPixel[0] = info.Color2.B;
                    }
                    else if (grayPixel[2] < 114 &&
                        grayPixel[1] < 114&&
                        grayPixel[0] < 114) {
                        dstPixel[2] = info.Color3.R;
                        dstPixel[1] = info.Color3.G;
                        dstPixel[0] = info.Color3.B;
                    }
                    else if (grayPixel[2] < 128 &&
                        grayPixel[1] < 128&&
                        grayPixel[0] < 128) {
                        dstPixel[2] = info.Color4.R;
                        dstPixel[1] = info.Color4.G;
                        dstPixel[0] = info.Color4.B;
                    }
                    else if (grayPixel[2] < 160 &&
                        grayPixel[1] < 160&&
                        grayPixel[0] < 160) {
                        dstPixel[2] = info.Color5.R;
                        dstPixel[1] = info.Color5.G;
                        dstPixel[0] = info.Color5.B;
                    }
                    else {
                        dstPixel[2] = color6.R;
                        dstPixel[1] = color6.G;
                        dstPixel[0] = color6.B;
                    }

                    grayPixel += 4;
                    dstPixel += 4;
                }

                grayPixel += offset;
                dstPixel += offset;
            }

            // Both bitmaps are unlocked before gray is disposed and dstImg is cloned.
            dstImg.UnlockBits(dstData);
            gray.UnlockBits(grayData);
            Utility.DisposeImage(ref gray);

            // The source rectangle is one pixel narrower than the destination, so the last column
            // is dropped and the rest is stretched over the full width.
            Bitmap tmpImg = (Bitmap)dstImg.Clone();
            Graphics g = Graphics.FromImage(tmpImg);
            g.DrawImage(dstImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height), 0, 0, dstImg.Width - 1, dstImg.Height, GraphicsUnit.Pixel);
            g.Dispose();
            g = null;

            Utility.DisposeImage(ref dstImg);
            // dstImg has been disposed here; only tmpImg is handed on.
            return ApplyBrush(srcImg, tmpImg);
        }
    }
}
