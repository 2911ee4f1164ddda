/*
 * Turns every pure red pixel into a chosen color and every other pixel into pure green. Unless the
 * style is Blank, it then lays that picture over a generated dot or stripe pattern. The chosen
 * color is keyed out as transparent, so the pattern shows through where the red areas were. Init
 * sets the defaults: Blank style, size 10, pure red. Clone returns a new instance with those
 * defaults, and Save returns an empty string.
 */
using System;
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace PopArtLibrary
{
    public class Lichtenstein2 : Filter
    {


        public override void Init()
        {
            effectType = EffectType.Lichtenstein2;

            RedStyle = LichStyle.Blank;
            RedSize = 10;
            RedColor = Color.FromArgb(255, 0, 0);
            Red = 130;
        }

        public override IFilter Clone()
        {
            return new Lichtenstein2();
        }

        public override void Open(string file)
        {
        }
        public override string Save()
        {
            return "";
        }

        public Lichtenstein2()
            : base()
        {
            Init();
        }

        private Color redColor;
        private int redSize;
        private LichStyle redStyle;
        private int red;


        public int RedSize { get { return redSize; } set { redSize = value; } }
        public LichStyle RedStyle { get { return redStyle; } set { redStyle = value; } }
        public Color RedColor { get { return redColor; } set { redColor = value; } }
        public int Red { get { return red; } set { red = value; } }

        public Bitmap GetStripes(Bitmap srcImg, LichStyle lichStyle, Color color, int size)
        {
            Shape stripes = new Shape();
            stripes.Type = ShapeType.Line;
            // Style2 gives 60° stripes. Every other non-dot style gives 120°.
            stripes.Angle = lichStyle == LichStyle.Style2 ? 60 : 120;
            stripes.Background = true;
            stripes.Color1 = color;
            stripes.Color2 = Color.White;
            // Two stripes per size pixels of width. Example: width 1000 with size 10 gives Count
            // 200.
            stripes.Count = 2 * srcImg.Width / size;
            Bitmap dstImg = stripes.Apply(srcImg);
            stripes.Dispose();
            return dstImg;
        }

        public Bitmap GetDots(Bitmap srcImg, Color color, int size)
        {
            Shape dots = new Shape();
            dots.Type = ShapeType.Round;
            dots.Angle = 0;
            dots.Background = true;
            dots.Border = false;
            dots.Color1 = color;
            dots.Color2 = color;
            dots.Color3 = Color.White;
            // One dot per size pixels of width, so width 1000 with size 10 gives 100 dots. Shift
            // is set on the Shape as well.
            dots.Count = srcImg.Width / size;
            dots.Width = dots.Height = 80;
            dots.Shift = true;
            Bitmap dstImg = dots.Apply(srcImg);
            dots.Dispose();
            return dstImg;
        }


        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            // The mask is read and the clone is written, so each decision uses the original pixel
            // values.
            Bitmap mask = (Bitmap)srcImg.Clone();
            Bitmap dstImg = (Bitmap)srcImg.Clone();

            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height),
            ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData maskData = mask.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // Both clones share width and pixel format, so the same row padding is used to advance
            // both pointers.
            int scanline = maskData.Stride - width * 4;
            byte* srcPixel = (byte*)(void*)maskData.Scan0;
            byte* dstPixel = (byte*)(void*)dstData.Scan0;

            for (int i = 0; i < height; ++i)
            {
                for (int j = 0; j < width; ++j, srcPixel += 4, dstPixel += 4)
                {
                    // Only exact (255, 0, 0) counts as red. Near-reds fall through to green. The
                    // alpha bytes keep the source values.
                    if (srcPixel[2] == 255 && srcPixel[1] == 0 && srcPixel[0] == 0)
                    {
                        dstPixel[2] = redColor.R;
                        dstPixel[1] = redColor.G;
                        dstPixel[0] = redColor.B;
                    }
                    else
                    {
                        dstPixel[2] = 0;
                        dstPixel[1] = 255;
                        dstPixel[0] = 0;
                    }
                }
                srcPixel += scanline;
                dstPixel += scanline;
            }
            mask.UnlockBits(maskData);
            dstImg.UnlockBits(dstData);
            
            Utility.DisposeImage(ref mask);
            // Passed by ref: when a pattern is made, the helper disposes this bitmap and replaces
            // it with the patterned one.
            GetDots(ref dstImg, redStyle, redColor, redSize);

            return dstImg;
        }

        private void GetDots(ref Bitmap dstImg, LichStyle lichStyle, Color color, int size)
        {
            try
            {
                // Blank leaves the red-and-green image as it is.
                if (lichStyle == LichStyle.Blank)
                {
                    return;
                }
                Bitmap dots = null;
                if (lichStyle == LichStyle.Dots)
                {
                    dots = GetDots(dstImg, color, size);
                }
                else
                {
                    dots = GetStripes(dstImg, lichStyle, color, size);
                }
                if (dots != null)
                {
                    Graphics g = Graphics.FromImage(dots);
                    if (dstImg != null)
                    {
                        // The target color becomes transparent in the flat image. Drawing it over
                        // the pattern then keeps the pattern only in the areas that were red.
                        dstImg.MakeTransparent(color);
                        g.DrawImage(dstImg, new Rectangle(0, 0, dstImg.Width, dstImg.Height));
                    }
                    g.Dispose();
                    Utility.DisposeImage(ref dstImg);
                    dstImg = dots;
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported through the developer error box and swallowed. Apply
                // still returns whatever dstImg holds at that point.
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

    }

}
