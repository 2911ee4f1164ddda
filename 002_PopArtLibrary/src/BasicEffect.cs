/*
 * Builds a pop-art grid: the source image is repeated w by h times, and each tile is recoloured
 * with the hue of its own entry in a 20×20 color table. Before that, each channel is snapped to a
 * step size. Init sets the defaults, and the constructor then fills the table with random colors.
 * Save writes the 400 colors followed by Levels, Width and Height, in that order, and Open reads
 * them back in the same order. Apply may shrink the source first so that the tiled output stays
 * within MaxImageSize pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class BasicEffect : Filter
    {

        public override void Init()
        {
            effectType = EffectType.BasicEffect;

            Levels = 76;
            Width = 2;
            Height = 2;
            MaxImageSize = 0;
        }

        public override IFilter Clone()
        {
            // Copies the filter through its own text form: the new instance takes whatever Save
            // writes, by way of Open.
            BasicEffect f = new BasicEffect();
            string str = Save();
            f.Open(str);
            return f;
        }

        public override void Open(string file)
        {
            // Expects at least 403 fields: 20×20 colors in row-major [j, k] order, then Levels,
            // Width and Height. The size cap is not stored and is reset to 0, which means no cap.
            string[] strs = filterIO.Split(file);
            int index = 0;
            for (int j = 0; j < MAX_SIZE; j++)
            {
                for (int k = 0; k < MAX_SIZE; k++)
                {
                    Color color = filterIO.StringToColor(strs[index++]);
                    colors[j, k] = color;
                }
            }
            Levels = int.Parse(strs[index++]);
            Width = int.Parse(strs[index++]);
            Height = int.Parse(strs[index++]);
            MaxImageSize = 0;
        }
        public override string Save()
        {
            string str = "";
            for (int i2 = 0; i2 < MAX_SIZE; i2++)
            {
                for (int j2 = 0; j2 < MAX_SIZE; j2++)
                {
                    // Every color, the last one included, is followed by a separator, so the three
                    // ints appended next become separate fields when Open splits the text.
                    str += filterIO.SaveColor1(colors[i2, j2]) + filterIO.SEPERATOR;
                }
            }
            str += filterIO.SaveInt3(Levels, Width, Height);
            return str;
        }

        private const int MAX_SIZE = 20;
        /// <summary>
        /// Indexed as colors[column, row] in Apply. Only the top-left Width×Height block is used
        /// for tiles.
        /// </summary>
        public Color[,] colors = new Color[MAX_SIZE, MAX_SIZE];
        private int maxImageSize;

        private int levels;
        /// <summary>
        /// Lookup table, filled by the Levels setter, that maps each 0–255 channel value to its
        /// quantized value.
        /// </summary>
        private byte[] lvs = new byte[256];
        private int w;
        private int h;

        public BasicEffect()
            : base()
        {
            Init();
            RandomColors();
        }

        /// <summary>
        /// Values outside 1..20 are silently ignored and the previous value is kept, so a tile
        /// index can never go past the 20×20 color table.
        /// </summary>
        public int Width { get { return w; } set { if (value >= 1 && value <= 20) { w = value; } } }
        public int Height { get { return h; } set { if (value >= 1 && value <= 20) { h = value; } } }
        public void RandomColors()
        {
            for (int j = 0; j < 20; j++)
            {
                for (int i = 0; i < 20; i++)
                {
                    colors[j, i] = ColorSpace.PMS.RandomColor(rand);
                }
            }
        }

        public int Levels
        {
            get { return levels; }
            set
            {
                // Out-of-range values leave both levels and the lookup table unchanged. Levels = 1
                // maps every value to itself.
                if (value >= 1 && value <= 255)
                {
                    levels = value;
                    for (int i = 0; i < 256; i++)
                    {
                        // Rounds to a multiple of levels, rounding up when the remainder is more
                        // than half a step. With levels 76: 100 has remainder 24 (not over 38) →
                        // 76; 120 has remainder 44 → 76 + 76 = 152; 250 has remainder 22 → 228.
                        // Math.Min stops the round-up from going past 255.
                        if (i % levels > levels / 2)
                        {
                            lvs[i] = (byte)Math.Min(255, levels + (i / levels) * levels);
                        }
                        else
                        {
                            lvs[i] = (byte)((i / levels) * levels);
                        }
                    }
                }
            }
        }

        public int MaxImageSize { get { return maxImageSize; } set { maxImageSize = value; } }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap srcImg2;
            bool changedSrc = false;
            // Zero disables the cap. The product is taken as a long, so a large grid of large
            // images does not overflow int.
            if (maxImageSize != 0 && (long)w * srcImg.Width * h * srcImg.Height > maxImageSize)
            {
                // Scales both sides by sqrt(cap / output area), so the output area lands near the
                // cap. Example: cap 4,000,000, 2×2 grid, 2000×1000 source → output area 8,000,000
                // → factor ≈0.707 → 1414×707 source → 2828×1414 output.
                double size = (float)Math.Sqrt((double)maxImageSize
                    / ((double)w * srcImg.Width * h * srcImg.Height));
                srcImg2 = new Resize((int)(size * srcImg.Width), (int)(size * srcImg.Height),
                    InterpolationMode.Bilinear).Apply(srcImg);
                changedSrc = true;
            }
            else
            {
                srcImg2 = srcImg;
            }

            int width2 = srcImg2.Width;
            int height2 = srcImg2.Height;
            Bitmap dstImg = MyImage.NewImage(srcImg2, width2 * w, height2 * h);
            BitmapData dstData = dstImg.LockBits(
                new Rectangle(0, 0, width2 * w, height2 * h),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg2.LockBits(
                new Rectangle(0, 0, width2, height2),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            int x0 = 0;//x position
            int y0 = 0;

            // Padding bytes at the end of each row, beyond the pixel data: source row versus the
            // full destination row.
            int scanline = srcData.Stride - width2 * 4;
            int scanline2 = dstData.Stride - w * width2 * 4;
            byte* srcPixel = (byte*)(void*)srcData.Scan0;
            byte* dstPixel = (byte*)(void*)dstData.Scan0;

            for (int i = 0; i < h; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    // Hue of this tile's table color in degrees, truncated to an int. Every pixel
                    // in the tile gets this hue.
                    int hue = (int)colors[j, i].GetHue();

                    ColorSpace.HSL hsl = new ColorSpace.HSL();
                    ColorSpace.ColorSpaceConverter.RGB2HSL(
                        new RGB(255, colors[j, i].R, colors[j, i].G, colors[j, i].B), hsl);

                    // source
                    srcPixel = (byte*)(void*)srcData.Scan0;

                    // dest
                    dstPixel = (byte*)(void*)dstData.Scan0;
                    // Moves to the tile's top-left pixel. The row offset is (tile row × tile
                    // height) × destination stride, and the column offset is tile column × tile
                    // width × 4 bytes.
                    dstPixel += (i * height2 + y0) * (w * width2 * 4 + scanline2) +
                        x0 * 4 + j * width2 * 4;

                    for (int k = 0; k < height2; ++k)
                    {
                        for (int l = 0; l < width2; ++l)
                        {
                            // rgb
                            RGB rgb = new RGB(
                                lvs[srcPixel[2]], lvs[srcPixel[1]], lvs[srcPixel[0]]);
                            ColorSpace.HSL bhsl = ColorSpace.ColorSpaceConverter.RGB2HSL(rgb);
                            // Only the hue is replaced. Saturation and lightness come from the
                            // quantized source pixel.
                            bhsl.H = hue;
                            ColorSpace.ColorSpaceConverter.HSL2RGB(bhsl, rgb);

                            dstPixel[2] = rgb.Red;
                            dstPixel[1] = rgb.Green;
                            dstPixel[0] = rgb.Blue;
                            // Alpha is copied unchanged from the source.
                            dstPixel[3] = srcPixel[3];

                            srcPixel += 4;
                            dstPixel += 4;
                        }
                        srcPixel += scanline;
                        // Moves from the end of this tile's row to the start of the same tile on
                        // the next row: adds the stride padding, then skips the other (w - 1)
                        // tiles' widths, counted in 4-byte pixels.
                        dstPixel = (byte*)((int*)(dstPixel + scanline2) + (w - 1) * width2);
                    }
                }
            }
            dstImg.UnlockBits(dstData);
            srcImg2.UnlockBits(srcData);

            if (changedSrc)
            {
                // Only the resized copy made here is disposed. The caller's bitmap is left alone.
                Utility.DisposeImage(ref srcImg2);
            }

            return dstImg;
        }

    }
}
