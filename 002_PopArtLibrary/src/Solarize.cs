/*
 * Solarizes a copy of the image: each red, green or blue value within Int1 of 128 is replaced by
 * 255 minus itself, and the source and the copy then go to ApplyBrush. The pixel loop leaves alpha
 * alone.
 */
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

#pragma warning disable 1591

namespace PopArtLibrary {
    public class Solarize : Filter {
        public override void Init() {
            effectType = EffectType.Solarize;
            // The band half-width defaults to 64 and is limited to 0..128.
            info = new FilterInfo(effectType, true, false, true,
              new IntParameter(LanguageItem.Width, 64, 0, 128, LanguageItem.Separation, "")
            );
        }
        public override IFilter Clone() {
            return info.Clone(new Solarize());
        }
        public override int GetParamCount() {
            return 20;
        }
        public override void SetParam(int index) {
            // Twenty steps from 14 to 128 in sixes: index 0 gives 14, 19 gives 128.
            info.Int1 = 14 + 6 * index;
        }
        public override string GetParamName(int language, int index) {
            // Int1 stays at this step after the label is made.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        //コンストラクタ
        public Solarize() {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg) {
            int num = info.Int1;
            int xSize = srcImg.Width;
            int ySize = srcImg.Height;

            Bitmap dstImg = (Bitmap) srcImg.Clone();;
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, xSize, ySize),
              ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int scanline = dstData.Stride - xSize * 4;
            unsafe {
                byte* ptr = (byte*)dstData.Scan0.ToPointer();

                for(int j = 0; j < ySize; j++){
                    for(int i = 0; i < xSize; ++i) {
                        // Each channel is tested on its own: with Int1 = 64 a value of 100 becomes
                        // 155 while 200 stays; at 128 the band spans 0..256, so every channel is
                        // inverted.
                        if(*(ptr + 2) >= 128 - num && *(ptr + 2) <= 128 + num)
                            *(ptr + 2) = (byte)(255 - *(ptr + 2));
                        if(*(ptr + 1) >= 128 - num && *(ptr + 1) <= 128 + num)
                            *(ptr + 1) = (byte)(255 - *(ptr + 1));
                        if(*(ptr + 0) >= 128 - num && *(ptr + 0) <= 128 + num)
                            *(ptr + 0) = (byte)(255 - *(ptr + 0));

                        ptr += 4;
                    }
                    ptr += scanline;
                }
            }
            dstImg.UnlockBits(dstData);

            return ApplyBrush(srcImg, dstImg); // ポスタリゼーション効果追加
        }
    }
}
