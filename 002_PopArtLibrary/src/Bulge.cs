/*
 * Warps the image around its centre: inside a circle whose radius is half the shorter side, each
 * pixel's coordinate is pulled toward or pushed from the centre, and the coordinate map goes to
 * Deform.OffsetFilterAntiAlias with bicubic interpolation before ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;
namespace PopArtLibrary {
    public class Bulge : Filter {
        public Bulge() { Init(); }
        public override void Init() {
            effectType = EffectType.Bulge;
            info = new FilterInfo(effectType, false, false, true,
               new IntParameter(LanguageItem.BulgePlus, 50, -200, 100, LanguageItem.No, ""));
        }
        public override IFilter Clone() { return info.Clone(new Bulge()); }
        public override EffectBrushType GetEffectBrushType() { return EffectBrushType.PixelDomain; }
        public override int GetParamCount() { return 20; }
        /// <summary>
        /// The 20 presets step Int1 by 15, so index 0 gives -200 and index 19 gives 85.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 = -200 + 15 * index;
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1(language, 1);
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int width = srcImg.Width;
            int height = srcImg.Height;
            double[,,] offsets = new double[width, height, 2];
            double newX, newY;
            double xAmount = width / 2.0;
            double yAmount = height / 2.0;
            double maxAmount = Math.Min(xAmount, yAmount);
            double amount = info.Int1 / 100.0;
            for(int x = 0; x < width; x++) {
                double dx = x - xAmount;
                for(int y = 0; y < height; y++) {
                    double dy = y - yAmount;
                    double distance = MyMath.Pythagoras(dx, dy);
                    // val is 1 at the centre, 0 at radius maxAmount and negative outside, where
                    // pixels keep their own coordinate.
                    double val = (1 - (distance / maxAmount));
                    if(val > 0) {
                        // With Int1 = 50, a pixel halfway out has val 0.5 and factor 1 - 0.5*0.25
                        // = 0.875, while the ring edge keeps factor 1; negative Int1 gives factors
                        // above 1.
                        val = (1 - amount * val * val);
                        newX = xAmount + (dx * val);
                        newY = yAmount + (dy * val);
                    } else {
                        newX = x;
                        newY = y;
                    }
                    // Clamping keeps every map entry inside the image bounds.
                    if(newX < 0) newX = 0;
                    if(newY < 0) newY = 0;
                    if(newX >= width) newX = width - 1;
                    if(newY >= height) newY = height - 1;
                    offsets[x, y, 0] = newX;
                    offsets[x, y, 1] = newY;
                }
            }
            return ApplyBrush(srcImg, Deform.OffsetFilterAntiAlias(srcImg, offsets, InterpolationMode.Bicubic, false));
        }
    }
}
