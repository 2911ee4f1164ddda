/*
 * Builds a tiled kaleidoscope pattern. The source is shrunk to one tile, one of two helper
 * kaleidoscope filters transforms that tile, and copies are drawn in staggered columns over a new
 * canvas before ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FotoviewLibrary;
namespace PopArtLibrary {
    public class KaleidoscopePattern : Filter {
        /// <summary>
        /// Only one helper is used per call, chosen by Bool2.
        /// </summary>
        private Kaleidoscope60 kaleidoscope = new Kaleidoscope60();
        private KaleidoscopeDouble kaleidoscopeDouble = new KaleidoscopeDouble();
        public KaleidoscopePattern() { Init(); }
        public override void Init() {
            effectType = EffectType.KaleidoscopePattern;
            info = new FilterInfo(effectType, false, false, true,
               new IntParameter(LanguageItem.Magnify, 50, 0, 100, LanguageItem.MagnifyUnit, "%"),
               new IntParameter(LanguageItem.ImageCount, 2, 1, 50, LanguageItem.Piece, ""),
               new BoolParameter(LanguageItem.Twice, false, LanguageItem.No),
               new BoolParameter(LanguageItem.ChaosPattern, false, LanguageItem.EffectOrder));
        }
        public override void RandomValues() {
            info.RandomValues(rand);
            // Int2, the tile count, is then limited to 1 through 10 instead of its full random
            // range.
            info.Int2 = 1 + Utility.Rand(rand, 10);
        }
        public override IFilter Clone() { return info.Clone(new KaleidoscopePattern()); }
        public override int GetParamCount() { return 40; }
        public override void SetParam(int index) {
            // 40 presets: indexes 0-19 give Int1 0 to 95 in steps of 5 with Bool1 false, and 20-39
            // repeat them with Bool1 true; index 27 gives 35 and true.
            if(index < 20) {
                info.Int1 = 5 * index;
                info.Bool1 = false;
            } else {
                info.Int1 = 5 * (index - 20);
                info.Bool1 = true;
            }
            info.Int2 = 3;
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }
        public override Bitmap Apply(Bitmap srcImg) {
            if(info.Bool2) {
                // The double helper gets Int1 in both of its integer settings.
                kaleidoscopeDouble.info.Int1 = info.Int1;
                kaleidoscopeDouble.info.Int2 = info.Int1;
                kaleidoscopeDouble.info.Bool1 = info.Bool1;
                kaleidoscopeDouble.info.Bool2 = false;
                kaleidoscopeDouble.info.Bool3 = true;
            } else {
                kaleidoscope.info.Int1 = info.Int1;
                kaleidoscope.info.Bool1 = info.Bool1;
                kaleidoscope.info.Bool2 = false;
                kaleidoscope.info.Bool3 = true;
            }
            int divCount = info.Int2;
            // A 600x400 image with divCount 3 gives a 200x133 tile.
            int w = srcImg.Width / divCount;
            int h = srcImg.Height / divCount;
            Resize fResize = new Resize(w, h, InterpolationMode.Bicubic);
            Bitmap img1 = fResize.Apply(srcImg);
            if(info.Bool2) kaleidoscopeDouble.Apply(ref img1);
            else kaleidoscope.Apply(ref img1);
            // Stepping by the tile size minus 2 makes neighbouring copies overlap by two pixels.
            w = Math.Max(1, img1.Width - 2);
            h = Math.Max(1, img1.Height - 2);
            // The background colour is sampled from the processed tile.
            Bitmap dstImg = MyImage.NewImage(srcImg, w * divCount, h * divCount, img1.GetPixel(w / 4, h / 4));
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            int offxa = w / 4;
            int offxb = -w / 2;
            int offya = 0;
            int offyb = h / 2;
            int offx = w / 2;
            for(int i = 0; i < divCount + 1; i++)
                for(int j = 0; j < divCount + 1; j++) {
                    // Columns step by 1.5 tiles, and each iteration draws two columns: one shifted
                    // left by a quarter tile, the other half a tile to the right and half a tile
                    // up. Looping to divCount inclusive fills the canvas edges left by these
                    // shifts.
                    g.DrawImage(img1, i * (w + offx) - offxa, j * h - offya);
                    g.DrawImage(img1, i * (w + offx) - offxb, j * h - offyb);
                }
            g.Dispose();
            g = null;
            Utility.DisposeImage(ref img1);
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
