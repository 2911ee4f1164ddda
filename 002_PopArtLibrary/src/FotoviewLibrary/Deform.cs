/*
 * Resamples an image through a table: each output pixel takes its colour from a source position
 * the table gives for it. The output size is the table's size, indexed [x, y], not the source's.
 * Whole-pixel tables go through Map, which copies exact pixels and makes positions outside the
 * source transparent. Fractional tables go through the four-argument OffsetFilterAntiAlias, which
 * samples by nearest, bilinear or bicubic interpolation and clamps to the edge unless transparency
 * is asked for. Neither path applies a brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Takes each output pixel from the source position a table gives.</summary>
	public static class Deform
	{
		#region Whole-pixel maps

		/// <summary>Relative offsets; outside the source is transparent.</summary>
		public static Bitmap OffsetFilter(Bitmap srcImg, Point[,] offsets)
		{
			return Map(srcImg, offsets, true);
		}

		/// <summary>Absolute positions; outside the source is transparent.</summary>
		public static Bitmap OffsetFilterAbs(Bitmap srcImg, Point[,] offsets)
		{
			return Map(srcImg, offsets, false);
		}

		static unsafe Bitmap Map(Bitmap srcImg, Point[,] offsets, bool relative)
		{
			// The first dimension is x, so the table is width by height.
			int width = offsets.GetLength(0);
			int height = offsets.GetLength(1);
			int srcWidth = srcImg.Width;
			int srcHeight = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg, width, height);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, srcWidth, srcHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				byte* src = (byte*)srcData.Scan0;
				for (int y = 0; y < height; y++)
				{
					uint* dst = (uint*)((byte*)dstData.Scan0 + y * dstData.Stride);
					for (int x = 0; x < width; x++)
					{
						int sx = offsets[x, y].X;
						int sy = offsets[x, y].Y;
						// Relative entries are displacements: entry (-2, 0) at output (10, 5)
						// reads source (8, 5).
						if (relative)
						{
							sx += x;
							sy += y;
						}
						if (sx >= 0 && sx < srcWidth && sy >= 0 && sy < srcHeight)
							dst[x] = *(uint*)(src + sy * srcData.Stride + sx * 4);
						else
							dst[x] = 0;
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return dstImg;
		}

		#endregion

		#region Sub-pixel maps

		/// <summary>Bilinear; outside the source takes the nearest edge pixel.</summary>
		public static Bitmap OffsetFilterAntiAlias(Bitmap srcImg, double[,,] offsets)
		{
			// Both shorter overloads use bilinear sampling.
			return OffsetFilterAntiAlias(srcImg, offsets, InterpolationMode.Bilinear, false);
		}

		public static Bitmap OffsetFilterAntiAlias(Bitmap srcImg, double[,,] offsets, bool transparent)
		{
			return OffsetFilterAntiAlias(srcImg, offsets, InterpolationMode.Bilinear, transparent);
		}

		public static unsafe Bitmap OffsetFilterAntiAlias(Bitmap srcImg, double[,,] offsets, InterpolationMode mode, bool transparent)
		{
			int width = offsets.GetLength(0);
			int height = offsets.GetLength(1);
			int srcWidth = srcImg.Width;
			int srcHeight = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg, width, height);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, srcWidth, srcHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				byte* src = (byte*)srcData.Scan0;
				int stride = srcData.Stride;
				for (int y = 0; y < height; y++)
				{
					byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
					for (int x = 0; x < width; x++, dst += 4)
					{
						// These are absolute source coordinates, channel 0 for x and channel 1 for
						// y.
						double fx = offsets[x, y, 0];
						double fy = offsets[x, y, 1];
						// NaN marks a pixel with no source and always gives transparent. With
						// transparent set, only positions at -1 or less, or at the source width or
						// height or more, are cleared. Positions in between still sample with edge
						// clamping.
						if (double.IsNaN(fx) || double.IsNaN(fy) || (transparent && (fx <= -1 || fy <= -1 || fx >= srcWidth || fy >= srcHeight)))
							*(uint*)dst = 0;
						else if (mode == InterpolationMode.NearestNeighbor)
							*(uint*)dst = *(uint*)(src + Utility.Clamp((int)(fy + 0.5), 0, srcHeight - 1) * stride + Utility.Clamp((int)(fx + 0.5), 0, srcWidth - 1) * 4);
						else if (mode == InterpolationMode.Bicubic || mode == InterpolationMode.HighQualityBicubic)
							Filter.ClampBicubic(srcWidth, srcHeight, fx, fy, dst, src, stride);
						else
							Filter.ClampBilinear(srcWidth, srcHeight, fx, fy, dst, src, stride);
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return dstImg;
		}

		#endregion
	}
}
