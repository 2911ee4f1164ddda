/*
 * Builds a star-lens effect in which light rays stretch out from the brightest parts of a picture.
 * Apply keeps only pixels whose HSL lightness reaches a cutoff and makes the rest transparent. It
 * motion-blurs that highlight layer along one to four angles at four shrinking lengths and stacks
 * the results. The stack is Gaussian-softened, drawn over a copy of the source, and handed with
 * the original to ApplyBrush. The shared motionBlur field is reconfigured before every blur call,
 * so the order of those assignments matters.
 */
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    /// <summary>
    /// 光の線。
    /// </summary>
    public class StarLens : Filter
    {
        /// <summary>
        /// Defaults are threshold 80, range 12 and angle 45, plus a ray-count list that is read
        /// back as List2.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.StarLens;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.threshold, 80, 0, 100, LanguageItem.threshold_help),
                new IntParameter(LanguageItem.OutlineRange, 12, 0, 20, LanguageItem.range_help),
                new IntParameter(LanguageItem.outlineAngle, 45, 0, 90, LanguageItem.outlineAngle_help),
                null, null, null,
                null, null, null, null, null,
                null, null, null, null, null, null,
                null, new ListParameter(LanguageItem.LightRays, 1, LanguageItem.number_of_lines, "", "2", "4", "6", "8"),null);
        }

        public override void RandomValues()
        {
            // Lets info pick random values for every parameter, then overrides Int1 and Int2 with
            // narrower spans offset by 50 and 10.
            info.RandomValues(rand);

            info.Int1 = 50 + Utility.Rand(rand, 51);
            info.Int2 = 10 + Utility.Rand(rand, 9);
        }

        public override IFilter Clone()
        {
            return info.Clone(new StarLens());
        }

        public override int GetParamCount()
        {
            return 8;
        }

        /// <summary>
        /// Eight presets pair four line types with two start angles; for example index 5 gives Int3
        /// = 45 and List2 = 2.
        /// </summary>
        public override void SetParam(int index)
        {
            info.Int1 = 80;
            info.Int2 = 12;
            info.Int3 = (index % 2 == 0) ? 0 : 45;
            info.List2 = index/2;
        }

        /// <summary>
        /// SetParam runs first, so asking for a preset's name also overwrites the current
        /// parameters with that preset.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 3) + ", " + info.listPar[1].Text(language);
        }

        #region コードビハインド

        /// <summary>
        /// Both blur instances are reused across Apply calls, and motionBlur's info is rewritten
        /// for each blur.
        /// </summary>
        MotionBlur motionBlur = new MotionBlur();
        GaussianBlur gaussianBlur = new GaussianBlur(8);

        public StarLens()
        {
            Init();
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int threshold = info.Int1;
            // Maps Int2 (0–20) to a lightness cutoff of 0.90–1.00; the default 12 gives 0.96.
            double range = (900 + info.Int2 * 5) / 1000.0;
            int startAngle = info.Int3;
            int linesType = info.List2;

            Bitmap image = (Bitmap)srcImg.Clone();
            int width = image.Width;
            int height = image.Height;

            BitmapData bitmapImageData = image.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Skips the row padding that LockBits may add beyond width * 4 bytes.
            int offset = bitmapImageData.Stride - width * 4;
            byte* imageBase = (byte*)bitmapImageData.Scan0.ToPointer();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // In 32bpp ARGB memory the byte order is blue, green, red, alpha.
                    RGB rgb = new RGB(imageBase[2], imageBase[1], imageBase[0]);
                    ColorSpace.HSL src = new ColorSpace.HSL();
                    ColorSpaceConverter.RGB2HSL(rgb, src);
                    if (src.L < range)
                    {
                        src.L = 1;
                        ColorSpaceConverter.HSL2RGB(src, rgb);
                        // Alpha 0 removes every pixel darker than the cutoff, so only highlights
                        // feed the rays.
                        imageBase[3] = 0;
                        imageBase[2] = rgb.Red;
                        imageBase[1] = rgb.Green;
                        imageBase[0] = rgb.Blue;
                    }
                    imageBase += 4;
                }
                imageBase += offset;
            }

            image.UnlockBits(bitmapImageData);

            Bitmap srcImg2 = (Bitmap)srcImg.Clone();
            Graphics graphics = Graphics.FromImage(srcImg2);

            // Each pass divides the ray length by 1, 2, 4 and 8; for example threshold 80 gives
            // lengths 80, 40, 20 and 10, and integer division can bring small thresholds down to
            // 0.
            int[] blurTime = new int[] { 1, 2, 4, 8 };

            Bitmap blurImage = MyImage.NewImage(srcImg);
            Graphics blurGraphics = Graphics.FromImage(blurImage);

            for (int j = 0; j < blurTime.Length; j++)
            {
                Bitmap blur1 = null;
                Bitmap blur2 = null;
                Bitmap blur3 = null;
                Bitmap blur4 = null;

                motionBlur.info.Int2 = threshold/blurTime[j];
                // The angle is reset on each pass because the previous pass left it at its last
                // extra direction.
                motionBlur.info.Int1 = startAngle;
                blur1 = motionBlur.Apply(image);
                // Blurs the blurred copy a second time with the same settings.
                motionBlur.Apply(ref blur1);

                // Type 1 adds a perpendicular ray, type 2 spaces three rays 60° apart, type 3
                // spaces four rays 45° apart, and type 0 keeps only the start angle.
                if (linesType != 0)
                {
                    if (linesType == 1)
                    {
                        motionBlur.info.Int1 = startAngle + 90;
                        blur2 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur2);
                    }
                    else if (linesType == 2)
                    {
                        motionBlur.info.Int1 = startAngle + 60;
                        blur2 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur2);

                        motionBlur.info.Int1 = startAngle + 120;
                        blur3 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur3);
                    }
                    else if (linesType == 3)
                    {
                        motionBlur.info.Int1 = startAngle + 45;
                        blur2 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur2);

                        motionBlur.info.Int1 = startAngle + 90;
                        blur3 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur3);

                        motionBlur.info.Int1 = startAngle + 135;
                        blur4 = motionBlur.Apply(image);
                        motionBlur.Apply(ref blur4);
                    }
                }

                // Pass j is drawn j + 1 times, so shorter blurs are stacked more heavily. With
                // lengths 80/40/20/10 that means 1, 2, 3 and 4 draws, which keeps the rays
                // brightest near their source.
                for (int i = 0; i <= j; i++)
                {
                    if (blur1 != null)
                    {
                        blurGraphics.DrawImage(blur1, 0, 0);
                    }
                    if (blur2 != null)
                    {
                        blurGraphics.DrawImage(blur2, 0, 0);
                    }
                    if (blur3 != null)
                    {
                        blurGraphics.DrawImage(blur3, 0, 0);
                    }
                    if (blur4 != null)
                    {
                        blurGraphics.DrawImage(blur4, 0, 0);
                    }
                }

                Utility.DisposeImage(ref blur1);
                Utility.DisposeImage(ref blur2);
                Utility.DisposeImage(ref blur3);
                Utility.DisposeImage(ref blur4);
            }
            // The highlight layer is no longer needed once all four passes have been accumulated.
            Utility.DisposeImage(ref image);
            blurGraphics.Dispose();
            blurGraphics = null;

            // Softens the stacked rays before they are composited onto the source copy.
            gaussianBlur.Apply(ref blurImage);

            graphics.DrawImage(blurImage, 0,0);
            Utility.DisposeImage(ref blurImage);

            graphics.Dispose();
            graphics = null;

            // The untouched source and the copy with rays are both passed on, and ApplyBrush
            // produces the returned bitmap.
            return ApplyBrush(srcImg, srcImg2);
        }

        #endregion
    }
}
