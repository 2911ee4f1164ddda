/*
 * Builds a kaleidoscope from a 30° wedge of the source, or a mirrored tile made from one. When
 * Bool2 is set, Apply calls ApplySeamlessTile, which halves the image, runs ApplySingle on it,
 * patches gaps and mirrors the result into four quadrants. Otherwise ApplySingle runs directly.
 * ApplySingle cuts the wedge with a texture brush that Int1 offsets and Bool1 may flip, places
 * three rotated copies, then mirrors the left half onto the right. Bool2 and Bool3 decide whether
 * the canvas is left unfilled or filled with Color1.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

#endregion

namespace PopArtLibrary
{
    /// <summary>
    /// Calculates the Kaleidoscope30 filters.
    /// </summary>
    public class Kaleidoscope30 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Kaleidoscope;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.Offset, 50, 0, 100, LanguageItem.OffsetInfo, "%"),
                null, null, null,
                new BoolParameter(LanguageItem.Flip, false, LanguageItem.NoSeamlessImage),
                new BoolParameter(LanguageItem.SeamlessImage, false, LanguageItem.RotateImage),
                new BoolParameter(LanguageItem.SmoothEdge, true, LanguageItem.BackgroundFilled),
                new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.UseImageAsBackground),
                null, null, null, null        
            );
        }

        /// <summary>
        /// Copy parameters and create a new filter.
        /// </summary>
        public override IFilter Clone()
        {
            return info.Clone(new Kaleidoscope30());
        }


        /// <summary>
        /// Total number of parameter combinations.
        /// </summary>
        public override int GetParamCount()
        {
            return 40;
        }

        /// <summary>
        /// Set the parameter list.
        /// </summary>
        public override void SetParam(int index)
        {
            // Indices 0 to 19 give offsets 0 to 95 in steps of 5 without tiling, and indices 20 to
            // 39 repeat them with tiling; for example, index 27 gives Int1 = 35 and Bool2 = true.
            if (index < 20)
            {
                info.Int1 = 5 * index;
                info.Bool2 = false;
            }
            else
            {
                info.Int1 = 5 * (index - 20);
                info.Bool2 = true;
            }

            // Every preset clears the flip and sets Bool3, so for presets ApplySingle never fills
            // its canvas with Color1.
            info.Bool1 = false;
            info.Bool3 = true;
            info.Color1 = Color.White;

        }

        /// <summary>
        /// Get the parameter name.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            // SetParam runs first so the text describes that preset; its values stay in info
            // afterwards.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }




        public Kaleidoscope30()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap bmp;

            if (info.Bool2)
            {
                bmp = ApplySeamlessTile(srcImg);
            }
            else
            {
                bmp = ApplySingle(srcImg);
            }

            return ApplyBrush(srcImg, bmp);
        }


        public Bitmap ApplySeamlessTile(Bitmap srcImg)
        {
            int midWidth, midHeight;
            // The image is halved first, keeping at least one pixel per side, because the final
            // tile doubles each dimension again.
            midWidth = Math.Max(1, srcImg.Width / 2);
            midHeight = Math.Max(1, srcImg.Height / 2);
            Filter filter = new Resize(midWidth, midHeight, InterpolationMode.Bicubic);
            Bitmap midResult = filter.Apply(srcImg);

            Bitmap temp = ApplySingle(midResult);
            int width = temp.Width;
            int height = temp.Height;

            // make the left half seamless
            Graphics g = Graphics.FromImage(temp);
            // copy keeps the unpatched image. Drawing it back on top after the fills restores
            // every pixel it covers, so the fills stay only where it lets them through.
            g.SmoothingMode = SmoothingMode.None;

            // preserve the image to be filled
            Bitmap copy = (Bitmap)temp.Clone();

            // This is the left half of the kaleidoscope, used to fill areas that the wedges left
            // empty.
            Bitmap img = temp.Clone(new Rectangle(0, 0, width / 2, height), temp.PixelFormat);

            // fill the bottom part
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // The left half, rotated by 180 degrees, is drawn twice, two pixels to the right and
            // then at the origin.
            g.DrawImage(img, 2, 0);

            // fill the upper part
            g.DrawImage(img, 0, 0);
            Utility.DisposeImage(ref img);

            // fill the blank center line
            img = temp.Clone(new Rectangle(0, 0, width / 2, height), temp.PixelFormat);
            // The mirrored left half is drawn onto the right half to cover the centre line.
            img.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.DrawImage(img, width / 2, 0);
            Utility.DisposeImage(ref img);

            // cover the center part
            g.DrawImage(copy, 0, 0);
            Utility.DisposeImage(ref copy);

            g.Dispose();
            g = null;

            // merge four mirrored copies into the tile
            Bitmap result = MyImage.NewImage(srcImg, 2 * width, 2 * height);
            g = Graphics.FromImage(result);
            g.SmoothingMode = SmoothingMode.None;

            // Four copies form a 2×2 grid: the original at top-left, mirrored left to right at
            // top-right, mirrored both ways at bottom-right and mirrored top to bottom at
            // bottom-left. The mirroring accumulates because each RotateFlip call changes temp in
            // place. As a result, the edges match when the tile repeats.
            g.DrawImage(temp, 0, 0);
            temp.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.DrawImage(temp, width, 0);
            temp.RotateFlip(RotateFlipType.Rotate180FlipX);
            g.DrawImage(temp, width, height);
            temp.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.DrawImage(temp, 0, height);

            g.Dispose();
            g = null;

            Utility.DisposeImage(ref midResult);
            Utility.DisposeImage(ref temp);
            return result;
        }

        public Bitmap ApplySingle(Bitmap srcImg)
        {
            // smooth reads Bool2, which is set whenever ApplySeamlessTile is the caller, so that
            // path always gets an unfilled canvas.
            bool smooth = info.Bool2;

            int w = srcImg.Width, h = srcImg.Height;

            // d is the shorter side and n ≈ 2d/√3, rounded to the nearest integer; d = 300 gives m
            // ≈ 346.41 and n = 346.
            int d = Math.Min(w, h);
            double m = d * Math.Sqrt(4d / 3d);
            int n = (int)m;
            if (m - n > 0.5)
                n++;

            Bitmap result, piece;
            Graphics g;
            TextureBrush brush;

            // create a brush
            Bitmap flipImg = null;
            if (info.Bool1)
            {
                flipImg = (Bitmap)srcImg.Clone();
                // Portrait images are mirrored left to right, and all others top to bottom
                // (Rotate180FlipX).
                flipImg.RotateFlip(h > w ? RotateFlipType.RotateNoneFlipX : RotateFlipType.Rotate180FlipX);
                brush = new TextureBrush(flipImg);
            }
            else
            {
                brush = new TextureBrush(srcImg);
            }


            // create a Bitmap for only 1/6
            piece = MyImage.NewImage(srcImg, n / 2 + 1, d + 1);

            // The piece holds a right triangle with its apex at (0, d) and a top edge n/2 ≈ d/√3
            // long, so the apex angle is 30°. For d = 300 the triangle is 173 by 300 and the piece
            // is 174 by 301.
            float ow2 = n / 2f;
            PointF[] points = new PointF[]                {
                    new PointF(0, 0),
                    new PointF(ow2, 0),
                    new PointF(ow2, 1),
                    new PointF(1, d), // draw a little futher from its original position
                    new PointF(0, d),
                };

            // Int1 slides the sampled wedge along the longer side as a percentage of the spare
            // length. For portrait images delta uses integer arithmetic: h = 500, d = 300 and Int1
            // = 50 give 100 pixels upward. The brush also shifts horizontally by (ow2 − d)/2.
            if (h > w)
            {
                float delta = info.Int1 * (h - d) / 100;
                brush.TranslateTransform((ow2 - d) / 2, -delta);
            }
            else
            {
                // For landscape images the spare length is w − ow2; w = 500, ow2 = 173 and Int1 =
                // 50 give 163.5 pixels to the left. An offset of zero leaves the brush where it
                // is.
                float delta = info.Int1 * (w - ow2) / 100f;
                if (delta > 0)
                    brush.TranslateTransform(-delta, 0);
            }

            g = Graphics.FromImage(piece);

            g.SmoothingMode = SmoothingMode.None;
            // The unsmoothed fill covers the interior pixels fully, and the anti-aliased pass on
            // top softens the edges.
            g.FillPolygon(brush, points);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, points);

            g.Dispose();
            g = null;

            brush.Dispose();
            brush = null;
            Utility.DisposeImage(ref flipImg);

            // √3·d is the height of the result, which is 2d wide.
            double h3 = Math.Sqrt(3) * d;

            // create the Bitmap for all
            if (smooth || info.Bool3)
                result = MyImage.NewImage(srcImg, 2 * d, (int)h3);
            else
                result = MyImage.NewImage(srcImg, 2 * d, (int)h3, info.Color1);
            g = Graphics.FromImage(result);
            g.SmoothingMode = SmoothingMode.None;

            // Rotate270FlipX transposes the piece, laying the wedge on its side at the bottom-left
            // corner.
            Bitmap left = (Bitmap)piece.Clone();
            left.RotateFlip(RotateFlipType.Rotate270FlipX);
            g.DrawImage(left, 0, result.Height - left.Height);
            Utility.DisposeImage(ref left);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            Bitmap right = (Bitmap)piece.Clone();
            right.RotateFlip(RotateFlipType.Rotate180FlipX);
            // The second copy, flipped top to bottom, is pinned at the top centre and rotated by
            // 30 degrees.
            g.TranslateTransform(d, 0);
            g.RotateTransform(30);
            g.DrawImage(right, 0, 0);
            Utility.DisposeImage(ref right);
            g.ResetTransform();

            // draw center
            g.TranslateTransform(d / 2f, (float)h3 / 2f);
            // The third, unflipped copy is pinned at a quarter of the width and half the height,
            // also rotated by 30 degrees.
            g.RotateTransform(30);
            g.DrawImage(piece, 0, 0);
            Utility.DisposeImage(ref piece);

            // make the left half seamless
            g.SmoothingMode = SmoothingMode.None;
            // The left half is mirrored onto the right, so the result is symmetric about its
            // vertical centre line.
            Bitmap img = result.Clone(new Rectangle(0, 0, d, result.Height), result.PixelFormat);
            img.RotateFlip(RotateFlipType.RotateNoneFlipX);
            g.ResetTransform();
            g.DrawImage(img, d, 0);
            Utility.DisposeImage(ref img);

            g.Dispose();
            g = null;

            return result;
        }
    }
}
