/*
 * Draws poster-style images built around one clip-art shape, chosen from clipArtItems by
 * clipIndex. Apply picks the rendering by effectType: two cut-out looks that show the photo
 * through a frame and the shape, three camera looks on a two-tone background, or a three-by-three
 * grid of colored tiles for the other types. Each shape path comes from
 * ShapeProvider.GetGraphicsPath, fitted into a target rectangle. The shared brushes and pen are
 * recolored on each call, and the selection is saved and restored as the item's name text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class TomSlaughter : Filter
    {
        #region Init

        /// <summary>
        /// Reusable drawing tools. Camera and DrawHats set their colors and the pen width before
        /// each use.
        /// </summary>
        private SolidBrush brush1 = new SolidBrush(Color.Black);
        private SolidBrush brush2 = new SolidBrush(Color.White);
        private Pen pen = new Pen(Color.Black, 5);

        public override void Init()
        {
            // Marks single-image preview only when info already exists; the constructors call this
            // before setting effectType.
            if (info != null)
            {
                info.previewSingle = true;
            }
        }

        /// <summary>
        /// Shape list. Clone creates a copy that shares this same list instance.
        /// </summary>
        public List<ClipArtItem> clipArtItems;

        /// <summary>
        /// Raw selection, which can be set out of range directly; ClipArtIndex clamps it on every
        /// read and write.
        /// </summary>
        public int clipIndex;

        public override void RandomValues()
        {
            // Does nothing without a list; otherwise it passes the item count to Utility.Rand.
            if (clipArtItems != null)
                clipIndex = Utility.Rand(rand, clipArtItems.Count);
        }

        public override IFilter Clone()
        {
            return new TomSlaughter(this);
        }

        public override void Open(string file)
        {
            // Only the first split value is used, as the clip-art name. A name that matches no
            // item keeps the current index.
            string[] values = filterIO.Split(file);
            ClipArtName = values[0];
        }

        public override string Save()
        {
            return ClipArtName;
        }

        public override int GetParamCount()
        {
            // Sixty presets, each selecting the clip at that index through ClipArtIndex. Past the
            // end they clamp to the last item, so with 10 items, presets 9 to 59 all show item 9.
            return 60;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            ClipArtIndex = index;
        }

        #endregion
        public TomSlaughter(EffectType effectType)
        {
            Init();
            this.effectType = effectType;
        }
        public TomSlaughter(TomSlaughter tomSlaughter)
        {
            // Copies type and selection and shares the list; the ClipArtIndex setter re-clamps the
            // copied index.
            Init();
            this.effectType = tomSlaughter.effectType;
            this.clipArtItems = tomSlaughter.clipArtItems;
            this.ClipArtIndex = tomSlaughter.ClipArtIndex;
        }

        public static bool IsTomSlaughter(EffectType type)
        {
            switch (type)
            {
                // Effect types this class renders. Slaughter00 and Slaughter02 take the tile-grid
                // path in Apply.
                case EffectType.Slaughter00:
                case EffectType.Slaughter02:
                case EffectType.CutOut1:
                case EffectType.CutOut2:
                case EffectType.Camera0:
                case EffectType.Camera1:
                case EffectType.Camera2:
                    return true;
            }
            return false;
        }

        public int ClipArtIndex
        {
            get
            {
                // Clamps into 0 .. Count - 1 when a list is present; without one, only the lower
                // bound applies. The getter writes the clamped value back to clipIndex.
                clipIndex = Math.Max(0, clipIndex);
                if (clipArtItems != null)
                    clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
                return clipIndex;
            }
            set
            {
                clipIndex = Math.Max(0, value);
                if (clipArtItems != null)
                    clipIndex = Math.Min(clipIndex, clipArtItems.Count - 1);
            }
        }

        public string ClipArtName
        {
            get
            {
                // The name is the font family and the character joined by one space, or empty when
                // there is no list.
                if (clipArtItems != null && this.ClipArtIndex < clipArtItems.Count)
                {
                    return this.clipArtItems[ClipArtIndex].fontFamily + " " + clipArtItems[ClipArtIndex].character;
                }
                else
                    return "";
            }
            set
            {
                if (clipArtItems != null)
                {
                    for (int i = 0; i < clipArtItems.Count; i++)
                    {
                        // The first item whose composed name equals the value wins.
                        if (clipArtItems[i].fontFamily + " " + clipArtItems[i].character == value)
                        {
                            this.ClipArtIndex = i;
                            break;
                        }
                    }
                }
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // With no list there is no shape, so a copy of the source is returned. Slaughter00,
            // Slaughter02 and any other type fall through to ApplySlaughter.
            if (clipArtItems == null) return srcImg.Clone() as Bitmap;
            if (effectType == EffectType.CutOut1)
                return CutOut1(srcImg);
            else if (effectType == EffectType.CutOut2)
                return CutOut2(srcImg);
            else if (effectType == EffectType.Camera0 || effectType == EffectType.Camera1 || effectType == EffectType.Camera2)
                return Camera(srcImg);
            else
                return ApplySlaughter(srcImg);
        }

        private Bitmap CutOut1(Bitmap srcImg)
        {
            Bitmap dstImg = srcImg.Clone() as Bitmap;
            Graphics g = Graphics.FromImage(dstImg);
            SolidBrush b1 = new SolidBrush(Color.White);
            TextureBrush b2 = new TextureBrush(srcImg);
            // Frame unit: a 25th of the shorter side, in integer division before conversion, and
            // at least 1. A 500 by 400 image gives 16.
            float line = Math.Max(1, Math.Min(dstImg.Width, dstImg.Height) / 25);
            float line2 = line;
            // The shape fills the area inset by three units on each side.
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, 3 * line, 3 * line2, dstImg.Width - 6 * line, dstImg.Height - 6 * line2, 0);

            g.SmoothingMode = SmoothingMode.None;
            // Layers are drawn in order: white background, then the photo inset by one unit, then
            // white inset by two units, leaving a one-unit photo ring, then the shape filled with
            // the photo. The TextureBrush is untransformed, so its tiles start at the canvas
            // origin and the photo shows at its own pixel positions.
            g.Clear(Color.White);

            g.FillRectangle(b2, line, line2, dstImg.Width - 2 * line, dstImg.Height - 2 * line2);

            g.FillRectangle(b1, 2 * line, 2 * line2, dstImg.Width - 4 * line, dstImg.Height - 4 * line2);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPath(b2, gp);

            g.Dispose();
            g = null;
            b1.Dispose();
            b1 = null;
            b2.Dispose();
            b2 = null;
            gp.Dispose();
            gp = null;

            return dstImg;
        }

        private Bitmap CutOut2(Bitmap srcImg)
        {
            // The grayscale copy becomes the result; colored photo appears only inside the shape.
            Bitmap texture = new Grayscale().Apply(srcImg);
            Bitmap mask = MyImage.NewImage(texture);
            // Here the unit is a float 25th of the shorter side, and the shape is inset by one
            // unit.
            int length = Math.Max(1, Math.Min(texture.Width, texture.Height));
            float line = length / 25f;
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, line, line, texture.Width - 2 * line, texture.Height - 2 * line, 0);

            Graphics g = Graphics.FromImage(mask);
            TextureBrush b2 = new TextureBrush(srcImg);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPath(b2, gp);
            g.Dispose();
            g = null;

            DropShadow dropShadow = new DropShadow();
            // Shadow settings grow with image size: a length of 400 gives 6, 6 and 60.
            dropShadow.info.Int1 = 4 + length / 200;
            dropShadow.info.Int2 = 4 + length / 200;
            dropShadow.info.Int3 = 40 + length / 20;
            // The position is read from the mask before the shadow is applied, and the shadowed
            // mask is drawn onto the grayscale image at the negated position.
            Point position = dropShadow.OrgImagePosition(mask);
            dropShadow.Apply(ref mask);

            g = Graphics.FromImage(texture);
            g.DrawImage(mask, -position.X, -position.Y);
            g.Dispose();
            g = null;

            Utility.DisposeImage(ref mask);
            b2.Dispose();
            b2 = null;
            gp.Dispose();
            gp = null;

            return texture;
        }

        private Bitmap Camera(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // The lower band starts at height / 2. With an odd height such as 301 it covers rows
            // 150 to 300, which is 151 rows.
            int y0 = height / 2;
            Bitmap dstImg = srcImg.Clone() as Bitmap;
            Graphics g = Graphics.FromImage(dstImg);

            g.SmoothingMode = SmoothingMode.None;

            // Each camera type sets a background color, a lower-band color in brush1 and a shape
            // fill in brush2.
            if (effectType == EffectType.Camera0)
            {
                g.Clear(Color.FromArgb(0, 118, 190));
                this.brush1.Color = Color.FromArgb(255, 40, 0);
                this.brush2.Color = Color.White;
            }
            else if (effectType == EffectType.Camera1)
            {
                g.Clear(Color.FromArgb(255, 213, 12));
                this.brush1.Color = Color.FromArgb(255, 61, 25);
                this.brush2.Color = Color.FromArgb(107, 110, 117);
            }
            else if (effectType == EffectType.Camera2)
            {
                g.Clear(Color.FromArgb(44, 206, 133));
                this.brush1.Color = Color.FromArgb(255, 160, 0);
                this.brush2.Color = Color.White;
            }

            g.FillRectangle(brush1, 0, y0, width, height - y0);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            int x00 = width / 10;
            int y00 = height / 10;
            // The shape is inset by a tenth of the size on each side, filled, then outlined with
            // the black pen. The pen width is (width + height) / 200 but at least 1, for example 7
            // for 800 by 600.
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, x00, y00, width - 2 * x00, height - 2 * y00, 0);
            pen.Width = Math.Max(1, (width + height) / 200);
            pen.LineJoin = LineJoin.Round;
            g.FillPath(brush2, gp);
            g.DrawPath(pen, gp);

            gp.Dispose();
            gp = null;
            g.Dispose();
            g = null;

            return dstImg;
        }

        private Bitmap ApplySlaughter(Bitmap srcImg)
        {
            // Utility.MaxImageSize gives the tile size; the canvas is three tiles wide and three
            // high, and starts white.
            Size dstSize = Utility.MaxImageSize(srcImg.Width, srcImg.Height, 3, 3);
            int dstWidth = dstSize.Width;
            int dstHeight = dstSize.Height;
            Bitmap dstImage = MyImage.NewImage(srcImg, dstWidth * 3, dstHeight * 3, Color.White);
            Graphics g = Graphics.FromImage(dstImage);
            Color blue = Color.FromArgb(71, 107, 178);
            Color gray = Color.FromArgb(205, 205, 205);
            // Each of the nine DrawHats calls fills one tile, left to right and then top to
            // bottom, with a background and a shape color. Slaughter00 has its own palette; every
            // other type uses the second one.
            if (effectType == EffectType.Slaughter00)
            {
                Color orange = Color.FromArgb(229, 92, 45);
                Color yellow = Color.FromArgb(247, 234, 17);

                DrawHats(g, orange, gray, 0 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, gray, orange, 1 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, Color.FromArgb(132, 204, 193), orange, 2 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);

                DrawHats(g, Color.Black, blue, 0 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, yellow, Color.Black, 1 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, orange, Color.FromArgb(178, 178, 178), 2 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);

                DrawHats(g, blue, Color.Black, 0 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, Color.FromArgb(234, 152, 34), blue, 1 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, Color.Black, Color.White, 2 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);
            }
            else
            {
                Color rusty = Color.FromArgb(204, 102, 52);
                Color yellow2 = Color.FromArgb(246, 221, 98);

                DrawHats(g, Color.Black, blue, 0 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, Color.FromArgb(143, 191, 152), gray, 1 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, yellow2, blue, 2 * dstWidth, 0 * dstHeight, dstWidth, dstHeight);

                DrawHats(g, Color.White, Color.Black, 0 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, rusty, Color.White, 1 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, Color.Black, Color.White, 2 * dstWidth, 1 * dstHeight, dstWidth, dstHeight);

                DrawHats(g, Color.FromArgb(178, 178, 178), blue, 0 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, yellow2, rusty, 1 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);
                DrawHats(g, blue, gray, 2 * dstWidth, 2 * dstHeight, dstWidth, dstHeight);

            }

            g.Dispose();

            return dstImage;
        }

        private void DrawHats(Graphics g, Color c1, Color c2, int x, int y, int w, int h)
        {
            // Fills the tile at (x, y) with c1 and draws the shape, inset by a tenth of the tile,
            // in c2. Errors are shown through MyMsgBox.ErrorBoxDev and swallowed, so the remaining
            // tiles are still drawn.
            try
            {
                // The background is filled without antialiasing; only the shape is antialiased.
                g.SmoothingMode = SmoothingMode.None;
                this.brush1.Color = c1;
                g.FillRectangle(this.brush1, x, y, w, h);

                g.SmoothingMode = SmoothingMode.AntiAlias;
                int x00 = w / 10;
                int y00 = h / 10;
                GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, x + x00, y + y00, w - 2 * x00, h - 2 * y00, 0);
                this.brush2.Color = c2;
                g.FillPath(this.brush2, gp);
                gp.Dispose();
                gp = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
}
