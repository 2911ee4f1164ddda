/*
 * Shifts an image by a percentage of its width and height, wrapping pixels around the edges. Apply
 * turns the two 0–100 percentages into a per-pixel offset grid, Deform.OffsetFilter applies it,
 * and ApplyBrush combines the result with the source. GetParamName calls SetParam, so naming a
 * preset overwrites the current values.
 */
using FotoviewLibrary;
using System.Drawing;

namespace PopArtLibrary
{
	public class Offset : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Offset;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.POP_VAN1, 0, 0, 100, LanguageItem.POP_MAX, "%"),
				new IntParameter(LanguageItem.POP_VAN2, 0, 0, 100, LanguageItem.POP_TOT, "%"));
		}
		public override IFilter Clone()
		{
			return this.info.Clone(new Offset());
		}
		public override int GetParamCount()
		{
			return 9 + 9;
		}
		public override void SetParam(int index)
		{
			// Indexes 0–8 give equal shifts (index 2 sets both to 30). Indexes 9–17 give opposite
			// shifts (index 11 sets Int1 to 30 and Int2 to 70).
			if (index < 9)
			{
				info.Int1 = info.Int2 = 10 + 10 * index;
				return;
			}
			index -= 9;
			info.Int1 = 10 + 10 * index;
			info.Int2 = 90 - 10 * index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}
		public Offset()
		{
			Init();
		}
		public override Bitmap Apply(Bitmap srcImg)
		{
			int deltaX = info.Int1;
			int deltaY = info.Int2;
			// 0% and 100% both give no shift, so when neither axis moves a copy of the source is
			// returned.
			if ((deltaX == 0 || deltaX == 100) && (deltaY == 0 || deltaY == 100))
			{
				return (Bitmap) srcImg.Clone();
			}
			int width = srcImg.Width;
			int height = srcImg.Height;
			Point[,] coordinates = new Point[width, height];
			int dx;
			int dy;
			int dxx = deltaX * width / 100;
			int dyy = deltaY * height / 100;
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (deltaX == 0 || deltaX == 100)
					{
						dx = 0;
					}
					else
					{
						dx = -dxx;
					}
					// Negative offsets wrap. With width 200 and 25%, dxx is 50, so x = 10 first
					// gets dx = -50, which becomes 150.
					if (x + dx < 0)
					{
						dx = width + dx;
					}
					if (deltaY == 0 || deltaY == 100)
					{
						dy = 0;
					}
					else
					{
						dy = -dyy;
					}
					if (y + dy < 0)
					{
						dy = height + dy;
					}
					coordinates[x, y].X = dx;
					coordinates[x, y].Y = dy;
				}
			}

			return ApplyBrush(srcImg, Deform.OffsetFilter(srcImg, coordinates));
		}
	}
}
