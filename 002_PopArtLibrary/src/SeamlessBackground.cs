/*
 * Builds a tiled wallpaper from the image. The source is shrunk to a tile, SeamlessTile makes its
 * edges match using the horizontal and vertical shift percentages, and the tile is repeated in a
 * grid of xRepeats by yRepeats. The grid goes to ApplyBrush with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class SeamlessBackground : Filter
    {
        public override void Init()
        {
            effectType = EffectType.SeamlessBackground;
            info = new FilterInfo(effectType,false,false,true,
                new IntParameter(LanguageItem.HorizontalShift,20,0,50,LanguageItem.Percent,"%"),
                new IntParameter(LanguageItem.VerticalShift,20,0,50,LanguageItem.Percent,"%"),
                new IntParameter(LanguageItem.xRepeats,4,1,100,LanguageItem.Times,""),
                new IntParameter(LanguageItem.yRepeats,4,1,100,LanguageItem.Times,""));
        }
        public override IFilter Clone()
        {
            return info.Clone(new SeamlessBackground());
        }
        public override int GetParamCount()
        {
            // Twelve presets: index i sets both shifts to 20% and both repeat counts to i + 1, so
            // index 3 gives a 4x4 grid.
            return 12;
        }
        public override void SetParam(int index)
        {
            info.Int1 = info.Int2 = 20;
            info.Int3 = info.Int4 = 1 + index;
        }
        public override String GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt2(language,3,4);
        }

        /// <summary>
        /// One tile filter per instance, reused on every Apply; its two shift values are
        /// overwritten from this filter's settings before each use.
        /// </summary>
        SeamlessTile seamlessTile = new SeamlessTile();

        public SeamlessBackground()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
             int imgWidth = srcImg.Width;
            int imgHeight = srcImg.Height;

            Bitmap input;
            int xRepeats = info.Int3;
            int yRepeats = info.Int4;
            seamlessTile.info.Int1 = info.Int1;
            seamlessTile.info.Int2 = info.Int2;
            // Tile side is 4*size/(xRepeats + yRepeats) in integer division, so an 800-pixel-wide
            // source with the default 4 and 4 gives 200-pixel tiles and a grid 800 wide.
            Resize resize = new Resize(4*imgWidth/(xRepeats + yRepeats),4*imgHeight/(xRepeats + yRepeats),
                InterpolationMode.Bicubic);
            Bitmap img = resize.Apply(srcImg);
            input = seamlessTile.Apply(img);
            Utility.DisposeImage(ref img);
            
            // The grid is sized from the bitmap SeamlessTile returned, not from the resize target,
            // so tiles always fit edge to edge.
            int trueWidth = input.Width;
            int trueHeight = input.Height;

            Bitmap target = MyImage.NewImage(srcImg,xRepeats*trueWidth,yRepeats*trueHeight);
            //不需要alpha blending，则光标放在哪就是哪了
            //即最终与原图大小不一致
            //处理过之后自然与原来正确合并

            Graphics g = Graphics.FromImage(target);
            g.SmoothingMode = SmoothingMode.None;
            for(int i = 0;i < xRepeats;i++)
            {
                for(int j = 0;j < yRepeats;j ++)
                {
                    // Tile (i, j) goes at column i and row j, each at an exact multiple of the
                    // tile size, leaving no gaps or overlap.
                    g.DrawImage(input,i*trueWidth,j*trueHeight,trueWidth,trueHeight);
                }
            }
            Utility.DisposeImage(ref input);
            return ApplyBrush(srcImg,target);
        }
    }
}
