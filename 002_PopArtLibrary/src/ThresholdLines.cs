/*
 * Turns the image into a two-tone graphic crossed by grid lines. It optionally applies an
 * edge-preserving blur, thresholds at Int1 into Color1 and Color2, overlays GridLines with spacing
 * Int2 in Color2, and finally copies the source alpha onto the result before brushing.
 */
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class ThresholdLines : Filter
	{
		public ThresholdLines() { Init(); }

		public override void Init()
		{
			effectType = EffectType.popart_thresholdlines;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.threshold, LanguageItem.auto_threshold),
				new IntParameter(LanguageItem.gridsize, 3, 1, 50, LanguageItem.grid_size_in_pixels, "px"),
				new BoolParameter(LanguageItem.smooth, true, LanguageItem.smooth_before_replacing),
				null,
				new ColorParameter(LanguageItem.line, Color.Black, LanguageItem.line_color),
				new ColorParameter(LanguageItem.background, Color.White, LanguageItem.background_color));
		}

		public override void RandomValues()
		{
			info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = ColorSpace.PMS.RandomColor(rand);
		}

		public override IFilter Clone()
		{
			return info.Clone(new ThresholdLines());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override int GetParamMainIndex()
		{
			return 9;
		}

		public override void SetParam(int index)
		{
			// The presets give thresholds 50 to 145 in steps of 5 with smoothing on. Each call
			// draws new random colours, so building a label also changes the colours.
			info.Int1 = 50 + 5*index;
			info.Bool1 = true;
			info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = ColorSpace.PMS.RandomColor(rand);
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		/// <summary>
		/// A single blur instance is reused by every Apply.
		/// </summary>
		EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			Threshold t = new Threshold(info.Int1, 255, info.Color1, info.Color2);
			Bitmap dstImg;

			// The blurred copy is thresholded in place. Without smoothing, Threshold returns a new
			// bitmap.
			if (info.Bool1)
			{
				dstImg = edgePreservingBlur.Apply(srcImg);
				t.Apply(ref dstImg);
			}
			else
				dstImg = t.Apply(srcImg);

			// Grid lines use Color2, the same colour as one of the two threshold tones.
			GridLines gl = new GridLines(info.Int2, info.Color2);
			gl.Apply(ref dstImg);

			CopyAlpha(srcImg, dstImg);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
