/*
 * Composes a framed poster around the source on a canvas 1.5 times its size. For the striped
 * background, one gradient is drawn with black bars and then laid over a second gradient with
 * black keyed out, so the second gradient shows through the bars. Outline rectangles, a shape and
 * a banded window holding the source follow on the same Graphics. A white outer frame finishes the
 * result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class Whisky3 : Filter
    {

        public override void Init()
        {
            effectType = EffectType.Whisky3;
            info = new FilterInfo(effectType, false, false, true);
        }

        public override IFilter Clone()
        {
            return info.Clone(new Whisky3());
        }

        public Whisky3()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap tmp = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);
            Graphics g = Graphics.FromImage(tmp);

            g.Clear(Color.White);
            MCGradient gradient = new MCGradient();
            gradient.Open(2);
            gradient.Draw(g, new RectangleF(0, 0, tmp.Width, tmp.Height));

            // The width is cut into nine columns, and the bars fill columns 1, 3, 5 and 7. For
            // example, a width of 900 puts bars at x = 100, 300, 500 and 700.
            int w = tmp.Width / 9;
            for (int i = 0; i < 4; i++)
            {
                g.FillRectangle(Brushes.Black, (2 * i + 1) * w, 0, w, tmp.Height);
            }

            g.Dispose();
            g = null;

            Bitmap bm1 = (Bitmap)tmp.Clone();
            g = Graphics.FromImage(bm1);

            gradient.Open(3);
            gradient.Draw(g, new RectangleF(0, 0, bm1.Width, bm1.Height));

            ImageAttributes imgAttr = new ImageAttributes();
            // The color key makes black pixels of tmp transparent, so the second gradient stays
            // visible only under the bars.
            imgAttr.SetColorKey(Color.Black, Color.Black);

            g.DrawImage(tmp,
                new Rectangle(0, 0, bm1.Width, bm1.Height),
                0, 0, bm1.Width, bm1.Height,
                GraphicsUnit.Pixel, imgAttr);

            Utility.DisposeImage(ref tmp);
            imgAttr.Dispose();
            imgAttr = null;

            // The line width is one pixel per 150 of the shorter source side, with a minimum of 1.
            w = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);

            // There are three outlines, each inset by w from the previous one. The first starts a
            // thirty-sixth of the canvas width in from every edge, because y reuses x.
            int x = bm1.Width / 36;
            int y = x;
            int width = bm1.Width - 2 * x;
            int height = bm1.Height - 2 * y;
            Pen blackPen = new Pen(Color.White, w);
            Pen whitePen = new Pen(Color.FromArgb(26, 32, 154), w);
            g.DrawRectangle(blackPen, x, y, width, height);
            g.DrawRectangle(whitePen, x + w, y + w, width - 2 * w, height - 2 * w);
            g.DrawRectangle(blackPen, x + 2 * w, y + 2 * w, width - 4 * w, height - 4 * w);
            blackPen.Dispose(); whitePen.Dispose();

            Shape shape = new Shape();
            shape.Open(43);
            shape.BorderWidth = w;
            shape.Draw(g, new RectangleF(0, 0, bm1.Width, bm1.Height));
            shape.Dispose();

            g.SmoothingMode = SmoothingMode.None;

            // Three eighteenths of a canvas 1.5 times the source equals a quarter of the source,
            // so the source is centered. For example, a width of 600 gives a 900 canvas, x = 150
            // and 150 pixels spare on the right.
            x = bm1.Width * 3 / 18;
            y = bm1.Height * 3 / 18;
            width = srcImg.Width;
            height = srcImg.Height;
            SolidBrush blueBrush = new SolidBrush(Color.FromArgb(26, 32, 154));

            // Black, blue and black bands, each w wide, are drawn from the outside in. The inner
            // rectangle is then cleared and the source is drawn into it.
            g.FillRectangle(Brushes.Black, x - 3 * w, y - 3 * w, width + 6 * w, height + 6 * w);
            g.FillRectangle(blueBrush, x - 2 * w, y - 2 * w, width + 4 * w, height + 4 * w);
            g.FillRectangle(Brushes.Black, x - w, y - w, width + 2 * w, height + 2 * w);
            blueBrush.Dispose();

            Rectangle rect = new Rectangle(x, y, width, height);
            MyImage.Clear(bm1, rect);
            g.DrawImage(srcImg, rect, 0, 0, width, height, GraphicsUnit.Pixel);

            g.Dispose();
            g = null;

            // The white outer frame is a twentieth of the shorter source side.
            w = Math.Min(srcImg.Width, srcImg.Height) / 20;
            OutsideFrame outsideFrame = new OutsideFrame(w, w, Color.White);
            Bitmap bm2 = outsideFrame.Apply(bm1);
            outsideFrame.Dispose();
            outsideFrame = null;

            return ApplyBrush(srcImg, bm2);
        }
    }
}
