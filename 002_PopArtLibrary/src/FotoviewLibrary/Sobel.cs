/*
 * Draws Sobel edges. Each pixel's brightness is stored once in a flat row-major array. The
 * horizontal and vertical 3 × 3 gradients are then taken from that array, with rows and columns
 * clamped at the border. The inverted magnitude becomes a grey value.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Sobel edges of the brightness, dark on white; alpha is kept.</summary>
	public class Sobel : Filter
	{
		public override IFilter Clone()
		{
			return info.Clone(new Sobel());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			int[] gray = new int[w * h];
			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				for (int x = 0; x < w; x++, s += 4)
					gray[y * w + x] = (s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000;
			}

			for (int y = 0; y < h; y++)
			{
				// These are row starts in the grey array; at the top and bottom, the edge row
				// stands in for the missing one.
				int y0 = Math.Max(0, y - 1) * w;
				int y1 = y * w;
				int y2 = Math.Min(h - 1, y + 1) * w;
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					int x0 = Math.Max(0, x - 1);
					int x2 = Math.Min(w - 1, x + 1);
					int gx = gray[y0 + x2] + 2 * gray[y1 + x2] + gray[y2 + x2] - gray[y0 + x0] - 2 * gray[y1 + x0] - gray[y2 + x0];
					int gy = gray[y2 + x0] + 2 * gray[y2 + x] + gray[y2 + x2] - gray[y0 + x0] - 2 * gray[y0 + x] - gray[y0 + x2];
					// Flat areas give 0 and stay white. A step from 0 to 255 across a column gives
					// gx = 255 + 510 + 255 = 1020, clamped to 255, so the pixel turns black.
					byte v = (byte)(255 - Math.Min(255, (int)Math.Sqrt(gx * gx + gy * gy)));
					d[0] = d[1] = d[2] = v;
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
