/*
 * Produces a two-variant pop-art poster. Colored quadrilaterals are painted over a background
 * color, and a blurred threshold silhouette of the source is laid on top. The layout is set by the
 * effect type given to the constructor. Init, called from the constructor, builds the settings for
 * the two known types: a threshold level (Int1), a background mode flag (Bool1) and four colors
 * (Color1–Color4). Apply paints the shapes on a canvas scaled to the image and copies it onto a
 * clone of the source. It then draws the keyed threshold layer and hands the result to the base
 * class's ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Sachiko : Filter
    {

        public override void Init()
        {
            // Any other effect type leaves info unset, since only Sachiko1 and Sachiko2 are
            // handled.
            if (effectType == EffectType.Sachiko1)
            {
                info = new FilterInfo(effectType, false, false, true,
                                      new IntParameter(LanguageItem.Vigilance20, LanguageItem.Vigilance),
                                      null, null, null,
                                      new BoolParameter(LanguageItem.WhiteBackground, false, LanguageItem.Mode),
                                      null, null,
                                      new ColorParameter(Color.FromArgb(255, 128, 176), LanguageItem.Color1),
                                      new ColorParameter(Color.FromArgb(255, 160, 144), LanguageItem.Color2),
                                      new ColorParameter(Color.FromArgb(255, 128, 0), LanguageItem.Color3),
                                      new ColorParameter(Color.FromArgb(10, 140, 160), LanguageItem.Color4),
                                      null);
            }
            else if (effectType == EffectType.Sachiko2)
            {
                info = new FilterInfo(effectType, false, false, true,
                                      new IntParameter(LanguageItem.Vigilance20, LanguageItem.Vigilance),
                                      null, null, null,
                                      new BoolParameter(LanguageItem.WhiteBackground, false, LanguageItem.Mode),
                                      null, null,
                                      new ColorParameter(Color.FromArgb(150, 128, 192), LanguageItem.Color1),
                                      new ColorParameter(Color.FromArgb(255, 0, 96), LanguageItem.Color2),
                                      new ColorParameter(Color.FromArgb(255, 228, 64), LanguageItem.Color3),
                                      new ColorParameter(Color.FromArgb(192, 64, 64), LanguageItem.Color4),
                                      null);

            }
        }

        public override IFilter Clone()
        {
            return info.Clone((IFilter)new Sachiko(effectType));
        }

        public override int GetParamCount()
        {
            return 20;
        }


        public override void SetParam(int index)
        {
            // Index 0–19 maps to threshold levels 50, 55, …, 145.
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Naming a parameter also applies it: Int1 keeps the value for that index after the
            // call.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Sachiko(EffectType effectType)
            : base()
        {
            this.effectType = effectType;
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The canvas is 2 pixels larger than the source in each direction. Its fill color is
            // Color4, and the shapes are drawn on top.
            int width = srcImg.Width + 2;
            int height = srcImg.Height + 2;
            Bitmap bmp = MyImage.NewImage(srcImg, width, height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(info.Color4);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush brush = new SolidBrush(info.Color3);
            if (effectType == EffectType.Sachiko1)
            {
                // Shape corners are given against a 680×906 reference layout and scaled to the
                // canvas with integer division. Example: a 680-wide source gives a canvas width of
                // 682, so the x of 358 becomes 682 × 358 / 680 = 359.
                const int width0 = 680;
                const int height0 = 906;
                Point[] points = new Point[4];
                points[0] = new Point(0, 0);
                points[1] = new Point(width * 358 / width0, 0);
                points[2] = new Point(width * 406 / width0, height);
                points[3] = new Point(0, height);
                brush.Color = info.Color3;
                // Draw order matters: later polygons cover earlier ones, so Color1 and Color2 end
                // up on top of the full-height Color3 band.
                g.FillPolygon(brush, points);
                points[0] = new Point(0, 0);
                points[1] = new Point(width * 408 / width0, 0);
                points[2] = new Point(width * 446 / width0, height * 494 / height0);
                points[3] = new Point(0, height * 526 / height0);
                brush.Color = info.Color1;
                g.FillPolygon(brush, points);
                points[0] = new Point(width * 406 / width0, 0);
                points[1] = new Point(width, 0);
                points[2] = new Point(width, height * 456 / height0);
                points[3] = new Point(width * 392 / width0, height * 444 / height0);
                brush.Color = info.Color2;
                g.FillPolygon(brush, points);
            }
            else
            {
                // Same approach with a 692×922 reference layout. Here the Color1 rectangle is
                // painted last and covers the top-left of the other two shapes.
                const int width0 = 692;
                const int height0 = 922;
                Point[] points = new Point[4];
                points[0] = new Point(0, 0);
                points[1] = new Point(width * 242 / width0, 0);
                points[2] = new Point(width * 336 / width0, height);
                points[3] = new Point(0, height);
                brush.Color = info.Color3;
                g.FillPolygon(brush, points);
                points[0] = new Point(width * 321 / width0, 0);
                points[1] = new Point(width, 0);
                points[2] = new Point(width, height * 565 / height0);
                points[3] = new Point(width * 321 / width0, height * 535 / height0);
                brush.Color = info.Color2;
                g.FillPolygon(brush, points);
                points[0] = new Point(0, 0);
                points[1] = new Point(width * 322 / width0, 0);
                points[2] = new Point(width * 322 / width0, height * 560 / height0);
                points[3] = new Point(0, height * 560 / height0);
                brush.Color = info.Color1;
                g.FillPolygon(brush, points);
            }
            brush.Dispose();
            g.Dispose();

            width = srcImg.Width;
            height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Only the leftmost width - 1 canvas columns are stretched onto the full image width.
            g.DrawImage(bmp, new Rectangle(0, 0, width, height),
                0, 0, width - 1, height, GraphicsUnit.Pixel);

            Utility.DisposeImage(ref bmp);

            Threshold thresold = new Threshold(info.Int1);
            // The threshold level comes from Int1, and Bool1 is passed on for the background mode.
            Bitmap thresholdImg = GetThresholdImg(srcImg, thresold, info.Bool1);
            GaussianBlur blur = new GaussianBlur(6);
            blur.Apply(ref thresholdImg);
            // The color key makes every pixel whose channels all lie between 128 and 255
            // transparent. Only the darker parts of the blurred silhouette are drawn over the
            // shapes.
            ImageAttributes att = MyGraphics.GetImageAttributes(80);
            att.SetColorKey(Color.FromArgb(128, 128, 128), Color.White);
            g.DrawImage(thresholdImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height),
                0, 0, thresholdImg.Width, thresholdImg.Height, GraphicsUnit.Pixel, att);
            Utility.DisposeImage(ref thresholdImg);
            att.Dispose();
            att = null;
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
