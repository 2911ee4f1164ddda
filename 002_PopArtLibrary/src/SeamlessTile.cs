/*
 * Makes an image tile without visible seams. A strip taken from the right edge is faded into the
 * left edge, first horizontally and then, by rotating, vertically. Int1 and Int2 give the strip
 * width as a percentage, 0–50, for each direction. The result is narrower and shorter by those
 * strips, and it goes through the base ApplyBrush at the end.
 */
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace PopArtLibrary
{
    public class SeamlessTile : Filter
    {
        public override void Init()
        {
            effectType = EffectType.SeamlessTile;

            info = new FilterInfo(effectType, false, false, true,
                                  new IntParameter(LanguageItem.Horizontal, 20, 0, 50, LanguageItem.Overlap, "%"),
                                  new IntParameter(LanguageItem.Vertical, 20, 0, 50, LanguageItem.Blending, "%"));
        }

        public override IFilter Clone()
        {
            return info.Clone((IFilter)new SeamlessTile());
        }

        public override int GetParamCount()
        {
            return 20;
        }


        public override void SetParam(int index)
        {
            // Sets both directions at once. Index 0–19 gives 10, 12, …, 48 percent. GetParamName
            // calls this too, so asking for a name changes the settings.
            info.Int1 = info.Int2 = 10 + 2 * index;
        }


        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        /// <summary>
        /// One Offset filter is reused across calls, and ApplyHorizontal sets its Int1 before each
        /// use.
        /// </summary>
        private Offset offset = new Offset();

        public SeamlessTile()
            : base()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img = ApplyHorizontal(srcImg, info.Int1);
            // Rotating the first result by 270° turns its vertical edges into horizontal ones, so
            // the second horizontal pass blends top and bottom. The 90° turn afterwards restores
            // the original orientation.
            img.RotateFlip(RotateFlipType.Rotate270FlipNone);
            Bitmap dstImg = ApplyHorizontal(img, info.Int2);
            dstImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
            Utility.DisposeImage(ref img);
            return ApplyBrush(srcImg, dstImg);
        }

        //slice in range [0, 50]
        public unsafe Bitmap ApplyHorizontal(Bitmap srcImg, int slice)
        {

            if (slice == 0)
            {
                // A zero slice returns an unchanged copy, which the caller owns.
                return (Bitmap)srcImg.Clone();
            }

            int width = srcImg.Width;
            int height = srcImg.Height;
            // Example: width 1000 at 20 gives a 200-pixel strip and an 800-pixel output. When
            // width × slice is under 100, the strip width is 0 and the blend loop never runs, so
            // no division by zero occurs.
            int sliceWidth = width * slice / 100;
            int dstWidth = width - sliceWidth;

            Bitmap bmp = srcImg.Clone(new Rectangle(0, 0, dstWidth, height), srcImg.PixelFormat);
            Bitmap horsliceBMP = srcImg.Clone(new Rectangle(dstWidth, 0, sliceWidth, height), srcImg.PixelFormat);

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, dstWidth, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData horsliceData = horsliceBMP.LockBits(new Rectangle(0, 0, sliceWidth, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            byte* horsliceP = (byte*)(void*)horsliceData.Scan0;
            byte* dataP = (byte*)(void*)data.Scan0;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < sliceWidth; j++)
                {
                    byte* horP = horsliceP + i * horsliceData.Stride + 4 * j;
                    byte* p = dataP + i * data.Stride + 4 * j;
                    // Linear cross-fade: at column 0 the pixel is entirely the right-edge strip,
                    // and the strip's weight falls to zero across sliceWidth columns. Column j of
                    // the strip sits next to column j of the output, so the strip wraps around the
                    // left edge.
                    p[3] = (byte)((j * p[3] + (sliceWidth - j) * horP[3]) / sliceWidth);
                    p[2] = (byte)((j * p[2] + (sliceWidth - j) * horP[2]) / sliceWidth);
                    p[1] = (byte)((j * p[1] + (sliceWidth - j) * horP[1]) / sliceWidth);
                    p[0] = (byte)((j * p[0] + (sliceWidth - j) * horP[0]) / sliceWidth);

                }
            }
            bmp.UnlockBits(data);
            horsliceBMP.UnlockBits(horsliceData);
            Utility.DisposeImage(ref horsliceBMP);

            // Example: slice 20 sets the Offset amount to 90, and slice 50 sets it to 75.
            offset.info.Int1 = 100 - slice / 2;
            offset.Apply(ref bmp);
            return bmp;
        }


    }

}
