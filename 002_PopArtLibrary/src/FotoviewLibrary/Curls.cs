/*
 * Swirls the picture inside a square grid of cells. Each cell holds a circle whose pixels are
 * rotated about its centre, clockwise or counter-clockwise by a coin toss per cell. Apply takes
 * the cell size from Int1 and the peak turn from Int2, and draws every cell's sign before touching
 * any pixel. Each destination pixel outside its circle is copied straight from the source. Inside,
 * the source is sampled bilinearly at the rotated position. Source and result then go to
 * ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Twirls the image in a grid of round curls, each turning either way at random.</summary>
	public class Curls : Filter
	{
		public Curls()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 10;
			info.Int2 = 9;
		}

		public override IFilter Clone()
		{
			return info.Clone(new Curls());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Int1 is the cell size as a percent of the shorter side, never below 4 pixels: with
			// the default 10 on a 400 by 300 image, 10 * 300 / 100 gives 30 pixel cells and a
			// radius of 15.
			int size = Math.Max(4, Math.Max(1, info.Int1) * Math.Min(w, h) / 100);
			double radius = size / 2.0;
			// Int2 counts tens of degrees, so the default 9 is a quarter turn, pi / 2 radians, at
			// a circle's centre.
			double turn = info.Int2 * 10 * Math.PI / 180;

			// One extra column and row cover the partial cells at the right and bottom edges: 400
			// / 30 + 1 gives 14 columns.
			int columns = w / size + 1;
			int rows = h / size + 1;
			int[] sign = new int[columns * rows];
			for (int i = 0; i < sign.Length; i++)
				sign[i] = rand.Next(2) == 0 ? 1 : -1;

			Bitmap dstImg = MyImage.NewImage(srcImg, w, h);
			Rectangle rect = new Rectangle(0, 0, w, h);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					for (int y = 0; y < h; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						int row = y / size;
						double cy = row * size + radius;
						for (int x = 0; x < w; x++, dst += 4)
						{
							int column = x / size;
							double cx = column * size + radius;
							double dx = x - cx;
							double dy = y - cy;
							double d = Math.Sqrt(dx * dx + dy * dy);
							if (d >= radius)
							{
								*(uint*)dst = *(uint*)(src + y * stride + x * 4);
								continue;
							}
							// The turn fades with the square of the distance from the rim: full at
							// the centre, a quarter at half the radius, none at the rim. The curl
							// therefore meets the unmoved pixels around it without a jump.
							double f = 1 - d / radius;
							double a = sign[row * columns + column] * turn * f * f;
							double cos = Math.Cos(a);
							double sin = Math.Sin(a);
							ClampBilinear(w, h, cx + dx * cos - dy * sin, cy + dx * sin + dy * cos, dst, src, stride);
						}
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
