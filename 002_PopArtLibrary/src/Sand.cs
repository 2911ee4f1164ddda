/*
 * Fills an image with a grainy sand texture in a chosen color and, for the SILK effect type,
 * blends that texture with the source image. ApplySand paints every pixel with a random HSL
 * variation of Color1 and ignores the source colors. When Int1 is above 1, the texture is made at
 * reduced size, enlarged into blocks, and roughened by repeated ApplyNoise passes, blur and
 * sharpen. For SILK, a blurred threshold mask of the source decides per pixel how much of the
 * source or the texture shows, and a blurred emboss image changes the texture's lightness. The
 * effect type must be set before Init, since Init builds a different parameter set for each type.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class Sand : Filter
    {
        /// <summary>
        /// Apply reuses this instance at radius 8, 10 and 15, so it sets the radius in Int1 before
        /// each use.
        /// </summary>
        private GaussianBlur gaussianBlur = new GaussianBlur();
        private Sharpen sharpen = new Sharpen();

        // Constructor
        public Sand(EffectType effectType)
        {
            // Set before Init because Init picks the parameter set from it.
            this.effectType = effectType;
            Init(); // Init the info
        }

        // Constructor
        public Sand(Color color)
        {
            Init(); // Init the info
            // Assigned after Init, which replaces info and would otherwise overwrite it.
            info.Color1 = color;
        }

        public override void Init()
        {
            // SILK adds a mask threshold (Int2), an effect strength in percent (Int3) and the
            // aerogram switch (Bool1). Other types have only the coarseness and the color.
            if (effectType == EffectType.SILK)
            {
                info = new FilterInfo(effectType, false, false, true, // rgb, preview, resize 
                    new IntParameter(LanguageItem.COURSE, 1, 1, 10, LanguageItem.TIMES, ""), // int1     noise level             
                    new IntParameter(LanguageItem.LEVEL2, 160, 0, 255, LanguageItem.THRESHOLD, ""), // int2     edge threshold             
                    new IntParameter(LanguageItem.EFFECT_STRENGTH, 60, 0, 100, LanguageItem.PERCENT, ""), // int3  effect strength
                    (IntParameter)null, // int4
                    new BoolParameter(LanguageItem.AEROGRAM, false, LanguageItem.INVERT), // bool1
                    (BoolParameter)null, //bool2
                    (BoolParameter)null, //bool3
                    new ColorParameter(LanguageItem.MAIN_COLOR, Color.FromArgb(204, 180, 140), LanguageItem.SAND_COLOR_TOOLTIP), //color1
                    (ColorParameter)null, //color2
                    (ColorParameter)null, //color3
                    (ColorParameter)null, //color4
                    (ColorParameter)null //color5
                );
            }
            else
            {
                info = new FilterInfo(effectType, false, false, true, // rgb, preview, resize 
                    new IntParameter(LanguageItem.COURSE, 1, 1, 10, LanguageItem.TIMES, ""), // int1     noise level             
                    (BoolParameter)null, //bool1
                    new ColorParameter(LanguageItem.MAIN_COLOR, Color.FromArgb(204, 180, 140), LanguageItem.SAND_COLOR_TOOLTIP) //color1
                );
            }
        }


        public override void RandomValues()
        {
            info.RandomValues(rand);
            // Coarseness is overridden to 1 plus Rand(rand, 3), keeping it small whatever the
            // generic randomizing chose.
            info.Int1 = 1 + Utility.Rand(rand, 3);
            if (effectType == EffectType.SILK)
            {
                // For SILK the color is jittered around the default sand color. Hue moves by
                // Rand(rand, 9) minus 4, and saturation by the same kind of offset in percent.
                HSL hsl = ColorSpaceConverter.RGB2HSL(Color.FromArgb(204, 180, 140));

                hsl.H = hsl.H - 4 + Utility.Rand(rand, 9);
                hsl.S = (hsl.S * 100 - 4 + Utility.Rand(rand, 9)) / 100d;

                info.Color1 = ColorSpaceConverter.HSL2Color(hsl);
            }
        }

        public override IFilter Clone()
        {
            return info.Clone(new Sand(effectType));
        }



        // Get the number of different settings
        public override int GetParamCount()
        {
            return 10;
        }

        public override int GetParamMainIndex()
        {
            if (effectType == EffectType.SILK) return 4;
            return 0;
        }

        // Set the color / sand setting
        public override void SetParam(int index)
        {
            if (effectType == EffectType.SILK)
            {
                info.Int1 = 1; // courseness 
                // Index 0 to 9 gives thresholds 60 to 240 in steps of 20, at a fixed coarseness of
                // 1.
                info.Int2 = 60 + 20 * index; // threshold
            }
            else
            {
                // Index 0 to 9 gives coarseness 1 to 10, the full declared range.
                info.Int1 = 1 + index; // courseness 
            }
        }

        public override string GetParamName(int language, int index)
        {
            // SetParam runs first, so naming a setting also leaves it applied to info.
            SetParam(index);
            if (effectType == EffectType.SILK)
            {
                return info.TextInt1(language, 2);
            }
            else
            {
                return info.TextInt1(language, 1);
            }
        }


        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg;
            // Coarseness 1 paints the texture at full size with no extra noise, blur or sharpen.
            if (info.Int1 == 1)
            {
                dstImg = ApplySand(srcImg);
            }
            else
            {
                // Create a smaller bitmap
                Bitmap srcImg2 = MyImage.NewImage(srcImg, Math.Max(1, srcImg.Width / info.Int1), Math.Max(1, srcImg.Height / info.Int1), Color.White);
                // Dividing by Int1, with at least one pixel per side, makes each texture pixel
                // cover an Int1 x Int1 block after the nearest-neighbor enlargement. For example,
                // an 800 x 600 image at Int1 4 is textured at 200 x 150.
                Bitmap dstImg2 = ApplySand(srcImg2);
                new Resize(srcImg.Width, srcImg.Height, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor).Apply(ref dstImg2);
                // One noise pass runs on the enlarged image, then Int1 / 2 more: Int1 4 gives
                // three passes and Int1 3 gives two. Each pass returns a new bitmap, so the
                // previous one is disposed.
                dstImg = ApplyNoise(dstImg2);

                for (int i = 0; i < info.Int1 / 2; i++)
                {
                    Bitmap dstImg2b = ApplyNoise(dstImg);
                    Utility.DisposeImage(ref dstImg);
                    dstImg = dstImg2b;
                }

                // Blurring and then sharpening smooths the blocky edges back into grain.
                gaussianBlur.info.Int1 = 8; // radius
                gaussianBlur.Apply(ref dstImg);
                sharpen.Apply(ref dstImg);

                // dstImg2 is a separate bitmap from dstImg because ApplyNoise works on a clone, so
                // both temporaries are disposed here.
                Utility.DisposeImage(ref srcImg2);
                Utility.DisposeImage(ref dstImg2);
            }


            if (effectType == EffectType.SILK)
            {
                // This is a grayscale mask of the source at threshold Int2. It is blurred wide so
                // the blend shifts gradually between source and texture.
                Bitmap grayImg = new Threshold(info.Int2).Apply(srcImg);
                gaussianBlur.info.Int1 = 10; // radius
                gaussianBlur.Apply(ref grayImg);

                // This is a blurred emboss of the source; its red channel later scales the
                // texture's lightness.
                Bitmap edgeImg = new Emboss().Apply(srcImg);
                gaussianBlur.info.Int1 = 15; // radius
                gaussianBlur.Apply(ref edgeImg);


                // Width and height come from dstImg, which matches the source size on both paths:
                // either a clone or a resize back to the source size.
                int width = dstImg.Width;
                int height = dstImg.Height;

                BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData grayData = grayImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData edgeData = edgeImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                // One row-padding value serves all four buffers, which are all locked at the same
                // size in 32 bpp ARGB.
                int scanlineDif = srcData.Stride - width * 4;

                unsafe
                {
                    byte* srcPtr = (byte*)srcData.Scan0.ToPointer();     // Source Images
                    byte* grayPtr = (byte*)grayData.Scan0.ToPointer();
                    byte* edgePtr = (byte*)edgeData.Scan0.ToPointer();

                    byte* dstPtr = (byte*)dstData.Scan0.ToPointer();     // Noise Image



                    RGB rgb;
                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            HSL hsl = ColorSpaceConverter.RGB2HSL(dstPtr[2], dstPtr[1], dstPtr[0]);
                            // With strength s = Int3, lightness becomes L * ((100 - s) + s * edge
                            // / 255) / 75. At s 60, edge 0 gives about 0.53 L, edge 128 about 0.93
                            // L and edge 255 about 1.33 L, so embossed ridges lighten and troughs
                            // darken.
                            hsl.L = (hsl.L * (100 - info.Int3) + hsl.L * info.Int3 * edgePtr[2] / 255) / 75; // effect strength 
                            rgb = ColorSpaceConverter.HSL2RGB(hsl);

                            // In silk mode, a mask byte of 255 keeps the source byte and 0 gives
                            // the texture color; aerogram reverses the weights. For example, mask
                            // 64, source 200 and texture 100 in silk mode give (64 * 200 + 191 *
                            // 100) / 255 = 125.
                            if (info.Bool1) //  true=aerogram false=silk
                            {
                                dstPtr[2] = (byte)(((255 - grayPtr[2]) * srcPtr[2] + grayPtr[2] * rgb.Red) / 255);
                                dstPtr[1] = (byte)(((255 - grayPtr[1]) * srcPtr[1] + grayPtr[1] * rgb.Green) / 255);
                                dstPtr[0] = (byte)(((255 - grayPtr[0]) * srcPtr[0] + grayPtr[0] * rgb.Blue) / 255);
                            }
                            else
                            {
                                dstPtr[2] = (byte)((grayPtr[2] * srcPtr[2] + (255 - grayPtr[2]) * rgb.Red) / 255);
                                dstPtr[1] = (byte)((grayPtr[1] * srcPtr[1] + (255 - grayPtr[1]) * rgb.Green) / 255);
                                dstPtr[0] = (byte)((grayPtr[0] * srcPtr[0] + (255 - grayPtr[0]) * rgb.Blue) / 255);
                            }


                            dstPtr += 4;
                            srcPtr += 4;
                            grayPtr += 4;
                            edgePtr += 4;
                        }

                        srcPtr += scanlineDif;
                        grayPtr += scanlineDif;
                        edgePtr += scanlineDif;
                        dstPtr += scanlineDif;
                    }
                }

                srcImg.UnlockBits(srcData);
                grayImg.UnlockBits(grayData);
                edgeImg.UnlockBits(edgeData);
                dstImg.UnlockBits(dstData);

                Utility.DisposeImage(ref grayImg);
                Utility.DisposeImage(ref edgeImg);

            }

            return ApplyBrush(srcImg, dstImg);
        }

        /// <summary>
        /// Every pixel gets a new color drawn around Color1 in HSL, regardless of the source
        /// colors. The clone only supplies the size and the alpha bytes.
        /// </summary>
        private unsafe Bitmap ApplySand(Bitmap srcImg)
        {
            Bitmap resImg = (Bitmap)srcImg.Clone();

            int width = resImg.Width;
            int height = resImg.Height;

            BitmapData data = resImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int scanlineDif = data.Stride - width * 4;

            unsafe
            {
                byte* ptr = (byte*)data.Scan0.ToPointer();
                HSL original = ColorSpaceConverter.RGB2HSL(info.Color1);
                HSL hsl = new HSL();
                RGB rgb = new RGB();
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        // Hue moves by Rand(rand, 11) minus 5, and saturation by Rand(rand, 13)
                        // minus 6 percent, around Color1.
                        hsl.H = original.H - 5 + Utility.Rand(rand, 11);
                        hsl.S = (original.S * 100 - 6 + Utility.Rand(rand, 13)) / 100d;

                        // Rand(rand, 200) picks the lightness spread. The two lowest outcomes
                        // brighten by up to half of L and the next two darken by as much. Outcomes
                        // below 100 shift by Rand(rand, 9) minus 5 percent, and the rest by
                        // Rand(rand, 19) minus 11.
                        int dif = Utility.Rand(rand, 200);
                        if (dif < 2)
                        {
                            hsl.L = (original.L * 100 + Utility.Rand(rand, (int)(original.L * 50))) / 100d;
                        }
                        else if (dif < 4)
                        {
                            hsl.L = (original.L * 100 - Utility.Rand(rand, (int)(original.L * 50))) / 100d;
                        }
                        else if (dif < 100)
                        {
                            hsl.L = (original.L * 100 - 5 + Utility.Rand(rand, 9)) / 100d;
                        }
                        else
                        {
                            hsl.L = (original.L * 100 - 11 + Utility.Rand(rand, 19)) / 100d;
                        }

                        ColorSpaceConverter.HSL2RGB(hsl, rgb);

                        ptr[2] = rgb.Red;
                        ptr[1] = rgb.Green;
                        ptr[0] = rgb.Blue;

                        ptr += 4;
                    }

                    ptr += scanlineDif;
                }
            }

            resImg.UnlockBits(data);

            return resImg;
        }


        /// <summary>
        /// Roughens a clone of the image. Pixels may copy a neighbor's color, and many get an HSL
        /// jitter whose lightness spread grows with Int1.
        /// </summary>
        private unsafe Bitmap ApplyNoise(Bitmap srcImg)
        {
            int strength = info.Int1;

            Bitmap resImg = (Bitmap)srcImg.Clone();

            int width = resImg.Width;
            int height = resImg.Height;

            BitmapData data = resImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int scanlineDif = data.Stride - width * 4;

            unsafe
            {
                byte* ptr = (byte*)data.Scan0.ToPointer();
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        // The pixel above has already been processed in this pass, so copies from
                        // it can run down the image as streaks. The pixels below and to the right
                        // are not yet processed. The y and x checks keep every neighbor read
                        // inside the locked buffer.
                        if (Utility.Rand(rand, 100) > 50 && y > 0)  // Normal noise
                        {
                            byte* neighborPtr = ptr - data.Stride;
                            ptr[2] = neighborPtr[2];
                            ptr[1] = neighborPtr[1];
                            ptr[0] = neighborPtr[0];
                        }
                        else if (Utility.Rand(rand, 100) > 50 && y < height - 1)
                        {
                            byte* neighborPtr = ptr + data.Stride;
                            ptr[2] = neighborPtr[2];
                            ptr[1] = neighborPtr[1];
                            ptr[0] = neighborPtr[0];
                        }
                        // This check is independent of the vertical copy, so a pixel can take its
                        // right neighbor's color after taking one from above or below.
                        if (Utility.Rand(rand, 100) > 50 && x < width - 1)
                        {
                            byte* neighborPtr = ptr + 4;
                            ptr[2] = neighborPtr[2];
                            ptr[1] = neighborPtr[1];
                            ptr[0] = neighborPtr[0];
                        }


                        if (Utility.Rand(rand, 100) > 30) // Hue/luminosity/saturation noise
                        {
                            HSL hsl = ColorSpaceConverter.RGB2HSL(ptr[2], ptr[1], ptr[0]);

                            hsl.H = hsl.H - 4 + Utility.Rand(rand, 9);
                            hsl.S = (hsl.S * 100 - 6 + Utility.Rand(rand, 13)) / 100d;

                            // Lightness above 90 percent only darkens, by up to 2 * strength
                            // percent. Other pixels shift by Rand(rand, 2 * strength + 17) minus
                            // (8 + strength); for example, strength 2 gives Rand(rand, 21) minus
                            // 10.
                            if (hsl.L * 100 > 90)
                            {
                                hsl.L = (hsl.L * 100 - Utility.Rand(rand, 2 * strength)) / 100d;
                            }
                            else
                            {
                                hsl.L = (hsl.L * 100 - 8 - strength + Utility.Rand(rand, 2 * strength + 17)) / 100d;
                            }


                            RGB rgb = ColorSpaceConverter.HSL2RGB(hsl);
                            ptr[2] = rgb.Red;
                            ptr[1] = rgb.Green;
                            ptr[0] = rgb.Blue;
                        }

                        ptr += 4;
                    }

                    ptr += scanlineDif;
                }
            }

            resImg.UnlockBits(data);

            return resImg;
        }

    }
}
