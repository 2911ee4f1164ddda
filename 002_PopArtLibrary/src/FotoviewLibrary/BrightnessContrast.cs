/*
 * Applies brightness and contrast through a 256-entry lookup table built on each call. The table
 * is applied to blue, green and red, alpha is copied, and the result goes to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>v becomes (v - 128) * Int2 / 100 + 128 + Int1 * 255 / 100.</summary>
	public class BrightnessContrast : Filter
	{
		public BrightnessContrast()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Brightness, 0, -100, 100, LanguageItem.Brightness, "%"),
				new IntParameter(LanguageItem.Contrast, 100, 0, 300, LanguageItem.Contrast, "%"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new BrightnessContrast());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			byte[] table = new byte[256];
			for (int i = 0; i < 256; i++)
				table[i] = Utility.ClampToByte((i - 128) * info.Int2 / 100 + 128 + info.Int1 * 255 / 100);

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
