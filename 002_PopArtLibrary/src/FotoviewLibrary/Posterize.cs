/*
 * Reduces each colour channel to Int1 evenly spaced levels using a 256-entry lookup table built
 * once per call, and copies alpha unchanged. The result is written into a 32-bit ARGB copy, and
 * source and result are then handed to ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Int1 evenly spaced levels a channel (at least 2).</summary>
	public class Posterize : Filter
	{
		public Posterize(int levels)
		{
			Init();
			info.Int1 = levels;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Level, 4, 2, 255, LanguageItem.PosterizeInfo, ""));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Posterize(info.Int1));
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Fewer than 2 levels count as 2, so steps is never zero in the division below.
			int steps = Math.Max(2, info.Int1) - 1;
			byte[] table = new byte[256];
			// Rounds i to the nearest of steps+1 indices, then scales that index back to 0..255.
			// With 4 levels (steps 3), 100 gives 427/255=1, then 85.
			for (int i = 0; i < 256; i++)
				table[i] = (byte)((i * steps + 127) / 255 * 255 / steps);

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					d[0] = table[s[0]];
					d[1] = table[s[1]];
					d[2] = table[s[2]];
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
