/*
 * Draws a random shape with MCShape on a white canvas and mirrors it with KaleidoscopePattern. The
 * source supplies the canvas settings, and ApplyBrush then gets both the source and the result.
 * Int1 is the mirror count, Bool1 the mirror rotation, and List2 selects the shape. Outside
 * preview, images that are small enough are rendered at double size and then halved.
 */
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class RandomKaleidoscope : Filter
	{
		public RandomKaleidoscope() { Init(); }

		/// <summary>
		/// Both helpers hold randomized state set by RandomValues and reused by Apply. A new
		/// instance, such as one made by Clone, builds fresh helpers.
		/// </summary>
		MCShape mcShape = new MCShape();
		KaleidoscopePattern kaleidoscopePattern = new KaleidoscopePattern();

		public override void Init()
		{
			effectType = EffectType.kaleidoscopetype;
			info = new FilterInfo(effectType, false, true, true,
				new IntParameter(LanguageItem.quantity, 2, 1, 10, LanguageItem.number_of_mirrors, ""),
				null, null, null, null, null,
				new BoolParameter(LanguageItem.rotate_mirror, true, LanguageItem.rotate_in_a_mirror), null, null, null,null,
				null, null, null, null, null, null,
				null, new ListParameter(LanguageItem.shape, 7, 0, 8, LanguageItem.shape_type, ""), null ) ;
		}
		public override void RandomValues()
		{
			info.RandomValues(rand);
			// Replaces the randomized mirror count with 2 plus a roll below 2.
			info.Int1 = 2 + Utility.Rand(rand, 2);
			mcShape.RandomValues(true);
			mcShape.Background = true;
			kaleidoscopePattern.RandomValues();
		}
		public override IFilter Clone()
		{
			return info.Clone(new RandomKaleidoscope());
		}
		public override int GetParamCount()
		{
			return 36;
		}
		public override void SetParam(int index)
		{
			RandomValues();
			// Indices 0–17 use two mirrors with rotation, and 18–35 use three without. index % 9
			// cycles the shape, so index 20 gives three mirrors and shape 2.
			if (index < 18)
			{
				info.Int1 = 2;
				info.Bool1 = true;
				info.List2 =index % 9;
			}
			else
			{
				info.Int1 = 3;
				info.Bool1 = false;
				info.List2 =index % 9;
			}
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg;
			bool temp = false;
			// 4·w·h is the pixel count of the doubled canvas. A 3000×3000 image gives 36 M and
			// qualifies, while 4000×3000 gives exactly 48 M and does not.
			if (!isPreview && 4*srcImg.Width * srcImg.Height < 48000000)
			{
				dstImg = MyImage.NewImage(srcImg, 2*srcImg.Width, 2*srcImg.Height, Color.White);
				temp = true;
			}
			else
				dstImg = MyImage.NewImage(srcImg, Color.White);

			// The shape comes from List2, which SetParam also writes.
			mcShape.Type = mcShape.SHAPE_TYPE[info.List2];
			mcShape.Apply(ref dstImg);

			// The pattern reads its mirror count and rotation from its own info, so the settings
			// are copied across before each Apply.
			kaleidoscopePattern.info.Int2 = info.Int1 ;
			kaleidoscopePattern.info.Bool2 = info.Bool1 ;
			kaleidoscopePattern.Apply(ref dstImg);

			if (temp)
			{
				// Halving the doubled canvas returns exactly to the source size.
				Bitmap bmp = (new Resize(dstImg.Width/2, dstImg.Height/2, InterpolationMode.Bicubic)).Apply(dstImg);
				Utility.DisposeImage(ref dstImg);
				dstImg = bmp;
			}

			return ApplyBrush(srcImg, dstImg);
		}
	}
}
