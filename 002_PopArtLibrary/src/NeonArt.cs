/*
 * Gives a neon look: the source is thresholded at level Int1 into Color1 and Color2, sharpened
 * between two inversions, then smoothed with an edge-preserving blur. The result is passed
 * together with the source to ApplyBrush.
 */
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class NeonArt : Filter
    {
        public override void Init()
        {
            effectType = EffectType.NeonArt;

            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.Level, LanguageItem.PosterizeInfo),
                null,
                null,
                new ColorParameter(LanguageItem.Edge, Color.FromArgb(192, 32, 132), LanguageItem.EdgeInfo),
                new ColorParameter(LanguageItem.Background, Color.FromArgb(255, 128, 192), LanguageItem.BackgroundInfo)
                );
        }

        public override IFilter Clone()
        {
            return info.Clone(new NeonArt());
        }

        public override int GetParamCount()
        {
            // Twenty presets, which SetParam maps to level 50 + 5 * index: index 0 gives 50 and
            // index 19 gives 145.
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Naming a preset goes through SetParam, so it also changes Int1 on this instance.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public NeonArt()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The level is cast to byte, so only its low 8 bits reach the threshold.
            Threshold threshold = new Threshold((byte)info.Int1, 255, info.Color1, info.Color2);
            Bitmap dstImg = threshold.Apply(srcImg);
            threshold.Dispose();

            Invert invert = new Invert();
            invert.Apply(ref dstImg);

            UnsharpMask unsharpMask = new UnsharpMask(EffectType.UnsharpMask);
            unsharpMask.info.Int1 = 100;
            unsharpMask.info.Int2 = 40;
            unsharpMask.Apply(ref dstImg);
            unsharpMask.Dispose();

            invert.Apply(ref dstImg);
            invert.Dispose();

            EdgePreservingBlur blur = new EdgePreservingBlur(40, 20);
            blur.Apply(ref dstImg);
            blur.Dispose();

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
