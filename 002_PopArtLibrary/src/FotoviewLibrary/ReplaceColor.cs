/*
 * Copies every pixel, and where its red, green and blue each lie within the tolerance of an old
 * colour, writes that colour's replacement, optionally with alpha 0. The result then goes through
 * ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Gives a pixel within tolerance Int1 of colors[0, i] the colour colors[1, i]; the first match wins.</summary>
	public class ReplaceColor : Filter
	{
		public ReplaceColor(Color oldColor, Color newColor, int tolerance, bool transparent)
			: this(new[] { oldColor }, new[] { newColor }, 1, tolerance)
		{
			info.Bool1 = transparent;
		}

		public ReplaceColor(Color[] oldColors, Color[] newColors, int count, int tolerance)
		{
			Init();
			// Only as many pairs as both arrays hold are kept: count 5 with 3 old and 4 new
			// colours keeps 3.
			count = Math.Min(count, Math.Min(oldColors.Length, newColors.Length));
			info.colors = new Color[2, count];
			for (int i = 0; i < count; i++)
			{
				info.colors[0, i] = oldColors[i];
				info.colors[1, i] = newColors[i];
			}
			info.Int1 = tolerance;
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.Spread, 0, 0, 255, LanguageItem.Spread, ""), null,
				new BoolParameter(LanguageItem.Transparent, false, LanguageItem.Transparency));
		}

		public override IFilter Clone()
		{
			// An instance with no colour pairs is handed to info.Clone.
			return info.Clone(new ReplaceColor(new Color[0], new Color[0], 0, 0));
		}

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			int tolerance = info.Int1;
			bool transparent = info.Bool1;
			Color[,] colors = info.colors;
			int count = colors.GetLength(1);

			Bitmap dstImg = MyImage.NewImage(srcImg);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < h; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < w; x++, s += 4, d += 4)
				{
					// The copy comes first so that a pixel matching no pair is left as it was.
					d[0] = s[0];
					d[1] = s[1];
					d[2] = s[2];
					d[3] = s[3];
					for (int i = 0; i < count; i++)
					{
						Color o = colors[0, i];
						// Each channel is tested on its own, so the test is a box, not a distance:
						// with tolerance 10 and old colour (200, 100, 50), pixel (205, 95, 60)
						// matches.
						if (Math.Abs(s[2] - o.R) <= tolerance && Math.Abs(s[1] - o.G) <= tolerance && Math.Abs(s[0] - o.B) <= tolerance)
						{
							Color n = colors[1, i];
							d[0] = n.B;
							d[1] = n.G;
							d[2] = n.R;
							// Without Transparent, the source alpha stays.
							if (transparent)
								d[3] = 0;
							break;
						}
					}
				}
			}

			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
