/*
 * Remaps each pixel's color channels through a 256-entry lookup table shaped by a sine wave.
 * UpdateLevels rebuilds the table from Int1, the amount in percent, and Int2, the frequency, at
 * the start of every Apply, so parameter changes between calls are picked up. With Bool1 set, only
 * the lightness of the remapped color is used, and the original hue and saturation are kept.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class Psychedelic : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Psychedelic;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.IP_Amount, 50, 0, 100, LanguageItem.Percent, ""),
                new IntParameter(LanguageItem.Level, 20, 0, 40, LanguageItem.Intensity, ""),
                null, null,
                new BoolParameter(LanguageItem.ColorChannels, false, LanguageItem.OnlyLuminance, false),
                null, null, null, null, null, null, null);
        }

        public override IFilter Clone()
        {
            return info.Clone(new Psychedelic());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Indices cycle the amount through 25, 50 and 75. Every third index raises Int2 by 5,
            // from 10 at index 0 to 40 at index 19.
            info.Int1 = ((index % 3) + 1) * 25;
            info.Int2 = 5 + ((index / 3) + 1) * 5;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        /// <summary>
        /// One table serves all three channels and is indexed by the input byte.
        /// </summary>
        private byte[] lvs = new byte[256];

        public Psychedelic()
        {
            Init();
        }

        public Psychedelic(int amount, int frequency)
        {
            Init();

            info.Int1 = amount;
            info.Int2 = frequency;
        }

        public Psychedelic(int amount, int frequency, bool luminanceOnly)
        {
            Init();

            info.Int1 = amount;
            info.Int2 = frequency;
            info.Bool1 = luminanceOnly;
        }

        private void UpdateLevels()
        {
            for (int i = 0; i < 256; ++i)
            {
                double dI = (double)i;
                // Int2 / 10 full sine periods fit across 0 to 255, so Int2 = 20 gives two.
                double dB = Math.Sin((dI / 255.0) * 2.0 * Math.PI * (info.Int2 / 10.0));
                // Positive swings are scaled by the room up to 255 and negative swings by the room
                // down to 0, so with Int1 at most 100 the value stays in range. For example, i =
                // 32, Int2 = 20 and Int1 = 50 give a sine near 1, and 32 + 223 * 0.5 is about 143.
                lvs[i] = Utility.Byte(i + ((dB < 0) ? dI : (255.0 - dI)) * dB * info.Int1 / 100.0);
            }
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            UpdateLevels();

            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap dstImg = (Bitmap)srcImg.Clone();

            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // Both bitmaps are locked as 32bpp ARGB at the same width, so one padding value fits
            // both rows.
            int nOffset = srcData.Stride - width * 4;
            byte* src;
            byte* dst;
            src = (byte*)srcData.Scan0.ToPointer();
            dst = (byte*)dstData.Scan0.ToPointer();

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    if (info.Bool1)
                    {
                        // The pixel is rebuilt from the original hue and saturation and the
                        // lightness of the table-mapped color.
                        HSL hsl = ColorSpaceConverter.RGB2HSL(*(src + 2), *(src + 1), *(src + 0));
                        HSL hsl1 = ColorSpaceConverter.RGB2HSL(lvs[*(src + 2)], lvs[*(src + 1)], lvs[*(src + 0)]);
                        hsl1.H = hsl.H;
                        hsl1.S = hsl.S;
                        RGB rgb = ColorSpaceConverter.HSL2RGB(hsl1);
                        *(dst + 2) = rgb.Red; *(dst + 1) = rgb.Green; *(dst + 0) = rgb.Blue;
                    }
                    else
                    {
                        *(dst + 2) = lvs[*(src + 2)]; *(dst + 1) = lvs[*(src + 1)]; *(dst + 0) = lvs[*(src + 0)];
                    }

                    // Each pixel takes four bytes. The alpha byte is skipped and keeps the value
                    // copied by Clone.
                    ++dst; ++dst; ++dst; ++dst;
                    ++src; ++src; ++src; ++src;
                }

                dst += nOffset;
                src += nOffset;
            }

            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
