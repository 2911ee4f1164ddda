/*
 * Turns a bitmap into a four-way mirrored kaleidoscope. A square crop of the source, slid along
 * its longer side by the Int1 percentage, fills a right triangle. That triangle is mirrored into a
 * grid twice the crop's side, and a 90-degree rotated copy of the grid is drawn over it. Apply
 * picks one pass or the double pass by Bool2, then hands both source and result to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Kaleidoscope45 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Kaleidoscope45;

            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.Angle, 50, 0, 100, LanguageItem.Symmetry, "%"),
                (IntParameter)null, (IntParameter)null, (IntParameter)null,
                new BoolParameter(LanguageItem.Orientation, false, LanguageItem.Vertical),
                new BoolParameter(LanguageItem.Piramid2, false, LanguageItem.Double),
                (BoolParameter)null,
                (ColorParameter)null, (ColorParameter)null, (ColorParameter)null, (ColorParameter)null, (ColorParameter)null);
        }
        public override IFilter Clone()
        {
            return info.Clone(new Kaleidoscope45());
        }
        public override int GetParamCount()
        {
            // Forty presets: twenty Int1 values, each in single and double mode.
            return 40;
        }
        public override void SetParam(int index)
        {
            // Indices 0 to 19 give Int1 from 0 to 95 in steps of 5 with one pass; 20 to 39 repeat
            // those values with the double pass, so index 27 gives Int1 35 and double. Bool1 is
            // always reset to false.
            if (index < 20) { info.Int1 = 5 * index; info.Bool2 = false; }
            else { info.Int1 = 5 * (index - 20); info.Bool2 = true; }
            info.Bool1 = false;
        }
        public override string GetParamName(int language, int index)
        {
            // Naming a preset also leaves the filter's parameters set to that preset.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }
        public Kaleidoscope45() { Init(); }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img;
            if (info.Bool2) img = ApplyDouble(srcImg);
            else img = ApplySingle(srcImg);
            return ApplyBrush(srcImg, img);
        }
        public Bitmap ApplyDouble(Bitmap srcImg)
        {
            // Each single pass returns twice the shorter side, so halving first keeps the size in
            // check: 800x600 becomes 400x300, then 600x600, then 1200x1200.
            Bitmap res1 = new Resize(srcImg.Width / 2, srcImg.Height / 2, InterpolationMode.Bicubic).Apply(srcImg);
            Bitmap res2 = ApplySingle(res1);
            Bitmap res = ApplySingle(res2);
            Utility.DisposeImage(ref res1);
            Utility.DisposeImage(ref res2);
            return res;
        }
        public Bitmap ApplySingle(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            int dim = Math.Min(w, h);
            Bitmap dstImg = MyImage.NewImage(srcImg, dim, dim);
            Bitmap img;
            // The upper-left half of the dim-by-dim square.
            Point[] points = new Point[] { new Point(0, 0), new Point(dim, 0), new Point(0, dim) };
            TextureBrush brush;
            Bitmap img2 = null;
            if (info.Bool1)
            {
                img2 = (Bitmap)srcImg.Clone();
                img2.RotateFlip(h > w ? RotateFlipType.Rotate90FlipX : RotateFlipType.Rotate270FlipX);
                brush = new TextureBrush(img2);
            }
            else brush = new TextureBrush(srcImg);
            if (h > w)
            {
                // Integer arithmetic before the float store, e.g. Int1 50, h 600, dim 400 gives
                // 50*200/100 = 100, so the crop starts 100 pixels down.
                float offset = info.Int1 * (h - dim) / 100;
                if (offset > 0) brush.TranslateTransform(0, -offset);
            }
            else
            {
                float offset = info.Int1 * (w - dim) / 100;
                if (offset > 0) brush.TranslateTransform(-offset, 0);
            }
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            g.FillPolygon(brush, points);
            g.Dispose();
            g = null;
            brush.Dispose();
            brush = null;
            Utility.DisposeImage(ref img2);
            // The mirrored copy goes left and the original right on the top row. Rotate180FlipX
            // equals a vertical flip, which gives the bottom row.
            img = (Bitmap)dstImg.Clone();
            img.RotateFlip(RotateFlipType.RotateNoneFlipX);
            Bitmap dstImg2 = MyImage.NewImage(srcImg, 2 * dim, 2 * dim);
            g = Graphics.FromImage(dstImg2);
            g.SmoothingMode = SmoothingMode.None;
            g.DrawImage(img, 0, 0);
            g.DrawImage(dstImg, dim, 0);
            img.RotateFlip(RotateFlipType.Rotate180FlipX);
            dstImg.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(img, 0, dim);
            g.DrawImage(dstImg, dim, dim);
            Utility.DisposeImage(ref img);
            Utility.DisposeImage(ref dstImg);
            // The grid is square, so the rotated copy lines up exactly at the origin.
            Bitmap dstImg3 = (Bitmap)dstImg2.Clone();
            dstImg3.RotateFlip(RotateFlipType.Rotate90FlipNone);
            g.DrawImage(dstImg3, 0, 0);
            Utility.DisposeImage(ref dstImg3);
            g.Dispose();
            g = null;
            return dstImg2;
        }
    }
}
