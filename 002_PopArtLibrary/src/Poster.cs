/*
 * Posterises an image into flat tones from its BT.709 grey level. Apply reads three ints from
 * info: a filter id, a contrast value and a blur amount. A filter id matching one of five
 * BasicWarhol constants gives a three-tone black, red and white result; any other id gives four
 * tones with yellow between red and white. Contrast shifts every threshold up or down. Blur, when
 * above zero, smooths a copy of the source first, and only that copy is measured. The output is a
 * clone of the source whose colour channels are overwritten and whose alpha is forced to 0 or 255.
 */
#region Using

using System.Drawing;
using System.Drawing.Imaging;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    public unsafe class Poster : Filter
    {
        #region ---------- Public ----------

        public override void Init()
        {
            effectType = EffectType.Poster;

            // The three ints are, in order, the filter id, the contrast value and the blur amount,
            // each 0 to 100 with default 0.
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem._Threshold_, 0, 0, 100, LanguageItem._threshold_hint, ""),
                new IntParameter(LanguageItem._Threshold_, 0, 0, 100, LanguageItem._threshold_hint, ""),
                new IntParameter(LanguageItem._Threshold_, 0, 0, 100, LanguageItem._threshold_hint, "")
            );
        }

        #endregion

        #region ---------- Serialization ----------

        public override IFilter Clone()
        {
            return info.Clone(new Poster());
        }

        #endregion

        #region ---------- Constructors ----------

        public Poster()
        {
            Init();
        }

        /// <summary>
        /// Sets the three parameters directly after Init has created info.
        /// </summary>
        public Poster(int filter, int contrast, int blur)
        {
            Init();

            info.Int1 = filter;
            info.Int2 = contrast;
            info.Int3 = blur;
        }

        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            int filter = info.Int1;
            int contrastness = info.Int2;
            int blur = info.Int3;

            // Default four-tone thresholds: below t2 black, below t15 red, below t3 yellow,
            // otherwise white.
            int t2 = 60;
            int t15 = 100;
            int t3 = 140;
            // For these five filters t3 is unused. The thresholds start higher and contrast moves
            // them by 6 and 10 per step from 8. Contrast 10 gives t2 = 112 and t15 = 170.
            if (filter == BasicWarhol.FILTER_CHE || filter == BasicWarhol.FILTER_MERCEDES ||
                filter == BasicWarhol.FILTER_COCACOLA || filter == BasicWarhol.FILTER_SELF_PORTRAIT2 || filter == BasicWarhol.FILTER_DOLLAR_SIGN)
            {
                t2 = 100; t15 = 150; t2 += (contrastness - 8) * 6; t15 += (contrastness - 8) * 10;
            }
            else
            {
                // Contrast 8 leaves the thresholds unchanged; contrast 10 gives 72, 116 and 160,
                // while the default 0 gives 12, 36 and 60.
                t2 += (contrastness - 8) * 6; t15 += (contrastness - 8) * 8; t3 += (contrastness - 8) * 10;
            }

            Bitmap blurred;
            if (blur > 0)
            {
                // The blur radius argument is ten times the blur parameter.
                GaussianBlur filterBlur = new GaussianBlur(10 * blur);
                blurred = filterBlur.Apply(srcImg);
                filterBlur.Dispose();
                filterBlur = null;
            }
            else
                blurred = srcImg;

            int w = srcImg.Width;
            int h = srcImg.Height;
            // Writes go into a clone, so srcImg itself is never modified.
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData original = blurred.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // The same row padding serves both pointers, which assumes both bitmaps are w pixels
            // wide at 4 bytes per pixel.
            int offset = original.Stride - w * 4;

            byte* origScan0 = (byte*)original.Scan0.ToPointer();
            byte* dstScan0 = (byte*)data.Scan0.ToPointer();
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Bytes are in B, G, R, A order, so R, G, B are passed as offsets 2, 1, 0; the
                    // cap keeps the comparisons inside the 0 to 255 range.
                    int b = GrayscaleBT709.GetGrayscaleBT709(origScan0[2], origScan0[1], origScan0[0]);
                    if (b > 255) b = 255;

                    // Fully transparent pixels stay transparent; any other alpha becomes fully
                    // opaque.
                    if (origScan0[3] == 0)
                        dstScan0[3] = 0;
                    else
                        dstScan0[3] = 255;

                    if (b < t2)
                    {
                        dstScan0[2] = 0; dstScan0[1] = 0; dstScan0[0] = 0;
                    }
                    else if (b < t15)
                    {
                        // Offsets 2, 1, 0 are R, G, B, so this is pure red and the yellow branch
                        // below sets R and G.
                        dstScan0[2] = 255; dstScan0[1] = 0; dstScan0[0] = 0;
                    }
                    else if (filter == BasicWarhol.FILTER_CHE || filter == BasicWarhol.FILTER_MERCEDES ||
                        filter == BasicWarhol.FILTER_COCACOLA || filter == BasicWarhol.FILTER_SELF_PORTRAIT2 || filter == BasicWarhol.FILTER_DOLLAR_SIGN)
                    {
                        dstScan0[2] = 255; dstScan0[1] = 255; dstScan0[0] = 255;
                    }
                    else if (b < t3)
                    {
                        dstScan0[2] = 255; dstScan0[1] = 255; dstScan0[0] = 0;
                    }
                    else
                    {
                        dstScan0[2] = 255; dstScan0[1] = 255; dstScan0[0] = 255;
                    }
                    origScan0 += 4;
                    dstScan0 += 4;
                }
                origScan0 += offset;
                dstScan0 += offset;
            }

            dstImg.UnlockBits(data);
            blurred.UnlockBits(original);

            // Only a blurred copy is disposed; when blur is 0, blurred is the caller's srcImg and
            // must stay alive.
            if (blur > 0)
                Utility.DisposeImage(ref blurred);

            return dstImg;
        }
    }
}
