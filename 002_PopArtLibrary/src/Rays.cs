/*
 * Draws a sunburst `Shape` (round rays or five-point stars) over a copy of the image, centred at
 * `Int1`/`Int2` percent of the width and height, with `Int3` rays. The shape's rectangle is
 * enlarged and moved so that its centre lands on that point while still covering the whole image.
 * Its background is off, a solid color, or a two-color circular gradient, depending on `Bool3`,
 * `Bool1` and `Bool2`.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using FotoviewLibrary;
namespace PopArtLibrary
{
	public class Rays : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Rays;

			info = new FilterInfo(effectType, true, true, true,
			                      new IntParameter(1398, 50, 0, 100, 663, "%"),
			                      new IntParameter(1399, 50, 0, 100, 664, "%"),
			                      new IntParameter(1400, 15, 1, 100, 224),
			                      null,
			                      new BoolParameter(1401, true, 313),
			                      new BoolParameter(1405, false, 1404),
			                      new BoolParameter(964, false, 609),
			                      new BoolParameter(1403, false, 1402),
			                      null,
			                      null, null,
			                      new ColorParameter(734, Color.FromArgb(0,64,128), 298),
			                      new ColorParameter(678, Color.FromArgb(192,224,255), 146),
			                      null);
			// Starting shape settings; `Apply` overwrites the type, colors and count on every
			// call.
			shape.Type = ShapeType.Round;
			shape.mcGradient3.GradientType = GradientType.CircularOutside;
			shape.mcGradient3.Count = 2;
		}
		public override void RandomValues()
		{
			// Base random values come first; the lines below then override centre, gradient
			// direction and ray count.
			info.RandomValues(rand);
			
			if(Utility.Rand(rand,100) > 75)
			{
				info.Int1 = 50;
				info.Int2 = 50;
			}
			else
			{
				if(Utility.Rand(rand,100) > 75)
					info.Int1 = 50;
				
				if(Utility.Rand(rand,100) > 75)
					info.Int2 = 50;
			}
			info.Bool2 = Utility.Rand(rand,100) > 75;
			info.Int3 = 4 + Utility.Rand(rand,60);

			
		}
		public override IFilter Clone()
		{
			return info.Clone(new Rays());
		}
		public override int GetParamCount()
		{
			return 38;
		}
		public override int GetParamMainIndex()
		{
			return 5;
		}
		public override void SetParam(int index)
		{
			// `RandomValues` runs first, so preset colors stay random while the fixed fields below
			// override the rest. Indexes 0 to 18 are round rays, and 19 to 37 are stars, each
			// moving the centre along the diagonal from 5 to 95 percent. For example, index 20
			// gives stars at 10 percent.
			RandomValues();
			info.Bool1 = true;
			info.Bool2 = false;
			info.Bool3 = false;
			info.Int3 = 15;
			
			if(index < 19)
			{
				info.Bool4 = false;
				info.Int1 = info.Int2 = 5 + 5 * index;
			}
			else
			{
				info.Bool4 = true;
				info.Int1 = info.Int2 = 5 + 5 * (index - 19);
			}

		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt123(language);
		}
		
		/// <summary>
		/// This is kept across calls, and `Apply` reconfigures it each time.
		/// </summary>
		Shape shape = new Shape();
		
		public Rays()
		{
			Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			int fWidth = srcImg.Width;
			int fHeight = srcImg.Height;

			Bitmap resImg = (Bitmap)srcImg.Clone();

			Graphics graph = Graphics.FromImage(resImg);
			// With width 800 and `Int1` 25, `x` is -400 and `width` is 1200, so the centre is at
			// 200, which is 25 percent. With `Int1` 75, `x` would be 400 and is clamped to 0, with
			// width 1200 and centre 600.
			int x = -fWidth + fWidth * info.Int1 / 50;
			int y = - fHeight + fHeight * info.Int2 / 50;
			if(x > 0)
				x = 0;
			if(y > 0)
				y = 0;
			
			int width = fWidth + fWidth * Math.Abs(info.Int1 - 50)/50;
			int height = fHeight + fHeight * Math.Abs(info.Int2 - 50)/50;

			if(info.Bool3) // Background
				shape.Background = false;
			else
			{
				shape.Background = true;
				if(info.Bool1)
				{
					shape.UseGradient3 = true;
					// `Bool2` swaps which of the two colors sits at the gradient centre.
					if(info.Bool2)
					{
						shape.mcGradient3.SetColor(0, info.Color5);
						shape.mcGradient3.SetColor(1, info.Color4);
					}
					else
					{
						shape.mcGradient3.SetColor(0, info.Color4);
						shape.mcGradient3.SetColor(1, info.Color5);
					}
				}
				else
					shape.UseGradient3 = false;
			}

			
			if(info.Bool4)
				shape.Type = ShapeType.Stars5;
			else
				shape.Type = ShapeType.Round;
		
			shape.Color1 = info.Color4;
			shape.Color3 = info.Color5;
			shape.Count = info.Int3;
			
			
			// The rectangle is grown by one pixel on each side beyond the computed bounds.
			shape.Draw(graph, new RectangleF(x-1,y-1, width+2, height+2));
			graph.Dispose();
			graph = null;
			
			return ApplyBrush(srcImg, resImg);
		}
	}
}
