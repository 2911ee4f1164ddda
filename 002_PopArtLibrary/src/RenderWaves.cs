/*
 * Draws one of four line patterns, chosen by the effect type given to the constructor: waves,
 * concentric ellipses or circles, nested rectangles, or parallel lines that can form a grid. Init
 * reads effectType to decide which parameters exist, so the constructor must set it first.
 * RandomValues and SetParam test intPar and boolPar for null so they only touch parameters that
 * exist. Apply clones the image and passes a Graphics covering its full bounds to Draw, which
 * strokes in Color1 over either a Color2 fill or the image itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtLibrary
{
	public class RenderWaves : Filter
	{
		public override void Init()
		{
			// The angle is absent for concentric and squares, and variation and intensity exist
			// only for circular waves. Bool2 means centred for concentric, toughen for parallel,
			// and nothing for the other types.
			info = new FilterInfo(effectType, true, false, true,
				new IntParameter(LanguageItem.width, 3, 1, 100, LanguageItem.widthTip, "px"),//int1
				new IntParameter(LanguageItem.spacing, 9, 0, 1000, LanguageItem.spacingTip, "px"),//int2
				effectType == EffectType.sfConcentric || effectType == EffectType.sfSquares
					? null : new IntParameter(LanguageItem.rotationAngle, 0, 0, 180, LanguageItem.angle, ""),//int3
				effectType == EffectType.sfCircularWaves ? 
					new IntParameter(LanguageItem.variation, 100, 1, 1000, LanguageItem.distance, "") : null,//int4
				effectType == EffectType.sfCircularWaves ?
					new IntParameter(LanguageItem.intensity, 20, 1, 1000, LanguageItem.intensityTip, "") : null,//int5
				null,//int 6
				new BoolParameter(LanguageItem.stained, false, LanguageItem.StainedTip),//bool1
				effectType == EffectType.sfConcentric ? 
					new BoolParameter(LanguageItem.centered, false, LanguageItem.CenteredTip) : 
						effectType == EffectType.sfParallel ?
							new BoolParameter(LanguageItem.toughen, false, LanguageItem.ToughenTip) : null,//bool2
							null,//bool3
				null,//bool4
				null,//bool5
				new ColorParameter(LanguageItem.darkness, Color.FromArgb(8, 8, 8), LanguageItem.color1),//color1
				new ColorParameter(LanguageItem.light, Color.White, LanguageItem.color2),//color2
				null,//color3
				null,//color4
				null,//color5
				null,//color6
				null,//listPar1
				null,//listPar2
				null);//listPar3
		}
        public override void RandomValues()
        {
            info.Int1 = 1 + Utility.Rand(rand, 5);
            // Spacing is always a whole multiple of the line width.
            info.Int2 = info.Int1 * (1 + Utility.Rand(rand, 8));
            if (info.intPar[2] != null)
            {
                // About half the time the angle snaps to a multiple of 45; otherwise it takes any
                // value from Utility.Rand(rand, 180).
                info.Int3 = Utility.Rand(rand, 100) > 50 ? 45 * Utility.Rand(rand, 5) : Utility.Rand(rand, 180);
            }
            if (info.intPar[3] != null)
            {
                info.Int4 = 20 + Utility.Rand(rand, 81);
            }
            if (info.intPar[4] != null)
            {
                info.Int5 = Utility.Rand(rand, 40);
            }
            if (info.boolPar[0] != null)
            {
                info.Bool1 = Utility.Rand(rand, 100) > 75;
            }
			if (info.boolPar[1] != null)
			{
				info.Bool2 = Utility.Rand(rand, 100) > 75;
			}
            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand);
        }
		public override IFilter Clone()
		{
			return info.Clone(new RenderWaves(effectType));
		}

		public override int GetParamCount()
		{
			return 40;
		}
		public override int GetParamMainIndex()
		{
			return 0;
		}
		/// <summary>
		/// The 40 presets form two runs of 20. index % 20 sets the spacing to 6..25 and the angle
		/// to 0..171 in 9-degree steps, and index &gt;= 20 switches on Bool2 where it exists,
		/// otherwise Bool1. For example, index 25 gives Int2 = 11 and Int3 = 45. The colours are
		/// redrawn at random on every call.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 2;
			info.Int2 = 6 + index % 20;
			if (info.intPar[2] != null)
			{
				info.Int3 = 9 * (index % 20);
			}
			if (info.intPar[3] != null)
			{
				info.Int4 = 50;
			}
			if (info.intPar[4] != null)
			{
				info.Int5 = info.Int4/5;
			}
			if (info.boolPar[1] == null)
			{
				info.Bool1 = index >= 20;
			}
			else
			{
				info.Bool1 = false;
			}
			if (info.boolPar[1] != null)
			{
				info.Bool2 = index >= 20;
			}
			info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = ColorSpace.PMS.RandomColor(rand);
		}

		/// <summary>
		/// Names the preset by whichever switch SetParam toggles, without loading the preset.
		/// </summary>
		public override string GetParamName(int language, int index)
		{
			if (info.boolPar[1] == null)
			{
				return info.boolPar[0].Name(language) + " = " + (index >= 20 ? "1" : "0");

			}
			else
			{
				return info.boolPar[1].Name(language) + " = " + (index >= 20 ? "1" : "0");
			}
		}

		public RenderWaves(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap img = (Bitmap)srcImg.Clone();
			Graphics g = Graphics.FromImage(img);
			Draw(g, new RectangleF(0, 0, img.Width, img.Height), null, 0);
			g.Dispose();
			g = null;
			return ApplyBrush(srcImg, img);
		}

		/// <summary>
		/// Draw disposes g before returning, so the caller must not use that Graphics afterwards.
		/// </summary>
		public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, 
			float rotationAngle)
		{
			float w = layoutRectangle.Width;
			float h = layoutRectangle.Height;
			if (!info.Bool1)
			{
				g.Clear(info.Color2);
			}
			g.SmoothingMode = SmoothingMode.AntiAlias;

			Matrix matrix = new Matrix();
			Pen pen = new Pen(info.Color1, info.Int1);
			// Rotating patterns are drawn in a square whose side equals the diagonal, centred on
			// the area, so any angle still covers the corners.
			float hypotenuse = MyMath.Pythagoras(w, h);
			// One period is stroke plus gap; the defaults 3 + 9 give a line every 12 px.
			int space = info.Int1 + info.Int2;
			int n;

			if (effectType == EffectType.sfCircularWaves)
			{
				int variation = info.Int5;
				n = (int)((hypotenuse + 2 * variation) / space + 1);
				matrix.RotateAt(info.Int3, new PointF(w / 2, h / 2));
				matrix.Translate((w - hypotenuse) / 2, (h - hypotenuse) / 2);
				g.Transform = matrix;

				for (int i = 0; i < n; i++)
				{
					float y = i * space - variation;
					// Int4 is the horizontal distance between control points, with at least 2
					// points. A diagonal of 500 with Int4 = 100 gives 6 points at x = 0, 100 ...
					// 500, whose y alternates between i*space and i*space - 2*variation; DrawCurve
					// then smooths them into a wave.
					PointF[] points = new PointF[Math.Max(2, (int)((float)hypotenuse / info.Int4 + 1))];
					for (int j = 0; j < points.Length; j++)
					{
						points[j] = new PointF(j * hypotenuse / (points.Length - 1), y + (j % 2 == 0 ? variation : -variation));
					}
					g.DrawCurve(pen, points);
				}
			}
			else if (effectType == EffectType.sfConcentric)
			{
				if (info.Bool2)
				{
					// Centred mode starts with an ellipse that extends past the area by half the
					// diagonal on each side. Each step shrinks it by one period per side, stopping
					// once it is no larger than twice the pen width.
					n = (int)((hypotenuse + Math.Max(w, h))/ space / 2) + 1;
					for (int i = 0; i < n; i++)
					{
						float x = - hypotenuse / 2 + i * space;
						float y = - hypotenuse / 2 + i * space;
						float width = hypotenuse + w - 2 * i * space;
						float height = hypotenuse + h - 2 * i * space;
						if (width <= 2 * pen.Width || height <= 2 * pen.Width)
						{
							break;
						}
						g.DrawEllipse(pen, x, y, width, height);
					}
				}
				else
				{
					// The default mode draws circles centred on the area, starting with a diameter
					// equal to the diagonal.
					n = (int)(hypotenuse / space / 2 + 1);
					float xOffset = (w - hypotenuse) / 2;
					float yOffset = (h - hypotenuse) / 2;
					for (int i = 0; i < n; i++)
					{
						float width = hypotenuse - 2 * i * space;
						g.DrawEllipse(pen, xOffset + i * space, yOffset + i * space, width, width);
					}
				}
			}
			else if (effectType == EffectType.sfSquares)
			{
				// Inset keeps each stroke inside its rectangle, so the outermost rectangle's
				// stroke is not cut off at the image edge.
				pen.Alignment = PenAlignment.Inset;
				g.SmoothingMode = SmoothingMode.None;
				n = (int)(Math.Max(w, h) / space / 2) + 1;
				for (int i = 0; i < n; i++)
				{
					float x = i * space;
					float y = i * space;
					float width = w - 2 * i * space;
					float height = h - 2 * i * space;
					if (width <= 2 * pen.Width || height <= 2 * pen.Width)
					{
						break;
					}
					g.DrawRectangle(pen, x, y, width, height);
				}
			}
			else if (effectType == EffectType.sfParallel)
			{
				// Axis-aligned angles are drawn without antialiasing. An angle of 90 gives
				// vertical lines, 0 and 180 give horizontal lines, and Bool2 adds the crossing set
				// to make a grid.
				if (info.Int3 % 90 == 0)
				{
					g.SmoothingMode = SmoothingMode.None;
				}
				if (info.Int3 == 90)
				{
					n = (int)(Math.Max(w, h) / space) + 1;
					for (int i = 0; i < n; i++)
					{
						float th = i * space;
						// Lines extend one pen width past each edge.
						g.DrawLine(pen, th, -pen.Width, th, h + pen.Width);
					}
					if (info.Bool2)
					{
						for (int j = 0; j < n; j++)
						{
							float tw = j * space;
							g.DrawLine(pen, -pen.Width, tw, w + pen.Width, tw);
						}
					}

				}
				else if (info.Int3 % 180 == 0)
				{
					n = (int)(Math.Max(w, h) / space) + 1;
					for (int i = 0; i < n; i++)
					{
						float tw = i * space;
						g.DrawLine(pen, -pen.Width, tw, w + pen.Width, tw);
					}
					if (info.Bool2)
					{
						for (int j = 0; j < n; j++)
						{
							float th = j * space;
							g.DrawLine(pen, th, -pen.Width, th, h + pen.Width);
						}
					}
				}
				else
				{
					// Any other angle rotates the diagonal square about the centre, and the lines
					// are drawn across that square.
					n = (int)(hypotenuse / space + 1);
					matrix.RotateAt(info.Int3, new PointF(w / 2, h / 2));
					matrix.Translate((w - hypotenuse) / 2, (h - hypotenuse) / 2);
					g.Transform = matrix;
					for (int i = 0; i < n; i++)
					{
						float x = i * space;
						g.DrawLine(pen, -pen.Width, x, hypotenuse + pen.Width, x);
					}
					if (info.Bool2)
					{
						for (int j = 0; j < n; j++)
						{
							float x = j * space;
							g.DrawLine(pen, x, -pen.Width, x, hypotenuse + pen.Width);
						}
					}
				}
			}
			matrix.Dispose();
			matrix = null;
			g.Dispose();
			g = null;

		}
	}




}
