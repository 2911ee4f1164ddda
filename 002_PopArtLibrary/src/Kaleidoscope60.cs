/*
 * Builds a six-fold kaleidoscope. A 30° right triangle is cut from the source with a texture brush
 * and mirrored into an equilateral triangle whose apex sits at the centre of a 2*size by 2*min
 * canvas. The triangle is copied rotated by ±60° to form the upper half of a hexagon, and that
 * half is flipped into the lower half. Int1 pans the cut along the longer side, Bool1 mirrors the
 * source first, and Bool3 decides whether the canvas is refilled with Color1. When Bool2 is set,
 * Apply hands the work to KaleidoscopeSeamlessTile instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;
using Image = System.Drawing.Image;

namespace PopArtLibrary
{
    public class Kaleidoscope60 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.POPART60;
            info = new FilterInfo(
                effectType,
                false,
                false,
                true,
                new IntParameter(LanguageItem.PROP_SCALE, 50, 0, 100, LanguageItem.PERCENT, "%"),
                null,
                null,
                null,
                new BoolParameter(LanguageItem.FLIP_HORIZON, false, LanguageItem.MIRROR),
                new BoolParameter(LanguageItem.BILINEAR_INTERPOL, false, LanguageItem.BETTER_DETAIL),
                new BoolParameter(LanguageItem.SEAMLESS_TILE, true, LanguageItem.CHECK_TILE),
                new ColorParameter(LanguageItem.PROP_COLOR, Color.White, LanguageItem.CHOOSE_COLOR),
                null, null, null, null
            );
        }

        public override IFilter Clone()
        {
            return info.Clone(new Kaleidoscope60());
        }

        public override int GetParamCount()
        {
            return 40;
        }

        public override void SetParam(int index)
        {
            // There are 40 presets: indices 0..19 give Int1 0..95 in steps of 5 with Bool1 false,
            // and 20..39 give the same with Bool1 true. Bool2 is cleared, so Apply takes the
            // direct path.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool1 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool1 = true;
            }
            info.Bool2 = false;
            info.Bool3 = true;
            info.Color1 = Color.White;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public Kaleidoscope60()
        {
            Init();
        }

        public Bitmap ApplySeamlessTile(Bitmap srcImg)
        {
            // Clears Bool2 on the shared info, so this call and any later Apply calls skip the
            // KaleidoscopeSeamlessTile branch.
            info.Bool2 = false;
            return Apply(srcImg);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            if (info.Bool2)
            {
                KaleidoscopeSeamlessTile f1 = new KaleidoscopeSeamlessTile();
                f1.info.Int1 = info.Int1;
                f1.info.Bool1 = info.Bool1;
                f1.info.Bool2 = false;
                return f1.Apply(srcImg);
            }

            int W = srcImg.Width;
            int H = srcImg.Height;
            int min = Math.Min(W, H);
            // size is the side of an equilateral triangle whose height is min (min*2/sqrt3),
            // rounded to nearest; e.g. min 300 gives 346.41, so size is 346 and bl is 173.
            double s = min * Math.Sqrt(4 / 3d);
            int size = (int)(s);
            if (s - size > 0.5)
            {
                size++;
            }
            
            Bitmap tempImg;
            Bitmap bm = null;
            TextureBrush tBrush;
            if (info.Bool1)
            {
                bm = (Bitmap)srcImg.Clone();
                // Rotate180FlipY equals a horizontal flip and Rotate180FlipX a vertical flip, so
                // portrait sources are mirrored left-right and landscape ones top-bottom.
                bm.RotateFlip(H > W ? RotateFlipType.Rotate180FlipY : RotateFlipType.Rotate180FlipX);
                tBrush = new TextureBrush(bm);
            }
            else
            {
                tBrush = new TextureBrush(srcImg);
            }

            tempImg = MyImage.NewImage(srcImg, size / 2 + 1, min);     //vẽ 1/6 hình được cắt từ hình gốc
            
            //gia tri de cho ra kich thuoc hinh da giac (60)
            float bl = size / 2f;
            // Right triangle with legs bl and min whose angle at the bottom-left corner is 30°,
            // i.e. half of the equilateral triangle.
            PointF[] p = {
                             new PointF(0, 0),
                             new PointF(bl, 0),
                             new PointF(bl, 1),
                             new PointF(1, min),
                             new PointF(0, min)
                         };
            if (H>W)
            {
                // Int1 is a percentage of the spare height, and the product is divided as integers
                // before becoming float. The x shift (bl-min)/2 is negative and moves the source
                // left.
                float v = info.Int1 * (H-min) / 100;
                tBrush.TranslateTransform((bl - min) /2, -v);
            }
            else
            {
                // Pans left by Int1 percent of W - bl; e.g. W 500, H 300, Int1 50 gives 163.5 px.
                float h = info.Int1 * (W - bl) / 100f;
                if (h > 0)
                {
                    tBrush.TranslateTransform(-h, 0);
                }
            }

            Graphics g = Graphics.FromImage(tempImg);

            g.SmoothingMode = SmoothingMode.None;
            g.FillPolygon(tBrush, p);

            // The aliased pass fills the triangle solidly, then the antialiased pass drawn over it
            // softens the sloped edge.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(tBrush, p);

            g.Dispose();
            g = null;
            tBrush.Dispose();
            tBrush = null;
            Utility.DisposeImage(ref bm);

            Bitmap bm2 = (Bitmap)tempImg.Clone();
            bm2.RotateFlip(RotateFlipType.RotateNoneFlipX);

            Bitmap finalImg = MyImage.NewImage(srcImg, 2*size, 2*min);     //tao hinh moi gom 12 phan gp tu hinh tren
            g = Graphics.FromImage(finalImg);

            g.SmoothingMode = SmoothingMode.None;
            // The mirror bm2 ends at x=size and tempImg starts there, forming a triangle with its
            // base at the top and its apex at (size, min), the canvas centre. Each is drawn twice
            // one pixel apart so the seam overlaps.
            g.DrawImage(bm2, size - bm2.Width + 1, 0);
            g.DrawImage(tempImg, size - 1, 0);
            g.DrawImage(bm2, size - bm2.Width, 0);
            g.DrawImage(tempImg, size, 0);

            Utility.DisposeImage(ref tempImg);
            Utility.DisposeImage(ref bm2);

            Bitmap fin;
            if (!info.Bool3)
            {
                fin = finalImg;
                // When Bool3 is false, a new canvas made from fin with Color1 receives the
                // triangle, and the Graphics is rebuilt for it.
                finalImg = MyImage.NewImage(fin, info.Color1);
                g.Dispose();
                g = null;
                g = Graphics.FromImage(finalImg);
                g.DrawImage(fin, 0, 0);
            }
            else
            {
                // fin snapshots the single triangle, so the rotations below draw from a separate
                // image rather than from the canvas being drawn on.
                fin = (Bitmap)finalImg.Clone();
            }

            Matrix matr = new Matrix();       //tao hinh consmos
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Rotating the triangle ±60° about its apex adds its two neighbours, giving three
            // triangles that form the upper half of the hexagon.
            matr.RotateAt(60, new PointF(size, min));
            g.Transform = matr;
            g.DrawImage(fin, 0, 0);

            matr.Reset();
            g.ResetTransform();
            matr.RotateAt(-60, new PointF(size, min));
            g.Transform = matr;
            g.DrawImage(fin, 0, 0);
            matr.Dispose();
            matr = null;
            Utility.DisposeImage(ref fin);
            g.ResetTransform();

            g.SmoothingMode = SmoothingMode.None;
            // The upper half (rows 0..min) is flipped vertically and drawn below it, completing
            // the six triangles.
            Bitmap temBmp = finalImg.Clone(new Rectangle(0, 0, finalImg.Width, min), finalImg.PixelFormat);
            temBmp.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(temBmp, 0, min);
            Utility.DisposeImage(ref temBmp);
            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, finalImg);
        }
    }
}
