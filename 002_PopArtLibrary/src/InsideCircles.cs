/*
 * Surrounds or overlays an image with concentric bands alternating between Color1 and Color2. Int1
 * gives the number of bands and Int2 the width of each. With Bool1 set, the bands are ellipses
 * stroked onto a copy of the image at its own size. Otherwise the canvas is enlarged and filled
 * with nested rectangles. The source is then drawn back into the middle, so the bands form a frame
 * around it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class InsideCircles : Filter
	{
		public override void Init()
		{
			this.info = new FilterInfo(this.effectType, true, true, true,
				new IntParameter(LanguageItem.Amount, 8, 1, 100, LanguageItem.units, ""),
				new IntParameter(LanguageItem.width, 10, 1, 200, LanguageItem.px, "px"),
				new BoolParameter(LanguageItem.AutoSize, this.effectType == EffectType.PopArt_InsideCircles2, LanguageItem.enlarge),				
				null,
				new ColorParameter(Color.Black, LanguageItem.color1),
				new ColorParameter(Color.White, LanguageItem.color2));											
		}
		public override void RandomValues()
		{
			// Random count starts at 4 and random band width at 2, plus Utility.Rand offsets.
			this.info.Int1 = 4 + Utility.Rand(rand, 7);
			this.info.Int2 = 2 + Utility.Rand(rand, 39);
			this.info.Color1 = ColorSpace.PMS.RandomColor(rand);
			this.info.Color2 = ColorSpace.PMS.GetLightColor(rand);
		}
		public override IFilter Clone()
		{												
			return info.Clone(new InsideCircles(effectType));				
		}		
		public override int GetParamCount()
		{			
			return 15;
		}
		public override void SetParam(int index)
		{			
			// Preset index 0 to 14 gives counts 4 to 18. The band width drops from 5 to 4 to 3 as
			// the count grows. Colours are re-randomised on every call, GetParamName included.
			this.info.Int1 = 4 + index;
			if(index < 5)
				this.info.Int2 = 5;
			else if(index < 10)
				this.info.Int2 = 4;
			else
				this.info.Int2 = 3;
			this.info.Color1 = ColorSpace.PMS.RandomColor(rand);
			this.info.Color2 = ColorSpace.PMS.GetLightColor(rand);
		}
		
		public override string GetParamName(int language, int index)
		{			
			SetParam(index);
			return info.TextInt12(language);			
		}		
		public InsideCircles(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}
		public InsideCircles(EffectType effectType, int count, int width, Color color1, Color color2) : base()
		{
			this.effectType = effectType;
			this.Init();
			this.info.Int1 = count;			
			this.info.Int2 = width;			
			this.info.Color1 = color1;
			this.info.Color2 = color2;
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			int count = this.info.Int1;
			int width = this.info.Int2;
			
			// Too many or too wide bands give an unchanged copy. For example, 100 × 20 = 2000 is
			// still drawn, but 100 × 21 is not.
			if(count * width > 2000) return (Bitmap)srcImg.Clone();
			Bitmap destImg = null;
			if(width == 0 || count == 0) 
				return (Bitmap)srcImg.Clone();
			if(this.info.Bool1)
				destImg = (Bitmap)srcImg.Clone();
			else
				destImg = MyImage.NewImage(srcImg, srcImg.Width + 2 * count * width, srcImg.Height + 2 * count * width);
			Graphics g = Graphics.FromImage(destImg);						
			if(this.info.Bool1)
			{
				Pen pen = new Pen(this.info.Color1, width);				
				// With j = 0, the ellipse box becomes li by li centred on the image, because x and
				// y are (size − li) / 2. Its size comes from li, which is computed from the image
				// width and height.
				double li = MyMath.Pythagoras(destImg.Width, destImg.Height);
				int x = (int)(destImg.Width - li) / 2;
				int y = (int)(destImg.Height - li) / 2;
				// The same rings are drawn twice, first with smoothing off and then again with
				// anti-aliasing on top.
				g.SmoothingMode = SmoothingMode.None;
				for(int i = 0; i < count; i++)
				{
					// Adding half the width centres the stroke on the path, so ring i covers band
					// i of thickness width.
					int j = i * width + width / 2;
					pen.Color = (i % 2 == 0) ? this.info.Color1 : this.info.Color2;
					g.DrawEllipse(pen, j + x, j + y, 
						destImg.Width - 2 * (j + x), destImg.Height - 2 * (j + y));
				}
				g.SmoothingMode = SmoothingMode.AntiAlias;
				for(int i = 0; i < count; i++)
				{
					int j = i * width + width / 2;
					pen.Color = (i % 2 == 0) ? this.info.Color1 : this.info.Color2;
					g.DrawEllipse(pen, j + x, j + y, 
						destImg.Width - 2 * (j + x), destImg.Height - 2 * (j + y));
				}
				pen.Dispose();
				pen = null;
			}
			else
			{				
				SolidBrush sb = new SolidBrush(this.info.Color1);				
				g.SmoothingMode = SmoothingMode.None;
				for(int i = 0; i < count; i++)
				{
					// Each rectangle is inset by j on all sides and painted over the previous one.
					// That leaves an outer frame of thickness width in each colour.
					int j = i * width;
					sb.Color = (i % 2 == 0) ? this.info.Color1 : this.info.Color2;
					g.FillRectangle(sb, j, j, destImg.Width - 2 * j, destImg.Height - 2 * j);										
				}
				Rectangle sr = new Rectangle(count * width, count * width, srcImg.Width, srcImg.Height);
				// The inner area at offset count × width is cleared before the source is drawn
				// into it at its original size.
				MyImage.Clear(destImg, sr);
				g.DrawImage(srcImg, sr);
				sb.Dispose();
				sb = null;
			}
			g.Dispose();
			g = null;
			return this.ApplyBrush(srcImg, destImg);
		}
	}
}
