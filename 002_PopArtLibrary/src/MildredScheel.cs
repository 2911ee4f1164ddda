/*
 * Paints a flat four-colour poster over a copy of the photo. It starts from a pink background,
 * then adds a yellow corner square and blue, purple and yellow polygons. Their vertices are scaled
 * from a 310 by 426 reference layout. A thresholded copy and an edge-filtered copy of the source
 * are then drawn on top, with pure white keyed out, so that only their dark pixels show. Int1 sets
 * both the threshold level and the ReplaceColor argument, and Bool1 is passed on to
 * GetThresholdImg. The painted clone and the source both go to ApplyBrush, which produces the
 * returned image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Covers album cover painting from Mildred Scheel
	/// Emulates conversion of photo to posterize representation
	/// Four colors :
	/// -) Yellow
	/// -) Pink
	/// -) Blue
	/// -) Purple
	/// </summary>
	public class MildredScheel : Filter
	{
		/// <summary>
		/// These helper filters are reused across calls, and Apply overwrites threshold's Int1 and
		/// Color1 every time it runs.
		/// </summary>
		private Threshold threshold = new Threshold();
		private Sobel sobel = new Sobel();
		
		private Color pink = Color.FromArgb(226, 160, 134);
		private Color blue = Color.FromArgb(40, 164, 220);
		private Color purple = Color.FromArgb(148, 76, 140);
		private Color yellow = Color.FromArgb(224, 210, 108);
		
		public override void Init()
		{
			effectType = EffectType.MildredScheel;
			info = new FilterInfo(
				effectType,	// EffectType
				false,		// Sizable
				false,		// Resizable
				true,		// UseBrush
				new IntParameter(LanguageItem.Threshold, LanguageItem.THLevel),	// Int1
				new BoolParameter(LanguageItem.Matts, false, LanguageItem.Matts2),	// Bool1
				null,
				null, null
			);
		}
		public override IFilter Clone()
		{
			return info.Clone(new MildredScheel());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}
		
		public override void SetParam(int index)
		{
			// GetParamCount allows indexes 0 to 19, which map to Int1 values 50 to 145 in steps of
			// 5; for example, index 4 gives 70.
			info.Int1 = 50+(5*index);
		}
		
		public override string GetParamName(int language, int index)
		{
			// As a side effect, building the label leaves Int1 set to this index's value.
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		
		public MildredScheel()
		{
			Init();
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			
			Bitmap img = (Bitmap)srcImg.Clone();
			
			Graphics g=Graphics.FromImage(img);
			g.Clear(pink);
			g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.None;
			
			SolidBrush br = new SolidBrush(yellow);
			// The yellow square's side is half the shorter edge, in the top-right corner; a 400 by
			// 300 image gets a square at x 250–400, y 0–150.
			int hypo = Math.Min(width,height)/2;
			g.FillRectangle(br,width-hypo,0, hypo, hypo);
			
			int DWidth = 310;
			int DHeight = 426;
			hypo = Math.Min(width,height);
			
			g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			// The x offsets scale with the shorter side and the y offsets with the height, against
			// the 310 by 426 reference size.
			int o1 = hypo*68/DWidth;
			int o2 = hypo*80/DWidth;
			int o3 = height*46/DHeight;
			int o4 = 0;
			int o5 = height*146/DHeight;
			
			// o6 is the smaller root of (x-o1)(x-o2) = o3(o5-o3), which places vertex (o6,o3) at a
			// right angle between (o1,0) and (o2,o5). At 310 by 426: val = 4600 - 5440 + 5476 =
			// 4636, so o6 = (int)(74 - 68.09) = 5. The integer division is applied before the
			// square root.
			double val = o3*(o5-o3)-o1*o2+(o1+o2)*(o1+o2)/4;
			int o6 = (int)(-Math.Sqrt(val)+(o1+o2)/2);
			
			Point[] points = new Point[]
			{
				new Point(o1, o4), new Point(o6, o3), new Point(o2, o5), new Point(0, height*374/DHeight), new Point(0, 0)
			};
			
			br.Color = blue;
			
			g.FillPolygon(br, points);
			
			// This purple triangle runs down the left edge and out along the bottom.
			points = new Point[]
			{
				new Point(0, height*216/DHeight), new Point(width*270/DWidth, height), new Point(0,height)
			};
			
			br.Color = purple;
			g.FillPolygon(br, points);
			
			points = new Point[]
			{
				new Point(width*68/DWidth, height), new Point(width*76/DWidth, height*362/DHeight),
				new Point(width*258/DWidth, height*382/DHeight), new Point(width*252/DWidth, height)
			};
			
			br.Color = yellow;
			
			g.FillPolygon(br, points);
			
			br.Dispose();
			
			// The threshold pass shares the poster's Int1 level and uses a near-black colour.
			threshold.info.Int1 = info.Int1;
			threshold.info.Color1 = Color.FromArgb(32,0,0);
			
			Bitmap thresholdImg = GetThresholdImg(srcImg, threshold, info.Bool1);
			Bitmap sobelImg = sobel.Apply(srcImg);
			ReplaceColor replaceColor = new ReplaceColor(Color.White, Color.White, info.Int1, false);
			replaceColor.Apply(ref sobelImg);
			
			// A white colour key makes pure white pixels transparent, so only the dark areas of
			// each overlay cover the painted shapes.
			ImageAttributes imgAttributes = MyGraphics.GetImageAttributes(70);
			imgAttributes.SetColorKey(Color.White, Color.White);
			// The source rectangle drops max(1, width/800) columns on the right and stretches the
			// rest to full width; for example, a 1600-pixel-wide image loses 2 columns.
			g.DrawImage(thresholdImg, new Rectangle(0, 0, img.Width, img.Height),
			            0, 0, thresholdImg.Width-Math.Max(1,thresholdImg.Width/800), thresholdImg.Height, GraphicsUnit.Pixel, imgAttributes);
			
			imgAttributes.Dispose();
			imgAttributes = MyGraphics.GetImageAttributes(95);
			imgAttributes.SetColorKey(Color.White, Color.White);
			// The edge image skips a 2-pixel border on the top and left and is drawn at almost 1:1
			// scale.
			g.DrawImage(sobelImg, new Rectangle(2, 2, sobelImg.Width-2, sobelImg.Height-2),
			            2, 2, sobelImg.Width-2-Math.Max(1,sobelImg.Width/800), sobelImg.Height-2, GraphicsUnit.Pixel, imgAttributes);
			
			// The temporary overlays are freed before returning; only img leaves this method.
			Utility.DisposeImage(ref thresholdImg);
			Utility.DisposeImage(ref sobelImg);
			
			imgAttributes.Dispose();
			imgAttributes = null;
			
			g.Dispose();
			g = null;
			
			return ApplyBrush(srcImg, img);
		}
	}
}
