/*
 * Builds a framed two-colour poster from the source image. The source is thresholded into the text
 * and background colours and centred on a white canvas 20% larger. Two stored Shape presets then
 * run over an inset copy, and that result is drawn back with pure red keyed out. A final Shape
 * pass outlines the canvas, and the outcome goes to ApplyBrush with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
    public class CocaCola2 : Filter
    {
        public override void Init()
        {
            effectType = EffectType.CocaCola;
            info = new FilterInfo(effectType,false,false,true,
                new IntParameter(LanguageItem.Threshold,LanguageItem.Level),null,null,null,
                new ColorParameter(LanguageItem.Text,Color.Red,LanguageItem.Color1),
                new ColorParameter(LanguageItem.Background,Color.White,LanguageItem.Color2));
        }
        public override IFilter Clone()
        {
            return info.Clone(new CocaCola2());
        }
        public override int GetParamCount()
        {
            // Twenty presets; SetParam maps index i to a threshold level of 50 + 5*i, so index 10
            // gives 100.
            return 20;
        }
        //此类滤镜参数不能用GetParam了
        //因为得到的文字可能会随参数增加
        public override void SetParam(int index)
        {
            //Level：50-150
            info.Int1 = 50 + 5 * index;
        }
        public override String GetParamName(int language, int index)
        {
            // SetParam writes the preset level into info before the text is built, so this call
            // changes the filter's current threshold as a side effect.
            SetParam(index);
            return info.TextInt1(language,1);
        }
        public CocaCola2()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // For a 1000x500 source the canvas is 1200x600, which leaves a 10% margin on each side
            // for the centred image drawn below.
            Bitmap input = MyImage.NewImage(srcImg,(int)(srcImg.Width*1.2),(int)(srcImg.Height*1.2));
            //首先得到边框
            //1. 阈值
            Threshold th = new Threshold((byte)info.Int1,255,info.Color1,info.Color2);
            Bitmap border = th.Apply(srcImg);
            th.Dispose();
            th = null;

            Graphics g = Graphics.FromImage(input);
            g.Clear(Color.White);
            g.DrawImage(border,new Rectangle((int)(0.1*srcImg.Width),(int)(0.1*srcImg.Height),srcImg.Width,srcImg.Height),
                0,0,srcImg.Width - 1,srcImg.Height,GraphicsUnit.Pixel);
            Utility.DisposeImage(ref border);

            // Two percent of the larger canvas side, so a 1200x600 canvas gives max(24,12) = 24.
            int thickness = (int)Math.Max(0.02*input.Width,0.02*input.Height);
            //边框本身厚度也应该占2%
            border = MyImage.NewImage(input,input.Width - 2*thickness,input.Height - 2*thickness);

            //然后得到abstract classification
            Shape shape = new Shape();
            shape.Open(40);
            // The first preset's output feeds the second pass, so the order of these two Apply
            // calls matters.
            Bitmap img1 = shape.Apply(border);
            shape.Open(41);
            shape.Border = false;//不得不添加这一条，否则_TARGET到内存不会转换
            Utility.DisposeImage(ref border);
            border = shape.Apply(img1);
            Utility.DisposeImage(ref img1);

            //然后进行alpha blending
            ImageAttributes imgAttr = new ImageAttributes();
            // Only pixels exactly equal to red become transparent, so the white canvas and
            // threshold image show through them.
            imgAttr.SetColorKey(Color.Red,Color.Red);
            g.DrawImage(border,new Rectangle(thickness,thickness,border.Width,border.Height),0,0,
                border.Width,border.Height,GraphicsUnit.Pixel,imgAttr);
            imgAttr.Dispose();
            imgAttr = null;

            //增加边框 
            shape.Border = true;
            shape.Fill = false;
            shape.BorderWidth = 1 + thickness/2;
            // The shape size is scaled by the inset-to-canvas ratio for the outline pass over the
            // full canvas, e.g. Width 100 with 1152/1200 gives 96 + 1 = 97.
            shape.Width = shape.Width*border.Width/input.Width + 1;
            shape.Height = shape.Height*border.Height/input.Height + 1;
            Utility.DisposeImage(ref border);
            border = shape.Apply(input);

            Utility.DisposeImage(ref input);

            shape.Dispose();
            shape = null;
            g.Dispose();
            g = null;
            // The outlined canvas is blended with the original through ApplyBrush; the temporary
            // canvas was already disposed.
            return ApplyBrush(srcImg,border);
        }
    }
}
