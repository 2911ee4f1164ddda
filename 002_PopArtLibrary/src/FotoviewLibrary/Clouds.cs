/*
 * Fills the image with value noise shaded from Color1 to Color2, ignoring the source pixels. It
 * sums octaves of smoothly interpolated random grids, halving the cell size each time and scaling
 * the amplitude by the persistence. It then stretches the sum to 0..1 and maps it linearly per
 * channel, alpha included.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Random clouds from Color1 to Color2; Int1 the largest cloud size, Int2 the roughness in percent.</summary>
	public class Clouds : Filter
	{
		public Clouds(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 200;
			info.Int2 = 50;
			info.Color1 = Color.Black;
			info.Color2 = Color.White;
		}

		public override IFilter Clone()
		{
			return info.Clone(new Clouds(effectType));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			float[] noise = new float[w * h];

			float amplitude = 1f;
			float persistence = Utility.Clamp(info.Int2, 0, 100) / 100f;
			// With the defaults 200 and 50, the cells run 200, 100, 50, 25, 12, 6, 3 and the
			// amplitudes 1 down to 1/64. A persistence of 0 stops after the first octave, and any
			// Int1 below 2 is taken as 2.
			for (int cell = Math.Max(2, info.Int1); cell >= 2 && amplitude > 0.001f; cell /= 2, amplitude *= persistence)
			{
				// The extra 3 cells make room for the shift, which is less than one cell, and for
				// the gx + 1 and row1 neighbours. (w - 1 + ox) / cell + 1 never exceeds w / cell +
				// 2.
				int gw = w / cell + 3;
				int gh = h / cell + 3;
				float[] grid = new float[gw * gh];
				for (int i = 0; i < grid.Length; i++)
					grid[i] = (float)rand.NextDouble();
				// A random shift keeps the grid lines of the octaves apart.
				int ox = rand.Next(cell);
				int oy = rand.Next(cell);
				int[] gxs = new int[w];
				float[] fxs = new float[w];
				for (int x = 0; x < w; x++)
				{
					gxs[x] = (x + ox) / cell;
					// The position within the cell is eased by Smooth, so the blend weight has no
					// kink at grid lines.
					fxs[x] = Smooth(((x + ox) % cell) / (float)cell);
				}
				for (int y = 0; y < h; y++)
				{
					int gy = (y + oy) / cell;
					float fy = Smooth(((y + oy) % cell) / (float)cell);
					int row0 = gy * gw;
					int row1 = row0 + gw;
					int k = y * w;
					for (int x = 0; x < w; x++)
					{
						int gx = gxs[x];
						float fx = fxs[x];
						float top = grid[row0 + gx] + (grid[row0 + gx + 1] - grid[row0 + gx]) * fx;
						float bottom = grid[row1 + gx] + (grid[row1 + gx + 1] - grid[row1 + gx]) * fx;
						noise[k + x] += amplitude * (top + (bottom - top) * fy);
					}
				}
			}

			float min = float.MaxValue, max = float.MinValue;
			foreach (float v in noise)
			{
				if (v < min) min = v;
				if (v > max) max = v;
			}
			// Flat noise would divide by zero. With a range of 1, t stays 0 and every pixel
			// becomes Color1.
			float range = max > min ? max - min : 1f;

			Color c1 = info.Color1;
			Color c2 = info.Color2;
			// Only the size of the source is used; its pixels are never read.
			Bitmap dstImg = MyImage.NewImage(srcImg, w, h);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					for (int y = 0; y < h; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						for (int x = 0; x < w; x++, dst += 4)
						{
							float t = (noise[y * w + x] - min) / range;
							// Adding 0.5 before the byte cast rounds instead of truncating.
							dst[0] = (byte)(c1.B + (c2.B - c1.B) * t + 0.5f);
							dst[1] = (byte)(c1.G + (c2.G - c1.G) * t + 0.5f);
							dst[2] = (byte)(c1.R + (c2.R - c1.R) * t + 0.5f);
							dst[3] = (byte)(c1.A + (c2.A - c1.A) * t + 0.5f);
						}
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
			}
			return dstImg;
		}

		private static float Smooth(float t)
		{
			// Smoothstep 3t² - 2t³ is 0 and 1 at the ends with zero slope there, so cell borders
			// show no creases. For example, t = 0.25 gives 0.15625.
			return t * t * (3 - 2 * t);
		}
	}
}
