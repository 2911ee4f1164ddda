/*
 * Replaces each pixel with a grey, the integer weighted sum of red, green and blue divided by
 * 1000, copies alpha, and passes source and result to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Grey of 0.299 R + 0.587 G + 0.114 B over the original by info.Opacity; alpha is kept.</summary>
	public class Grayscale : Filter
	{
		public Grayscale()
		{
		}

		public Grayscale(int opacity)
		{
			info.Opacity = opacity;
		}

		public override IFilter Clone()
		{
			return info.Clone(new Grayscale());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// The weights total 1000, so white stays 255; pure red (255, 0, 0) gives 76,
					// truncated.
					d[0] = d[1] = d[2] = (byte)((s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000);
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
