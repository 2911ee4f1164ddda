/*
 * Maps every channel value through a 256-entry table. Values from Int1 to Int2 are stretched to
 * 0..1, raised to the power 100 / Int3, and spread from Int4 to Int5. With 0, 255, 100, 0 and 255
 * the table is the identity. Only the blue, green or red bytes whose Bool3, Bool2 or Bool1 is set
 * change on a 32-bit copy, which then goes to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    /// <summary>Levels: input black and white to output black and white, with gamma Int3 / 100.</summary>
    public class Levels : Filter
    {
        public override void Init()
        {
            effectType = EffectType.AutoLevels;
            info = new FilterInfo(effectType, true, false, true,
                new IntParameter(LanguageItem.InputLevels, 0, 0, 255, LanguageItem.strBlack, ""),
                new IntParameter(LanguageItem.InputLevels, 255, 0, 255, LanguageItem.strWhite, ""),
                new IntParameter(LanguageItem.Gamma, 100, 10, 500, LanguageItem.Midtones, ""),
                new IntParameter(LanguageItem.OutputLevels, 0, 0, 255, LanguageItem.strBlack, ""),
                new IntParameter(LanguageItem.OutputLevels, 255, 0, 255, LanguageItem.strWhite, ""),
                null,
                new BoolParameter(LanguageItem.idRed, true, LanguageItem.ColorChannels),
                new BoolParameter(LanguageItem.idGreen, true, LanguageItem.ColorChannels),
                new BoolParameter(LanguageItem.idBlue, true, LanguageItem.ColorChannels),
                null, null, null, null, null, null, null, null, null, null, null);
        }

        public override IFilter Clone()
        {
            return info.Clone(new Levels());
        }

        public Levels()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            byte[] table = new byte[256];
            // If Int2 is at or below Int1, range is 1 and the table becomes a hard step just above
            // Int1.
            double range = Math.Max(1, info.Int2 - info.Int1);
            double power = 100.0 / Math.Max(1, info.Int3);
            for (int i = 0; i < 256; i++)
            {
                double v = Math.Max(0, Math.Min(1, (i - info.Int1) / range));
                // Example: Int1 50, Int2 200, Int3 100 and output 0 to 255 send i = 125 to v = 0.5
                // and then 128. Int3 200 gives a power of 0.5, lifting the same input to 180. Int4
                // above Int5 inverts the output.
                table[i] = (byte)(info.Int4 + (info.Int5 - info.Int4) * Math.Pow(v, power) + 0.5);
            }
            bool red = info.Bool1, green = info.Bool2, blue = info.Bool3;

            int xSize = srcImg.Width;
            int ySize = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, xSize, ySize),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            unsafe
            {
                for (int y = 0; y < ySize; y++)
                {
                    byte* ptr = (byte*)dstData.Scan0.ToPointer() + y * dstData.Stride;
                    for (int x = 0; x < xSize; x++)
                    {
                        // 32-bit ARGB lies in memory as blue, green, red, alpha; alpha is left
                        // alone.
                        if (blue) ptr[0] = table[ptr[0]];
                        if (green) ptr[1] = table[ptr[1]];
                        if (red) ptr[2] = table[ptr[2]];
                        ptr += 4;
                    }
                }
            }
            dstImg.UnlockBits(dstData);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
