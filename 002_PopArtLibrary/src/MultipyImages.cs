using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>Lays out a grid of photos; the photos of a row share one height, so rows are equally wide.</summary>
	public static class MultipyImages
	{
		/// <summary>The widths of the first n images added up, taking the non-null entries in turn.</summary>
		public static int GetWidth(Bitmap[] images, int n)
		{
			return GetWidth(GetSizes(images), n);
		}

		/// <summary>The height at which the row's images, side by side, are width wide.</summary>
		public static int GetHeight(Bitmap[] images, int n, int width, int row)
		{
			return GetHeight(GetSizes(images), n, width, row);
		}

		/// <summary>The cells of an n x m collage of the photos from srcIndex on, shrunk to maxImageSize.</summary>
		public static CollageItem[] Multiply(out Size size, StaticVariables staticVariables, WebcamImage[] wcImages, int srcIndex, int n, int m, int spacing, ProgressBar progressBar)
		{
			List<int> indexes = new List<int>();
			List<Size> sizes = new List<Size>();
			for (int i = Math.Max(srcIndex, 0); i < wcImages.Length; i++)
			{
				if (wcImages[i] != null)
				{
					Size s = wcImages[i].Size;
					if (s.Width > 0 && s.Height > 0)
					{
						indexes.Add(i);
						sizes.Add(s);
					}
				}
			}
			size = new Size(0, 0);
			if (indexes.Count == 0 || n < 1 || m < 1)
			{
				return new CollageItem[0];
			}
			Size[] photoSizes = sizes.ToArray();

			int width = GetWidth(photoSizes, n);
			int height = 0;
			int[] rowHeights = new int[m];
			for (int y = 0; y < m; y++)
			{
				rowHeights[y] = GetHeight(photoSizes, n, width, y);
				height += rowHeights[y];
			}

			// Same limit as a pop art picture.
			double factor = 1;
			if (staticVariables.maxImageSize > 0 && (double)width * height > staticVariables.maxImageSize)
			{
				factor = Math.Sqrt((double)width * height / staticVariables.maxImageSize);
			}
			int w = Math.Max(1, (int)(width / factor));
			int h = Math.Max(1, (int)(height / factor));

			int space = 0;
			if (spacing > 0)
			{
				space = (w * spacing / n + h * spacing / m) / 200;
			}
			size = new Size(w + (n + 1) * space, h + (m + 1) * space);

			CollageItem[] items = new CollageItem[n * m];
			int top = 0;
			for (int y = 0; y < m; y++)
			{
				int left = 0;
				// The last row and the last cell of a row take what is left, so rounding leaves no strip.
				int rowHeight = (y == m - 1 ? h - top : (int)(rowHeights[y] / factor));
				for (int x = 0; x < n; x++)
				{
					int k = (y * n + x) % photoSizes.Length;
					int cellWidth = (x == n - 1 ? w - left : photoSizes[k].Width * rowHeight / photoSizes[k].Height);
					Rectangle rect = new Rectangle(left + (x + 1) * space, top + (y + 1) * space, Math.Max(1, cellWidth), Math.Max(1, rowHeight));
					items[y * n + x] = new CollageItem(indexes[k], rect);
					left += cellWidth;

					if (progressBar != null && progressBar.Value < progressBar.Maximum)
					{
						progressBar.Value++;
					}
				}
				top += rowHeight;
			}
			if (progressBar != null)
			{
				progressBar.Refresh();
			}
			return items;
		}

		static Size[] GetSizes(Bitmap[] images)
		{
			List<Size> sizes = new List<Size>();
			foreach (Bitmap image in images)
			{
				if (image != null)
				{
					sizes.Add(image.Size);
				}
			}
			return sizes.ToArray();
		}

		static int GetWidth(Size[] sizes, int n)
		{
			int width = 0;
			if (sizes.Length == 0)
			{
				return width;
			}
			for (int x = 0; x < n; x++)
			{
				width += sizes[x % sizes.Length].Width;
			}
			return width;
		}

		/// <summary>Cell k (row by row) shows sizes[k % sizes.Length].</summary>
		static int GetHeight(Size[] sizes, int n, int width, int row)
		{
			if (sizes.Length == 0)
			{
				return 0;
			}
			double ratio = 0;
			for (int x = 0; x < n; x++)
			{
				Size s = sizes[(row * n + x) % sizes.Length];
				ratio += (double)s.Width / s.Height;
			}
			return Math.Max(1, (int)(width / ratio));
		}
	}
}
