/*
 * Makes a pencil sketch in two passes over the locked source. The first pass writes the inverted
 * grey of each pixel, fully opaque, into a scratch bitmap that GaussianBlur then softens. The
 * second pass colour-dodges the grey against that blurred negative and scales the paper colour by
 * the result. The source stays locked across the blur, and both passes reuse srcData.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Pencil sketch: grey colour-dodged with its blurred negative; the paper takes Color1.</summary>
	public class Sketch : Filter
	{
		private const int BLUR_RADIUS = 8;

		public Sketch()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true, null, null,
				new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.background_color));
		}

		public override IFilter Clone()
		{
			return info.Clone(new Sketch());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			Color paper = info.Color1;
			Rectangle rect = new Rectangle(0, 0, w, h);

			// The negative of the grey image, to be blurred.
			Bitmap negImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData negData = negImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* n = (byte*)negData.Scan0 + y * negData.Stride;
				for (int x = 0; x < w; x++, s += 4, n += 4)
				{
					n[0] = n[1] = n[2] = (byte)(255 - (s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000);
					n[3] = 255;
				}
			}
			// The scratch bitmap is unlocked before GaussianBlur reads it and is disposed once the
			// blurred copy exists.
			negImg.UnlockBits(negData);
			Bitmap blurImg = new GaussianBlur(BLUR_RADIUS).Apply(negImg);
			negImg.Dispose();

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData blurData = blurImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* b = (byte*)blurData.Scan0 + y * blurData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, b += 4, d += 4)
				{
					// Worked dodge: grey 100 over a blurred negative of 155 gives 100 × 255 / 100
					// = 255, plain paper. Over 55 it gives 25500 / 200 = 127. A blur of 255 is
					// taken as 255 directly, to avoid dividing by zero.
					int gray = (s[2] * 299 + s[1] * 587 + s[0] * 114) / 1000;
					// Colour dodge: gray / (1 - blurred negative).
					int v = b[0] == 255 ? 255 : System.Math.Min(255, gray * 255 / (255 - b[0]));
					// A v of 255 gives the paper colour itself, and lower values darken it toward
					// black.
					d[2] = (byte)(paper.R * v / 255);
					d[1] = (byte)(paper.G * v / 255);
					d[0] = (byte)(paper.B * v / 255);
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			blurImg.UnlockBits(blurData);
			dstImg.UnlockBits(dstData);
			blurImg.Dispose();
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
