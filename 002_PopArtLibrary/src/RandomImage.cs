/*
 * Builds a random picture the size of the source: two InsideCircles patterns in random PMS colours
 * are layered, then bent by Waves, and for DOT_PATTERN a thresholded copy of the source is laid on
 * top. The circle and wave filters are created on the first Apply and kept, so later calls reuse
 * the same colours, counts and wave settings, and only the circle size is worked out again for the
 * new dimensions. The result goes through ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D ;
using System.Drawing.Imaging ;
using FotoviewLibrary ;

namespace PopArtLibrary
{
	public class RandomImage : Filter
	{
		InsideCircles insideCircles1 ;
		InsideCircles insideCircles2 ;
		Waves wave ;

		public override void Init ()
		{
			info = new FilterInfo (effectType, false, false, true,
				new IntParameter (LanguageItem.COLOR_1, LanguageItem.LEVEL),
				new BoolParameter (LanguageItem.DOUBLE_COLOR, false, LanguageItem.NONE),
				(BoolParameter) null,
				new ColorParameter (Color.Black, LanguageItem.BLACK),
				(ColorParameter) null);
		}

		public override void RandomValues ()
		{
			info.RandomValues (rand);
			info.Int1 = Utility.Rand (rand, 101) ;
			info.Int2 = 5 + Utility.Rand (rand, 196) ;
			// Int3 is nonzero only when the first draw falls below 25.
			info.Int3 = Utility.Rand (rand, 100) < 25 ? Utility.Rand (rand, 51) : 0 ;
			info.Bool1 = (effectType == EffectType.RANDOM_DOTS ? Utility.Rand (rand, 2) == 0 : false) ;
		}

		public override IFilter Clone ()
		{
			return info.Clone (new RandomImage (effectType)) ;
		}

		public RandomImage (EffectType effectType)
		{
			this.effectType = effectType ;
			Init () ;
		}

		public override Bitmap Apply (Bitmap srcImg)
		{
			int w = srcImg.Width ;
			int h = srcImg.Height ;
			base.CheckColor (1) ;

			Bitmap img = null ;
			Bitmap t = null ;
			if (effectType == EffectType.DOT_PATTERN)
			{
				// Bool1 swaps which side of the threshold gets Color1 and which gets tpcColor, and
				// the tpcColor pixels are keyed out when t is drawn on.
				Threshold threshold = new Threshold ((byte) info.Int1, 255, (info.Bool1 ? tpcColor : info.Color1), (info.Bool1 ? info.Color1 : tpcColor)) ;
				t = threshold.Apply (srcImg) ;
				threshold.Dispose () ;
				threshold = null ;
			}

			img = MyImage.NewImage (srcImg, w, h) ;

			if (insideCircles1 == null)
			{
				Color color1 = ColorSpace.PMS.RandomColor (rand) ;
				Color color2 = ColorSpace.PMS.RandomColor (rand) ;
				int count = 4 + Utility.Rand (rand, 9) ;
				// The ring size divides half the diagonal by count: for 800x600 with count 5, the
				// diagonal is 1000 and size is 100.
				int size = (int) Math.Floor (MyMath.Pythagoras (w, h) / (2*count)) ;
				insideCircles1 = new InsideCircles (EffectType.INSIDE_CIRCLES, count, size, color1, color2) ;
				count = Utility.Rand (rand, 9) ;
				// This second pattern's count may be 0.
				insideCircles2 = new InsideCircles (EffectType.INSIDE_CIRCLES, count, size, ColorSpace.PMS.RandomColor (rand), ColorSpace.PMS.RandomColor (rand)) ;
			} else
			{
				insideCircles1.info.Int2 = (int) Math.Floor (Math.Sqrt (w*w + h*h) / (2*insideCircles1.info.Int1)) ;
				if (insideCircles2 != null)
				{
					insideCircles2.info.Int2 = insideCircles1.info.Int2 ;
				}
			}
			MyImage.Clear (img, insideCircles1.info.Color1) ;
			Bitmap dummy = insideCircles1.Apply (img) ;
			if (insideCircles2 != null)
			{
				insideCircles2.Apply (ref dummy) ;
			}

			if (wave == null)
			{
				// The wave settings scale with the square root of the area relative to 800x600, so
				// a 1600x1200 image gives k = 2.
				double k = Math.Sqrt (h*(double) w/800/600) ;
				int div1 = (int) ((20 + Utility.Rand (rand, 100))*k) ;
				int div2 = (int) ((20 + Utility.Rand (rand, 100))*k) ;
				int amplitude1 = (int) ((200 + Utility.Rand (rand, 100))*k) ;
				int amplitude2 = (int) ((200 + Utility.Rand (rand, 100))*k) ;
				wave = new Waves (div1, div2, amplitude1, amplitude2) ;
			}
			Bitmap rslt = wave.Apply (dummy) ;
			Utility.DisposeImage (ref img) ;
			Utility.DisposeImage (ref dummy) ;

			if (effectType == EffectType.DOT_PATTERN && t != null)
			{
				ImageAttributes imageAttr = new ImageAttributes () ;
				// The colour key makes tpcColor pixels of t transparent, so only its other
				// threshold colour covers the waves.
				imageAttr.SetColorKey (tpcColor, tpcColor) ;
				Graphics g = Graphics.FromImage (rslt) ;
				g.SmoothingMode = SmoothingMode.AntiAlias ;
				g.DrawImage (t, new Rectangle (0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, imageAttr) ;
				g.Dispose () ;
				g = null ;
				imageAttr.Dispose () ;
				imageAttr = null ;
				Utility.DisposeImage (ref t) ;
			}

			return ApplyBrush (srcImg, rslt) ;
		}
	}
}
