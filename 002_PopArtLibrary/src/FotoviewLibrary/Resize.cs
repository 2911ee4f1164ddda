/*
 * Scales an image to a set width and height in two passes. Weights works out, for each axis, where
 * each target pixel's source window starts and how its taps are weighed. Each needed source row is
 * scaled horizontally once by ScaleRow into floats with alpha-weighted colours, and is kept in a
 * small ring of rows. Each target row then sums those rows by the vertical weights and divides the
 * colours by alpha again. The result is returned without ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Scales an image; when shrinking, every source pixel a target pixel covers counts.</summary>
	public class Resize : Filter
	{
		private int width;
		private int height;
		private InterpolationMode mode;

		public Resize(int width, int height)
			: this(width, height, InterpolationMode.HighQualityBicubic)
		{
		}

		public Resize(int width, int height, bool highQuality)
			: this(width, height, highQuality ? InterpolationMode.HighQualityBicubic : InterpolationMode.Bilinear)
		{
		}

		public Resize(int width, int height, InterpolationMode mode)
		{
			this.width = width;
			this.height = height;
			this.mode = mode;
			Init();
		}

		public override IFilter Clone()
		{
			return info.Clone(new Resize(width, height, mode));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int srcWidth = srcImg.Width;
			int srcHeight = srcImg.Height;
			Bitmap dstImg = MyImage.NewImage(srcImg, width, height);

			int xTaps, yTaps;
			int[] xStart, yStart;
			float[] xWeights, yWeights;
			Weights(srcWidth, width, out xStart, out xWeights, out xTaps);
			Weights(srcHeight, height, out yStart, out yWeights, out yTaps);

			// Horizontally scaled rows, kept for the yTaps source rows the vertical pass needs.
			float[][] rows = new float[yTaps][];
			// Records which source row each slot holds; -1 means the slot holds none yet.
			int[] rowIndex = new int[yTaps];
			for (int i = 0; i < yTaps; i++)
			{
				rows[i] = new float[width * 4];
				rowIndex[i] = -1;
			}

			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, srcWidth, srcHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					float[] sum = new float[4];
					float[] acc = new float[width * 4];
					for (int y = 0; y < height; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						// Zeroed first so that pixels skipped by the alpha test below end up
						// transparent black.
						for (int x = 0; x < width * 4; x++)
							dst[x] = 0;
						Array.Clear(acc, 0, acc.Length);
						for (int k = 0; k < yTaps; k++)
						{
							float wy = yWeights[y * yTaps + k];
							if (wy == 0f)
								continue;
							int sy = yStart[y] + k;
							// Slot sy % yTaps: the yTaps rows of one target row are consecutive,
							// so they fill distinct slots, and rows shared with the previous
							// target row are not scaled again. With yTaps 5, rows 12 to 16 use
							// slots 2, 3, 4, 0, 1.
							float[] row = rows[sy % yTaps];
							if (rowIndex[sy % yTaps] != sy)
							{
								ScaleRow((byte*)srcData.Scan0 + sy * srcData.Stride, row, xStart, xWeights, xTaps, sum);
								rowIndex[sy % yTaps] = sy;
							}
							for (int x = 0; x < width * 4; x++)
								acc[x] += wy * row[x];
						}
						for (int x = 0; x < width; x++, dst += 4)
						{
							// The colours were weighed by their alpha and are divided by it again.
							float a = acc[x * 4 + 3];
							// Alpha below 0.5 rounds to 0, and dividing by it would blow up the
							// colours.
							if (a < 0.5f)
								continue;
							// One pixel with alpha 128, blue 200 and weight 1 gives acc 100.4 and
							// a 128, so 100.4 * 255 / 128 is 200 again.
							dst[0] = Utility.Byte(acc[x * 4] * 255f / a + 0.5f);
							dst[1] = Utility.Byte(acc[x * 4 + 1] * 255f / a + 0.5f);
							dst[2] = Utility.Byte(acc[x * 4 + 2] * 255f / a + 0.5f);
							dst[3] = Utility.Byte(a + 0.5f);
						}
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

		/// <summary>4 floats a pixel, colours multiplied by alpha / 255.</summary>
		private static unsafe void ScaleRow(byte* src, float[] row, int[] start, float[] weights, int taps, float[] sum)
		{
			for (int x = 0; x < start.Length; x++)
			{
				sum[0] = sum[1] = sum[2] = sum[3] = 0f;
				byte* p = src + start[x] * 4;
				for (int k = 0; k < taps; k++, p += 4)
				{
					float w = weights[x * taps + k];
					if (w == 0f)
						continue;
					float wa = w * p[3] / 255f;
					sum[0] += wa * p[0];
					sum[1] += wa * p[1];
					sum[2] += wa * p[2];
					sum[3] += w * p[3];
				}
				row[x * 4] = sum[0];
				row[x * 4 + 1] = sum[1];
				row[x * 4 + 2] = sum[2];
				row[x * 4 + 3] = sum[3];
			}
		}

		/// <summary>The first source pixel and taps weights (adding up to 1) of each target pixel.</summary>
		private void Weights(int srcSize, int dstSize, out int[] start, out float[] weights, out int taps)
		{
			double scale = (double)srcSize / dstSize;
			start = new int[dstSize];
			if (mode == InterpolationMode.NearestNeighbor)
			{
				taps = 1;
				weights = new float[dstSize];
				for (int i = 0; i < dstSize; i++)
				{
					// Maps the centre of target pixel i: shrinking 10 to 4 gives scale 2.5, so
					// pixels 0 and 3 read source 1 and 8.
					start[i] = Math.Min(srcSize - 1, (int)((i + 0.5) * scale));
					weights[i] = 1f;
				}
				return;
			}

			bool cubic = mode == InterpolationMode.Bicubic || mode == InterpolationMode.HighQualityBicubic;
			// Shrinking widens the kernel by the scale so that every covered source pixel counts:
			// 1000 to 100 bilinear gives radius 10 and 21 taps, while enlarging with bicubic gives
			// radius 2 and 5 taps.
			double stretch = Math.Max(1.0, scale);
			double radius = (cubic ? 2.0 : 1.0) * stretch;
			taps = Math.Min(srcSize, (int)Math.Ceiling(2 * radius) + 1);
			weights = new float[dstSize * taps];
			double[] w = new double[taps];
			for (int i = 0; i < dstSize; i++)
			{
				double center = (i + 0.5) * scale - 0.5;
				// Clamped so that start to start + taps - 1 stays inside the source.
				int first = Math.Max(0, Math.Min(srcSize - taps, (int)Math.Floor(center - radius)));
				start[i] = first;
				double total = 0;
				for (int k = 0; k < taps; k++)
					w[k] = 0;
				int lo = (int)Math.Floor(center - radius);
				int hi = (int)Math.Ceiling(center + radius);
				for (int j = lo; j <= hi; j++)
				{
					double t = Math.Abs(j - center) / stretch;
					double v = cubic ? Cubic(t) : Math.Max(0.0, 1.0 - t);
					if (v == 0.0)
						continue;
					// Positions past an edge count as the edge pixel; any outside the window are
					// dropped.
					int k = Math.Max(0, Math.Min(srcSize - 1, j)) - first;
					if (k < 0 || k >= taps)
						continue;
					w[k] += v;
					total += v;
				}
				for (int k = 0; k < taps; k++)
					weights[i * taps + k] = total != 0 ? (float)(w[k] / total) : 0f;
			}
		}

		/// <summary>
		/// Catmull-Rom cubic for t of 0 or more: it is 1 at 0, and 0 at 1 and from 2 on.
		/// </summary>
		private static double Cubic(double t)
		{
			if (t <= 1)
				return 1.5 * t * t * t - 2.5 * t * t + 1;
			if (t < 2)
				return -0.5 * t * t * t + 2.5 * t * t - 4 * t + 2;
			return 0;
		}
	}
}
