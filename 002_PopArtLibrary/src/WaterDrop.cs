/*
 * Paints a water drop onto a copy of the image. A square patch is lit with MapImage, optionally
 * given a highlight, noised, shadowed, optionally twisted, blurred and drawn back in place,
 * rotated if requested. Apply places one drop at the centre. ApplyDrop is public and takes any
 * position and size, reusing the sub-filter fields and rewriting their settings on each call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class WaterDrop : Filter
    {
        private MapImage mapImage = new MapImage(EffectType.INFINITE_LIGHT);
        private GammaCorrection gammaCorrection = new GammaCorrection(110);
        private GaussianBlur gaussianBlur = new GaussianBlur();
        private AddNoise addNoise = new AddNoise();
        private DropShadow dropShadow = new DropShadow();
        private Twist twist = new Twist();
        /// <summary>
        /// Highlight brush; ApplyDrop replaces its colour with a random light tint before each use.
        /// </summary>
        private SolidBrush solidBrush = new SolidBrush(Color.FromArgb(0xFF, 0xF0, 0xF0, 0xFF));

        public override void Init()
        {
            effectType = EffectType.WATER_DROP;
            info = new FilterInfo(effectType, false, true, true,
                new IntParameter(LanguageItem.SIZE, 100, 10, 1000, LanguageItem.PIXEL, "px"),
                new IntParameter(LanguageItem.ROTATION, 0, -180, 180, LanguageItem.DEGREE),
                new IntParameter(LanguageItem.SHADOW, 10, 0, 100, LanguageItem.INTENSITY, "%"),
                null,
                new BoolParameter(LanguageItem.GREEN, true, LanguageItem.WATER_DROP_TIP1),
                new BoolParameter(LanguageItem.DEFINITION, false, LanguageItem.WATER_DROP_TIP2)
                );
            mapImage.WaterDrop = true;
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // After the generic randomization, size is set to 50 plus a random amount, rotation to
            // 0 and shadow to 5.
            info.Int1 = 50 + Utility.Rand(rand, 351);
            info.Int2 = 0;
            info.Int3 = 5;
        }

        public override IFilter Clone()
        {
            return info.Clone(new WaterDrop());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // The 20 presets give sizes 10 to 200 in steps of 10.
            info.Int1 = (index + 1) * 10;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public WaterDrop()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            // Centres the drop, clamped to the top-left when it is larger than the image; width
            // 300 and size 100 give x = 100.
            ApplyDrop(srcImg, dstImg, Math.Max(0, (srcImg.Width - info.Int1) / 2), Math.Max(0, (srcImg.Height - info.Int1) / 2), info.Int1);
            return ApplyBrush(srcImg, dstImg);
        }

        public void ApplyDrop(Bitmap srcImg, Bitmap dstImg, int x, int y, int size)
        {
            Bitmap src;
            int dw = size;
            int dh = size;
            // Clips the patch to the image. A start at or past the right or bottom edge leaves
            // nothing and returns early.
            if (x + size > srcImg.Width)
            {
                dw = srcImg.Width - x;
            }

            if (y + size > srcImg.Height)
            {
                dh = srcImg.Height - y;
            }

            if (dw <= 0 || dh <= 0)
                return;

            src = srcImg.Clone(new Rectangle(x, y, dw, dh), PixelFormat.Format32bppArgb);
            mapImage.Apply(ref src);

            Graphics g;

            float d;
            if (info.Bool1)
            {
                // Highlight diameter is derived from the patch width, divided as integers before
                // the float assignment. Example: width 120 gives 20, then 20 - 5 plus Rand of 10,
                // with a minimum of 1. The ellipse sits 1.75 diameters from the top-left and is
                // drawn three times with one-pixel shifts.
                d = src.Width / 6;
                d = Math.Max(1, d - d / 4 + Utility.Rand(rand, (int)(d / 2)));
                solidBrush.Color = Color.FromArgb(160 + Utility.Rand(rand, 96), 224 + Utility.Rand(rand, 32), 224 + Utility.Rand(rand, 32), 255);
                g = Graphics.FromImage(src);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.FillEllipse(solidBrush, 7 * d / 4, 7 * d / 4, d, d);
                g.FillEllipse(solidBrush, 7 * d / 4 + 1, 7 * d / 4, d, d);
                g.FillEllipse(solidBrush, 7 * d / 4, 7 * d / 4 + 1, d, d);
                g.Dispose();
                g = null;
            }

            addNoise.info.Int1 = 20;
            addNoise.info.Bool1 = true;
            addNoise.Apply(ref src);

            // The shadow scales with the patch (width / 10, at least 1) and with the drop size,
            // and takes its strength from the shadow percentage in Int3.
            dropShadow.info.Int2 = (int)Math.Max(1, src.Width / 10);
            dropShadow.info.Int1 = dropShadow.info.Int1;
            dropShadow.info.Int3 = 5 + info.Int1 / 6;
            dropShadow.info.Int4 = info.Int3;
            dropShadow.Apply(ref src);

            Rectangle r;
            Bitmap tmp;
            int a;
            if (!info.Bool2)
            {
                // Places the shadowed patch at a randomly chosen corner of a dw × dh canvas. When
                // the patch is larger, the offset is negative and part of it falls outside. After
                // the twist, the canvas is cropped back to r when r fits inside it.
                r = new Rectangle((Utility.Rand(rand, 2) == 0) ? 0 : dw - src.Width, (Utility.Rand(rand, 2) == 0) ? 0 : dh - src.Height, src.Width, src.Height);
                tmp = MyImage.NewImage(srcImg, dw, dh);
                g = Graphics.FromImage(tmp);
                g.DrawImage(src, r.X, r.Y);
                g.Dispose();
                g = null;

                Utility.DisposeImage(ref src);
                src = tmp;

                // Twist angle of 8 plus a random amount, negated when Rand of 100 exceeds 50.
                a = 8 + Utility.Rand(rand, 7);
                if (Utility.Rand(rand, 100) > 50)
                {
                    a = -a;
                }

                twist.info.Int1 = a;
                twist.Apply(ref src);
                try
                {
                    if (r.Width < src.Width && r.Height < src.Height)
                    {
                        tmp = src.Clone(r, src.PixelFormat);
                        Utility.DisposeImage(ref src);
                        src = tmp;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }

            gaussianBlur.info.Int1 = 6;
            gaussianBlur.Apply(ref src);
            g = Graphics.FromImage(dstImg);
            // The patch is drawn centred on the clipped area; a non-zero rotation turns it about
            // its own centre with antialiasing.
            PointF p = new PointF(x + (dw - src.Width) / 2, y + (dh - src.Height) / 2);
            if (info.Int2 != 0)
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Matrix matrix = new Matrix();
                matrix.RotateAt(info.Int2, new PointF(p.X + src.Width / 2, p.Y + src.Height / 2));
                g.Transform = matrix;
            }
            else
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            }
            g.DrawImage(src, p.X, p.Y);
            g.Dispose();
            g = null;
            Utility.DisposeImage(ref src);
        }
    }
}
