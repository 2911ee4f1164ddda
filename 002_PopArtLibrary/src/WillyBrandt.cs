/*
 * Produces a two-tone poster overlaid with an offset dark copy. The source, or an
 * edge-preserving-blurred copy when Bool1 is set, is thresholded at Int1 twice: once into Color1
 * and Color2, and once into black and white. The black-and-white copy is drawn over the two-tone
 * one, shifted right by Int2 percent of the width, with white keyed out so that only its dark
 * parts show. ApplyBrush then combines the result with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    /// <summary>
    /// Willy Brandt
    /// Based on a Photoshop action
    /// </summary>
    public class WillyBrandt : Filter
    {
        /// <summary>
        /// When true, swaps black and white in the second threshold pass.
        /// </summary>
        private bool invert;
        public override void Init()
        {
            effectType = EffectType.WillyBrandt;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.HighThreshold, LanguageItem.WhiteBorder),
                new IntParameter(LanguageItem.ShadowMovement, 4, 0, 100, LanguageItem.ShadowMovementInfo, "%"),
                new BoolParameter(LanguageItem.PreserveEdjes, false, LanguageItem.PreserveEdgesInfo),
                null, new ColorParameter(Color.FromArgb(128, 176, 180), LanguageItem.DarkColor),
                new ColorParameter(Color.FromArgb(230, 182, 150), LanguageItem.LightColor));
        }

        public override void RandomValues()
        {
            // Int1 is 80 plus a Utility.Rand term and is later cast to byte as the threshold
            // level.
            info.Int1 = 80 + Utility.Rand(rand, 80);
            info.Int2 = 4 + Utility.Rand(rand, 20);
            info.Bool1 = Utility.Rand(rand, 2) == 0;
            info.Color1 = ColorSpace.PMS.RandomColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand);
        }

        public override IFilter Clone()
        {
            return info.Clone(new WillyBrandt());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Presets step the threshold by 5 from 50 (index 19 gives 145) and reset the shift to
            // 4 percent.
            info.Int1 = 50 + 5 * index;
            info.Int2 = 4;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public WillyBrandt()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;

            Bitmap edgeImg = null;
            if (info.Bool1)
            {
                EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
                edgeImg = edgePreservingBlur.Apply(srcImg);
            }
            Threshold threshold = new Threshold((byte)info.Int1, 255, info.Color1, info.Color2);
            Bitmap temp1 = threshold.Apply(info.Bool1 ? edgeImg : srcImg);
            // The same Threshold object is reused: only its two colours change, and the level
            // stays at Int1.
            threshold.info.Color1 = invert ? Color.White : Color.Black;
            threshold.info.Color2 = invert ? Color.Black : Color.White;
            Bitmap temp2 = threshold.Apply(info.Bool1 ? edgeImg : srcImg);
            threshold.Dispose(); threshold = null;
            // The blurred copy is needed only by the two threshold passes, so it is released
            // before drawing.
            Utility.DisposeImage(ref edgeImg);

            Graphics grp = Graphics.FromImage(temp1);
            ImageAttributes imgAttrib = MyGraphics.GetImageAttributes(65);
            imgAttrib.SetColorKey(Color.White, Color.White);
            // With w 1000 and Int2 4, the copy starts 40 px to the right. The source rectangle
            // drops Math.Max(1, width/800) columns on the right (2 for a 1600-wide image), while
            // the destination stays w wide.
            grp.DrawImage(temp2, new Rectangle(w * info.Int2 / 100, 0, w, h),
                0, 0, temp2.Width - Math.Max(1, temp2.Width / 800), temp2.Height, GraphicsUnit.Pixel, imgAttrib);
            imgAttrib.Dispose(); imgAttrib = null;
            // The overlay bitmap is disposed before the Graphics on temp1, which then goes to
            // ApplyBrush.
            Utility.DisposeImage(ref temp2);
            grp.Dispose(); grp = null;

            return ApplyBrush(srcImg, temp1);
        }
    }
}
