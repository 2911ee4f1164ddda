/*
 * Warps the image by blending polar inversion with the identity mapping around the image centre.
 * Int1 / 100 sets the blend amount. Each output pixel averages ten sub-pixel samples. Each sample
 * is read from the source with bilinear weights and wraps around the image edges. Both bitmaps are
 * locked as 32-bit ARGB and walked with raw pointers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class PolarInversion : Filter
	{		
		public override void Init()
		{
			// The effect type is always fixed here, regardless of the caller.
			this.effectType = EffectType.PopArt_PolarInversion;
			this.info = new FilterInfo(this.effectType, false, false, true,			
				new IntParameter(LanguageItem.amount, 100, -200, 200, LanguageItem.unit, ""));
		}
		public override IFilter Clone()
		{
			return info.Clone(new PolarInversion());
		}
		public override int GetParamCount()
		{			
			return 40;
		}
		public override void SetParam(int index)
		{			
			// Preset index 0 to 39 gives amounts −200 to 190 in steps of 10.
			this.info.Int1 = -200 + 10 * index;			
		}
		public override string GetParamName(int language, int index)
		{			
			this.SetParam(index);			
			return this.info.TextInt1(language, 1);
		}
		public PolarInversion()
		{
			this.Init();
		}
		public PolarInversion(int amount)
		{
			this.Init();
			this.info.Int1 = amount;
		}
		public override unsafe Bitmap Apply(Bitmap srcImg)
		{						
			int width = srcImg.Width;
			int height = srcImg.Height;
			float centerX = width / 2.0f;
			float centerY = height / 2.0f;
			// The inversion circle has half the smaller side as its radius, so points on it stay
			// put at full strength.
			float radius = Math.Min(centerX, centerY);
			float radiusSquared = radius * radius;
			
			float value = this.info.Int1 / 100.0f;
			
			int shift = 3;
			// With shift 3, n is 10 samples per pixel.
			int n = shift * shift + 1;
			PointF[] shifts = new PointF[n];												
			
			for (int v = 0; v < n; v++)
			{
				// The sample offsets spread over the unit square. x is the fractional part of v ×
				// 3 / 10 and y is v / 10. For v = 4, x = 1.2 becomes 0.2 and y = 0.4.
				double x = (double)(v * shift) / n;
				double y = (double)v / n;
									
				x = x - (int)(x);
				shifts[v] = new PointF((float)x, (float)y);
			}			
			Bitmap destImg = (Bitmap)srcImg.Clone();
			BitmapData dstData = destImg.LockBits(new Rectangle(0, 0, width, height),
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Gives the padding bytes at the end of each row. The destination pointer skips them
			// after every row.
			int scanline = srcData.Stride - width * 4;

			byte * src = (byte *)srcData.Scan0.ToPointer();
			byte * dst = (byte *)dstData.Scan0.ToPointer();
			byte * p;

			for (int y = 0; y < height; y++)
			{
				float Yn = y - centerY;
				for(int x = 0; x < width; x++)
				{      
					float sumr = 0f, sumg = 0f, sumb = 0f;
					float Xn = x - centerX;
					foreach (PointF point in shifts)
					{
						float Xm = Xn + point.X;
						float Ym = Yn - point.Y;
						// The scale factor is m = (1 − value) + value × r² / d². When value is 0,
						// m is 1, which is the identity. When value is 1, a point at distance d
						// maps to r² / d, so with r = 100 and d = 50 it lands at 200. Values above
						// 1 or below 0 extrapolate.
						float m = 1 * (1 - value) + radiusSquared / (Xm * Xm + Ym * Ym) * value;
						
						// The modulo plus the correction below wrap the coordinates that fall
						// outside, so the source tiles. For example, tX = −3 on a 100 px image
						// becomes 97.
						int tX = ((int)(Xm * m + centerX) % width);
						int tY = ((int)(Ym * m + centerY) % height);
						if (tX < 0)
							tX = width + tX;
						if (tY < 0)
							tY = height + tY;

						// The fractional parts of the mapped position set the four bilinear
						// weights.
						float fractionalX = Xm * m - (float)Math.Floor(Xm * m);
						float fractionalY = Ym * m - (float)Math.Floor(Ym * m);
						float oneMinusX = 1.0f - fractionalX;
						float oneMinusY = 1.0f - fractionalY;

						float sum2r = 0f;
						float sum2g = 0f;
						float sum2b = 0f;
						float sum = 0f;

						p = src + srcData.Stride * tY + 4 * tX;
						sum2r += oneMinusX * oneMinusY * *(p + 2);
						sum2g += oneMinusX * oneMinusY * *(p + 1);
						sum2b += oneMinusX * oneMinusY * *(p + 0);
						sum += oneMinusX * oneMinusY;

						// A neighbour past the right or bottom edge is left out, and sum keeps
						// only the weights actually used.
						if (tX < width - 1)
						{
							p = src + srcData.Stride * tY + 4 * tX + 4;
							sum2r += fractionalX * oneMinusY * *(p + 2);
							sum2g += fractionalX * oneMinusY * *(p + 1);
							sum2b += fractionalX * oneMinusY * *(p + 0);
							sum += fractionalX * oneMinusY;
						}

						if (tY < height - 1)
						{
							p = src + srcData.Stride * (tY + 1) + 4 * tX;
							sum2r += oneMinusX * fractionalY * *(p + 2);
							sum2g += oneMinusX * fractionalY * *(p + 1);
							sum2b += oneMinusX * fractionalY * *(p + 0);
							sum += oneMinusX * fractionalY;
						}

						if (tX < width - 1 && tY < height - 1)
						{
							p = src + srcData.Stride * (tY + 1) + 4 * tX + 4;
							sum2r += fractionalX * fractionalY * *(p + 2);
							sum2g += fractionalX * fractionalY * *(p + 1);
							sum2b += fractionalX * fractionalY * *(p + 0);
							sum += fractionalX * fractionalY;
						}
						// Dividing by sum renormalises the weights after any neighbours were
						// dropped at the edges.
						sumr += sum2r / sum;
						sumg += sum2g / sum;
						sumb += sum2b / sum;
					}
					*(dst + 2) = (byte)(sumr / n);
					*(dst + 1) = (byte)(sumg / n);
					*dst = (byte)(sumb / n);
					dst += 4;
				}
				dst += scanline;
			}
			destImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);

			// At the exact centre, the (0, 0) sample gives zero distance. That pixel is replaced
			// by its left neighbour.
			Utility.SetPixel(destImg, destImg.Width / 2, destImg.Height / 2, Utility.GetPixel(destImg, destImg.Width / 2 - 1, destImg.Height / 2));
			return this.ApplyBrush(srcImg, destImg);
		}
	}
}
