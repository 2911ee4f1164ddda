/*
 * Renders a pop-art pattern of circles or squares, each carrying smaller offset shapes in a
 * five-colour palette. The layout is chosen by the effect type passed to the constructor. The
 * popart_pixel_circles type packs blocks of one to four grid units, tracking covered units, and
 * draws each block through DrawShape. The other type draws a regular grid of equal shapes, each
 * followed by Int2 − 1 shrinking shapes shifted along angle Int3 or a random angle. Bool1 draws
 * over a copy of the source instead of a Color1 background, and Bool2 switches to squares.
 */
using System;
using FotoviewLibrary;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class RetroPopCircles : Filter
	{
		public RetroPopCircles(EffectType effectType) 
		{
			// Init branches on effectType, so it must be set first. Clone passes the same type on.
			this.effectType = effectType;
			Init(); 
		}

		public override void Init()
		{
			// This variant has no rotation or random-direction parameter, so its Int3 and Bool3
			// are not offered.
			if (effectType == EffectType.popart_pixel_circles)
				info = new FilterInfo(effectType, false, true, true,
					new IntParameter(LanguageItem.circle_size, 100, 10, 1000, LanguageItem.pixels, "px"),
					new IntParameter(LanguageItem.spacing, 5, 1, 20, LanguageItem.percent),
					null,null, new BoolParameter(LanguageItem.randomsize, false, LanguageItem.random_circles_with_differents_size),
					new BoolParameter(LanguageItem.squares, false, LanguageItem.create_boxed),
					null, null,
					new ColorParameter(LanguageItem.background, Color.White, LanguageItem.background_color),
					new ColorParameter(Color.FromArgb(107,74,74), LanguageItem.color),
					new ColorParameter(Color.FromArgb(107,201,219), LanguageItem.color2),
					new ColorParameter(Color.FromArgb(221,89,0), LanguageItem.color3),
					new ColorParameter(Color.FromArgb(186,182,110), LanguageItem.color4),
					new ColorParameter(Color.FromArgb(128,0,0), LanguageItem.color5));
			else
				info = new FilterInfo(effectType, false, true, true,
					new IntParameter(LanguageItem.circle_size, 100, 10, 1000, LanguageItem.pixels, "px"),
					new IntParameter(LanguageItem.spacing, 4, 1, 20, LanguageItem.percent),
					new IntParameter(LanguageItem.rotation, 45, 0, 360, LanguageItem.degrees),
					null,new BoolParameter(LanguageItem.randomsize, false, LanguageItem.random_circles_with_differents_size),
					new BoolParameter(LanguageItem.squares, false, LanguageItem.create_boxed),
					new BoolParameter(LanguageItem.random1, false, LanguageItem.random_direction ),
					null,
					new ColorParameter(LanguageItem.background, Color.FromArgb(75,136,52), LanguageItem.background_color),
					new ColorParameter(Color.FromArgb(142,190,133), LanguageItem.color),
					new ColorParameter(Color.FromArgb(255,242,112), LanguageItem.color2),
					new ColorParameter(Color.FromArgb(246,162,65), LanguageItem.color3),
					new ColorParameter(Color.FromArgb(190,65,15), LanguageItem.color4),
					new ColorParameter(Color.FromArgb(255,255,255), LanguageItem.color5));
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			info.Int1 = 50 + Utility.Rand(rand, 151);
			info.Int2 = 1 + Utility.Rand(rand, 10);
			// Bool1 is listed as random size, but Apply uses it to draw over a copy of the source.
			// Bool2 selects squares and Bool3 a random direction. Each is enabled only by a high
			// roll.
			info.Bool1 = Utility.Rand(rand, 100) > 90;
			info.Bool2 = Utility.Rand(rand, 100) > 75;
			info.Bool3 = Utility.Rand(rand, 100) > 75;
			RandomColors();
		}

		public override IFilter Clone()
		{
			return info.Clone(new RetroPopCircles(this.effectType));
		}

		public override int GetParamCount()
		{
			return 40;
		}

		public override int GetParamMainIndex()
		{
			return 5;
		}

		public override void SetParam(int index)
		{
			if (index < 20)
			{
				// Index 0–19 gives circles of 40 to 116 px in steps of 4. Index 20–39 gives the
				// same sizes as squares, e.g. index 25 gives 60 px squares.
				info.Int1 = 40 + 4*index;
				info.Bool2 = false;	// squares
			}
			else
			{
				info.Int1 = 40 + 4*(index - 20);
				info.Bool2 = true;	// squares
			}
			info.Bool1 = false;	// randomsize
			RandomColors();
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 2);
		}

		/// <summary>
		/// Randomly decides whether Color1 (background and DrawShape's main rings) is dark and
		/// Color2 light or the reverse, so the two always contrast. Colours 3–6 fill the rest of
		/// the palette.
		/// </summary>
		private void RandomColors()
		{				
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


		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;

			Bitmap dstImg;
			Color [] c = new Color[5];
			c[0] = info.Color2;
			c[1] = info.Color3;
			c[2] = info.Color4;
			c[3] = info.Color5;
			c[4] = info.Color6;

			if (effectType == EffectType.popart_pixel_circles)
			{
				// A quarter of Int1 is one grid unit, e.g. 100 gives 25 px. A third of a unit is
				// trimmed from each shape, half on each side, to leave gaps.
				int cellSize = Math.Max(1, info.Int1 / 4);
				float diaDiff = cellSize / 3.0F;
				int maxCellX = Math.Max(1, width / cellSize);
				// Rows come from the column count times the aspect ratio, not from height /
				// cellSize. For example, 1000×600 with 25 px cells gives 40 columns and 24 rows.
				int maxCellY = Math.Max(1, maxCellX * height / width);

				if (info.Bool1)
					dstImg = (Bitmap)srcImg.Clone();
				else
					dstImg = MyImage.NewImage(srcImg, info.Color1);

				Graphics g = Graphics.FromImage(dstImg);
				g.SmoothingMode = (info.Bool2)? SmoothingMode.None: SmoothingMode.AntiAlias;	// Squares

				float pixelDia = diaDiff / 2.0F;

				SolidBrush sb1 = new SolidBrush(info.Color1);
				SolidBrush sb2 = new SolidBrush(info.Color2);

				bool [,] used = new bool[maxCellX, maxCellY];

				for (int w=0; w<maxCellX; w++)
				{
					for (int h=0; h<maxCellY; h++)
					{
						if (used[w,h])
							continue;

						// Tries a block of 3 or 4 units, clipped to the remaining columns and
						// rows. Since w < maxCellX, the block stays at least 1.
						int cells = 3 + Utility.Rand(rand, 2);
						if (w + cells > maxCellX)
							cells = maxCellX - w;
						if (h + cells > maxCellY)
							cells = maxCellY - h;

						bool occupied = true;
						// Shrinks the block until every unit it covers is free or it is down to
						// one unit.
						while (cells > 1 && occupied)
						{
							occupied = false;
							for (int i=w; i<w+cells; i++)
							{
								for (int j=h; j<h+cells; j++)
								{
									if (used[i,j])
									{
										occupied = true;
										break;
									}
								}
							}
							if (occupied)
								cells--;
						}

						// A one-unit block is always free, because covered start units are skipped
						// above, so no two shapes share a unit.
						if (!occupied || cells == 1)
						{
							// For example, a 3-unit block with 25 px cells is 75 − 8.33 = 66.67 px
							// wide, inset 4.17 px.
							DrawShape(g, c, w * cellSize + pixelDia, h * cellSize + pixelDia, cells * cellSize - diaDiff);
							for (int i=w; i<w+cells; i++)
							{
								for (int j=h; j<h+cells; j++)
								{
									if (i >= 0 && i < maxCellX && j >= 0 && j < maxCellY)
										used[i,j] = true;
								}
							}
						}
					}
				}

				sb1.Dispose();sb1=null;
				sb2.Dispose();sb2=null;
				g.Dispose();g=null;
			}
			else
			{
				// Shapes are Int1 px apart and 10% smaller, so 100 gives 90 px shapes with 5 px
				// margins.
				int dia = Math.Max(1, info.Int1);
				float diaDiff = dia / 10.0F;
				int maxCircX = Math.Max(1, width / dia);
				int maxCircY = Math.Max(1, maxCircX * height / width);

				if (info.Bool1)
					dstImg = (Bitmap)srcImg.Clone();
				else
					dstImg = MyImage.NewImage(srcImg, maxCircX * dia, maxCircY * dia, info.Color1);

				Graphics g = Graphics.FromImage(dstImg);
				g.SmoothingMode = (info.Bool2)? SmoothingMode.None: SmoothingMode.AntiAlias;	// Squares

				float pixelDia = diaDiff / 2.0F;

				SolidBrush sb2 = new SolidBrush(info.Color2);

				for (int w=0; w<maxCircX; w++)
				{
					for (int h=0; h<maxCircY; h++)
					{
						// Every grid shape starts with c[0], which is Color2. Its inner shapes
						// cycle c[1], c[2] and so on, wrapping at five.
						int cI = 0;
						sb2.Color = (Color)c[cI];

						float terdia = dia - diaDiff;
						float rad = terdia / 2.0F;

						RectangleF rect = new RectangleF(w * dia + pixelDia, h * dia + pixelDia, terdia, terdia);

						if (info.Bool2)	// Squares
							g.FillRectangle(sb2, rect);
						else
							g.FillEllipse(sb2, rect);

						// Int2 is the number of stacked shapes. For Int2 = 5, a = 0.2, 0.4, 0.6
						// and 0.8, and the sizes fall to 0.8, 0.6, 0.4 and 0.2 of terdia.
						if (info.Int2 != 1)	// if overlapping is active (1)
						{
							double deg;

							if (info.Bool3)	// if setRandom is chosen
								deg = (Utility.Rand(rand, 360) * Math.PI / 180);
							else
								deg = (info.Int3 * Math.PI / 180);

							float x = rect.X + rad;
							float y = rect.Y + rad;

							// working degs correct for clockwise winding
							float dirX = (float)(-rad * Math.Cos(deg) * 3 / 4);
							// The shift reaches three quarters of the radius, against the
							// direction of the angle. Squares halve it so the smaller squares stay
							// nearer the middle.
							float dirY = (float)(-rad * Math.Sin(deg) * 3 / 4);

							if (info.Bool2)	// Squares
							{
								dirX /= 2;
								dirY /= 2;
							}

							for (int dirs=0; dirs<info.Int2-1; dirs++)
							{
								float a = (dirs+1f)/info.Int2;
								// Each inner shape moves fraction a of the way along the shift
								// while its size shrinks by the same fraction.
								rect = Utility.RectangleFromCenter(x + dirX * a, y + dirY * a, terdia - terdia * a);
								cI++;
								if (cI == c.Length)
									cI = 0;
								sb2.Color = (Color)c[cI];
								if (info.Bool2)	// Squares
									g.FillRectangle(sb2, rect);
								else
									g.FillEllipse(sb2, rect);
							}
						}
					}
				}

				sb2.Dispose();sb2=null;
				g.Dispose();g=null;
			}
	
			return ApplyBrush(srcImg, dstImg);
		}

		/// <summary>
		/// Unlike the grid branch, the outer colour is picked at random from the palette and the
		/// angle is always random, ignoring Int3 and Bool3. The first and fifth inner shapes use
		/// Color1, the remaining ones continue cycling the palette.
		/// </summary>
		public void DrawShape(Graphics g, Color [] colors, float x, float y, float dia)
		{
			// Draws circle or square with optional overlap and optional randomized
			//
			// g = Graphics object
			// x and y = coordinates of top left corner of circle to draw
			// dia = diameter of circle
			// colors = colors for overlapping circles.
			//   Passing null will cause the function to use info.Colors instead

			try
			{
				if (colors == null)
				{
					colors = new Color[5];
					colors[0] = info.Color2;
					colors[1] = info.Color3;
					colors[2] = info.Color4;
					colors[3] = info.Color5;
					colors[4] = info.Color6;
				}

				SolidBrush mainSB = new SolidBrush(info.Color1);
				SolidBrush otherSB = new SolidBrush(info.Color2);

				// Set again here because DrawShape can be called without Apply having configured
				// g.
				g.SmoothingMode = (info.Bool2)? SmoothingMode.None: SmoothingMode.AntiAlias;

				int cI = Utility.Rand(rand,colors.Length);
				otherSB.Color = colors[cI];

				float dia2 = dia / 2f;

				RectangleF rect = new RectangleF(x, y, dia, dia);

				if (info.Bool2)	// Squares
					g.FillRectangle(otherSB, rect);
				else
					g.FillEllipse(otherSB, rect);

				// Int2 = 1 gives a single shape.
				if (info.Int2 == 1) return;		// Overlap parameter is 1 (no overlap)

				double deg = (Utility.Rand(rand, 360) * Math.PI / 180);

				float centerX = rect.X + dia2;
				float centerY = rect.Y + dia2;

				// working degs correct for clockwise winding
				float dirX = (float)(-dia2 * Math.Cos(deg) * 3 / 4);
				float dirY = (float)(-dia2 * Math.Sin(deg) * 3 / 4);

				if (info.Bool2)	// Squares
				{
					dirX /= 2;
					dirY /= 2;
				}

				for (int dirs=0; dirs<info.Int2-1; dirs++)
				{
					float a = (dirs+1f)/info.Int2;
					rect = Utility.RectangleFromCenter(centerX + dirX * a,
						centerY + dirY * a, dia - dia * a);

					if (dirs == 0 || dirs == 4)
					{
						if (info.Bool2)	// Squares
							g.FillRectangle(mainSB, rect);
						else
							g.FillEllipse(mainSB, rect);
					}
					else
					{
						cI++;
						if (cI == colors.Length)
							cI = 0;
						otherSB.Color = colors[cI];
						if (info.Bool2)	// Squares
							g.FillRectangle(otherSB, rect);
						else
							g.FillEllipse(otherSB, rect);
					}
				}
				otherSB.Dispose();otherSB=null;
				mainSB.Dispose();mainSB=null;
			}
			catch{}
		}
	}
}
