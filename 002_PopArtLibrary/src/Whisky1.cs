/*
 * Builds a framed poster on a gradient background 1.5 times the source size, striped with its own
 * mirrored copy. A two-color threshold of the photo is centered on it inside a white, green and
 * white border. Thin ruled lines run near the edge and a white outer frame surrounds it all. The
 * finished image then goes with the source through the base ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using FotoviewLibrary;

namespace PopArtLibrary
{
    #region Whisky1

    public class Whisky1 : Filter // Whisk-y
    {
        #region Init

        public override void Init()
        {
			this.effectType = EffectType.Whisky1;

			this.info = new FilterInfo(this.effectType,false,false,true,
				new IntParameter(LanguageItem.smallint3,LanguageItem.threshold),
				null,
				null,
				new ColorParameter(LanguageItem.color1,Color.FromArgb(32,26,98),LanguageItem.text2),
				new ColorParameter(LanguageItem.color2,Color.FromArgb(255,204,36),LanguageItem.border)
				);
        }

        #endregion

        #region Clone

        public override IFilter Clone()
        {
            return this.info.Clone(new Whisky1());
        }

        #endregion

        #region SetParam, GetParamName

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
			// With 20 presets the threshold runs from 50 at index 0 to 145 at index 19, in steps
			// of 5.
			this.info.Int1 = 50 + 5 * index;
		}

        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
			return this.info.TextInt1(language, 1);
        }

        #endregion

        #region Constructor

        public Whisky1()
        {
            this.Init();
        }

        #endregion

        #region Whisky1

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = MyImage.NewImage(srcImg, srcImg.Width * 3 / 2, srcImg.Height * 3 / 2);
            Graphics g = Graphics.FromImage(dstImg);
            g.Clear(Color.White);

            MCGradient mc = new MCGradient();
            mc.Open(0);
            mc.Draw(g, new RectangleF(0, 0, dstImg.Width, dstImg.Height));

            Bitmap img = (Bitmap)dstImg.Clone();
            // Rotate180FlipX amounts to a vertical flip, so img holds the gradient upside down.
            img.RotateFlip(RotateFlipType.Rotate180FlipX);

            // Black bands fill columns 1, 3, 5 and 7 of nine. A width of 900 gives d 100 and bands
            // starting at 100, 300, 500 and 700.
            int d = img.Width / 9;
            for (int i = 0; i < 4; i++)
            {
                g.FillRectangle(Brushes.Black, (2 * i + 1) * d, 0, d, img.Height);
            }

            g.Dispose();
            g = null;
            g = Graphics.FromImage(img);

            ImageAttributes att = new ImageAttributes();
            // Black is keyed out, so when the striped gradient is drawn over the flipped copy, the
            // flipped copy shows only through the bands.
            att.SetColorKey(Color.Black, Color.Black);
            g.DrawImage(dstImg, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, att);
            Utility.DisposeImage(ref dstImg);
			att.Dispose();
			att = null;

            Threshold th = new Threshold((byte)info.Int1, 255, info.Color1, info.Color2);
            Bitmap background = th.Apply(srcImg);
            th.Dispose();
            th = null;

            // Line thickness scales with the short side and is at least 1 pixel; 600 by 400 gives
            // 2.
            d = Math.Max(1, Math.Min(srcImg.Width, srcImg.Height) / 150);
            // 3/18 of the 1.5-times width is a quarter of the source width, which centers the
            // picture. Example: 600 by 400 becomes 900 by 600 with the picture at 150, 100.
            int x = img.Width * 3 / 18;
            int y = img.Height * 3 / 18;
            int w = background.Width;
            int h = background.Height;

            SolidBrush truskaw = new SolidBrush(Color.FromArgb(62, 160, 82));
            g.FillRectangle(Brushes.White, x - 3 * d, y - 3 * d, w + 6 * d, h + 6 * d);
            g.FillRectangle(truskaw, x - 2 * d, y - 2 * d, w + 4 * d, h + 4 * d);
            g.FillRectangle(Brushes.White, x - d, y - d, w + 2 * d, h + 2 * d);
            truskaw.Dispose();

            Rectangle r = new Rectangle(x, y, w, h);
            MyImage.Clear(img, r);
            g.DrawImage(background, r, 0, 0, w - 1, h, GraphicsUnit.Pixel);

            // The ruled lines sit 1/36 of the width in from every edge, 25 pixels at width 900,
            // and each following line steps in by d.
            x = img.Width / 36;
            y = x;
            w = img.Width - 2 * x;
            h = img.Height - 2 * y;
            Pen white = new Pen(Color.White, d);
            Pen green = new Pen(Color.FromArgb(62, 160, 82), d);
            g.DrawRectangle(white, x, y, w, h);
            g.DrawRectangle(green, x + d, y + d, w - 2 * d, h - 2 * d);
            g.DrawRectangle(white, x + 2 * d, y + 2 * d, w - 4 * d, h - 4 * d);
            white.Dispose();
            green.Dispose();

            g.Dispose();
            g = null;
            Utility.DisposeImage(ref background);

            // The outer frame is one twentieth of the short side, 20 pixels for 600 by 400.
            d = Math.Min(srcImg.Width, srcImg.Height) / 20;
            OutsideFrame of = new OutsideFrame(d, d, Color.White);
            background = of.Apply(img);
            of.Dispose();
            of = null;
            Utility.DisposeImage(ref img);
            img = background;

            return base.ApplyBrush(srcImg, img);
        }

        #endregion
    }

    #endregion
}
