/*
 * Scatters water drop distortions over a grid of square cells, reading from the original and
 * writing to a copy. Int1 is the cell size, Int2 the angle, and Int3 the percent chance used when
 * deciding whether a cell gets a drop. Bool1 and Bool2 are passed on to the shared WaterDrop
 * renderer.
 */
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace PopArtLibrary
{
    public class WaterDrops : Filter
    {

        public override void Init()
        {
            effectType = EffectType.WaterDrops;


            info = new FilterInfo(effectType, false, true, true,
                                  new IntParameter(LanguageItem.Size, 120, 20, 1000, LanguageItem.Pixels, "px"),
                                  new IntParameter(LanguageItem.Angle, 0, -180, 180, LanguageItem.Angle1, ""),
                                  new IntParameter(LanguageItem.Shadow, 80, 0, 100, LanguageItem.Percentage, "%"),
                                  null,
                                  new BoolParameter(LanguageItem.Data, true, LanguageItem.CircularEffect),
                                  new BoolParameter(LanguageItem.Reflection, false, LanguageItem.Refraction),
                                  null,
                                  null, null, null, null, null);
        }

        public override void RandomValues()
        {
            // Random cell size 50 + Rand(rand, 151), fixed angle 5, and random drop chance 50 +
            // Rand(rand, 51).
            info.Int1 = 50 + Utility.Rand(rand, 151);
            info.Int2 = 5;
            info.Int3 = 50 + Utility.Rand(rand, 51);

        }
        public override IFilter Clone()
        {
            return info.Clone((IFilter)new WaterDrops());
        }

        public override int GetParamCount()
        {
            return 20;
        }


        public override void SetParam(int index)
        {
            // Index 0–19 maps to cell sizes 20, 25, …, 115. GetParamName also applies this value
            // to Int1.
            info.Int1 = 20 + 5 * index;
        }


        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        /// <summary>
        /// One renderer is reused for every drop. Its settings are overwritten at the start of
        /// Apply and again per cell.
        /// </summary>
        private WaterDrop waterDrop = new WaterDrop();

        public WaterDrops()
            : base()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            waterDrop.info.Bool1 = info.Bool1;
            waterDrop.info.Bool2 = info.Bool2;
            waterDrop.info.Int2 = info.Int2;

            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            int sizeMax = info.Int1;
            // Only whole cells are used, and the leftover is split as a margin. Example: width
            // 1000 with size 120 gives 8 columns, and startX is (1000 % 120) / 2 = 20.
            int countX = width / sizeMax;
            int countY = height / sizeMax;
            int startX = (width % sizeMax) / 2;
            int startY = (height % sizeMax) / 2;
            for (int i = 0; i < countX; i++)
            {
                for (int j = 0; j < countY; j++)
                {
                    // Each drop's angle varies around Int2: Rand(rand, 9) - 4 is added to it.
                    waterDrop.info.Int2 = info.Int2 - 4 + Utility.Rand(rand, 9);

                    // The drop size starts between half the cell size and just under the full
                    // size. A quarter-chance draw halves it, and anything under 20 is raised to
                    // 20.
                    int size = sizeMax / 2 + Utility.Rand(rand, sizeMax / 2);
                    if (Utility.Rand(rand, 100) < 25)
                    {
                        size /= 2;
                    }
                    if (size < 20)
                    {
                        size = 20;
                    }
                    // Two separate draws are compared with Int3, and either one passing places a
                    // drop. The chance per cell is therefore higher than Int3 percent alone.
                    if (Utility.Rand(rand, 100) < info.Int3 || Utility.Rand(rand, 100) < info.Int3)
                    {
                        // Drops are placed either at the cell's top-left corner or flush with its
                        // bottom-right corner.
                        if (Utility.Rand(rand, 100) > 50)
                        {
                            waterDrop.ApplyDrop(srcImg, dstImg,
                                startX + i * sizeMax, startY + j * sizeMax,
                                size);
                        }
                        else
                        {
                            // Reads come from srcImg, so overlapping drops distort the original
                            // rather than each other.
                            waterDrop.ApplyDrop(srcImg, dstImg,
                                startX + i * sizeMax + sizeMax - size, startY + j * sizeMax + sizeMax - size, size);
                        }
                    }
                }
            }

            return ApplyBrush(srcImg, dstImg);
        }
    }

}
