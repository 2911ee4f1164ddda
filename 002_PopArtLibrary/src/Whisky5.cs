/*
 * Mounts the image on a white card one and a half times its size, decorated with stored shape 44
 * and with a thin dark purple rim around the picture. It then wraps everything in a purple frame
 * and a white frame. Both frame passes create new bitmaps, and each intermediate one is disposed
 * once the next exists.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Whisky5 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.WHISKY5;
            info = new FilterInfo(effectType, false, false, true);
        }

        public override IFilter Clone()
        {
            return info.Clone(new Whisky5());
        }

        public Whisky5()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);
            Graphics g = Graphics.FromImage(dstImg);
            g.Clear(Color.White);
            // Rim width scales with the shorter side, with a minimum of 1 px; a 600 px side gives
            // 4.
            int border = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);
            Shape shape = new Shape();
            shape.Open(44);
            shape.BorderWidth = border;
            shape.Draw(g, new RectangleF(0, 0, dstImg.Width, dstImg.Height));
            shape.Dispose();

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            {
                // An offset of 3/18 of the canvas equals a quarter of the image size, which
                // centres the image: width 600 gives a 900 canvas, x = 150, and 150 px on either
                // side.
                int x = dstImg.Width * 3 / 18;
                int y = dstImg.Height * 3 / 18;
                int w = srcImg.Width;
                int h = srcImg.Height;

                SolidBrush brush = new SolidBrush(Color.FromArgb(60, 20, 92));
                g.FillRectangle(brush, x - border, y - border, w + 2 * border, h + 2 * border);
                brush.Dispose();

                Rectangle r = new Rectangle(x, y, w, h);
                MyImage.Clear(dstImg, r);
                g.DrawImage(srcImg, r, 0, 0, w, h, GraphicsUnit.Pixel);
            }
            g.Dispose();
            g = null;
            // Frame thickness is the shorter side divided by 40, which is 0 for sides under 40 px.
            border = Math.Min(srcImg.Width, srcImg.Height) / 40;
            OutsideFrame frame = new OutsideFrame(border, border, Color.FromArgb(60, 20, 92));
            Bitmap tmp = frame.Apply(dstImg);
            Utility.DisposeImage(ref dstImg);
            frame.info.Color1 = Color.White;
            dstImg = frame.Apply(tmp);
            frame.Dispose();
            frame = null;
            Utility.DisposeImage(ref tmp);
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
