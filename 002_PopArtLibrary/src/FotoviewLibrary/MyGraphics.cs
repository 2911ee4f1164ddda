using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	public static class MyGraphics
	{
		/// <summary>Alpha 0..255 of an opacity percentage.</summary>
		public static int GetAlpha(int opacity)
		{
			int percent = Math.Max(0, Math.Min(100, opacity));
			return (percent * 255 + 50) / 100;
		}

		public static ImageAttributes GetImageAttributes(int opacity)
		{
			int percent = Math.Max(0, Math.Min(100, opacity));
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = percent / 100f;
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			return attributes;
		}

		public static HatchStyle GetHatchStyle(string name)
		{
			return (HatchStyle)Enum.Parse(typeof(HatchStyle), name.Trim(), true);
		}

		/// <summary>Copies dashes, caps and join; colour and width stay.</summary>
		public static void CopyPenProperties(Pen target, Pen source)
		{
			target.DashStyle = source.DashStyle;
			if (source.DashStyle == DashStyle.Custom)
				target.DashPattern = source.DashPattern;
			target.DashCap = source.DashCap;
			target.StartCap = source.StartCap;
			target.EndCap = source.EndCap;
			target.LineJoin = source.LineJoin;
		}

		/// <summary>A 7x7 handle centred on (x, y).</summary>
		public static void DrawSquare(Graphics g, float x, float y, Brush brush)
		{
			const float size = 7f;
			RectangleF rect = new RectangleF(x - size / 2f, y - size / 2f, size, size);
			g.FillRectangle(brush, rect);
			g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>Black in mask shows the source, white becomes transparent; changes mask in place.</summary>
		public static unsafe void MergeMaskAndSource(Bitmap source, Bitmap mask)
		{
			int width = Math.Min(source.Width, mask.Width);
			int height = Math.Min(source.Height, mask.Height);
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData srcData = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = mask.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					byte* src = (byte*)srcData.Scan0 + y * srcData.Stride;
					byte* dst = (byte*)maskData.Scan0 + y * maskData.Stride;
					for (int x = 0; x < width; x++)
					{
						int gray = (dst[2] * 299 + dst[1] * 587 + dst[0] * 114) / 1000;
						dst[3] = (byte)((255 - gray) * src[3] / 255);
						dst[2] = src[2];
						dst[1] = src[1];
						dst[0] = src[0];
						src += 4;
						dst += 4;
					}
				}
			}
			finally
			{
				mask.UnlockBits(maskData);
				source.UnlockBits(srcData);
			}
		}

		/// <summary>Mean red, green, blue, their mean, and the deviations of red, green, blue; transparent pixels left out.</summary>
		public static unsafe double[] Mean(Bitmap image)
		{
			int width = image.Width;
			int height = image.Height;
			double[] sum = new double[3];
			double[] sumSquares = new double[3];
			long count = 0;

			BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					byte* p = (byte*)data.Scan0 + y * data.Stride;
					for (int x = 0; x < width; x++, p += 4)
					{
						if (p[3] == 0)
							continue;
						for (int c = 0; c < 3; c++)
						{
							// Index 0 is red, byte 2 of a BGRA pixel.
							double v = p[2 - c];
							sum[c] += v;
							sumSquares[c] += v * v;
						}
						count++;
					}
				}
			}
			finally
			{
				image.UnlockBits(data);
			}

			double[] result = new double[7];
			if (count == 0)
				return result;
			for (int c = 0; c < 3; c++)
			{
				double mean = sum[c] / count;
				result[c] = mean;
				result[4 + c] = Math.Sqrt(Math.Max(0.0, sumSquares[c] / count - mean * mean));
			}
			result[3] = (result[0] + result[1] + result[2]) / 3.0;
			return result;
		}
	}
}
