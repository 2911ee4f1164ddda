using System;
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Skew deforms by pixel interpolation with skew parameter specified in Info.
	/// Supports fill color for outliers.
	/// 
	/// START DOCUMENTATION
	/// START USER
	/// You can upload horizontal or vertical skewing with this filter.
	/// For example you can give your image an artful snowfall effect.
	/// END USER
	/// START DEVELOPER
	/// :Filter types
	/// Make up
	/// END DEVELOPER
	/// START LANGUAGE
	/// :Language
	/// English          | Skew
	/// Magyar           | Döntés
	/// Nederlands       | Afschuiven
	/// Deutsch          | Neigung
	/// Français         | Parallèle
	/// Español          | Sesgo
	/// Svenska          | Skeva
	/// END LANGUAGE
	/// END DOCUMENTATION
	/// </summary>
	public class Skew : Filter
	{
		public Skew()
		{
			Init();
		}

		public Skew(int h, int v, Color color)
		{
			Init();
			info.Int1 = h;
			info.Int2 = v;
			info.Color1 = color;
		}

		public override void Init()
		{
			effectType = EffectType.Skew;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.HorizontalSkew, 0, -100, 100, LanguageItem.HorizontalSkewInfo, "%"),
				new IntParameter(LanguageItem.VerticalSkew, 0, -100, 100, LanguageItem.VerticalSkewInfo, "%"),
				new BoolParameter(LanguageItem.Transparency, false, LanguageItem.TransparencyInfo),
				null, new ColorParameter(LanguageItem.FillColor, Color.White, LanguageItem.FillColorInfo),
				null);
		}

		public override IFilter Clone()
		{
			return info.Clone(new Skew());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Both directions share one value, -100 to 90 in steps of 10.
			info.Int1 = info.Int2 = -100 + 10 * index;
		}
		
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		public System.Drawing.Color FillColor
		{
			get { return info.Color1; }
			set { info.Color1 = value; }
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int kh = info.Int1;
			int kv = info.Int2;
			// With no skew, a copy is returned so the caller always owns a new bitmap.
			if (kh == 0 && kv == 0) return (Bitmap)srcImg.Clone();
			
			int skewH = Math.Abs(kh);
			int skewV = Math.Abs(kv);
			
			Bitmap temp;
			// The canvas grows by the skew percentage, e.g. 200 px wide at 50% becomes 300 px,
			// leaving room for the sheared image.
			if (info.Bool1) temp = MyImage.NewImage(srcImg, srcImg.Width * (100 + skewH) / 100, srcImg.Height * (100 + skewV) / 100);
			else temp = MyImage.NewImage(srcImg, srcImg.Width * (100 + skewH) / 100, srcImg.Height * (100 + skewV) / 100, info.Color1);
			Graphics grp = Graphics.FromImage(temp);
			grp.DrawImage(srcImg, new Rectangle(0, 0, srcImg.Width, srcImg.Height), 0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
			grp.Dispose(); grp = null;
			int w = temp.Width;
			int h = temp.Height;
			double[,,] offsetMap = new double[w, h, 2];
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					double x2, y2;
					if (kh == 0) x2 = x;
					else if (kh < 0) x2 = x - (double)skewH * y * w / (100 + skewH) / h;
					else x2 = x - (double)skewH * (h - y) * w / (100 + skewH) / h;
					if (kv == 0) y2 = y;
					else if (kv < 0) y2 = y - (double)skewV * x * h / (100 + skewV) / w;
					else y2 = y - (double)skewV * (w - x) * h / (100 + skewV) / w;
					
					// Each target pixel samples a source position shifted in proportion to its
					// distance from one edge; the sign picks which edge stays fixed.
					offsetMap[x, y, 0] = x2 < 0 ? w + x2 : x2;
					// Negative sample positions wrap around to the opposite side of the canvas.
					offsetMap[x, y, 1] = y2 < 0 ? h + y2 : y2;
				}
			}
			
			Bitmap outputImg = Deform.OffsetFilterAntiAlias(temp, offsetMap, false);
			Utility.DisposeImage(ref temp);
			
			return ApplyBrush(srcImg, outputImg);
		}
	}
}
