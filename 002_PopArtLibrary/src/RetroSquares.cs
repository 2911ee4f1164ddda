/*
 * Filter that covers the image with a grid of coloured squares, each carrying a smaller square in
 * a randomly chosen corner. Apply draws the grid onto either a copy of the source or a solid
 * Color1 fill and passes the result to ApplyBrush. Int1 sets the column count, Bool1 chooses the
 * source copy as background, and Bool2 chooses rounded corners. Color2 to Color4 take turns as
 * cell colours, and Color1 also fills the inner squares. RandomValues and SetParam pick new
 * settings, and both pick new colours through RandomColors.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class RetroSquares : FotoviewLibrary.Filter
	{
		public RetroSquares()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.RetroSquares;
			info = new FilterInfo(
				effectType, true, true, true,
				new IntParameter(LanguageItem.Size, 10, 1, 100, LanguageItem.MultiplyTooltip, ""),
				null, null, null,
				new BoolParameter(LanguageItem.OriginalBg, false, LanguageItem.RetroBgTooltip),
				new BoolParameter(LanguageItem.Rounded, true, LanguageItem.RoundedTooltip),
				null, null,
				new ColorParameter(LanguageItem.Background, Color.FromArgb(208, 46, 69), LanguageItem.Set),
				new ColorParameter(Color.FromArgb(248, 153, 105), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(0, 168, 163), LanguageItem.Color2),
				new ColorParameter(Color.FromArgb(122, 84, 40), LanguageItem.Color3),
				null, null
			);
		}

		private void RandomColors()
		{
			// One of Color1 and Color2 is dark and the other light, in random order, so the
			// background and the first cell colour always contrast.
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
			info.Color4 = ColorSpace.PMS.RandomColor(rand);
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			// Bool1, the source background, is rarely chosen; Bool2, rounded corners, is chosen
			// most of the time.
			info.Int1 = 2 + Utility.Rand(rand, 11);
			info.Bool1 = Utility.Rand(rand, 100) > 90;
			info.Bool2 = Utility.Rand(rand, 100) > 25;
			RandomColors();
		}

		public override IFilter Clone()
		{
			return info.Clone(new RetroSquares());
		}

		public override int GetParamCount()
		{
			return 24;
		}

		public override int GetParamMainIndex()
		{
			return 4;
		}

		public override void SetParam(int index)
		{
			// Preset index 0 gives one column, index 1 two, and so on, always on a plain
			// background with rounded corners.
			info.Int1 = index + 1;
			info.Bool1 = false;
			info.Bool2 = true;
			RandomColors();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			int columns = info.Int1;
			// Example: width 200, height 150, 10 columns gives 20, then (200 - 6) / 10 = 19.4,
			// leaving room for the margins, and rows = (int)(150 / 19.4) = 7.
			float cellSize = Math.Max(1f, (float)width / columns);
			cellSize = Math.Max(1f, (width - (((cellSize * 15f) / 50f))) / columns);

			// The cap keeps at least one row of cells inside the image height.
			if (cellSize > height)
			{
				cellSize = height;
			}

			int rows = (int)Math.Max(1f, height / cellSize);

			Bitmap bmp;
			if (info.Bool1)
			{
				bmp = (Bitmap)srcImg.Clone();
			}
			else
			{
				bmp = MyImage.NewImage(srcImg, info.Color1);
			}

			Graphics graphics = Graphics.FromImage(bmp);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			// With a cell of 19.4, the outer square is 13.58 and the inner square 8.148. The inner
			// square sits 1.358 or 4.074 in from the outer square's edge, so it always touches the
			// 1/10 or 9/10 line. Gap is 2.91, jitter 2.18, and margin 0.36.
			float outerSize = (cellSize * 35f) / 50f;
			float innerSize = (outerSize * 24f) / 40f;
			float innerNear = outerSize / 10f;
			float innerFar = ((outerSize * 9f) / 10f) - innerSize;
			float gap = (cellSize - outerSize) / 2f;
			float jitter = (gap * 3f) / 4f;
			float margin = gap / 8f;
			// The spare width and height are split evenly on both sides, which centres the grid:
			// 4.455 and 8.555 in the example.
			float offsetX = (gap / 2f) + ((width - (columns * cellSize)) / 2f);
			float offsetY = (gap / 2f) + ((height - (rows * cellSize)) / 2f);

			Color[] colorArray = new Color[3]
			{
				info.Color2,
				info.Color3,
				info.Color4
			};

			int colorIndex = 0;
			// The outer pen has the cell's own colour, so its border enlarges each square; with
			// Bool2 its joins round the corners.
			Pen outerPen = new Pen(Color.White, (gap * 3f) / 4f);
			Pen innerPen = new Pen(info.Color1, (gap * 3f) / 8f);

			LineJoin lineJoin = info.Bool2 ? LineJoin.Round : LineJoin.Miter;
			innerPen.LineJoin = lineJoin;
			outerPen.LineJoin = lineJoin;

			SolidBrush brush = new SolidBrush(colorArray[0]);
			int i;

			for (i = 0; i < columns; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					// colorIndex moves down each column before the next column starts, so the
					// three colours cycle in column-major order.
					outerPen.Color = brush.Color = colorArray[colorIndex % 3];
					RectangleF r = new RectangleF(
						offsetX + (i * cellSize) + margin + ((jitter * Utility.Rand(rand, 100)) / 100f),
						offsetY + (j * cellSize) + margin + ((jitter * Utility.Rand(rand, 100)) / 100f),
						outerSize,
						outerSize
					);
					graphics.FillRectangle(brush, r);
					graphics.DrawRectangle(outerPen, r.X, r.Y, r.Width, r.Height);

					brush.Color = info.Color1;
					r.Width = r.Height = innerSize;
					// Each of the four values moves the inner square into a different corner of
					// the outer square.
					int corner = Utility.Rand(rand, 4);

					if (corner == 0)
					{
						r.X += innerNear;
						r.Y += innerNear;
					}
					else
					{
						if (corner == 1)
						{
							r.X += innerNear;
							r.Y += innerFar;
						}
						else
						{
							if (corner == 2)
							{
								r.X += innerFar;
								r.Y += innerNear;
							}
							else
							{
								if (corner == 3)
								{
									r.X += innerFar;
									r.Y += innerFar;
								}
							}
						}
					}

					graphics.FillRectangle(brush, r);
					graphics.DrawRectangle(innerPen, r.X, r.Y, r.Width, r.Height);
					colorIndex++;
				}
			}

			graphics.Dispose();
			graphics = null;

			return ApplyBrush(srcImg, bmp);
		}
	}
}
