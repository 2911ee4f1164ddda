/*
 * Builds a new bitmap holding a hexagon. For each output pixel it measures how far inside the
 * hexagon the pixel lies, folds its angle about the centre into a 30 degree wedge, reads the
 * source at that polar offset from an apex point, and blends the sample over the background by its
 * coverage. The result has its own size and is returned without ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A kaleidoscope of twice six mirrors: a 30 degree wedge mirrored twelve times into a hexagon.</summary>
	public class KaleidoscopeDouble : Filter
	{
		public KaleidoscopeDouble()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 50;
			info.Int2 = 50;
			info.Bool2 = true;
			info.Bool3 = true;
			info.Color1 = Color.White;
		}

		public override IFilter Clone()
		{
			return info.Clone(new KaleidoscopeDouble());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// The hexagon holds about as many pixels as the image.
			int radius = Math.Max(1, (int)Math.Min(Math.Sqrt(w * (double)h / (2 * Math.Sqrt(3))), Math.Min(w, 2 * h)));
			// Sample points lie at most radius to the right of the apex and radius / 2 below it,
			// so these ranges keep the wedge inside the source for Int1 and Int2 from 0 to 100.
			double apexX = Utility.Clamp(info.Int1, 0, 100) * (w - radius) / 100.0;
			double apexY = Utility.Clamp(info.Int2, 0, 100) * (h - radius / 2.0) / 100.0;
			bool flipX = info.Bool1 && h > w;
			bool flipY = info.Bool1 && h <= w;

			double halfHeight = Math.Sqrt(3) / 2 * radius;
			int dw = 2 * radius;
			int dh = Math.Max(1, (int)Math.Round(2 * halfHeight));
			double cx = dw / 2.0;
			double cy = dh / 2.0;
			double sector = Math.PI / 3;
			Color back = info.Bool3 ? Color.Transparent : info.Color1;

			Bitmap dstImg = MyImage.NewImage(srcImg, dw, dh);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, dw, dh), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					byte* sample = stackalloc byte[4];
					for (int y = 0; y < dh; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						double dy = y + 0.5 - cy;
						for (int x = 0; x < dw; x++, dst += 4)
						{
							double dx = x + 0.5 - cx;
							// How far inside the hexagon the pixel lies; the rim is smoothed.
							double inside = Math.Min(halfHeight - Math.Abs(dy), (Math.Sqrt(3) * (radius - Math.Abs(dx)) - Math.Abs(dy)) / 2);
							double cover = Math.Max(0, Math.Min(1, inside + 0.5));
							if (cover > 0)
							{
								// Folded into the first 30 degrees, mirroring every other wedge.
								double r = Math.Sqrt(dx * dx + dy * dy);
								double t = Math.Atan2(dy, dx);
								if (t < 0)
									t += 2 * Math.PI;
								t %= sector;
								if (t > sector / 2)
									t = sector - t;
								double sx = apexX + r * Math.Cos(t);
								double sy = apexY + r * Math.Sin(t);
								if (flipX)
									sx = w - 1 - sx;
								if (flipY)
									sy = h - 1 - sy;
								if (info.Bool2)
									ClampBilinear(w, h, sx, sy, sample, src, stride);
								else
									*(uint*)sample = *(uint*)(src + Utility.Clamp((int)(sy + 0.5), 0, h - 1) * stride + Utility.Clamp((int)(sx + 0.5), 0, w - 1) * 4);
							}
							// When cover is 0 the sample was not written for this pixel, but Mix
							// then gives it no weight.
							Mix(dst, sample, cover, back);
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

		/// <summary>The sample covering cover of the pixel, over back.</summary>
		private static unsafe void Mix(byte* dst, byte* sample, double cover, Color back)
		{
			int sa = cover > 0 ? (int)(sample[3] * cover + 0.5) : 0;
			// Source-over: an opaque sample at cover 0.5 over opaque white gives sa 128, a 255 and
			// background weight 127.
			int a = sa + back.A * (255 - sa) / 255;
			if (a == 0)
			{
				*(uint*)dst = 0;
				return;
			}
			int ba = a - sa;
			dst[0] = (byte)((sample[0] * sa + back.B * ba) / a);
			dst[1] = (byte)((sample[1] * sa + back.G * ba) / a);
			dst[2] = (byte)((sample[2] * sa + back.R * ba) / a);
			dst[3] = (byte)a;
		}
	}
}
