/*
 * Twists the image by inverse mapping. Each destination pixel looks up the source point turned
 * back by an angle that is the full Int1 at the centre and falls linearly to none at the corner
 * distance. It hands that point and the destination pointer to ClampBilinear. Both bitmaps are
 * unlocked in finally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>The centre turns by Int1 degrees clockwise, fading to none at the corners.</summary>
	public class Twist : Filter
	{
		public Twist()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 45;
		}

		public override IFilter Clone()
		{
			return info.Clone(new Twist());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			double cx = (w - 1) / 2.0;
			double cy = (h - 1) / 2.0;
			// At least 1, so a 1 × 1 image, whose centre-to-corner distance is 0, does not divide
			// by zero.
			double radius = Math.Max(1, MyMath.Pythagoras(cx, cy));
			double turn = info.Int1 * Math.PI / 180;

			Bitmap dstImg = MyImage.NewImage(srcImg, w, h);
			Rectangle rect = new Rectangle(0, 0, w, h);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					for (int y = 0; y < h; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						double dy = y - cy;
						for (int x = 0; x < w; x++, dst += 4)
						{
							double dx = x - cx;
							// The pixel takes the source turned back by the turn at its distance.
							double a = -turn * (1 - Math.Sqrt(dx * dx + dy * dy) / radius);
							// Example: with Int1 at 45, a pixel halfway to the corner turns back
							// by 22.5°.
							double cos = Math.Cos(a);
							double sin = Math.Sin(a);
							ClampBilinear(w, h, cx + dx * cos - dy * sin, cy + dx * sin + dy * cos, dst, src, stride);
						}
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
