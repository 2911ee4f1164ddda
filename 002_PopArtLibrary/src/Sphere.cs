/*
 * Bulges the image outward from its centre. For every pixel it stores a source coordinate in
 * Pixels, and Deform.OffsetFilterAntiAlias builds the result from that map.
 */
#region Using directives

using System;
using System.Drawing;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    // <summary>
    // Sphere = Sphere
    // </summary>
    public class Sphere : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Sphere;
            info = new FilterInfo(effectType, false, false, true,
            new IntParameter(LanguageItem.StretchLevel, 1, 0, 100, LanguageItem.StretchLevelInfo, "")
            );
        }

        public override IFilter Clone()
        {
            return info.Clone(new Sphere());
        }

        public Sphere()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width, height = srcImg.Height;
            double[,,] Pixels = new double[width, height, 2];
            Point center = new Point();
            center.X = width / 2;
            center.Y = height / 2;
            double radius, dx, dy, d, d2;
            int dx1, dy1;

            int x, y;
            for (x = 0; x < width; x++)
            {
                for (y = 0; y < height; y++)
                {
                    dx1 = x - center.X;
                    dy1 = y - center.Y;
                    // radius holds the pixel's angle from Atan2, and d holds its distance from the
                    // centre.
                    radius = Math.Atan2(dy1, dx1);
                    d = MyMath.Pythagoras(dx1, dy1);
                    // Squaring the distance and dividing by the larger half-dimension pulls
                    // samples toward the centre, which magnifies it. With centre (200, 150), a
                    // pixel 100 away samples 50 away, and one 200 away samples itself.
                    d2 = d * d / Math.Max(center.X, center.Y);
                    dx = center.X + d2 * Math.Cos(radius);
                    // Samples that fall outside the image store (0, 0) for both coordinates.
                    if (dx >= 0 && dx < width) Pixels[x, y, 0] = dx; else Pixels[x, y, 1] = Pixels[x, y, 0] = 0;
                    dy = center.Y + d2 * Math.Sin(radius);
                    if (dy >= 0 && dy < height && dx >= 0 && dx < width) Pixels[x, y, 1] = dy; else Pixels[x, y, 1] = Pixels[x, y, 0] = 0;
                }
            }

            Bitmap result = Deform.OffsetFilterAntiAlias(srcImg, Pixels, false);

            return ApplyBrush(srcImg, result);
        }
    }
}
