/*
 * Produces concentric ripples around the image centre by resampling. For each output pixel it
 * computes a distorted distance from the centre and samples the source along the same ray, writing
 * into a locked copy through ClampBicubic. Int1/10 sets the ripple scale.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    // <summary>
    // Ripple = Time Tunnel
    // </summary>
    public class Ripple : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Ripple;
            info = new FilterInfo(effectType, false, false, true,
            new IntParameter(LanguageItem.RippleLevel, 20, 1, 100, LanguageItem.RippleLevelInfo, "")
            );
        }

        public override IFilter Clone()
        {
            return info.Clone(new Ripple());
        }

        // 20
        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 1 + index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Ripple()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            double sourceX, sourceY;

            double halfWidth = w / 2.0;
            double halfHeight = h / 2.0;
            // stretchLevel sets both the wavelength and the amplitude; Int1 = 20 gives 2.
            double stretchLevel = info.Int1 / 10.0;

            Bitmap tempImg = (Bitmap)srcImg.Clone();
            BitmapData TempImgData = tempImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData SourceImgData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // This is the row padding beyond 4 bytes per pixel; adding it after each row puts the
            // pointer at the start of the next row.
            int offset = SourceImgData.Stride - w * 4;

            IntPtr SourceImgPtr = SourceImgData.Scan0;
            unsafe
            {
                byte* SourcePtr = (byte*)SourceImgPtr.ToPointer();
                byte* Position = SourcePtr;
                byte* TempPtr = (byte*)TempImgData.Scan0.ToPointer();

                for (int y = 0; y < h; y++)
                {
                    double deltaY = y - halfHeight;
                    for (int x = 0; x < w; x++, Position += 4, TempPtr += 4)
                    {
                        double deltaX = x - halfWidth;
                        // Adding one keeps the division below away from zero. Radii below
                        // stretchLevel are raised to it.
                        double radius = 1 + MyMath.Pythagoras(deltaX, deltaY);

                        if (radius < stretchLevel)
                            radius = stretchLevel;

                        // With stretchLevel 2 and radius 10, sin(5) ≈ −0.96, so newRadius ≈ 8.08
                        // and the pixel samples 80.8% of the way out. Where the sine is positive,
                        // the pixel samples itself.
                        double newRadius = (radius + stretchLevel * Math.Sin(radius / stretchLevel));
                        // The ratio is capped at 1, so sampling moves only toward the image
                        // centre, never beyond the current pixel.
                        double newRatio = Math.Min(1, Math.Abs(newRadius / radius));

                        sourceX = halfWidth + deltaX * newRatio;
                        // Sample coordinates outside the image fall back to the pixel's own
                        // position.
                        if ((sourceX < 0) || (sourceX >= w))
                            sourceX = x;

                        sourceY = halfHeight + deltaY * newRatio;
                        if ((sourceY < 0) || (sourceY >= h))
                            sourceY = y;

                        ClampBicubic(w, h, sourceX, sourceY, TempPtr, SourcePtr, SourceImgData.Stride);
                    }

                    Position += offset;
                    TempPtr += offset;
                }
            }

            // Both bitmaps are unlocked before ApplyBrush uses them.
            tempImg.UnlockBits(TempImgData);
            srcImg.UnlockBits(SourceImgData);

            return ApplyBrush(srcImg, tempImg);
        }
    }
}
