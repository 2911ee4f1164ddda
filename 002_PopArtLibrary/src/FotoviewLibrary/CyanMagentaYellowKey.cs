/*
 * Shifts each pixel's colour as if adjusting ink amounts. Positive cyan, magenta or yellow take
 * away red, green or blue respectively, and positive key takes away from all three. Apply turns
 * the four percents into fixed level offsets once, adds them to every pixel with clamping, copies
 * alpha, and passes the result to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Colour balance in printing inks, -100 to 100 percent each.</summary>
	public class CyanMagentaYellowKey : Filter
	{
		public CyanMagentaYellowKey()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Color1, 0, -100, 100, LanguageItem.Channel, "%"),
				new IntParameter(LanguageItem.Color2, 0, -100, 100, LanguageItem.Channel, "%"),
				new IntParameter(LanguageItem.Color3, 0, -100, 100, LanguageItem.Channel, "%"),
				new IntParameter(LanguageItem.Color4, 0, -100, 100, LanguageItem.Channel, "%"));
		}

		public override IFilter Clone()
		{
			return info.Clone(new CyanMagentaYellowKey());
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Percents become levels by integer division, truncated toward zero. Int1 = 50 with
			// Int4 = 0 gives red = -127, and setting Int4 = 20 lowers every channel by 51 more.
			int key = info.Int4 * 255 / 100;
			int red = -info.Int1 * 255 / 100 - key;
			int green = -info.Int2 * 255 / 100 - key;
			int blue = -info.Int3 * 255 / 100 - key;

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// Format32bppArgb keeps bytes in blue, green, red, alpha order, so blue is
					// offset first.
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
