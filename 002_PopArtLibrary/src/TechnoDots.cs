/*
 * Halftone-dot filters. TechnoDots runs the source through a Gradient filter to get a
 * white-to-gray tonal map, then passes that map together with the source to a Halftone filter. The
 * other effect type, DotMatrix, hands the source straight to Halftone. RandomSizedDots paints a
 * grid of circles or squares in random palette colours, letting dots span several cells while a
 * coverage grid keeps them from overlapping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class TechnoDots : Filter
	{
		/// <summary>
		/// These helper filters live as long as this filter and are reconfigured from info on every
		/// Apply.
		/// </summary>
		Gradient gradient = new Gradient(EffectType.TuningGradient);
		Halftone halftone = new Halftone();

		#region Constructors etc
		public TechnoDots(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override void Init()
		{
			if (effectType == EffectType.TechnoDots)
			{
				info = new FilterInfo(effectType, false, true, true,
					new IntParameter(LanguageItem.Size, 20, 1, 1000, LanguageItem.Pixels, "px"),
					new IntParameter(LanguageItem.DotSize, 150, 0, 255, LanguageItem.Dir, ""),
					new IntParameter(LanguageItem.Angle, 45, 0, 360, LanguageItem.Degrees, ""),
					null,
					null,
					null,
					new BoolParameter(LanguageItem.Outer, true, LanguageItem.Antialias),
					new BoolParameter(LanguageItem.Inner, false, LanguageItem.Contrast),
					new BoolParameter(LanguageItem.NoTrans, false, LanguageItem.Transparency),
					null,
					null,
					new ColorParameter(LanguageItem.DotColor, Color.FromArgb(0xE5, 0x01, 0x8A), LanguageItem.Foreground),
					new ColorParameter(LanguageItem.Color, Color.FromArgb(0x33, 0x00, 0x7F), LanguageItem.Background),
					null,
					null,
					null,
					null,
					new ListParameter(LanguageItem.Channel, 0, LanguageItem.Colored, "", LanguageItem.Red, LanguageItem.GreenBlue,
					LanguageItem.Blue, LanguageItem.Luminance),
					null,
					null);
			}
			else
			{
				info = new FilterInfo(effectType, false, true, true,
					new IntParameter(LanguageItem.Size, 8, 1, 100, LanguageItem.Pixels, "px"),
					new BoolParameter(LanguageItem.Outer, true, LanguageItem.Antialias),
					new BoolParameter(LanguageItem.Reverse, false, LanguageItem.Colors),
					new ColorParameter(LanguageItem.DotColor, Color.Black, LanguageItem.Foreground),
					new ColorParameter(LanguageItem.Color, Color.White, LanguageItem.Background));
			}
			// This is set after either branch, so the list option of the halftone helper is the
			// same for both effect types.
			halftone.info.List1 = 1;
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// Int1 lands in 8 to 40 and Int2 in 100 to 199. Int3 is zeroed half the time, and
			// Bool2 is true for about a third of draws.
			info.Int1 = 8 + Utility.Rand(rand, 33);
			info.Int2 = 100 + Utility.Rand(rand, 100);
			if (Utility.Rand(rand, 2) == 0)
				info.Int3 = 0;
			info.Bool2 = Utility.Rand(rand, 100) > 66;
			// When neither draw hits, List1 keeps the random value set by info.RandomValues.
			if (Utility.Rand(rand, 3) == 0)
				info.List1 = 0; // All red
			else if (Utility.Rand(rand, 2) == 0)
				info.List1 = 2; // All blue
			if (effectType == EffectType.DotMatrix)
				info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
		}

		public override IFilter Clone()
		{ return info.Clone((IFilter)new TechnoDots(effectType)); }
		#endregion

		public override int GetParamCount()
		{
			// There are 60 presets: 15 sizes times the four List1 values that index / 15 can
			// reach.
			if (effectType == EffectType.TechnoDots)
				return 3 * 4 * 5;
			return 15;
		}

		public override void SetParam(int index)
		{
			// Starts from random values so the unset fields vary, then fixes the size and channel.
			// Index 37 gives Int1 = 4 + 7 = 11 and List1 = 2.
			RandomValues();
			info.Bool1 = true;
			info.Bool2 = false;
			info.Int1 = 4 + (index % 15);
			info.Int2 = 150;
			info.Int3 = 0;
			info.List1 = index / 15;
		}

		public override string GetParamName(int language, int index)
		{
			// Computes the same size and channel as SetParam directly, without changing the
			// filter's settings.
			return info.intPar[0].Name(language) + " = " + (4 + (index % 15)) + " " + info.intPar[0].Unit +
				((effectType == EffectType.TechnoDots) ? ", " + info.listPar[0].Text(language, index / 15) : "");
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap tmp = null;
			if (effectType == EffectType.TechnoDots)
			{
				// Int2 sets the gray end of the gradient, so 150 gives gray 105. Bool2 swaps which
				// end is white.
				int gray = 255 - info.Int2;
				gradient.info.Int1 = info.Int3;
				gradient.info.List1 = info.List1;
				if (info.Bool2)
				{
					gradient.info.Color1 = Color.FromArgb(gray, gray, gray);
					gradient.info.Color2 = Color.White;
				}
				else
				{
					gradient.info.Color1 = Color.White;
					gradient.info.Color2 = Color.FromArgb(gray, gray, gray);
				}
				tmp = gradient.Apply(srcImg);
			}

			halftone.info.Int1 = info.Int1;
			halftone.info.Bool1 = info.Bool1;
			// For DotMatrix, Bool2 swaps the dot and background colours.
			if (effectType == EffectType.DotMatrix && info.Bool2)
			{
				halftone.info.Color1 = info.Color2;
				halftone.info.Color2 = info.Color1;
			}
			else
			{
				halftone.info.Color1 = info.Color1;
				halftone.info.Color2 = info.Color2;
			}
			Bitmap dst2;
			if (effectType == EffectType.TechnoDots)
			{
				halftone.info.Bool2 = info.Bool3;
				// The halftone gets both the gradient map and the source. The intermediate map is
				// disposed once it has been used.
				dst2 = halftone.Apply(tmp, srcImg);
				Utility.DisposeImage(ref tmp);
				return ApplyBrush(srcImg, dst2);
			}

			halftone.info.Bool2 = false;
			dst2 = halftone.Apply(srcImg);
			return ApplyBrush(srcImg, dst2);
		}
	}

	public class RandomSizedDots : Filter
	{
		public override void Init()
		{
			effectType = EffectType.RandomSizedDots;
			info = new FilterInfo(effectType, true, true, true,
				new IntParameter(LanguageItem.Columns, 50, 1, 200, LanguageItem.Number, ""),
				new IntParameter(LanguageItem.Size2, 5, 1, 20, LanguageItem.RandomSize, ""),
				null,
				null,
				new BoolParameter(LanguageItem.NoTrans, false, LanguageItem.Transparency),
				new BoolParameter(LanguageItem.Square, false, LanguageItem.Shape),
				null,
				null,
				new ColorParameter(LanguageItem.Color, Color.FromArgb(107, 48, 33), LanguageItem.Background),
				new ColorParameter(Color.FromArgb(0x00, 0xB2, 0xA0), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(0xFC, 0x07, 0x4F), LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(0xF9, 0xE0, 0x8C), LanguageItem.Color3),
				new ColorParameter(Color.FromArgb(0x00, 0x80, 0x80), LanguageItem.Color4),
				new ColorParameter(Color.FromArgb(0x00, 0x00, 0x00), LanguageItem.Color5));
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// The column count lands in 11 to 100. The largest block is 1 to 10 cells, but never
			// more than the column count.
			info.Int1 = 11 + Utility.Rand(rand, 90);
			info.Int2 = 1 + Utility.Rand(rand, Math.Min(10, info.Int1));
			info.Bool1 = Utility.Rand(rand, 100) > 90;
			info.Bool2 = Utility.Rand(rand, 100) > 75;
			RandomColors();
		}

		public override IFilter Clone()
		{ return info.Clone(new RandomSizedDots()); }

		#region Constructors etc
		public RandomSizedDots()
		{
			Init();
		}

		void RandomColors()
		{
			// Color1, the background, and Color2 get one dark and one light colour, in random
			// order.
			if (Utility.Rand(rand, 100) > 50)
			{
				info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
				info.Color2 = ColorSpace.PMS.GetLightColor(rand);
			}
			else
			{
				info.Color1 = ColorSpace.PMS.GetLightColor(rand);
				info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
			}
			info.Color3 = ColorSpace.PMS.RandomColor(rand);
			info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
			info.Color5 = ColorSpace.PMS.GetLightColor(rand);
			info.Color6 = ColorSpace.PMS.RandomColor(rand);
		}
		#endregion

		public override int GetParamCount()
		{ return 40; }

		public override int GetParamMainIndex()
		{ return 7; }

		/// <summary>
		/// Presets 0 to 19 draw circles and 20 to 39 draw squares, with column counts from 4 to 42
		/// in steps of 2. Index 25 gives 14 columns of squares.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 20)
			{
				info.Int1 = 4 + 2 * index;
				info.Bool2 = false;
			}
			else
			{
				info.Int1 = 4 + 2 * (index - 20);
				info.Bool2 = true;
			}
			info.Int2 = 4;
			info.Bool1 = false;
			RandomColors();
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 3);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			// Cells are square and sized from the width, and the vertical count follows the aspect
			// ratio. For example, 1000x600 with 50 gives 20-pixel cells and 30 vertical cells.
			// Here rows is the horizontal count and columns the vertical one.
			float maxSizeF = Math.Max(1, (float)width / info.Int1);
			float reduceBig = maxSizeF / 4;
			int rows = info.Int1;
			int columns = Math.Max(1, (rows * height) / width);

			Bitmap dst;
			if (info.Bool1)
				dst = (Bitmap)srcImg.Clone();
			else
				dst = MyImage.NewImage(srcImg, info.Color1);
			Graphics g = Graphics.FromImage(dst);
			if (info.Bool2)
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				// The gap between shapes is a quarter of a cell for circles and half a cell for
				// squares. Offset centres the gap, so a 20-pixel cell leaves 2.5 pixels on each
				// side of a circle.
				reduceBig = maxSizeF / 2;
			}
			else
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			float offset = reduceBig / 2.0f;
			SolidBrush brush = new SolidBrush(info.Color2);
			Color[] colors = new Color[5] { info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };
			// Marks the cells already covered by a drawn block.
			bool[,] miss = new bool[rows, columns];
			for (int col = 0; col < rows; col++)
			{
				for (int row = 0; row < columns; row++)
				{
					if (!miss[col, row])
					{
						int maxSize = info.Int2;
						float size;
						// A quarter of the time the block is biased large: with Int2 = 5 its size
						// is 2.5 plus 0 to 2. Otherwise it is 1 to Int2 cells.
						if (maxSize > 1 && Utility.Rand(rand, 100) > 75)
							size = maxSize / 2.0f + Utility.Rand(rand, 1 + maxSize / 2);
						else
							size = 1 + Utility.Rand(rand, maxSize);
						// Clamps the block to the edges of the grid.
						if (col + size > rows)
							size = rows - col;
						if (row + size > columns)
							size = columns - row;
						bool keepTrying = true;
						// Shrinks the block one cell at a time until its square no longer overlaps
						// a covered cell. A block of one cell is never checked, because the
						// current cell is uncovered.
						while (size > 1 && keepTrying != false)
						{
							keepTrying = false;
							for (int i = col; i < col + size; i++)
							{
								for (int j = row; j < row + size; j++)
								{
									if (miss[i, j])
									{
										keepTrying = true;
										break;
									}
								}
							}
							if (keepTrying)
								size -= 1;
						}
						brush.Color = colors[Utility.Rand(rand, colors.Length)];
						if (info.Bool2)
							g.FillRectangle(brush, col * maxSizeF + offset, row * maxSizeF + offset, size * maxSizeF - reduceBig, size * maxSizeF - reduceBig);
						else
							g.FillEllipse(brush, col * maxSizeF + offset, row * maxSizeF + offset, size * maxSizeF - reduceBig, size * maxSizeF - reduceBig);
						// Marks every cell under the block, including the partly covered row and
						// column when the size is fractional.
						for (int i = col; i < col + size; i++)
						{
							for (int j = row; j < row + size; j++)
							{
								if (i >= 0 && i < rows && j >= 0 && j < columns)
									miss[i, j] = true;
							}
						}
					}
				}
			}
			for (int col = 0; col < rows; col++)
			{
				for (int row = 0; row < columns; row++)
				{
					if (!miss[col, row])
					{
						brush.Color = colors[Utility.Rand(rand, colors.Length)];
						if (info.Bool2)
							g.FillRectangle(brush, col * maxSizeF + offset, row * maxSizeF + offset, maxSizeF - reduceBig, maxSizeF - reduceBig);
						else
							g.FillEllipse(brush, col * maxSizeF + offset, row * maxSizeF + offset, maxSizeF - reduceBig, maxSizeF - reduceBig);
					}
				}
			}
			brush.Dispose();
			brush = null;
			g.Dispose();
			g = null;
			return ApplyBrush(srcImg, dst);
		}
	}
}
