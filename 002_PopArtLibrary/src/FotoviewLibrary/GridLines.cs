/*
 * Draws horizontal and vertical lines every Int1 pixels, Int2 pixels thick, onto a separate layer
 * the size of the image. It then draws that layer over a clone of the source through image
 * attributes built from List1 and passes the result to ApplyBrush. Bool2 and Bool3 switch the
 * horizontal and vertical sets on, Bool1 adds an edge band, and Bool4 gives every line and edge
 * Color1.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A grid of lines over the image, optionally edged.</summary>
	public class GridLines : Filter
	{
		public GridLines()
		{
			Init();
		}

		/// <summary>
		/// Sets a thickness of 1 and gives all lines and edges the same colour.
		/// </summary>
		public GridLines(int size, Color color)
		{
			Init();
			info.Int1 = size;
			info.Int2 = 1;
			info.Color1 = info.Color2 = info.Color3 = info.Color4 = color;
		}

		public override void Init()
		{
			effectType = EffectType.GridLines;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.gridsize, 20, 2, 500, LanguageItem.grid_size_in_pixels, "px"),
				new IntParameter(LanguageItem.Width, 2, 1, 100, LanguageItem.widthTip, "px"),
				null, null, null, null,
				new BoolParameter(LanguageItem.FILTER_441_OUTLINE, false, LanguageItem.FILTER_441_OUTLINE),
				new BoolParameter(LanguageItem.Horizontal, true, LanguageItem.Horizontal),
				new BoolParameter(LanguageItem.Vertical, true, LanguageItem.Vertical),
				new BoolParameter(LanguageItem.Color, false, LanguageItem.Colors),
				null,
				new ColorParameter(LanguageItem.Color1, Color.Black, LanguageItem.Color1),
				new ColorParameter(LanguageItem.Color2, Color.White, LanguageItem.Color2),
				new ColorParameter(LanguageItem.Color1, Color.Black, LanguageItem.Color1),
				new ColorParameter(LanguageItem.Color2, Color.White, LanguageItem.Color2),
				null, null,
				new ListParameter(LanguageItem.Opacity, 100, 0, 100, LanguageItem.Opacity, "%"),
				null, null);
		}

		public override IFilter Clone()
		{
			return info.Clone(new GridLines());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int size = System.Math.Max(1, info.Int1);
			int width = System.Math.Max(1, info.Int2);
			bool oneColor = info.Bool4;
			Color line1 = info.Color1;
			Color edge1 = oneColor ? line1 : info.Color2;
			Color line2 = oneColor ? line1 : info.Color3;
			Color edge2 = oneColor ? line1 : info.Color4;
			// The edge band is a quarter of the thickness and at least 1: width 2 gives 1, width 8
			// gives 2.
			int edge = info.Bool1 ? System.Math.Max(1, width / 4) : 0;

			// A layer of its own, so crossings are not darker at List1 percent.
			using (Bitmap lines = MyImage.NewImage(srcImg))
			{
				using (Graphics g = Graphics.FromImage(lines))
				using (SolidBrush brush = new SolidBrush(line1))
				{
					if (info.Bool2)
					{
						for (int y = 0; y < h; y += size)
						{
							if (edge > 0)
							{
								brush.Color = edge1;
								// The band is drawn first, edge pixels wider on each side, and the
								// line is drawn over its middle, so only the rims keep the edge
								// colour; at y = 0 the upper rim falls outside and is clipped.
								g.FillRectangle(brush, 0, y - edge, w, width + 2 * edge);
							}
							brush.Color = line1;
							g.FillRectangle(brush, 0, y, w, width);
						}
					}
					if (info.Bool3)
					{
						// Vertical lines are drawn after the horizontal ones, so at crossings they
						// lie on top.
						for (int x = 0; x < w; x += size)
						{
							if (edge > 0)
							{
								brush.Color = edge2;
								g.FillRectangle(brush, x - edge, 0, width + 2 * edge, h);
							}
							brush.Color = line2;
							g.FillRectangle(brush, x, 0, width, h);
						}
					}
				}

				Bitmap dstImg = MyImage.Clone(srcImg);
				using (Graphics g = Graphics.FromImage(dstImg))
				using (ImageAttributes attributes = MyGraphics.GetImageAttributes(info.List1))
				{
					g.DrawImage(lines, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, attributes);
				}
				return ApplyBrush(srcImg, dstImg);
			}
		}
	}
}
