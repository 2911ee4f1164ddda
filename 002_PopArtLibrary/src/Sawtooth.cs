/*
 * One class draws four line patterns, chosen by the effect type given to the constructor: wavy
 * rows (Puffy), concentric ellipses, nested rectangles (Looped) and straight or crossed lines
 * (Strata). Init builds a parameter set that depends on effectType, so effectType must be assigned
 * before Init runs, as the second constructor does. Apply clones the source, lets Draw paint the
 * whole area, then passes both images to ApplyBrush. Line pitch is always the pen width Int1 plus
 * the gap Int2. RandomValues and SetParam test intPar and boolPar for null so that they only touch
 * the parameters this effect type has.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

using ColorSpace;

namespace PopArtLibrary
{
	///<summary>
	/// Draws concentric circles with sawtooth parameters
	/// SmoothingMode, gap color, background color and brush parameters available
	///</summary>
	public class Sawtooth : Filter
	{
		/// <summary>
		/// Initiates filter
		/// Tooth width, gap width, angle, expansion, drawing direction,
		/// background color, line color as parameters
		/// </summary>
		public override void Init()
		{
			// Circle types get no angle, only Puffy gets Expansion and Amplitude, and Bool2 means
			// Reverse for ConcentricCircles, Bidirectional for Strata, and is absent otherwise.
			info = new FilterInfo(
				effectType,	// EffectType
				true,		// Sizable
				false,		// Resizable
				true,		// UseBrush
				new IntParameter(LanguageItem.Tooth_width, 3, 1, 100, LanguageItem.Pixels_lo, "px"),	// Int1
				new IntParameter(LanguageItem.Gap, 9, 0, 1000, LanguageItem.Pixels1_lo, "px"),	// Int2
				effectType == EffectType.SawtoothConcentricCircles || effectType == EffectType.SawtoothConcentricCirclesLooped ? null :
					new IntParameter(LanguageItem.Angle, 0, 0, 180, LanguageItem.Degrees, ""),	// Int3
				effectType == EffectType.SawtoothPuffy ? new IntParameter(LanguageItem.Expansion, 100, 1, 1000, LanguageItem.Percent, "") : null,	// Int4
				effectType == EffectType.SawtoothPuffy ? new IntParameter(LanguageItem.Amplitude, 20, 1, 1000, LanguageItem.AmplitudeDescr, "") : null,			// Int5
				null,			// Int6
				new BoolParameter(LanguageItem.Transparent, false, LanguageItem.MatteMatrix),	// Bool1
				effectType == EffectType.SawtoothConcentricCircles ? new BoolParameter(LanguageItem.Reverse, false, LanguageItem.Reverse2) :
					effectType == EffectType.SawtoothStrata ? new BoolParameter(LanguageItem.Bidirectional, false, LanguageItem.AlongXAxis) : null,	// Bool2
				null,			// Bool3
				null,			// Bool4
				null,			// Bool5
				new ColorParameter(LanguageItem.WhiteBlack, Color.FromArgb(8,8,8), LanguageItem.FillColor),	// Color1
				new ColorParameter(LanguageItem.Colors, Color.White, LanguageItem.LineColor),	// Color2
				null,	// Color3
				null,	// Color4
				null,	// Color5
				null,	// Color6
				null, null, null
			);
		}
		
		public override void RandomValues()
		{
			info.Int1 = 1 + Utility.Rand(rand, 5);
			// The gap is always a whole multiple of the tooth width.
			info.Int2 = info.Int1 * (1 + Utility.Rand(rand, 8));
			if(info.intPar[2] != null)
			{
				// The first draw decides between a multiple of 45 degrees, which can hit the
				// axis-aligned Strata branches, and an arbitrary angle.
				info.Int3 = (Utility.Rand(rand, 100)>50) ? 45*Utility.Rand(rand, 5) : Utility.Rand(rand, 180);	// Int3
			}
			
			if(info.intPar[3] != null)
			{
				info.Int4 = 20 + Utility.Rand(rand, 81);
			}
			
			if(info.intPar[4] != null)
			{
				info.Int5 = Utility.Rand(rand, 40);
			}
			if(info.boolPar[0] != null)
			{
				info.Bool1 = Utility.Rand(rand, 100)>75;
			}
			if(info.boolPar[1] != null)
			{
				info.Bool2 = Utility.Rand(rand, 100)>75;
			}
			
			info.Color1 = global::ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = global::ColorSpace.PMS.RandomColor(rand);
		}

		public override IFilter Clone()
		{
			return info.Clone(new Sawtooth(effectType));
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
		/// Indexes 0 to 39 reuse index%20 for the gap (6 to 25) and the angle (0 to 171 in steps of
		/// 9). Index 20 and above switches on the second variant; for example, index 23 gives Int2
		/// 9, Int3 27 and the toggle on.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 2;
			info.Int2 = 6+index % 20;
			
			if(info.intPar[2] != null)
			{
				info.Int3 = 9*(index % 20);
			}
			
			if(info.intPar[3] != null)
			{
				info.Int4 = 50;
			}
			
			
			if(info.intPar[4] != null)
			{
				// Int4 was set to 50 just above, so Int5 becomes 10.
				info.Int5 = info.Int4/5;
			}
			
			// Types without a Bool2 use the second half of the range to switch on transparency
			// instead.
			if(info.boolPar[1] == null)
				info.Bool1 = index >= 20;
			else
				info.Bool1 = false;
			
			if(info.boolPar[1] != null)
				info.Bool2 = index >= 20;
			
			
			// Colours are drawn at random here too, so the same index can render with different
			// colours.
			info.Color1 = global::ColorSpace.PMS.GetDarkColor(rand);
			info.Color2 = global::ColorSpace.PMS.RandomColor(rand);
		}
		
		public override string GetParamName(int language, int index)
		{
			// The label names whichever bool SetParam toggles for this type.
			if(info.boolPar[1] == null)
				return info.boolPar[0].Name(language)+" = "+(index>=20 ? "1" : "0");
			else
				return info.boolPar[1].Name(language)+" = "+(index>=20 ? "1" : "0");
		}
		
		/// <summary>
		/// This leaves effectType at its current value before Init reads it.
		/// </summary>
		public Sawtooth()
		{
			Init();
		}

		public Sawtooth(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap img = (Bitmap)srcImg.Clone();
			Graphics g=Graphics.FromImage(img);
			
			Draw(g, new RectangleF(0,0,img.Width, img.Height), null, 0);
			g.Dispose();
			g = null;
			return ApplyBrush(srcImg, img);
		}
		
		public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
			float width = layoutRectangle.Width;
			float height = layoutRectangle.Height;
			
			// Unless Bool1 is set, the area is first filled with Color2; the lines themselves are
			// always drawn with Color1.
			if(!info.Bool1)
				g.Clear(info.Color2);
			
			g.SmoothingMode = SmoothingMode.AntiAlias;
			
			Matrix matrix = new Matrix();
			Pen pen = new Pen(info.Color1, info.Int1);
			
			// hypo is the side of a square centred on the area, and the rotated patterns are drawn
			// inside that square.
			float hypo = MyMath.Pythagoras(width, height);
			int nDistance = info.Int1+info.Int2;
			
			if(effectType == EffectType.SawtoothPuffy)
			{
				int amp = info.Int5;
				// The rows extend one amplitude beyond the square on each side, so the wave crests
				// also reach the edges.
				int nValues = (int)((hypo+2*amp)/nDistance+1);
				// RotateAt prepends the translation, so points are first shifted so the square is
				// centred, then rotated about the area's centre.
				matrix.RotateAt(info.Int3, new PointF(width/2, height/2));
				matrix.Translate((width-hypo)/2, (height-hypo)/2);
				g.Transform = matrix;
				
				
				for(int i=0; i<nValues; i++)
				{
					float yBase = i*nDistance-amp;
					// Int4 divides hypo to give the number of curve points, so a larger value
					// means wider waves; for example, hypo 500 and Int4 100 give 6 points. The
					// minimum of 2 keeps DrawCurve valid.
					PointF[] p = new PointF[Math.Max(2, (int)(hypo/info.Int4 + 1))];
					
					for(int j=0; j<p.Length; j++)
					{
						// Even-numbered points sit amp below the base line and odd ones amp above
						// it.
						p[j] = new PointF(j*hypo/(p.Length-1), yBase+((j%2==0) ? amp : -amp));
					}
					g.DrawCurve(pen, p);
				}
				
			}
			else if(effectType == EffectType.SawtoothConcentricCircles)
			{
				// The reversed ellipses start larger than the area, offset by -hypo/2, and shrink
				// by 2*nDistance per ring, stopping once a side is no more than twice the pen
				// width.
				if(info.Bool2)
				{
					int nValues = (int)((hypo+Math.Max(width, height))/nDistance/2)+1;
					for(int i=0; i<nValues; i++)
					{
						float x = -hypo/2+i*nDistance;
						float y = -hypo/2+i*nDistance;
						
						float w = hypo+width-2*i*nDistance;
						float h = hypo+height-2*i*nDistance;
						
						if(w <= 2*pen.Width || h <= 2*pen.Width)
							break;
						
						g.DrawEllipse(pen, x, y, w, h);
					}
					
				}
				else
				{
					// The loop bound keeps w at zero or above, because i never exceeds
					// hypo/(2*nDistance).
					int nValues = (int)(hypo/nDistance/2 + 1);
					
					float xBase0 = (width-hypo)/2;
					float yBase0 = (height-hypo)/2;
					
					for(int i=0; i<nValues; i++)
					{
						float w = hypo-2*i*nDistance;
						g.DrawEllipse(pen, xBase0+i*nDistance, yBase0+i*nDistance, w, w);
					}
				}
			}
			else if(effectType == EffectType.SawtoothConcentricCirclesLooped)
			{
				// Inset strokes stay inside each rectangle's bounds, and antialiasing is turned
				// off so the axis-aligned edges stay crisp.
				pen.Alignment = PenAlignment.Inset;
				g.SmoothingMode = SmoothingMode.None;
				
				int nValues = (int)(Math.Max(width, height)/nDistance/2)+1;
				
				for(int i=0; i<nValues; i++)
				{
					float x = i*nDistance;
					float y = i*nDistance;
					
					float w = width-2*i*nDistance;
					float h = height-2*i*nDistance;
					
					if(w <= 2*pen.Width || h <= 2*pen.Width)
						break;
					
					g.DrawRectangle(pen, x, y, w, h);
				}
			}
			else if(effectType == EffectType.SawtoothStrata)
			{
				// Angles that are multiples of 90 give axis-aligned lines, which are drawn without
				// antialiasing.
				if(info.Int3 % 90 == 0)
					g.SmoothingMode = SmoothingMode.None;
				
				if(info.Int3 == 90)
				{
					int nValues = (int)(Math.Max(width, height)/nDistance)+1;
					for(int i=0; i<nValues; i++)
					{
						float xBase = i*nDistance;
						// The lines run one pen width past each edge so that their ends leave no
						// gap at the border.
						g.DrawLine(pen, xBase, -pen.Width, xBase, height+pen.Width);
					}
					
					// Bidirectional adds the crossing set of lines, which turns the stripes into a
					// grid.
					if(info.Bool2)
					{
						for(int i=0; i<nValues; i++)
						{
							float yBase = i*nDistance;
							g.DrawLine(pen, -pen.Width, yBase, width+pen.Width, yBase);
						}
					}
				}
				else if(info.Int3 % 180 == 0)
				{
					int nValues = (int)(Math.Max(width, height)/nDistance)+1;
					for(int i=0; i<nValues; i++)
					{
						float yBase = i*nDistance;
						g.DrawLine(pen, -pen.Width, yBase, width+pen.Width, yBase);
					}
					if(info.Bool2)
					{
						for(int i=0; i<nValues; i++)
						{
							float xBase = i*nDistance;
							g.DrawLine(pen, xBase, -pen.Width, xBase, height+pen.Width);
						}
					}
				}
				else
				{
					// Other angles draw horizontal lines across a centred square of side hypo in a
					// rotated frame, so the rotation leaves no uncovered corners.
					int nValues = (int)(hypo/nDistance+1);
					
					matrix.RotateAt(info.Int3, new PointF(width/2, height/2));
					matrix.Translate((width-hypo)/2, (height-hypo)/2);
					g.Transform = matrix;
					
					for(int i=0; i<nValues; i++)
					{
						float yBase = i*nDistance;
						g.DrawLine(pen, -pen.Width, yBase, hypo+pen.Width, yBase);
					}
					
					if(info.Bool2)
					{
						for(int i=0; i<nValues; i++)
						{
							float xBase = i*nDistance;
							g.DrawLine(pen, xBase, -pen.Width, xBase, hypo+pen.Width);
						}
					}
				}
			}
			matrix.Dispose();
			matrix = null;
			
			// Draw disposes the Graphics it is given, so callers must not draw with it afterwards.
			g.Dispose();
			g = null;
		}
	}
}
