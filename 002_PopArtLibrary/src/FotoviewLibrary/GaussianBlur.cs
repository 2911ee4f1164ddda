/*
 * Blurs in two one-dimensional passes with the same integer kernel: each row goes into a packed
 * temporary buffer, then each column of that buffer goes into the destination, with all four
 * bytes, alpha included, weighted alike. Samples past the border repeat the nearest edge pixel,
 * and each sum is divided by the kernel total, so the weights need not be normalised beforehand.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Gaussian blur of radius Int1 pixels, rows then columns, alpha included.</summary>
	public class GaussianBlur : Filter
	{
		public GaussianBlur()
			: this(4)
		{
		}

		public GaussianBlur(int radius)
		{
			Init();
			info.Int1 = radius;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.PROP_RADIUS, 4, 0, 250, LanguageItem.Pixels, "px"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new GaussianBlur());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int radius = Math.Max(0, info.Int1);
			int w = srcImg.Width;
			int h = srcImg.Height;

			// The taps at the ends weigh about 1 % of the centre tap.
			int[] kernel = new int[2 * radius + 1];
			// Weights are 1024 times a Gaussian, rounded to integers; radius 3 gives sigma 1 and
			// weights 11, 139, 621, 1024, 621, 139, 11, total 2566. Radius 0 yields the single
			// weight 1024, so the image is copied unchanged.
			double sigma = Math.Max(0.5, radius / 3.0);
			int total = 0;
			for (int k = -radius; k <= radius; k++)
			{
				kernel[k + radius] = (int)(1024 * Math.Exp(-k * k / (2 * sigma * sigma)) + 0.5);
				total += kernel[k + radius];
			}

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			// Holds the horizontal pass as w times 4 bytes per row, without the stride padding of
			// the locked bitmaps.
			byte[] tmp = new byte[w * h * 4];
			int b0, b1, b2, b3;

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				for (int x = 0; x < w; x++)
				{
					b0 = b1 = b2 = b3 = 0;
					for (int k = -radius; k <= radius; k++)
					{
						byte* p = s + Utility.Clamp(x + k, 0, w - 1) * 4;
						int f = kernel[k + radius];
						b0 += f * p[0];
						b1 += f * p[1];
						b2 += f * p[2];
						b3 += f * p[3];
					}
					int i = (y * w + x) * 4;
					// Integer division truncates; with radius at most 250 each sum stays below 501
					// × 1024 × 255, well within int.
					tmp[i] = (byte)(b0 / total);
					tmp[i + 1] = (byte)(b1 / total);
					tmp[i + 2] = (byte)(b2 / total);
					tmp[i + 3] = (byte)(b3 / total);
				}
			}

			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					b0 = b1 = b2 = b3 = 0;
					for (int k = -radius; k <= radius; k++)
					{
						int i = (Utility.Clamp(y + k, 0, h - 1) * w + x) * 4;
						int f = kernel[k + radius];
						b0 += f * tmp[i];
						b1 += f * tmp[i + 1];
						b2 += f * tmp[i + 2];
						b3 += f * tmp[i + 3];
					}
					d[0] = (byte)(b0 / total);
					d[1] = (byte)(b1 / total);
					d[2] = (byte)(b2 / total);
					d[3] = (byte)(b3 / total);
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
