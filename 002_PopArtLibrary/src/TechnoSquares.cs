/*
 * Renders an image as a checkerboard of dark and bright cells. A cell may get a centered inner
 * square of the opposite color, sized by the brightness sampled at its top left corner. For
 * SQUARES_3D, that brightness comes from a gradient filter set from Int2, Int3, Bool1 and List1,
 * then pixelated to the cell size. For other types it is the source pixel's luma, and for
 * SQUARES_3D_BW Bool1 swaps the two colors. The gradient and pixelate instances are held in fields
 * and reconfigured on each Apply.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class TechnoSquares : Filter
    {
        private Gradient gradient = new Gradient(EffectType.RAINDROP);
        private Pixelate pixelate = new Pixelate();

        // Constructor
        public TechnoSquares(EffectType effectType)
        {
            this.effectType = effectType;
            Init(); // Init the info
        }



        public override void Init()
        {
            // SQUARES_3D has size, detail, angle, light, two colors and a mix mode. Other types
            // have only size, invert and two colors, which default to black and white.
            if (effectType == EffectType.SQUARES_3D)
            {
                info = new FilterInfo(effectType, false, true, true, // rgb, preview, resize 
                    new IntParameter(LanguageItem.SIZE, 10, 2, 100, LanguageItem.SIZE_TOOLTIP, "px"), //int
                    new IntParameter(LanguageItem.DETAIL_3D, 220, 0, 255, LanguageItem.DETAIL, ""), // int2     
                    new IntParameter(LanguageItem.ANGLE, 45, 0, 360, LanguageItem.RADIANCE_TOOLTIP, ""), // int3  
                    (IntParameter)null, // int4
                    (IntParameter)null, // int5
                    (IntParameter)null, // int6
                    new BoolParameter(LanguageItem.LIGHT_3D, false, LanguageItem.LIGHT_3D_TOOLTIP), // bool1
                    (BoolParameter)null, //bool2
                    (BoolParameter)null, //bool3
                    (BoolParameter)null, //bool4
                    (BoolParameter)null, //bool5
                    new ColorParameter(LanguageItem.COLOR_DARK, Color.FromArgb(204, 20, 81), LanguageItem.MAIN_COLOR_TOOLTIP), //color1
                    new ColorParameter(LanguageItem.COLOR_LIGHT, Color.FromArgb(247, 226, 20), LanguageItem.SECOND_COLOR_TOOLTIP), //color2
                    (ColorParameter)null, //color3
                    (ColorParameter)null, //color4
                    (ColorParameter)null, //color5
                    (ColorParameter)null, //color6
                    new ListParameter(LanguageItem.COLOR_MODE, 0, LanguageItem.MIX_MODE_TOOLTIP, "", LanguageItem.NORMAL, LanguageItem.ADD, LanguageItem.SCREEN, LanguageItem.MULTIPLY), // list1  
                    (ListParameter)null, // list2  
                    (ListParameter)null // list3   
                );
            }
            else
            {
                info = new FilterInfo(effectType, false, true, true, // rgb, preview, resize 
                     new IntParameter(LanguageItem.SIZE, 5, 2, 100, LanguageItem.SIZE_TOOLTIP, "px"), //int
                     new BoolParameter(LanguageItem.INVERT_COLORS, false, LanguageItem.INVERT), // bool1
                     (BoolParameter)null, //bool2
                     new ColorParameter(LanguageItem.COLOR_DARK, Color.Black, LanguageItem.MAIN_COLOR_TOOLTIP), //color1
                     new ColorParameter(LanguageItem.COLOR_LIGHT, Color.White, LanguageItem.SECOND_COLOR_TOOLTIP) //color2
                );
            }
            // Both branches leave the shared pixelate instance with these two flags off.
            pixelate.info.Bool1 = false;
            pixelate.info.Bool2 = false;


        }


        public override void RandomValues()
        {
            info.RandomValues(rand);
            info.Int1 = 5 + Utility.Rand(rand, 16);// square size in pixel
            info.Int2 = 100 + Utility.Rand(rand, 100); // detail
            // Half the time the angle is forced to 0; otherwise it keeps the randomized value.
            if (Utility.Rand(rand, 2) == 0) info.Int3 = 0; // angle
            info.Bool1 = Utility.Rand(rand, 100) > 66; // invert

            // List1 ends up as 0, as 2, or as whatever info.RandomValues chose.
            if (Utility.Rand(rand, 3) == 0) // 1/3 use normal blending mode
            {
                info.List1 = 0;
            }
            else if (Utility.Rand(rand, 2) == 0) // 1/3 use screen blending mode
            {
                info.List1 = 2;
            }

            // color should be a dark one, that's why everything looks like 3d
            if (effectType == EffectType.SQUARES_3D_BW)
                info.Color1 = PMS.GetDarkColor(rand);
        }

        // Clone the filter
        public override IFilter Clone()
        {
            return info.Clone(new TechnoSquares(effectType));
        }


        // Get the number of different settings
        public override int GetParamCount()
        {
            // SQUARES_3D covers 15 sizes for each of the 4 mix modes; other types cover only the
            // 15 sizes.
            return effectType == EffectType.SQUARES_3D ? 60 : 15;
        }

        // Set setting
        public override void SetParam(int index)
        {
            // Starts from random values so that settings not fixed below, such as the colors,
            // vary. Then it fixes the rest: index 37 gives size 4 + 37 % 15 = 11 and List1 = 37 /
            // 15 = 2.
            RandomValues();
            info.Bool1 = false;
            info.Int1 = 4 + index % 15; // square size = 4 up to 18 pixels
            info.Int2 = 220;
            info.Int3 = 0;
            info.List1 = index / 15;
        }

        public override string GetParamName(int language, int index)
        {

            // Builds the label from the index with the same formulas as SetParam, without changing
            // info. The mix mode is appended only for SQUARES_3D.
            return info.intPar[0].Name(language) + " = " + (4 + index % 15) + " " + info.intPar[0].Unit + (effectType == EffectType.SQUARES_3D ? ", " + info.listPar[0].Text(language, index / 15) : "");
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap gray3D = null;

            int size = info.Int1;


            if (effectType == EffectType.SQUARES_3D)
            {
                // Setting the filter parameters
                int white = 255 - info.Int2;
                gradient.info.Int1 = info.Int3;
                gradient.info.List1 = info.List1;
                if (info.Bool1)
                {
                    gradient.info.Color1 = Color.White;
                    gradient.info.Color2 = Color.FromArgb(white, white, white);
                }
                else
                {
                    gradient.info.Color1 = Color.FromArgb(white, white, white);
                    gradient.info.Color2 = Color.White;
                }

                gray3D = gradient.Apply(srcImg);
                pixelate.info.Int1 = size;
                pixelate.Apply(ref gray3D);
            }

            // Create an img where the pixel art is drawn on    
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            Graphics dstGraph = Graphics.FromImage(dstImg);
            dstGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;



            SolidBrush dark = new SolidBrush(info.Color1);
            SolidBrush bright = new SolidBrush(info.Color2);

            // For SQUARES_3D_BW, invert swaps the colors; SQUARES_3D uses Bool1 for the gradient
            // direction instead.
            if (effectType == EffectType.SQUARES_3D_BW && info.Bool1) // invert square_3D_bw
            {
                dark.Color = info.Color2;
                bright.Color = info.Color1;
            }




            // Here y counts columns along the width and x counts rows along the height. The loops
            // run to wNum and hNum inclusive so that a partial last column or row is covered:
            // width 103 with size 10 draws columns starting at 0 through 100.
            int wNum = width / size;
            int hNum = height / size;

            float value = 0; // grayscale value


            // The background is bright, so the first pass only needs to draw the dark cells, where
            // x + y is even.
            dstGraph.Clear(bright.Color);

            // Draw all pixelated rectangles in dark color 
            for (int y = 0; y < wNum + 1; ++y)
            {
                for (int x = 0; x < hNum + 1; ++x)
                {
                    // Rectangles mustn't be drawn out of the bitmap
                    if ((x + y) % 2 == 0 && y * size < width && x * size < height)
                    {
                        dstGraph.FillRectangle(dark, y * size, x * size, size, size);
                    }
                }
            }

            for (int y = 0; y < wNum + 1; ++y)
            {
                for (int x = 0; x < hNum + 1; ++x)
                {
                    // Rectangles mustn't be drawn out of the bitmap
                    if (y * size < width && x * size < height)
                    {
                        if (effectType == EffectType.SQUARES_3D)
                        {
                            // The 3D path samples the red channel of the pixelated gradient image.
                            value = gray3D.GetPixel(y * size, x * size).R;
                        }
                        else
                        {
                            // Source pixels are reduced to brightness with approximately the Rec.
                            // 709 luma weights.
                            Color color = srcImg.GetPixel(y * size, x * size);

                            // RGB to gray
                            value = 0.2125f * color.R + 0.7154f * color.G + 0.0721f * color.B;
                        }

                        // A dark value on a bright square draws a bright inner square on a dark square,
                        // a bright value on a dark square draws a dark inner square on a bright square
                        if (value < 128 && (y + x) % 2 == 1)
                        {
                            // A dark sample on a bright (odd) cell repaints the cell dark and
                            // centers a bright square of side size * value / 128, at least 1. Size
                            // 10 and value 64 give a 5 px square offset by 2.5 px.
                            float squareSize = Math.Max(1, size * value / 128);
                            // Cells larger than 10 px skip the inner square when it would nearly
                            // fill the cell, leaving the cell unchanged. For example, size 20 and
                            // value 126 give 19.7, which is not below 19.
                            if (size <= 10 || squareSize < size - 1)
                            {
                                float pt = (size - squareSize) / 2;
                                // Smoothing is off for the cell so it stays aligned to the pixel
                                // grid, then on for the inner square, whose position and size can
                                // be fractional.
                                dstGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                dstGraph.FillRectangle(dark, y * size, x * size, size, size);
                                dstGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                dstGraph.FillRectangle(bright, y * size + pt, x * size + pt, squareSize, squareSize);
                            }
                        }
                        else if (value > 128 && (y + x) % 2 == 0)
                        {
                            // A bright sample on a dark (even) cell mirrors this with 255 - value:
                            // size 10 and value 200 give 10 * 55 / 128, about 4.3 px of dark
                            // inside a bright cell. A value of exactly 128 takes neither branch.
                            // Dark values on even cells and bright values on odd cells also take
                            // neither branch and keep their checkerboard color.
                            float squareSize = Math.Max(1, size * (255 - value) / 128);
                            if (size <= 10 || squareSize < size - 1)
                            {
                                float pt = (size - squareSize) / 2;
                                dstGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                dstGraph.FillRectangle(bright, y * size, x * size, size, size);
                                dstGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                dstGraph.FillRectangle(dark, y * size + pt, x * size + pt, squareSize, squareSize);
                            }
                        }
                    }
                }
            }

            dark.Dispose();
            dark = null;
            bright.Dispose();
            bright = null;

            dstGraph.Dispose();
            dstGraph = null;

            Utility.DisposeImage(ref gray3D);

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
