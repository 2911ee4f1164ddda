/*
 * Enlarges an image with a border on each side, filled with a plain color, mirrored edge strips or
 * a stretched copy, as GalleryWrapType selects. The border sizes and type are kept in private
 * fields, while the fill color is kept in info.Color1. Save and Open turn these four values into a
 * separator-joined string and back. Clone copies a filter through that round trip. Apply reads the
 * fields directly, so any change made through the properties takes effect on the next call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class GalleryWrap : Filter
    {
        private int horizontalPixels;
        private int verticalPixels;
        private GalleryWrapType galleryWrapType;

        public override void Init()
        {
            effectType = EffectType.GalleryWrap;
            HorizontalPixels = 360;
            VerticalPixels = 360;
            GalleryWrapType = GalleryWrapType.Fill;
            FillColor = Color.FromArgb(255, 255, 255);
        }

        /// <summary>
        /// Because Clone goes through Save and Open, any value those two methods do not store is
        /// lost in the copy.
        /// </summary>
        public override IFilter Clone()
        {
            GalleryWrap g = new GalleryWrap();
            string s = Save();
            g.Open(s);
            return g;
        }

        public override void Open(string file)
        {
            // Open expects the order that Save writes: horizontal pixels, vertical pixels, the
            // type as an integer, then the color. int.Parse throws on a malformed entry.
            string[] s = filterIO.Split(file);
            int i = 0;
            HorizontalPixels = int.Parse(s[i++]);
            VerticalPixels = int.Parse(s[i++]);
            GalleryWrapType = (GalleryWrapType)int.Parse(s[i++]);
            FillColor = filterIO.StringToColor(s[i++]);
        }

        public override string Save()
        {
            return filterIO.SaveInt3(HorizontalPixels, VerticalPixels, (int)GalleryWrapType) + filterIO.SEPERATOR + filterIO.SaveColor1(FillColor);
        }

        public override int GetParamCount()
        {
            return 12;
        }

        public override void SetParam(int index)
        {
            // The 12 presets give equal borders of 5, 10 and so on up to 60 pixels, always in Fill
            // mode.
            HorizontalPixels = VerticalPixels = 5 + 5 * index;
            GalleryWrapType = GalleryWrapType.Fill;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            // The returned name is the same for every index; only the settings that SetParam
            // applies differ.
            return LP.Text(language, LanguageItem.IP_Pixels) + " = " + LP.Text(language, LanguageItem.Fill);
        }

        public GalleryWrap()
        {
            Init();
        }

        public int HorizontalPixels
        {
            get
            {
                return horizontalPixels;
            }

            set
            {
                horizontalPixels = value;
            }
        }

        public int VerticalPixels
        {
            get
            {
                return verticalPixels;
            }

            set
            {
                verticalPixels = value;
            }
        }

        public GalleryWrapType GalleryWrapType
        {
            get
            {
                return galleryWrapType;
            }

            set
            {
                galleryWrapType = value;
            }
        }

        public Color FillColor
        {
            get
            {
                return info.Color1;
            }

            set
            {
                info.Color1 = value;
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Negative sizes, or both sizes zero, return an unchanged copy, so the caller still
            // receives a new bitmap.
            if (horizontalPixels < 0 || verticalPixels < 0 || (horizontalPixels == 0 && verticalPixels == 0))
            {
                return (Bitmap)srcImg.Clone();
            }

            int srcWidth = srcImg.Width;
            int srcHeight = srcImg.Height;
            // Mirroring can only copy as many columns or rows as the source has, so each border is
            // capped at the image size. For example, 400x300 with 360 and 360 gives padX 360, padY
            // 300 and a 1120x900 canvas.
            int padX = Math.Min(srcWidth, horizontalPixels);
            int padY = Math.Min(srcHeight, verticalPixels);

            Bitmap tmpImage = null;
            Rectangle dstRect = new Rectangle(padX, padY, srcWidth, srcHeight);

            // Blur shares this branch, but the mirrored strips below are drawn only for Fill, so a
            // Blur border keeps the fill color.
            if (galleryWrapType == GalleryWrapType.Fill || galleryWrapType == GalleryWrapType.Blur)
            {
                tmpImage = MyImage.NewImage(srcImg, srcWidth + 2 * padX, srcHeight + 2 * padY, info.Color1);
                MyImage.Clear(tmpImage, dstRect);

                Graphics g = Graphics.FromImage(tmpImage);
                g.DrawImage(srcImg, dstRect, 0, 0, srcWidth, srcHeight, GraphicsUnit.Pixel);

                if (galleryWrapType == GalleryWrapType.Fill)
                {
                    Bitmap strip;

                    // The leftmost padX columns, flipped horizontally, go into the left border,
                    // and the rightmost columns, flipped, go into the right border. Each edge
                    // therefore reflects outward, and the four corners keep the fill color.
                    if (padX > 0)
                    {
                        strip = srcImg.Clone(new Rectangle(0, 0, padX, srcHeight), srcImg.PixelFormat);

                        strip.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        g.DrawImage(strip, 0, padY);
                        Utility.DisposeImage(ref strip);

                        strip = srcImg.Clone(new Rectangle(srcWidth - padX, 0, padX, srcHeight), srcImg.PixelFormat);
                        strip.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        g.DrawImage(strip, srcWidth + padX, padY);
                        Utility.DisposeImage(ref strip);
                    }

                    if (padY > 0)
                    {
                        strip = srcImg.Clone(new Rectangle(0, 0, srcWidth, padY), srcImg.PixelFormat);
                        // Rotate180FlipX amounts to a vertical flip, so the top and bottom rows
                        // reflect upward and downward.
                        strip.RotateFlip(RotateFlipType.Rotate180FlipX);
                        g.DrawImage(strip, padX, 0);
                        Utility.DisposeImage(ref strip);

                        strip = srcImg.Clone(new Rectangle(0, srcHeight - padY, srcWidth, padY), srcImg.PixelFormat);
                        strip.RotateFlip(RotateFlipType.Rotate180FlipX);
                        g.DrawImage(strip, padX, srcHeight + padY);
                        Utility.DisposeImage(ref strip);
                    }
                }

                g.Dispose();
                g = null;
            }
            else if (galleryWrapType == GalleryWrapType.Stretch)
            {
                // Stretch resizes the whole image rather than adding a border, and it uses the
                // uncapped counts. For example, 400x300 with 360 each becomes 1120x1020.
                Resize resize = new Resize(srcWidth + 2 * horizontalPixels, srcHeight + 2 * verticalPixels, InterpolationMode.Bicubic);
                tmpImage = resize.Apply(srcImg);
            }
            else
            {
                tmpImage = (Bitmap)srcImg.Clone();
            }

            return tmpImage;
        }
    }
}
