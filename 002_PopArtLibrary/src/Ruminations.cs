/*
 * Blends a stored image over a grayscale copy of the source. Where the stored image is dark the
 * gray source shows through, and where it is light the result turns white. The constructor either
 * picks the stored image from MySettings by effect type or takes a given bitmap, and Clone passes
 * a copy of it to a new instance. The filter has no parameters, so Save returns an empty string
 * and Open ignores its input.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Ruminations : Filter
    {
        private Bitmap bm = null;

        public override void Init()
        {
        }

        public override IFilter Clone()
        {
           return new Ruminations(effectType, bm == null ? null : (Bitmap)bm.Clone());
        }

        public override void Open(string file)
        {
            return;
        }

        public override string Save()
        {
            return "";
        }

        /// <summary>
        /// The bitmap is stored as given and later serves as the blend mask in Apply.
        /// </summary>
        public Ruminations(EffectType effectType, Bitmap img)
        {
            this.effectType = effectType;
            Init();

            bm = img;
        }

        public Ruminations(EffectType effectType)
        {
            this.effectType = effectType;
            Init();

            // Effect types other than these three leave bm null.
            if (effectType == EffectType.Ruminations)
            {
                bm = MySettings.AceRuminations;
            }
            else if (effectType == EffectType.Ruminations2)
            {
                bm = MySettings.JohnRuminations;
            }
            else if (effectType == EffectType.Ruminations3)
            {
                bm = MySettings.JapRuminations;
            }
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            // This white canvas the size of the source is both an input to the blend and its
            // output.
            Bitmap tmp = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(tmp);
            g.Clear(Color.White);
            g.Dispose(); g = null;

            // The stored image is stretched to the source size so its pixels line up one to one
            // with the source.
            Resize resize = new Resize(w, h, InterpolationMode.HighQualityBicubic);
            Bitmap bmR = resize.Apply(bm);
            resize.Dispose();

            Grayscale gray = new Grayscale(95);
            Bitmap bmG = gray.Apply(srcImg);

            BitmapData bmData1 = tmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData bmData2 = bmG.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData bmData3 = bmR.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // All three bitmaps are locked as 32bpp ARGB at w by h, so the padding taken from
            // bmData2 fits each of them.
            int nOffset = bmData2.Stride - w * 4;
            byte* pBmp2 = (byte*)bmData2.Scan0.ToPointer();
            byte* pBmp1 = (byte*)bmData1.Scan0.ToPointer();
            byte* pBmp3 = (byte*)bmData3.Scan0.ToPointer();

            for (int y = 0; y < h; ++y)
            {
                for (int x = 0; x < w; ++x)
                {
                    // For each channel, the mask value m moves gray g toward the white canvas:
                    // ((255 - m) * g + m * 255) / 255. For example, m = 128 and g = 60 give 40260
                    // / 255, which truncates to 157.
                    pBmp1[2] = (byte)(((255 - pBmp3[2]) * pBmp2[2] + pBmp3[2] * pBmp1[2]) / 255);
                    pBmp1[1] = (byte)(((255 - pBmp3[1]) * pBmp2[1] + pBmp3[1] * pBmp1[1]) / 255);
                    pBmp1[0] = (byte)(((255 - pBmp3[0]) * pBmp2[0] + pBmp3[0] * pBmp1[0]) / 255);

                    pBmp2 += 4;
                    pBmp1 += 4;
                    pBmp3 += 4;
                }

                pBmp2 += nOffset;
                pBmp1 += nOffset;
                pBmp3 += nOffset;
            }

            tmp.UnlockBits(bmData1);
            bmG.UnlockBits(bmData2);
            bmR.UnlockBits(bmData3);
            Utility.DisposeImage(ref bmG);
            Utility.DisposeImage(ref bmR);

            return ApplyBrush(srcImg, tmp);
        }

    }

}
