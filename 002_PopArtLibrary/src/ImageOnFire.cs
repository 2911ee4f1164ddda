/*
 * Builds a flame look by running a fixed chain of sub-filters held as fields: Wind driven by the
 * intensity parameter, a Gaussian blur, Curls, then a fire gradient map, before ApplyBrush
 * combines the result with the original. Init sets the sub-filters' fixed options once, and Apply
 * only copies the intensity into Wind, so these field instances keep their state between calls.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class ImageOnFire : Filter
    {
        private Wind wind = new Wind();
        private Curls curls = new Curls();
        private GaussianBlur gaussianBlur = new GaussianBlur(8);

        private MCGradient mcGradient = new MCGradient(EffectType.FIRE);

        public override void Init()
        {
            effectType = EffectType.IMAGE_ON_FIRE;
            info = new FilterInfo(effectType, false, false, true,
                new IntParameter(LanguageItem.INITIAL, 40, 0, 200, LanguageItem.INTENSITY)
                );
            wind.info.List1 = 0;
            curls.info.Int1 = 9;
            curls.info.Int2 = 11;
            mcGradient.FireGradient();
        }

        public override IFilter Clone()
        {
            return info.Clone(new ImageOnFire());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // The 20 presets give intensities 5, 10, up to 100.
            info.Int1 = 5 + index * 5;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public ImageOnFire()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            wind.info.Int1 = info.Int1;
            // Wind returns a new bitmap; the later steps take dstImg by reference and may update
            // or replace it.
            Bitmap dstImg = wind.Apply(srcImg);
            gaussianBlur.Apply(ref dstImg);
            curls.Apply(ref dstImg);
            mcGradient.Apply(ref dstImg);
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
