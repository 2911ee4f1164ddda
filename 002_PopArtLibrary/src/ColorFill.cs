/*
 * Recolors an image by blending each pixel between two colors held in info, with Int1 (0 to 255)
 * setting the mix, then passes the result to the base class's ApplySoft. The two ends skip the
 * pixel loop: 0 returns a plain copy, and 255 goes straight to ApplyFill with Color2.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FotoviewLibrary;

#pragma warning disable 1591

namespace PopArtLibrary {
    // 色の割合の調整のため、0 = Color1100% 255=Color2100%
    public class ColorFill:Filter {
        public override void Init() {
            effectType = EffectType.ColorFill;
            info = new FilterInfo(effectType, true, false, true,
              new IntParameter(LanguageItem.Value, 255, 0, 255),
              new SoftParameter(LanguageItem.ColorProtect, "", 0,  50, 100, SoftType.Plus, SoftMode.Fill,  false),
              new SoftParameter(LanguageItem.ColorAdjust,  "", 0, 100, 200, SoftType.Plus, SoftMode.Color, false),
              new SoftParameter(LanguageItem.Jump,         "", 0, 100, 500, SoftType.Plus, SoftMode.Jump,  false)
            );
        }
        public ColorFill(){
            Init();
        }
        public override IFilter Clone() {
            return info.Clone(new ColorFill());
        }

        // 段階効果可能なパラメータ数
        public override int GetParamCount() {
            return 20;
        }
        public override void SetParam(int index) {
            // Spreads the 20 steps over 0..255 with integer division: index 0 gives 0, 10 gives
            // 134, 19 gives 255.
            info.Int1 = index*255/19;
        }
        public override string GetParamName(int language, int index) {
            // Int1 is left at this step, so asking for a label changes the current setting.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public override void Open(string file){
        }
        public override string Save(){
            return "";
        }

        public override Bitmap Apply(Bitmap srcImg) {
            int xSize = srcImg.Width;
            int ySize = srcImg.Height;

            if(info.Int1 == 0)
                return (Bitmap)srcImg.Clone();
            else if(info.Int1 == 255)
                return base.ApplyFill(srcImg, info.Color2);  // copy

            Color color;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            unsafe {
                // A copy of the source bitmap is edited. ApplySoft then receives the changed image.
                BitmapData srcData = dstImg.LockBits(
                  new Rectangle(0, 0, xSize, ySize),
                  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                // Padding bytes after each row's pixels, skipped once a row is done so ptr starts
                // the next row at its first pixel.
                int scanline = srcData.Stride - xSize * 4;
                byte* ptr = (byte*)(srcData.Scan0);
                for(int j = 0; j < ySize; j++) {
                    for(int i = 0; i < xSize; ++i) {
                        // Format32bppArgb keeps each pixel in memory as B, G, R, A, hence offsets
                        // 0 to 3 here and in the writes below.
                        color = Color.FromArgb(
                          *(ptr + 3), *(ptr + 2), *(ptr + 1), *(ptr + 0));
                        color = info.Color1XorColor2(color, info.Int1);

                        *(ptr + 3) = color.A;
                        *(ptr + 2) = color.R;
                        *(ptr + 1) = color.G;
                        *(ptr + 0) = color.B;

                        ptr += 4;
                    }
                    ptr += scanline;
                }
                // The lock is released before the bitmap goes to ApplySoft.
                dstImg.UnlockBits (srcData);
            }
            return base.ApplySoft(dstImg);
        }
    }
}
