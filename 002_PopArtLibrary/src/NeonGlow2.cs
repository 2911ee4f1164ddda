/*
 * Renders a grid of Width by Height copies of an image and tiles them into one bitmap. Each copy
 * is tinted a different color by one shared UnsharpMask created with EffectType.NeonGlow. Settings
 * round-trip through a separator-joined string: Save writes the 400 grid colors and then width,
 * height, amount and invert, and Open reads them back in that order, which Clone relies on. Apply
 * can invert the input, shrinks it to respect MaxImageSize, then runs the shared filter once per
 * cell, changing its Color1 each time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using FotoviewLibrary;

namespace PopArtLibrary
{
    #region Neon Glow

    public class NeonGlow2 : Filter
    {
        #region Variables

        /// <summary>
        /// The color grid is always the full 20 by 20, whatever Width and Height are, so Save and
        /// Open handle 400 colors each time.
        /// </summary>
        private const int MAX_SIZE = 20;
        public Color[, ] colors = new Color[MAX_SIZE, MAX_SIZE];
        /// <summary>
        /// This is an upper bound on output pixels, and 0 means no limit. Open resets it to 0, so a
        /// clone never inherits it.
        /// </summary>
        private int maxImageSize;
        private int w;
        private int h;
        private bool invert;

        #endregion

        #region Init

        public override void Init()
        {
            this.effectType = EffectType.NeonGlow2;
            
            // The neonglow field initializer runs before the constructor body calls Init, so
            // neonglow exists here. Init resets only scalars and leaves the color grid untouched.
            this.neonglow.Init();
            this.Width = 2;
            this.Height = 2;
            this.Invert = false;
            this.MaxImageSize = 0;
        }

        #endregion

        #region Clone

        public override IFilter Clone()
        {
            NeonGlow2 neonglow = new NeonGlow2();
            string saveStr = this.Save();
            neonglow.Open(saveStr);

            return neonglow;
        }

        #endregion

        #region Open, Save

        /// <summary>
        /// Open expects exactly the layout Save produces: 400 colors row by row, then width,
        /// height, amount and invert.
        /// </summary>
        public override void Open(string file)
        {
            string[] strs = this.filterIO.Split(file);
            int index = 0;
            for (int i = 0; i < MAX_SIZE; i++)
            {
                for (int j = 0; j < MAX_SIZE; j++)
                {
                    this.colors[i, j] = this.filterIO.StringToColor(strs[index++]);
                }
            }

            this.Width = int.Parse(strs[index++]);
            this.Height = int.Parse(strs[index++]);
            this.Amount = int.Parse(strs[index++]);
            this.Invert = bool.Parse(strs[index++]);

            this.MaxImageSize = 0;
        }

        public override string Save()
        {
            string save = "";

            for (int i = 0; i < MAX_SIZE; i++)
            {
                for (int j = 0; j < MAX_SIZE; j++)
                {
                    save += this.filterIO.SaveColor1(this.colors[i, j]) + this.filterIO.SEPERATOR;
                }
            }

            save += this.filterIO.SaveInt3Bool1(this.Width, this.Height, this.Amount, this.Invert);

            return save;
        }

        #endregion

        #region Constructor

        private UnsharpMask neonglow = new UnsharpMask(EffectType.NeonGlow);

        public NeonGlow2()
        {
            this.Init();
            // RandomColors fills every cell, so each new instance gets a fresh light palette. When
            // Clone calls Open, that palette is overwritten.
            this.RandomColors();
        }

		#endregion

		#region Props

		[Description("Props_NeonGlow2_Width")]
		public int Width
        {
            get { return w; }
            set
            {
                // Values outside 1 to 20 are ignored without notice, which keeps the i and j used
                // in Apply inside the colors array.
                if (value >= 1 && value <= MAX_SIZE)
                {
                    w = value;
                }
            }
        }

		[Description("Props_NeonGlow2_Height")]
        public int Height
        {
            get { return h; }
            set
            {
                if (value >= 1 && value <= MAX_SIZE)
                {
                    h = value;
                }
            }
        }

		[Description("Props_NeonGlow2_Colors")]
		public void RandomColors()
        {
            for (int i = 0; i < MAX_SIZE; i++)
            {
                for (int j = 0; j < MAX_SIZE; j++)
                {
                    this.colors[i, j] = ColorSpace.PMS.GetLightColor(this.rand);
                }
            }
        }

		[Description("Props_NeonGlow2_Amount")]
		public int Amount
        {
            // Amount lives in the shared UnsharpMask's Int1, not in this class, so one value
            // applies to every tile.
            get { return this.neonglow.info.Int1; }
            set { this.neonglow.info.Int1 = value; }
        }

		[Description("Props_NeonGlow2_MaxImageSize")]
		public int MaxImageSize
        {
            get { return this.maxImageSize; }
            set { this.maxImageSize = value; }
        }

		[Description("Props_NeonGlow2_Invert")]
		public bool Invert
        {
            get { return this.invert; }
            set { this.invert = value; }
        }

        #endregion

        #region NeonGlow

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap img1, img2;
            bool t1 = false;
            bool t2 = false;

            if (this.invert)
            {
                Invert iv = new Invert();
                img1 = iv.Apply(srcImg);
                t1 = true;
            }
            else
            {
                img1 = srcImg;
            }

            // maxImageSize is a limit on output pixels, and 0 means no limit.
            if (this.maxImageSize != 0 && (long)this.w * img1.Width * this.h * img1.Height > this.maxImageSize)
            {
                // Both sides shrink, so the scale is the square root of limit over pixel count.
                // Example: Width and Height 2, a 1000 by 1000 input and a limit of 1,000,000 give
                // 4,000,000 pixels and scale 0.5. The cell is then 500 by 500 and the output 1000
                // by 1000.
                double scale = (float)Math.Sqrt((double)this.maxImageSize / ((double)this.w * img1.Width * this.h * img1.Height));

                Resize r = new Resize((int)(scale * img1.Width), (int)(scale * img1.Height), InterpolationMode.Bilinear);
                img2 = r.Apply(img1);

                t2 = true;
            }
            else
            {
                img2 = img1;
            }

            Bitmap dstImg = MyImage.NewImage(img2, img2.Width * this.w, img2.Height * this.h);
            Graphics g = Graphics.FromImage(dstImg);

            for (int i = 0; i < this.w; i++)
            {
                for (int j = 0; j < this.h; j++)
                {
                    // Each cell changes the shared filter's Color1 before applying it, so cells
                    // must be rendered one after another.
                    this.neonglow.info.Color1 = this.colors[i, j];
                    Bitmap img = this.neonglow.Apply(img2);
                    g.DrawImage(img, new Rectangle(i * img.Width, j * img.Height, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);

                    Utility.DisposeImage(ref img);
                }
            }

            g.Dispose();
            g = null;

            // Only intermediates made here are disposed. t1 and t2 keep the caller's srcImg from
            // being disposed when no invert or resize took place.
            if (t1)
            {
                Utility.DisposeImage(ref img1);
            }

            if (t2)
            {
                Utility.DisposeImage(ref img2);
            }

            return dstImg;
        }

        #endregion
    }

    #endregion
}
