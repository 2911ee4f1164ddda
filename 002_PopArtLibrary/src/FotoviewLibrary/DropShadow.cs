/*
 * Builds a blurred shadow from the alpha channel, offset by Int1 and Int2, and lays the image over
 * it on a canvas enlarged to hold both. Apply first copies alpha into an integer buffer at the
 * shadow's place. It then blurs that buffer with three rounds of horizontal and vertical box
 * passes sized by Int3. Finally it writes each output pixel as the shadow alone outside the image,
 * or as the image over the black shadow inside. OrgImagePosition gives the same image offset Apply
 * uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>A soft shadow behind the image's opaque parts; the result grows by the room it needs.</summary>
	public class DropShadow : Filter
	{
		public DropShadow()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 5;
			info.Int2 = 5;
			info.Int3 = 10;
			info.Int4 = 60;
		}

		public override IFilter Clone()
		{
			return info.Clone(new DropShadow());
		}

		/// <summary>The top left corner of srcImg in the result.</summary>
		public Point OrgImagePosition(Bitmap srcImg)
		{
			// The image moves right or down only when the spread is larger than the offset; with
			// the defaults 5, 5 and 10 it sits at (5, 5).
			int spread = Math.Max(0, info.Int3);
			return new Point(Math.Max(0, spread - info.Int1), Math.Max(0, spread - info.Int2));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int dx = info.Int1;
			int dy = info.Int2;
			int spread = Math.Max(0, info.Int3);
			int strength = Utility.Clamp(info.Int4, 0, 100);

			Point position = OrgImagePosition(srcImg);
			int left = position.X;
			int top = position.Y;
			// Adds room past the image for the offset shadow and its blur; the defaults give w + 5
			// + 15, so the canvas is 20 pixels wider and likewise taller.
			int dw = w + left + Math.Max(0, spread + dx);
			int dh = h + top + Math.Max(0, spread + dy);

			int[] shadow = new int[dw * dh];
			Rectangle rect = new Rectangle(0, 0, w, h);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					for (int y = 0; y < h; y++)
					{
						byte* src = (byte*)srcData.Scan0 + y * srcData.Stride + 3;
						// The shadow starts at the image position plus the offset, column 10 and
						// row 10 with the defaults.
						int i = (y + top + dy) * dw + left + dx;
						for (int x = 0; x < w; x++, src += 4)
							shadow[i + x] = *src;
					}
				}
			}
			finally
			{
				srcImg.UnlockBits(srcData);
			}

			// Three box blurs of a third of the spread come close to a gaussian.
			int box = spread / 3;
			if (box > 0)
			{
				int[] temp = new int[Math.Max(dw, dh)];
				for (int pass = 0; pass < 3; pass++)
				{
					// Rows go first (dh lines of dw values one apart), then columns (dw lines of
					// dh values dw apart); temp fits the longer of the two.
					BoxBlur(shadow, temp, dh, dw, 1, dw, box);
					BoxBlur(shadow, temp, dw, dh, dw, 1, box);
				}
			}

			Bitmap dstImg = MyImage.NewImage(srcImg, dw, dh);
			srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, dw, dh), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					for (int y = 0; y < dh; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						int sy = y - top;
						byte* src = (sy >= 0 && sy < h) ? (byte*)srcData.Scan0 + sy * srcData.Stride : null;
						for (int x = 0; x < dw; x++, dst += 4)
						{
							// Int4 scales the blurred alpha: at the default 60, a fully covered
							// 255 becomes 153.
							int a0 = shadow[y * dw + x] * strength / 100;
							int sx = x - left;
							if (src == null || sx < 0 || sx >= w)
							{
								dst[0] = dst[1] = dst[2] = 0;
								dst[3] = (byte)a0;
								continue;
							}
							byte* p = src + sx * 4;
							int a1 = p[3];
							// Places the image over black. Pixel alpha 128 over shadow 153 gives
							// 128 + 153 * 127 / 255 = 204, and each colour is scaled by 128 / 204
							// as black shows through.
							int a = a1 + a0 * (255 - a1) / 255;
							// With both alphas zero the divisions below would divide by zero, so
							// the pixel is cleared instead.
							if (a == 0)
							{
								*(uint*)dst = 0;
								continue;
							}
							dst[0] = (byte)(p[0] * a1 / a);
							dst[1] = (byte)(p[1] * a1 / a);
							dst[2] = (byte)(p[2] * a1 / a);
							dst[3] = (byte)a;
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

		/// <summary>Values beyond the ends count as 0.</summary>
		private static void BoxBlur(int[] values, int[] temp, int count, int length, int step, int lineStep, int radius)
		{
			// A running sum slides along the line: it starts with the first radius values, adds
			// the value entering on the right and drops the one leaving on the left. Dividing by
			// the full window size makes the ends fade: 3, 6, 9 with radius 1 becomes 3, 6, 5.
			int size = 2 * radius + 1;
			for (int line = 0; line < count; line++)
			{
				int first = line * lineStep;
				// Copying the line first keeps the averages reading unblurred values while results
				// are written back in place.
				for (int i = 0; i < length; i++)
					temp[i] = values[first + i * step];
				int sum = 0;
				for (int i = 0; i < radius && i < length; i++)
					sum += temp[i];
				for (int i = 0; i < length; i++)
				{
					if (i + radius < length)
						sum += temp[i + radius];
					if (i - radius - 1 >= 0)
						sum -= temp[i - radius - 1];
					values[first + i * step] = sum / size;
				}
			}
		}
	}
}
