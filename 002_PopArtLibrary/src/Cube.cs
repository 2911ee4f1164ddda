/*
 * Crops the largest centered square from the source and tiles it 2×2 on a canvas twice the
 * square's size. The result goes through the CubeMap image mapping, and both temporary bitmaps are
 * disposed before the mapped image is returned.
 */
using System;
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace PopArtLibrary
{
    public class Cube : Filter
    {
        public override void Init()
        {
            effectType = EffectType.Cube;
            info = new FilterInfo(effectType, false, false, true);
        }

        public override IFilter Clone()
        {
            // The FilterInfo settings are carried over onto a fresh instance.
            return info.Clone((IFilter)new Cube());
        }

        public Cube() : base()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int size = Math.Min(width, height);
            int startIndexX = 0;
            int startIndexY = 0;
            // Centres the crop on the longer side. Example: 800×600 gives size 600 and startIndexX
            // 100, so columns 100–699 are kept.
            if (width > height)
            {
                startIndexX = (width - size) / 2;
            }
            else if (height > width)
            {
                startIndexY = (height - size) / 2;
            }
            Bitmap srcImg2 = srcImg.Clone(new Rectangle(startIndexX, startIndexY, size, size),
                PixelFormat.Format32bppArgb);
            // The canvas is twice the square in each direction, with four identical copies drawn
            // at the four quarters.
            Bitmap bmp = MyImage.NewImage(srcImg, 2 * size, 2 * size);
            Graphics g = Graphics.FromImage(bmp);
            g.DrawImage(srcImg2, 0, 0, size, size);
            g.DrawImage(srcImg2, size, 0, size, size);
            g.DrawImage(srcImg2, 0, size, size, size);
            g.DrawImage(srcImg2, size, size, size, size);
            g.Dispose();
            g = null;

            MapImage fMap = new MapImage(EffectType.CubeMap);
            // The final look comes from the CubeMap mapping applied to the tiled canvas.
            Bitmap dstImg = fMap.Apply(bmp);

            Utility.DisposeImage(ref srcImg2);
            Utility.DisposeImage(ref bmp);

            return dstImg;
        }
    }

}
