/*
 * Builds a painterly look in three steps: a Psychedelic filter with fixed settings, an
 * oil-painting pass, and an HSL correction whose hue shift is Int1. Only the hue shift comes from
 * info; the first two filters are created anew on every call.
 */
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Impressionism.
	/// Based on the Photoshop action by Unknown.
	/// </summary>
	public class Impressionism : Filter
	{
		private HSLCorrection hslCorrection = new HSLCorrection();

		public Impressionism()
		{
 			Init();
		}

		public override void Init()
		{
			effectType = EffectType.Impressionism;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.HueChange, 30, -180, 180, LanguageItem.HueChangeInfo, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Impressionism());
		}

		public override int GetParamCount()
		{
			return 24;
		}

		public override void SetParam(int index)
		{
			// Index 0 gives -180, and each step adds 15, so the 24 presets run up to 165.
			info.Int1 = -180 + 15 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			hslCorrection.info.Int1 = info.Int1;
			Psychedelic psychedelic = new Psychedelic(50, 24);
			Bitmap temp = psychedelic.Apply(srcImg);
			OilPainting oilPainting = new OilPainting(2, 50);
			oilPainting.Apply(ref temp);
			hslCorrection.Apply(ref temp);
			return ApplyBrush(srcImg, temp);
		}
	}
}
