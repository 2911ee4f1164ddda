/*
 * Renders a tile three triangle sides wide and two triangle heights tall. Each output point is
 * folded, through repeated mirror reflections, into one equilateral triangle placed in the source,
 * and the source is sampled there bilinearly or at the nearest pixel. The result has its own size
 * and is returned without ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A kaleidoscope of three mirrors at 60 degrees, made into a tile that repeats without seams.</summary>
	public class KaleidoscopeSeamlessTile : Filter
	{
		public KaleidoscopeSeamlessTile()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 50;
			info.Bool2 = true;
		}

		public override IFilter Clone()
		{
			return info.Clone(new KaleidoscopeSeamlessTile());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			double sqrt3 = Math.Sqrt(3);
			// The tile holds about as many pixels as the image.
			double side = Math.Max(1, Math.Min(Math.Sqrt(w * (double)h / (3 * sqrt3)), Math.Min(w, 2 * h / sqrt3)));
			double height = side * sqrt3 / 2;
			int position = Utility.Clamp(info.Int1, 0, 100);
			// Int1 slides the triangle from the top-left corner at 0 to the bottom-right at 100.
			double left = position * (w - side) / 100.0;
			double top = position * (h - height) / 100.0;
			bool flipX = info.Bool1 && h > w;
			bool flipY = info.Bool1 && h <= w;

			// The pixel grid is stretched a little so the tile repeats exactly.
			int dw = Math.Max(1, (int)Math.Round(3 * side));
			int dh = Math.Max(1, (int)Math.Round(2 * height));
			double scaleX = 3 * side / dw;
			double scaleY = 2 * height / dh;

			Bitmap dstImg = MyImage.NewImage(srcImg, dw, dh);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, dw, dh), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					for (int y = 0; y < dh; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						for (int x = 0; x < dw; x++, dst += 4)
						{
							double px = (x + 0.5) * scaleX;
							double py = (y + 0.5) * scaleY;
							// The triangle has corners (0, 0), (side, 0) and (side / 2, height),
							// and each pass mirrors the point across the first edge it lies
							// outside. With side 100, (120, 10) goes to (81.3, -12.3), then to
							// (81.3, 12.3), which is inside. Points still outside after 32 passes
							// are sampled where they stand.
							for (int i = 0; i < 32; i++)
							{
								double d;
								if (py < 0)
								{
									py = -py;
								}
								else if ((d = (sqrt3 * px - py) / 2) < 0)
								{
									px -= sqrt3 * d;
									py += d;
								}
								else if ((d = (sqrt3 * (side - px) - py) / 2) < 0)
								{
									px += sqrt3 * d;
									py += d;
								}
								else
								{
									break;
								}
							}
							double sx = left + px - 0.5;
							double sy = top + py - 0.5;
							if (flipX)
								sx = w - 1 - sx;
							if (flipY)
								sy = h - 1 - sy;
							if (info.Bool2)
								ClampBilinear(w, h, sx, sy, dst, src, stride);
							else
								*(uint*)dst = *(uint*)(src + Utility.Clamp((int)(sy + 0.5), 0, h - 1) * stride + Utility.Clamp((int)(sx + 0.5), 0, w - 1) * 4);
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
	}
}
