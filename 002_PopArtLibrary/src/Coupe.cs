/*
 * Turns an image into a tinted monochrome picture. Each pixel's red channel is optionally rounded
 * down to a multiple of the level parameter, then scaled by the three color parameters into the
 * red, green and blue outputs. The constructors fill the four integer parameters that Init
 * creates. Apply reads them for every pixel and then hands the source and the result to
 * ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Coupe : Filter
    {
        // Constructor
        public Coupe()
        {
            Init(); // Init the info
        }

        // Constructor
        public Coupe(int r, int g, int b, int level)
        {
            // Init must run first because it replaces info; only after that can the four
            // parameters be overwritten.
            Init(); // Init the info
            info.Int1 = r;
            info.Int2 = g;
            info.Int3 = b;
            info.Int4 = level;
        }

        public override void Init()
        {
            effectType = EffectType.COUPE;
            // Int1 to Int3 are the red, green and blue tint and Int4 the step size, each declared
            // with the values 0, 0 and 255.
            info = new FilterInfo(effectType, false, false, true, // rgb, preview, resize 
                 new IntParameter(LanguageItem.COLOR, 0, 0, 255, LanguageItem.RED, ""), // int1                     
                 new IntParameter(LanguageItem.COLOR, 0, 0, 255, LanguageItem.GREEN, ""), // int2                     
                 new IntParameter(LanguageItem.COLOR, 0, 0, 255, LanguageItem.BLUE, ""), // int3              
                 new IntParameter(LanguageItem.COLOR, 0, 0, 255, LanguageItem.LEVEL, "") // int4             
            );
        }


        // Clone the filter
        public override IFilter Clone()
        {
            return info.Clone(new Coupe());
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap resImg = (Bitmap)srcImg.Clone();
            BitmapData resData = resImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // These are the padding bytes at the end of each row. The same value advances both
            // pointers, since both bitmaps are locked at the same size and format.
            int scanlineDif = srcData.Stride - width * 4;

            int temp;
            int level = info.Int4;
            byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
            byte* resPtr = (byte*)resData.Scan0.ToPointer();

            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // A level of 0 skips the rounding, which also avoids a division by zero.
                    if (level == 0)
                    {
                        temp = srcPtr[2];
                    }
                    else
                    {
                        // Integer division rounds down to a multiple of level: red 200 with level
                        // 64 gives 200 / 64 = 3, times 64 = 192.
                        temp = (srcPtr[2]) / level * level;
                    }

                    // Only the red input (byte 2 in the B, G, R, A layout) drives all three
                    // outputs. With Int1 = 255 and Int2 = 128, temp 192 gives red 192 and green
                    // 128 * 192 / 255 = 96. Alpha keeps its cloned value.
                    resPtr[2] = (byte)(info.Int1 * temp / 255);
                    resPtr[1] = (byte)(info.Int2 * temp / 255);
                    resPtr[0] = (byte)(info.Int3 * temp / 255);


                    srcPtr += 4;
                    resPtr += 4;

                }

                srcPtr += scanlineDif;
                resPtr += scanlineDif;
            }


            resImg.UnlockBits(resData);
            srcImg.UnlockBits(srcData);

            return ApplyBrush(srcImg, resImg);
        }
    }
}
