/*
 * Draws a preset multi-color gradient as a large square over a copy of the image, erases
 * everything below a horizon row, blurs the result and blends it back onto the source. Init builds
 * the parameter table and loads the gradient from a fixed serialized string. Apply reads X,
 * horizon, size, blend and direction from info on each call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
    #region Rainbow

    public class Rainbow : Filter
    {
        #region Init

        public override void Init()
        {
			this.effectType = EffectType.Rainbow;

			this.info = new FilterInfo(this.effectType, false, true, true,
				new IntParameter(LanguageItem.radioX, 25, -100, 100, LanguageItem.percent, "%"),
				new IntParameter(LanguageItem.radioY, 60, 0, 100, LanguageItem.height, "%"),
				new IntParameter(LanguageItem.radioWidth, 200, 1, 1000, LanguageItem.size, "%"),
				new IntParameter(LanguageItem.transOfBlend, 50, 0, 100, LanguageItem.off, ""),
				new BoolParameter(LanguageItem.radioDirection, false, LanguageItem.insideOutside),
				null,
				null,
				null,
				null,
				null,
				null,
				null
				);

			string save = "255,0,0$" +
						  "255,0,0$" +
						  "255,0,0$" +
						  "255,255,0$" +
						  "0,255,255$" +
						  "0,128,255$" +
						  "128,64,255$" +
						  "128,64,255$" +
						  "128,64,255$" +
						  "0,255,0$" +
						  "255,128,0$" +
						  "255,255,0$" +
						  "255,255,0$" +
						  "128,255,0$" +
						  "0,255,128$" +
						  "0,255,255$" +
						  "0,255,128$" +
						  "0,128,255$" +
						  "255,255,0$" +
						  "255,128,0$" +
						  "2$" +
						  "9$" +
						  "0$" +
						  "100$" +
						  "67$" +
						  "0$" +
						  "0.0000$0.2326$0.2463$0.2686$0.2919$0.3012$0.3140$0.3421$0.6842$0.7636$0.7895$0.7927$0.8421$0.8947$0.9474$1.0000$1.0000$1.0000$1.0000$1.0000$" +
						  "False$50$50$0$0$100$100$100$50$25$0$0$" +
						  "100$100$100$100$100$100$100$100$100$100$100$";
			this.mcGradient.Open(save);
		}

		/// <summary>
		/// Only size and blend are randomized; position and direction stay as they are.
		/// </summary>
		public override void RandomValues()
		{
			this.info.Int3 = 100 + Utility.Rand(this.rand, 201);
			this.info.Int4 = 40 + Utility.Rand(this.rand, 21);
		}

		#endregion

		#region Clone

		public override IFilter Clone()
        {
            return this.info.Clone(new Rainbow());
        }

        #endregion

        #region SetParam, GetParamName

        public override int GetParamCount()
        {
            return 12;
        }

		public override int GetParamMainIndex()
		{
			return 6;
		}

		public override void SetParam(int index)
        {
			// Each preset index steps the size by 10 percent. Index 0 gives 200, index 11 (the
			// last of 12) gives 310, and main index 6 gives 260.
			this.info.Int3 = 200 + 10 * index;
		}

        public override string GetParamName(int language, int index)
        {
            // SetParam runs first so the label describes the value this preset applies, which also
            // leaves info changed.
            this.SetParam(index);
			return this.info.TextInt1(language, 3);
        }

        #endregion

        #region Constructor, Init

        private MCGradient mcGradient = new MCGradient();

		public Rainbow()
            : base()
        {
            Init();
        }

        #endregion

        #region Rainbow

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
			int w = srcImg.Width;
			int h = srcImg.Height;
			float ypos = (float)h * (float)info.Int2 / 100F;
			float ratio = (float)info.Int3 / 100F;
			// Size is the Int3 percentage of the longer side. Example: an 800 by 600 image with
			// Int3 200 gives 1600, and Int2 60 puts the horizon at 360. The square's top is then
			// 360 minus 640, or -280.
			float rainbowsize = Math.Max(ratio * w, ratio * h);

			Bitmap dstImg = MyImage.NewImage(srcImg);

			Graphics g = Graphics.FromImage(dstImg);
			// With Bool1 set the square is mirrored: its right edge sits Int1 percent in from the
			// right side. With Int1 25 on an 800-wide image, its left edge lands at 600 minus
			// 1600.
			if (info.Bool1)
				mcGradient.Draw(g, new RectangleF((float)w * (float)(100 - info.Int1) / 100F - rainbowsize, ypos - rainbowsize * 4 / 10, rainbowsize, rainbowsize));
			else
				mcGradient.Draw(g, new RectangleF((float)w * (float)info.Int1 / 100F, ypos - rainbowsize * 4 / 10, rainbowsize, rainbowsize));

			g.Dispose();
			g = null;

			// In 32bpp ARGB the bytes of each pixel are blue, green, red and alpha, so src[3] is
			// alpha. offset skips any stride padding at the end of each row.
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int offset = data.Stride - w * 4;
			byte* src = (byte*)data.Scan0.ToPointer();

			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					if (y > ypos)
						src[3] = 0;

					src += 4;
				}
				src += offset;
			}
			dstImg.UnlockBits(data);


			// Blurring after the cut softens the hard horizon edge.
			GaussianBlur gauss = new GaussianBlur(75);
			gauss.Apply(ref dstImg);

			Bitmap img = (Bitmap)srcImg.Clone();

			g = Graphics.FromImage(img);
			// At 100 the overlay is drawn unchanged; lower values are drawn through attributes
			// built from Int4.
			if (info.Int4 == 100)
			{
				g.DrawImage(dstImg, 0, 0);
			}
			else
			{
				ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(info.Int4);
				g.DrawImage(dstImg, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, imageAttributes);
				imageAttributes.Dispose();
				imageAttributes = null;
			}
			g.Dispose();
			g = null;

			Utility.DisposeImage(ref dstImg);
			return base.ApplyBrush(srcImg, img);
		}

        #endregion
    }

    #endregion
}
