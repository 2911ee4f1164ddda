/*
 * Builds a two-row pop-art poster from a landscape strip cut out of the source image. Apply crops
 * the source into Image2, paints two flat backdrop rows at twice Image2's height, then draws four
 * threshold silhouettes of Image2 with white keyed out. Each silhouette has its own colour and
 * horizontal shift, two per row. The lower row uses a mirrored copy. The Threshold instance and
 * the ImageAttributes are shared across the four draws, so each step resets the threshold colour
 * before calling Apply again. GetParamName drives SetParam, so asking for a preset name also
 * changes info.Int1.
 */
#region Using

using System;
using System.Drawing;
using System.Drawing.Imaging;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    public class BrooklynBridge3 : Filter
    {
        #region ---------- Public ----------

        /// <summary>
        /// Registers the settings Apply reads through info: a threshold int, a border bool and five
        /// colours with their defaults.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.BrooklynBridge3;

            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem._Threshold, LanguageItem._default_),
                null,
                null,
                null,
                new BoolParameter(LanguageItem._border, false, LanguageItem._border_true),
                null,
                null,
                new ColorParameter(Color.FromArgb(192, 32, 32), LanguageItem._background),
                new ColorParameter(Color.FromArgb(160, 180, 64), LanguageItem._background2),
                new ColorParameter(Color.FromArgb(64, 140, 210), LanguageItem._background3),
                new ColorParameter(Color.FromArgb(32, 96, 160), LanguageItem._background4),
                new ColorParameter(Color.FromArgb(16, 32, 128), LanguageItem._background5)
                );
        }

        #endregion

        #region ---------- Serialization ----------

        public override IFilter Clone()
        {
            return info.Clone(new BrooklynBridge3());
        }

        #endregion

        #region ---------- Parameters ----------

        /// <summary>
        /// Works with SetParam: preset indexes 0 to 19 map to thresholds 50 to 145 in steps of 5.
        /// </summary>
        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 50 + 5 * index;
        }

        /// <summary>
        /// SetParam runs first so the label text matches the threshold; as a side effect the filter
        /// keeps that preset's Int1.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        #endregion

        /// <summary>
        /// Kept as a field and reused by every Apply call; it runs in place on Image2 only when
        /// Bool1 is set.
        /// </summary>
        EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();

        #region ---------- Constructor ----------

        public BrooklynBridge3()
        {
            Init();
        }

        #endregion

        #region ---------- Apply ----------

        public override Bitmap Apply(Bitmap srcImg)
        {
            // ▶ srcImg
            Bitmap Image2;
            Graphics g;
            int w, h;
            // Portrait or square input keeps the full width and cuts a centred band 7/12 of the
            // width tall. For example 1200x1600 gives w = 700 and h = 450, so the crop is 1200x700
            // starting at y = 450.
            if (srcImg.Height >= srcImg.Width)
            {
                w = 7 * srcImg.Width / 12;
                h = (srcImg.Height - w) / 2;
                Image2 = srcImg.Clone(new Rectangle(0, h, srcImg.Width, w), PixelFormat.Format32bppArgb);
            }
            else if (srcImg.Width > 2 * srcImg.Height)
            {
                // Wider than 2:1: keeps a centred 2:1 window, e.g. 3000x1000 gives a 2000-wide
                // crop starting at x = 500.
                h = 2 * srcImg.Height;
                w = (srcImg.Width - h) / 2;
                Image2 = srcImg.Clone(new Rectangle(w, 0, h, srcImg.Height), PixelFormat.Format32bppArgb);
            }
            else if (srcImg.Width > 1.5 * srcImg.Height)
            {
                // Ratios above 1.5:1 and up to 2:1 are used whole.
                Image2 = (Bitmap)srcImg.Clone();
            }
            else
            {
                // Landscape up to 1.5:1 gets the same centred 7/12-of-width band as portrait
                // input. For example 1200x1000 gives a 1200x700 crop starting at y = 150.
                w = 7 * srcImg.Width / 12;
                h = (srcImg.Height - w) / 2;
                Image2 = srcImg.Clone(new Rectangle(0, h, srcImg.Width, w), PixelFormat.Format32bppArgb);
            }

            // ▶ kulisy 
            w = Image2.Width;
            h = Image2.Height;
            // Two backdrop tiles of crop size stacked in an output twice as tall; h is doubled
            // afterwards only for the fill heights, which GDI+ clips to the tile.
            Bitmap kulisyImg = MyImage.NewImage(srcImg, w, h);
            Bitmap kulisyImg2 = MyImage.NewImage(srcImg, w, h);
            Bitmap dstImg = MyImage.NewImage(srcImg, w, 2 * h);
            h = 2 * h;

            SolidBrush solidBrush = new SolidBrush(info.Color1);

            // kulisy
            g = Graphics.FromImage(kulisyImg);
            // Top tile: Color2 with the left half in Color1; bottom tile: Color3 with the left
            // sixth in Color2.
            g.Clear(info.Color2);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.FillRectangle(solidBrush, 0, 0, w / 2, h);
            g.Dispose();
            g = Graphics.FromImage(kulisyImg2);
            g.Clear(info.Color3);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            solidBrush.Color = info.Color2;
            g.FillRectangle(solidBrush, 0, 0, w / 6, h);
            g.Dispose();
            solidBrush.Dispose();

            g = Graphics.FromImage(dstImg);

            // Cleared first so any pixel the two tiles leave uncovered still shows Color1.
            g.Clear(info.Color1);

            g.DrawImageUnscaled(kulisyImg, 0, 0);
            g.DrawImageUnscaled(kulisyImg2, 0, kulisyImg.Height);
            Utility.DisposeImage(ref kulisyImg);
            Utility.DisposeImage(ref kulisyImg2);
            // The optional blur runs once, before any thresholding, so all four silhouettes share
            // it.
            if (info.Bool1) edgePreservingBlur.Apply(ref Image2);
            // ▶ vlastni efekt

            Threshold t = new Threshold();

            // Every pass uses the same user threshold; only the ink colour changes between passes.
            t.info.Int1 = info.Int1;
            t.info.Color1 = info.Color4;
            Bitmap image3tmp = t.Apply(Image2);

            ImageAttributes imageAttributes = new ImageAttributes();
            // White becomes transparent, so only non-white threshold pixels reach the backdrop,
            // and later draws cover earlier ones where they overlap.
            imageAttributes.SetColorKey(Color.White, Color.White);
            // The source rectangle is narrower than the destination by max(1, width/800) pixels,
            // so each copy is stretched by that amount. A 1200-wide crop loses 1 column. The
            // Color4 copy is shifted right by a tenth of the width.
            g.DrawImage(image3tmp,
                   new Rectangle(image3tmp.Width / 10, 0, image3tmp.Width, image3tmp.Height),
                   0, 0, image3tmp.Width - Math.Max(1, image3tmp.Width / 800), image3tmp.Height,
                   GraphicsUnit.Pixel, imageAttributes);

            t.info.Int1 = info.Int1;
            t.info.Color1 = Color.FromArgb(32, 32, 32);
            Utility.DisposeImage(ref image3tmp);
            image3tmp = t.Apply(Image2);

            // Dark grey copy shifted left by a tenth, drawn over the Color4 copy on the top row.
            g.DrawImage(image3tmp,
                    new Rectangle(-image3tmp.Width / 10, 0, image3tmp.Width, image3tmp.Height),
                    0, 0, image3tmp.Width - Math.Max(1, image3tmp.Width / 800), image3tmp.Height,
                    GraphicsUnit.Pixel, imageAttributes);

            // Flipped in place, so the two lower-row silhouettes face the other way.
            Image2.RotateFlip(RotateFlipType.RotateNoneFlipX);

            t.info.Int1 = info.Int1;
            t.info.Color1 = info.Color2;
            Utility.DisposeImage(ref image3tmp);
            image3tmp = t.Apply(Image2);

            // Lower row starts at y = crop height; the Color2 copy is shifted left by a twentieth
            // of the width.
            g.DrawImage(image3tmp,
                  new Rectangle(-image3tmp.Width / 20, image3tmp.Height, image3tmp.Width, image3tmp.Height),
                  0, 0, image3tmp.Width - Math.Max(1, image3tmp.Width / 800), image3tmp.Height,
                  GraphicsUnit.Pixel, imageAttributes);


            t.info.Int1 = info.Int1;
            t.info.Color1 = info.Color5;
            Utility.DisposeImage(ref image3tmp);
            image3tmp = t.Apply(Image2);

            // Color5 copy shifted right by a twentieth, drawn last and so on top in the lower row.
            g.DrawImage(image3tmp,
                 new Rectangle(image3tmp.Width / 20, image3tmp.Height, image3tmp.Width, image3tmp.Height),
                 0, 0, image3tmp.Width - Math.Max(1, image3tmp.Width / 800), image3tmp.Height,
                 GraphicsUnit.Pixel, imageAttributes);


            Utility.DisposeImage(ref image3tmp);
            imageAttributes.Dispose();
            imageAttributes = null;
            g.Dispose();
            g = null;
            Utility.DisposeImage(ref Image2);

            // The composite is twice the crop height and generally not the source size; it is
            // handed to ApplyBrush together with the source.
            return ApplyBrush(srcImg, dstImg);
        }

        #endregion

    }
}
