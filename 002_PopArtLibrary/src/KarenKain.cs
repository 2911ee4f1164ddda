/*
 * Builds a fixed pop-art collage of seven colored rectangles, five of them rotated, all scaled to
 * the image size. It then lays a blurred, thresholded shadow of the source over the collage. The
 * color fields are the palette. Apply paints the background and the shapes through one Graphics,
 * makes a threshold image from Int1 and Bool1, blurs it, and draws it onto the collage with a
 * color key before passing the result to ApplyBrush. SetParam and GetParamName map a setting index
 * to a threshold value.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
namespace PopArtLibrary
{
    public class KarenKain : Filter
    {
        Color purple = Color.FromArgb(204, 72, 120);
        Color pink = Color.FromArgb(244, 146, 118);
        Color orange = Color.FromArgb(242, 118, 18);

        /// <summary>
        /// This yellow is the only palette color with an alpha below 255 (228), so whatever lies
        /// under it partly shows through.
        /// </summary>
        Color yellow = Color.FromArgb(228, 226, 164, 10);
        Color yellow2 = Color.FromArgb(240, 200, 45);

        Color green = Color.FromArgb(176, 182, 122);
        Color blue = Color.FromArgb(154, 180, 212);

        // Constructor
        public KarenKain()
        {
            Init(); // Init the info
        }

        public override void Init()
        {
            effectType = EffectType.KAREN_KAIN;
            info = new FilterInfo(effectType, false, false, true, // rgb, preview, resize 
               new IntParameter(LanguageItem.SHADOW, LanguageItem.THRESHOLD), //int1 threshold
               new BoolParameter(LanguageItem.INVERT_SHADOW, false, LanguageItem.INVERT_TOOLTIP), // bool1
               (BoolParameter)null, //bool2
               (ColorParameter)null, //color1
               (ColorParameter)null //color2
            );
        }


        // Clone the filter
        public override IFilter Clone()
        {
            return info.Clone(new KarenKain());
        }


        // Get the number of different settings
        public override int GetParamCount()
        {
            return 20;
        }

        // Set color setting
        public override void SetParam(int index)
        {
            // Index 0 to 19 gives thresholds 50, 55, and so on up to 145.
            info.Int1 = 50 + (index * 5);
        }

        public override string GetParamName(int language, int index)
        {
            // Naming a setting also sets Int1, so calling this changes the filter's current
            // threshold.
            SetParam(index);
            return info.TextInt1(language, 1);
        }


        // Apply the filter
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            // Image to draw the shapes
            Bitmap shapeImg = (Bitmap)srcImg.Clone();
            // The shapes are drawn on a clone so the result has the source's size and pixel
            // format.
            Graphics shapeGraphics = Graphics.FromImage(shapeImg);

            shapeGraphics.Clear(purple);
            SolidBrush brush = new SolidBrush(orange);


            // Shape positions and sizes are laid out for a 320 x 400 frame and scaled per axis.
            // Multiplying before dividing keeps integer precision: width 640 gives an orange
            // rectangle 640 * 180 / 320 = 360 wide.
            int wO = 320, hO = 400;
            shapeGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 180 / wO, height * 160 / hO);


            brush.Color = yellow2;
            // The yellow square uses the smaller of the two scale factors so it stays square, and
            // it is anchored at the top right corner.
            int yw = Math.Min(width * 120 / wO, height * 120 / hO);
            shapeGraphics.FillRectangle(brush, width - yw, 0, yw, yw);


            shapeGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            // Each shape translates to its anchor, rotates about it, fills at the origin and
            // resets, so no transform carries over to the next shape.
            shapeGraphics.TranslateTransform(width * 8 / wO, height * 124 / hO);
            shapeGraphics.RotateTransform(330);
            brush.Color = pink;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 146 / wO, height * 240 / hO);
            shapeGraphics.ResetTransform();


            shapeGraphics.TranslateTransform(width * 18 / wO, height * 220 / hO);
            shapeGraphics.RotateTransform(344);
            brush.Color = blue;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 62 / wO, height * 186 / hO);
            shapeGraphics.ResetTransform();

            shapeGraphics.TranslateTransform(width * 178 / wO, height * 40 / hO);
            shapeGraphics.RotateTransform(344);
            brush.Color = green;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 124 / wO, height * 186 / hO);
            shapeGraphics.ResetTransform();


            shapeGraphics.TranslateTransform(width * 52 / wO, height * 290 / hO);
            shapeGraphics.RotateTransform(30);
            brush.Color = yellow;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 92 / wO, height * 80 / hO);
            shapeGraphics.ResetTransform();

            shapeGraphics.TranslateTransform(width * 270 / wO, height * 8 / hO);
            shapeGraphics.RotateTransform(37);
            brush.Color = yellow;
            shapeGraphics.FillRectangle(brush, 0, 0, width * 122 / wO, height * 94 / hO);
            shapeGraphics.ResetTransform();

            brush.Dispose();


            Threshold threshold = new Threshold(info.Int1);
            Bitmap shadowImg = GetThresholdImg(srcImg, threshold, info.Bool1);

            GaussianBlur gaussianBlur = new GaussianBlur(6);
            // Blurring the threshold image softens the shadow edges before it is keyed and
            // blended.
            gaussianBlur.Apply(ref shadowImg);

            // Make the bright areas in the shadow img invisible
            ImageAttributes att = MyGraphics.GetImageAttributes(70);
            // Colors from mid gray up to white become transparent, so only the darker shadow parts
            // are drawn over the shapes.
            att.SetColorKey(Color.FromArgb(128, 128, 128), Color.White);


            // Draw the shadows on the shape img with blending
            shapeGraphics.DrawImage(shadowImg, new Rectangle(0, 0, shapeImg.Width, shapeImg.Height), 0, 0, shadowImg.Width, shadowImg.Height, System.Drawing.GraphicsUnit.Pixel, att);
            Utility.DisposeImage(ref shadowImg);
            att.Dispose();
            att = null;
            shapeGraphics.Dispose();
            shapeGraphics = null;


            // Apply the brush, so you can draw on the result
            return ApplyBrush(srcImg, shapeImg);
        }
    }
}
