/*
 * Gives an image a tiled, lit-grid look. The source is pixelated into squares of size Int1, random
 * cells are filled with bright or source-sampled colours, and black-and-white lines are drawn
 * along the cell edges. The result then runs through a fixed chain of helper filters: unsharp
 * mask, brightness/contrast, edge-preserving blur, partial grayscale, a π/2 enlargement, an image
 * map, brightness/contrast again and a final sharpening. When transparency is off, it is flattened
 * onto the fill colour before ApplyBrush combines it with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Disco Ball.
	/// Based on a Photoshop action.
	/// </summary>
	public class DiscoBall : Filter
	{
		/// <summary>
		/// The helper filters are created once and reconfigured in each Apply call;
		/// brightnessContrast keeps the settings given before its first use for its second use in
		/// the same call.
		/// </summary>
		Pixelate pixelate = new Pixelate();
		UnsharpMask unsharpMask = new UnsharpMask(EffectType.Unsharp);
		BrightnessContrast brightnessContrast = new BrightnessContrast();
		EdgePreservingBlur edgePreservingBlur = new EdgePreservingBlur();
		Grayscale grayscale = new Grayscale();
		MapImage mapImage = new MapImage(EffectType.DiscoBallMap);
		UnsharpMask glow = new UnsharpMask(EffectType.Sharpen);

		public DiscoBall()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.DiscoBall;
			// Apply reads Int1 as the square size, Int2 as the brightness boost, Int3 as grayscale
			// opacity, Int4 as the light amount, Bool1 as transparency and Color1 as the fill
			// colour.
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.SquareSize, 20, 8, 200, LanguageItem.SquareSizeInfo, "px"),
				new IntParameter(LanguageItem.Brightness, 20, 0, 100, LanguageItem.BrightnessInfo, ""),
				new IntParameter(LanguageItem.Saturation, 50, 0, 100, LanguageItem.SaturationInfo, ""),
				new IntParameter(LanguageItem.Light, 80, 0, 100, LanguageItem.LightInfo, ""),
				new BoolParameter(LanguageItem.Transparency, true, LanguageItem.TransparencyInfo),
				null, null, new ColorParameter(LanguageItem.FillColor, Color.White, LanguageItem.FillColorInfo), null, null, null, null);
		}

		public override IFilter Clone()
		{
			return info.Clone(new DiscoBall());
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// Overrides three of the randomized values with narrower ranges built from fixed
			// offsets plus Utility.Rand terms.
			info.Int1 = 10 + Utility.Rand(rand, 31);
			info.Int2 = 10 + Utility.Rand(rand, 31);
			info.Int3 = Utility.Rand(rand, 101);
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override int GetParamMainIndex()
		{
			return 1;
		}

		public override void SetParam(int index)
		{
			// Presets vary only the square size, stepping by 2 from 8 (index 19 gives 46), and
			// reset the other three values to their Init defaults.
			info.Int1 = 8 + 2 * index;
			info.Int2 = 20;
			info.Int3 = 50;
			info.Int4 = 80;
		}
		
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			pixelate.info.Int1 = info.Int1;
			pixelate.info.Bool1 = true;
			pixelate.info.Opacity = 75;
			Bitmap temp = pixelate.Apply(srcImg);
			Graphics grp = Graphics.FromImage(temp);
			grp.SmoothingMode = SmoothingMode.None;
			#region Light
			if (info.Int4 > 0)
			{
				SolidBrush brush = new SolidBrush(Color.White);
				// The count of lit squares scales with the number of cells and with Light; 400×400
				// at size 20 and Light 80 gives 160000/400/11 = 36.4, so n is 37.
				int n = (int)((float)w * (float)h / (info.Int1 * info.Int1) / (51 - info.Int4 / 2f)) + 1;
				for (int i = 0; i < n; i++)
				{
					// The first argument of Color.FromArgb is alpha, so these squares are nearly
					// opaque, with red and green offset from 240 and blue at 255.
					brush.Color = Color.FromArgb(240 + Utility.Rand(rand, 16), 240 + Utility.Rand(rand, 16), 240 + Utility.Rand(rand, 16), 255);
					// Positions are whole multiples of the square size plus 1, so each square
					// lands on one grid cell, matching the line offsets drawn below.
					grp.FillRectangle(brush, info.Int1 * Utility.Rand(rand, w / info.Int1) + 1, info.Int1 * Utility.Rand(rand, h / info.Int1) + 1, info.Int1, info.Int1);
				}
				for (int i = 0; i < n; i++)
				{
					// The second pass paints cells with the colour of a random source pixel at a
					// high random alpha.
					brush.Color = Color.FromArgb(240 + Utility.Rand(rand, 16), srcImg.GetPixel(Utility.Rand(rand, w), Utility.Rand(rand, h)));
					grp.FillRectangle(brush, info.Int1 * Utility.Rand(rand, w / info.Int1) + 1, info.Int1 * Utility.Rand(rand, h / info.Int1) + 1, info.Int1, info.Int1);
				}
				brush.Dispose(); brush = null;
			}
			#endregion
			#region Lines
			Pen pen = new Pen(Color.Black, 1);
			// One count serves both axes, so the longer side sets it; lines run from -pen.Width to
			// the far edge plus pen.Width so that they span the whole image.
			int n2 = Math.Max(w, h) / info.Int1 + 1;
			for (int i = 0; i < n2; i++)
			{
				float temp2 = i * info.Int1 + 1;
				grp.DrawLine(pen, -pen.Width, temp2, w + pen.Width, temp2);
			}
			for (int i = 0; i < n2; i++)
			{
				float temp2 = i * info.Int1 + 1;
				grp.DrawLine(pen, temp2, -pen.Width, temp2, h + pen.Width);
			}
			// Each white line sits one pixel after its black line, giving every cell edge a
			// dark-then-light bevel.
			pen.Color = Color.White;
			for (int i = 0; i < n2; i++)
			{
				float temp2 = i * info.Int1 + 2;
				grp.DrawLine(pen, -pen.Width, temp2, w + pen.Width, temp2);
			}
			for (int i = 0; i < n2; i++)
			{
				float temp2 = i * info.Int1 + 2;
				grp.DrawLine(pen, temp2, -pen.Width, temp2, h + pen.Width);
			}
			#endregion
			grp.Dispose(); grp = null;

			#region Effects
			unsharpMask.info.Int1 = 5; unsharpMask.info.Int2 = 20;
			unsharpMask.Apply(ref temp);
			// Brightness/contrast gets Int1 0 and Int2 100 plus the Brightness value, and these
			// settings are reused by the second call after the map.
			brightnessContrast.info.Int1 = 0; brightnessContrast.info.Int2 = 100 + info.Int2;
			brightnessContrast.Apply(ref temp);
			edgePreservingBlur.Apply(ref temp);
			grayscale.info.Opacity = info.Int3;
			grayscale.Apply(ref temp);
			// Enlarges both sides by π/2 plus 1, truncated, so a 400×300 image becomes 629×472 and
			// the result is larger than the source.
			Resize resize = new Resize((int)(Math.PI * w / 2 + 1), (int)(Math.PI * h / 2 + 1), InterpolationMode.Bicubic);
			resize.Apply(ref temp);
			mapImage.Apply(ref temp);
			brightnessContrast.Apply(ref temp);
			glow.info.Int1 = 20 + info.Int2 / 4;
			glow.Apply(ref temp);
			#endregion

			// Without transparency, the result is drawn over a new image filled with Color1, and
			// the unflattened bitmap is disposed once it has been copied.
			if (!info.Bool1)
			{
				Bitmap backImg = MyImage.NewImage(temp, info.Color1);
				grp = Graphics.FromImage(backImg);
				grp.DrawImage(temp, 0, 0);
				Utility.DisposeImage(ref temp);
				temp = backImg;
			}
			return ApplyBrush(srcImg, temp);
		}
	}
}
