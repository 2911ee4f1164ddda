/*
 * Oil-paint effect with Int1 as the window radius and Int2 as the number of brightness levels.
 * Apply first stores a level for every source pixel. Then, for each pixel, it counts the levels in
 * its square window, clipped to the image, and writes the mean colour of the most frequent level
 * while keeping the source alpha. The result is passed to ApplyBrush together with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Each pixel takes the average colour of the most frequent of Int2 brightness levels around it.</summary>
	public class OilPainting : Filter
	{
		public OilPainting(int radius, int levels)
		{
			// Init builds the default parameters first, and the arguments then overwrite them;
			// Clone relies on this to carry the current values.
			Init();
			info.Int1 = radius;
			info.Int2 = levels;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.PROP_RADIUS, 2, 1, 20, LanguageItem.Pixels, "px"),
				new IntParameter(LanguageItem.Level, 50, 2, 255, LanguageItem.Level, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new OilPainting(info.Int1, info.Int2));
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int radius = Math.Max(1, info.Int1);
			// Keeping at least 2 levels makes levels - 1 in the scaling at least 1.
			int levels = Math.Max(2, info.Int2);
			int[] count = new int[levels];
			int[] sumR = new int[levels];
			int[] sumG = new int[levels];
			int[] sumB = new int[levels];

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			// The level of every pixel.
			byte[] level = new byte[w * h];
			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				// Luma uses weights of 299, 587 and 114 per mille, scaled to 0 .. levels - 1: with
				// 50 levels, gray 128 gives 128 * 49 / 255 = 24. Storing it once spares
				// recomputing it for every window a pixel falls in.
				for (int x = 0; x < w; x++, s += 4)
					level[y * w + x] = (byte)((s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000 * (levels - 1) / 255);
			}

			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					Array.Clear(count, 0, levels);
					Array.Clear(sumR, 0, levels);
					Array.Clear(sumG, 0, levels);
					Array.Clear(sumB, 0, levels);
					int best = 0;
					for (int yy = Math.Max(0, y - radius); yy <= Math.Min(h - 1, y + radius); yy++)
					{
						byte* row = (byte*)srcData.Scan0 + yy * srcData.Stride;
						for (int xx = Math.Max(0, x - radius); xx <= Math.Min(w - 1, x + radius); xx++)
						{
							int l = level[yy * w + xx];
							byte* p = row + xx * 4;
							count[l]++;
							sumR[l] += p[2];
							sumG[l] += p[1];
							sumB[l] += p[0];
							// The running maximum ends on a level with the highest count, and a
							// tie keeps the level that reached that count first.
							if (count[l] > count[best])
								best = l;
						}
					}
					// count[best] is at least 1 because the window always contains the pixel
					// itself.
					d[2] = (byte)(sumR[best] / count[best]);
					d[1] = (byte)(sumG[best] / count[best]);
					d[0] = (byte)(sumB[best] / count[best]);
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
