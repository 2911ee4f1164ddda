/*
 * Shifts each pixel's red, green and blue by fixed amounts, clamping to 0..255 and keeping alpha,
 * then passes the result through ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Adds Int1, Int2 and Int3 percent of the full range to red, green and blue.</summary>
	public class RedGreenBlue : Filter
	{
		public RedGreenBlue()
			: this(0, 0, 0)
		{
		}

		/// <summary>
		/// The three values are percent from -100 to 100, as Init declares them.
		/// </summary>
		public RedGreenBlue(int red, int green, int blue)
		{
			Init();
			info.Int1 = red;
			info.Int2 = green;
			info.Int3 = blue;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.idRed, 0, -100, 100, LanguageItem.Red, "%"),
				new IntParameter(LanguageItem.idGreen, 0, -100, 100, LanguageItem.GREEN, "%"),
				new IntParameter(LanguageItem.idBlue, 0, -100, 100, LanguageItem.Blue, "%"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new RedGreenBlue());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Converts percent to a byte offset: 40 gives 10200 / 100 = 102, and -100 gives -255.
			int red = info.Int1 * 255 / 100;
			int green = info.Int2 * 255 / 100;
			int blue = info.Int3 * 255 / 100;

			// Both bitmaps are locked as 32-bit ARGB, so each pixel is four bytes.
			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// Format32bppArgb stores each pixel as blue, green, red, alpha, so blue goes
					// to byte 0 and red to byte 2.
					d[0] = Utility.ClampToByte(s[0] + blue);
					d[1] = Utility.ClampToByte(s[1] + green);
					d[2] = Utility.ClampToByte(s[2] + red);
					d[3] = s[3];
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
