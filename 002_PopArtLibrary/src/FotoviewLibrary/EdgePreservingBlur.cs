/*
 * Smooths an image while keeping its edges, by weighting each neighbour by how close its value is
 * to the centre pixel's. Apply works separably. A horizontal pass reads the source into a packed
 * temporary buffer, and a vertical pass reads that buffer into the result, which goes through
 * ApplyBrush. Colour channels are handled apart, and alpha is copied unblurred.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A surface blur: neighbours count less the more they differ, not at all from 2.5 times Int2.</summary>
	public class EdgePreservingBlur : Filter
	{
		public EdgePreservingBlur()
			: this(5, 25)
		{
		}

		public EdgePreservingBlur(int radius, int threshold)
		{
			Init();
			info.Int1 = radius;
			info.Int2 = threshold;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.PROP_RADIUS, 5, 1, 100, LanguageItem.Pixels, "px"),
				new IntParameter(LanguageItem.Threshold, 25, 1, 255, LanguageItem.PreserveEdgesInfo, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new EdgePreservingBlur());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int radius = Math.Max(0, info.Int1);
			// The cut-off is Int2 times 2.5: the default 25 gives 62. A neighbour 30 levels off
			// the centre then weighs 32, and one 70 off weighs nothing.
			int limit = Math.Max(1, info.Int2 * 5 / 2);
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			// Packed four bytes per pixel with no stride padding, at index (y * w + x) * 4.
			byte[] tmp = new byte[w * h * 4];

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				for (int x = 0; x < w; x++)
				{
					byte* p = s + x * 4;
					int i = (y * w + x) * 4;
					tmp[i + 3] = p[3];
					for (int c = 0; c < 3; c++)
					{
						int sum = 0, weight = 0;
						for (int k = -radius; k <= radius; k++)
						{
							// Positions past the left and right edges repeat the edge pixel.
							int v = s[Utility.Clamp(x + k, 0, w - 1) * 4 + c];
							int f = limit - Math.Abs(v - p[c]);
							if (f > 0)
							{
								sum += f * v;
								weight += f;
							}
						}
						// The centre itself (k = 0) always adds weight limit, which is at least 1,
						// so the divisor is never zero.
						tmp[i + c] = (byte)(sum / weight);
					}
				}
			}

			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					int i = (y * w + x) * 4;
					d[3] = tmp[i + 3];
					for (int c = 0; c < 3; c++)
					{
						int sum = 0, weight = 0;
						for (int k = -radius; k <= radius; k++)
						{
							int v = tmp[(Utility.Clamp(y + k, 0, h - 1) * w + x) * 4 + c];
							// The vertical pass compares against the horizontally smoothed centre,
							// not the source pixel.
							int f = limit - Math.Abs(v - tmp[i + c]);
							if (f > 0)
							{
								sum += f * v;
								weight += f;
							}
						}
						d[c] = (byte)(sum / weight);
					}
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
