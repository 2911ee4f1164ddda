/*
 * Turns an image into a grid of coloured discs on a plain background. Apply averages each
 * size-by-size cell of the source into a values table. It can push each average to full HSL
 * saturation. It then paints one antialiased ellipse per cell on a fresh image filled with Color1.
 * SetParam defines 40 presets that pair ball sizes 10 to 29 with the saturation switch on or off.
 * GetParamName applies the preset before labelling it.
 */
#region Using

using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using FotoviewLibrary;
using ColorSpace;

#endregion

namespace PopArtLibrary
{
    public unsafe class DiscoLights : Filter
    {
        #region ---------- Public ----------


        public override void Init()
        {
            effectType = EffectType.DiscoLights;

            // Int1 is the ball size in pixels, defaulting to 20 within 10 to 100; Bool1 switches
            // on the per-ball saturation; Color1 is the background.
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem._BallSize, 20, 10, 100, LanguageItem._maximum_ball__size_is_100_px, "px"),
                new BoolParameter(LanguageItem._different_color, true, LanguageItem._the_color_of_every_ball_is_different),
                null,
                new ColorParameter(LanguageItem._background_color, Color.Black, LanguageItem.__), null
            );
        }


        public override void RandomValues()
        {
            // Ball size is clamped to at least 10; the background is a dark colour picked from the
            // same random source.
            info.Int1 = Math.Max(10, 1 + Utility.Rand(rand, 50));
            info.Color1 = PMS.GetDarkColor(rand);
        }

        #endregion


        #region ---------- Serialization ----------
        public override IFilter Clone()
        {
            return info.Clone(new DiscoLights());
        }
        #endregion

        #region ---------- Constructor ----------
        public DiscoLights()
        {
            Init();
        }
        #endregion

        #region ---------- Parameters ----------
        public override int GetParamCount()
        {
            return 40;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        /// <summary>
        /// Indexes 0 to 19 give sizes 10 to 29 with saturation on; 20 to 39 repeat those sizes with
        /// it off. Every preset resets the background to black.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 20)
            {
                info.Int1 = 10 + index;
                info.Bool1 = true;
            }
            else
            {
                info.Int1 = 10 + index - 20;
                info.Bool1 = false;
            }

            info.Color1 = Color.Black;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        #endregion

        #region ---------- Apply ----------

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // average R,G,B
            int size = info.Int1;
            int count;
            // Cell counts round up so partial cells at the right and bottom edges still get a
            // ball. For example w = 105 and size = 20 give 5 full columns plus one 5-pixel-wide
            // column, 6 in all.
            count = w / size;
            int count2 = h / size;
            if (w % size > 0) count = count + 1;
            if (h % size > 0) count2 = count2 + 1;

            byte[,,] values = new byte[count, count2, 3];
            // The bits are locked as 32bpp ARGB, so each pixel is 4 bytes in B, G, R, A order,
            // hence red at offset 2.
            byte* srcScan0 = (byte*)srcData.Scan0.ToPointer();
            byte* src;
            for (int i = 0; i < count; i++)
                for (int j = 0; j < count2; j++)
                {
                    int row, col;
                    double red = 0, green = 0, blue = 0;
                    int pixels = 0;

                    for (row = 0; row < size; row++)
                        for (col = 0; col < size; col++)
                        {
                            // Skips pixels past the image edge, so an edge cell averages only the
                            // pixels it actually covers.
                            if (i * size + col < w && j * size + row < h)
                            {
                                src = srcScan0 + ((j * size + row) * srcData.Stride + (i * size + col) * 4);
                                red += src[2];
                                green += src[1];
                                blue += src[0];
                                pixels++;
                            }

                        }

                    if (pixels > 0)
                    {
                        // The sums are divided by the number of pixels actually counted, not by
                        // size squared, so edge cells are not darkened.
                        RGB rgb = new RGB(Utility.Byte(red / pixels), Utility.Byte(green / pixels), Utility.Byte(blue / pixels));

                        if (info.Bool1)
                        {
                            // Keeps hue and lightness but sets S to 1; HSL2RGB writes the result
                            // back into rgb, which is then stored.
                            HSL hsl = ColorSpaceConverter.RGB2HSL(rgb);
                            hsl.S = 1;
                            ColorSpaceConverter.HSL2RGB(hsl, rgb);
                        }

                        values[i, j, 0] = rgb.Red;
                        values[i, j, 1] = rgb.Green;
                        values[i, j, 2] = rgb.Blue;
                    }

                }
            srcImg.UnlockBits(srcData);

            Bitmap dstImg = MyImage.NewImage(srcImg, info.Color1);

            Graphics dstGraphics = Graphics.FromImage(dstImg);
            dstGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            SolidBrush dstBrush = new SolidBrush(info.Color1);

            // Each disc is inset by a tenth of the cell on every side, at least 1 pixel. For size
            // 20, padding is 2 and the disc is 16 pixels wide at (i*20+2, j*20+2).
            int padding = Math.Max(1, size / 10);
            for (int i = 0; i < count; i++)
                for (int j = 0; j < count2; j++)
                {
                    // The three-argument FromArgb gives opaque balls; any source alpha is ignored.
                    dstBrush.Color = Color.FromArgb(values[i, j, 0], values[i, j, 1], values[i, j, 2]);
                    dstGraphics.FillEllipse(dstBrush, i * size + padding, j * size + padding, size - 2 * padding, size - 2 * padding);
                }

            dstGraphics.Dispose();
            dstGraphics = null;

            return ApplyBrush(srcImg, dstImg);

        }
        #endregion

    }
}
