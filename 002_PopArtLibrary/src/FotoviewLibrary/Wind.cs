/*
 * Draws streaks by turning a copy so the wind blows right. Row by row, every colour channel keeps
 * a running maximum that fades a little with each pixel, so bright values trail to the right. The
 * copy is then turned back and handed to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Streaks blown out of the light parts of the image; List1 0 up, 1 right, 2 down, 3 left.</summary>
	public class Wind : Filter
	{
		public Wind()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = 40;
			info.List1 = 1;
		}

		public override IFilter Clone()
		{
			return info.Clone(new Wind());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			// Turned so the wind blows to the right, and turned back after.
			RotateFlipType turn, back;
			switch (info.List1)
			{
				case 0: turn = RotateFlipType.Rotate90FlipNone; back = RotateFlipType.Rotate270FlipNone; break;
				case 2: turn = RotateFlipType.Rotate270FlipNone; back = RotateFlipType.Rotate90FlipNone; break;
				case 3: turn = RotateFlipType.Rotate180FlipNone; back = RotateFlipType.Rotate180FlipNone; break;
				default: turn = RotateFlipType.RotateNoneFlipNone; back = RotateFlipType.RotateNoneFlipNone; break;
			}

			Bitmap dstImg = MyImage.Clone(srcImg);
			dstImg.RotateFlip(turn);

			int w = dstImg.Width;
			int h = dstImg.Height;
			// Int1 is a percent of half the shorter side: 40 on a 500 x 800 image gives 100
			// pixels. Under 1 pixel, nothing is smeared.
			double length = Math.Max(0, info.Int1) * Math.Min(w, h) / 200.0;
			if (length >= 1)
			{
				BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				try
				{
					unsafe
					{
						double[] carry = new double[3];
						for (int y = 0; y < h; y++)
						{
							// Each row draws its own length, between half and all of length, so
							// the streaks differ. Fade is how much the carry drops per pixel.
							double fade = 255.0 / (length * (0.5 + 0.5 * rand.NextDouble()));
							carry[0] = carry[1] = carry[2] = 0;
							byte* p = (byte*)data.Scan0 + y * data.Stride;
							for (int x = 0; x < w; x++, p += 4)
							{
								for (int c = 0; c < 3; c++)
								{
									// A pixel is never darkened: with a fade of 2.55, a 255
									// followed by a 0 becomes 252. Alpha (byte 3) is left as it
									// is.
									carry[c] = Math.Max(p[c], carry[c] - fade);
									p[c] = (byte)carry[c];
								}
							}
						}
					}
				}
				finally
				{
					dstImg.UnlockBits(data);
				}
			}

			dstImg.RotateFlip(back);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
