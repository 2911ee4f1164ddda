using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Averages each pixel over a line of Int2 pixels through it at Int1 degrees.</summary>
	public class MotionBlur : Filter
	{
		public MotionBlur()
			: this(10, 0)
		{
		}

		public MotionBlur(int distance, int angle)
		{
			Init();
			info.Int1 = angle;
			info.Int2 = distance;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Angle, 0, 0, 360, LanguageItem.Degrees, ""),
				new IntParameter(LanguageItem.distance, 10, 0, 500, LanguageItem.Pixels, "px"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new MotionBlur());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int distance = Math.Max(0, info.Int2);
			double angle = info.Int1 * Math.PI / 180;
			int w = srcImg.Width;
			int h = srcImg.Height;

			int n = distance + 1;
			int[] dx = new int[n];
			int[] dy = new int[n];
			for (int k = 0; k < n; k++)
			{
				double t = k - distance / 2.0;
				dx[k] = (int)Math.Round(t * Math.Cos(angle));
				dy[k] = (int)Math.Round(-t * Math.Sin(angle));
			}

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* src = (byte*)srcData.Scan0;

			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					int b0 = 0, b1 = 0, b2 = 0, b3 = 0;
					for (int k = 0; k < n; k++)
					{
						byte* p = src + Utility.Clamp(y + dy[k], 0, h - 1) * srcData.Stride + Utility.Clamp(x + dx[k], 0, w - 1) * 4;
						b0 += p[0];
						b1 += p[1];
						b2 += p[2];
						b3 += p[3];
					}
					d[0] = (byte)(b0 / n);
					d[1] = (byte)(b1 / n);
					d[2] = (byte)(b2 / n);
					d[3] = (byte)(b3 / n);
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
