/*
 * Draws a starfield. The background is either a copy of the source (Bool1) or a Perlin cloud layer
 * shaded from Color1 to a slightly lighter tint. The star count grows with Int2 and the image
 * area, and Int1 sets the size range. Small stars are single semi-transparent pixels. Larger ones
 * are drawn as four-pointed shapes on a transparent patch, which is blurred into a glow, drawn,
 * and then overlaid with the sharp star.
 */
using System;
using System.Drawing;

using FotoviewLibrary;

namespace PopArtLibrary {
    public class Stars : Filter {

        /// <summary>
        /// One cloud generator is kept for the filter's lifetime; Init sets its two Int parameters,
        /// and Apply sets its colours.
        /// </summary>
        Clouds clouds = new Clouds(EffectType.PERLIN_CLOUD);

        public Stars() {
            Init();
        }

        public override void Init() {
            effectType = EffectType.STARS;
            info = new FilterInfo(effectType, false, true, true, new IntParameter(955, 10, 1, 25, 537, "px"),
                new IntParameter(954, 100, 0, 1000, 248),
                new BoolParameter(964, false, 609),
                null,
                new ColorParameter(678, Color.FromArgb(0, 4, 16), 146),
                new ColorParameter(Color.White, 202, true));

            clouds.info.Int1 = 500;
            clouds.info.Int2 = 80;
        }
        
        public override IFilter Clone() {
            return info.Clone(new Stars());
        }
        
        public override int GetParamCount() {
            return 36;
        }

        /// <summary>
        /// The 36 presets raise the size range by 1 every two indices and the density by 10 per
        /// index; index 9 gives Int1 = 5, Int2 = 140.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 = 1 + index / 2;
            info.Int2 = 50 + 10 * index;
        }

        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt12(language);
        }

		public override Bitmap Apply(Bitmap srcImg) {
		    int width = srcImg.Width;
            int height = srcImg.Height;

            int range = info.Int1;

            Bitmap dstImg;
            // Bool1 keeps the photo as the sky; otherwise clouds drawn from Color1 and a version
            // lifted by 8, 12 and 16 per channel (capped at 255) replace it.
            if (info.Bool1) {
                dstImg = MyImage.Clone(srcImg);
            }
            else {
                clouds.Color1 = info.Color1;
                clouds.Color2 = Color.FromArgb(
                    Math.Min(255, info.Color1.R + 8), 
                    Math.Min(255, info.Color1.G + 12), 
                    Math.Min(255, info.Color1.B + 16));
                dstImg = clouds.Apply(srcImg);
            }

            Graphics g = Graphics.FromImage(dstImg);
            SolidBrush b = new SolidBrush(info.Color1);
            GaussianBlur blur = new GaussianBlur(10);

            // Int2 is the number of stars per 100,000 pixels; for example, 100 on a 1000x800 image
            // gives 800. The product is taken in long so large images do not overflow int.
            int coreStars = (int)(((long)info.Int2 * width * height) / 100000);

            for (int i = 0; i < coreStars; i++) {
                int x = Utility.Rand(rand, width);
                int y = Utility.Rand(rand, height);

                // The first draw is replaced half the time by a smaller size up to range / 2.
                // Otherwise, with a chance of 1 in 25, it is replaced by a size from range upward,
                // which makes the rare large stars handled at the diameter > range check.
                int diameter = 2 + Utility.Rand(rand, range);
                if (Utility.Rand(rand, 2) == 0) {
                    diameter = 2 + Utility.Rand(rand, range / 2);
                }
                else if (Utility.Rand(rand, 25) == 0) {
                    diameter = range + Utility.Rand(rand, range);
                }

                // Stars under 4 pixels are a single pixel with a random high alpha and a slightly
                // darkened red and green.
                if (diameter < 4) {
                    b.Color = Color.FromArgb(
                        (byte)Math.Min(255, 192 + Utility.Rand(rand, 128)),
                        (byte)Math.Max(0, info.Color2.R - Utility.Rand(rand, 8)),
                        (byte)Math.Max(0, info.Color2.G - Utility.Rand(rand, 8)),
                        info.Color2.B);
                    g.FillRectangle(b, x, y, 1, 1);
                }
                else {
                    // The patch is 5 * diameter wide, and the star starts 2 * diameter in, which
                    // leaves room for the glow blur to spread.
                    double center = diameter / 2.0;

                    // The patch is cropped at the image border, so stars near the right or bottom
                    // edge draw into a smaller bitmap and pixels beyond it are clipped. It is
                    // transparent in the star colour, so only the star covers the image and the glow.
                    Bitmap star = MyImage.NewImage(dstImg, Math.Min(5 * diameter, width - x), Math.Min(5 * diameter, height - y), Color.FromArgb(0, info.Color2));
                    Graphics gg = Graphics.FromImage(star);

                    for (int dx = 0; dx < diameter; dx++) {
					    for (int dy = 0; dy < diameter; dy++) {

						    double ax = center - dx; 
                            double ay = center - dy; 
                            double l = Math.Sqrt(ax * ax + ay * ay);

                            if (l <= center) {
                                // The 1 - |ax * ay| / center² term peaks along the two axes
                                // through the centre, giving four points. It is then faded by
                                // distance and squared. For diameter 10, the pixel at ax = 0, ay =
                                // 3 gets (1 * 2 / 5)² = 0.16.
                                double a = 1 - Math.Abs(ax * ay / center / center);
                                a = a * (center - l) / center;
                                a *= a;

                                // Large stars multiply alpha by a twice, so they fade faster away
                                // from the axes and look sharper, and their colour jitter is
                                // halved.
                                if (diameter > range) {
                                    b.Color = Color.FromArgb(            
                                        (byte)(Math.Min(255, 224 + Utility.Rand(rand, 64)) * a * a),
                                        (byte)Math.Max(0, info.Color2.R - Utility.Rand(rand, 4)),
                                        (byte)Math.Max(0, info.Color2.G - Utility.Rand(rand, 4)),
                                        info.Color2.B);
                                } else {
                                    b.Color = Color.FromArgb(            
                                        (byte)(Math.Min(255, 224 + Utility.Rand(rand, 64)) * a),
                                        (byte)Math.Max(0, info.Color2.R - Utility.Rand(rand, 8)),
                                        (byte)Math.Max(0, info.Color2.G - Utility.Rand(rand, 8)),
                                        info.Color2.B);
                                }
									
							    // Each star pixel gets its own random alpha and tint, so the shape
							    // is slightly speckled.
							    gg.FillRectangle(b, 2 * diameter + dx, 2 * diameter + dy, 1, 1);
                            }
                        }
                    }

                    gg.Dispose();
                    gg = null;

                    // The blur amount grows with the star size, plus some randomness, so big stars
                    // get wider halos.
                    blur.info.Int1 = 10 + diameter + Utility.Rand(rand, 2 * diameter);
                    Bitmap bstar = blur.Apply(star);

                    // The blurred glow goes down first, and the sharp star is drawn over it.
                    g.DrawImage(bstar, x, y);
                    g.DrawImage(star, x, y);

                    Utility.DisposeImage(ref star);
                    Utility.DisposeImage(ref bstar);
                }
            }

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, dstImg);
        }
    }
}
