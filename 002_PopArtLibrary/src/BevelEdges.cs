/*
 * Shades a border band of depth m around an image to give a bevelled frame. The source is cloned
 * and both bitmaps are locked as 32-bit ARGB. Each pixel in the band gets its blue, green and red
 * bytes rescaled from the untouched source, and alpha keeps the cloned value. Bool1 chooses
 * between a sine falloff softened by Int2 and a linear ramp whose four sides have fixed brighter
 * or darker factors. The result goes to the base ApplyBrush together with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using FotoviewLibrary;

namespace PopArtLibrary
{
	public class BevelEdges : Filter
	{
		public override void Init()
		{
			effectType = EffectType.sfBevelEdges;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.bevelWidth, 25, 1, 500, LanguageItem.Px, "px"),
				new IntParameter(LanguageItem.BevelSoftness, 50, 0, 100, LanguageItem.PercentSyntax, "%"),
				new BoolParameter(LanguageItem.transp, false, LanguageItem.TranspSquareTip),
				null
				);
		}

		public override IFilter Clone()
		{
			return info.Clone(new BevelEdges());
		}
		public override int GetParamCount()
		{
			return 24;
		}

		/// <summary>
		/// Maps the 24 presets to two runs of 12 widths. Index 0..11 gives Int1 = 5, 10 ... 60 with
		/// Bool1 off, and 12..23 repeats them with Bool1 on; for example, index 15 gives Int1 = 20
		/// and Bool1 true.
		/// </summary>
		public override void SetParam(int index)
		{
			if (index < 12)
			{
				info.Int1 = 5 + 5 * index;
				info.Bool1 = false;
			}
			else
			{
				info.Int1 = 5 + 5 * (index - 12);
				info.Bool1 = true;
			}
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1Bool1(language, 1, 1);
		}


		public BevelEdges()
		{
			Init();
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// Depth is capped at half the smaller side so opposite bands cannot overlap; a 30x300
			// image with Int1 = 25 gives m = 15.
			int m = Math.Min(info.Int1, Math.Min(w / 2, h / 2));
			Bitmap img = (Bitmap)srcImg.Clone();

			BitmapData data = img.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData data2 = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Padding bytes skipped after each row, shared by both bitmaps since they have the
			// same size and format.
			int F2 = data2.Stride - w * 4;
			if (info.Bool1)
			{
				byte* source = (byte*)data2.Scan0.ToPointer();
				byte* dest = (byte*)data.Scan0.ToPointer();
				for (int y = 0; y < h; y++)
				{
					for (int x = 0; x < w; x++)
					{
						// Each band recomputes from the source, so where bands overlap the later
						// test wins. The top and bottom tests also require the pixel to lie
						// between the corner diagonals, which mitres the corners.
						if (x < m)
						{
							// A quarter sine rises from 0 at the edge to 1 at depth m, and Int2
							// then blends it toward 1. At x = 0 with Int2 = 50 the factor is 8/58,
							// about 0.14, while Int2 = 0 leaves pixels unchanged.
							float p = (float)Math.Sin(0.5 * Math.PI * x / m);
							p = (info.Int2 * p + 8) / (info.Int2 + 8);
							dest[2] = Utility.ClampToByte(p * source[2]);
							dest[1] = Utility.ClampToByte(p * source[1]);
							dest[0] = Utility.ClampToByte(p * source[0]);
						}
						else if (x > w - m - 1)
						{
							float p = (float)Math.Sin(0.5 * Math.PI * (w - x) / m);
							p = (info.Int2 * p + 8) / (info.Int2 + 8);
							dest[2] = Utility.ClampToByte(p * source[2]);
							dest[1] = Utility.ClampToByte(p * source[1]);
							dest[0] = Utility.ClampToByte(p * source[0]);
						}
						if (y < m && y < x && y < w - x)
						{
							float p = (float)Math.Sin(0.5 * Math.PI * y / m);
							p = (info.Int2 * p + 8) / (info.Int2 + 8);
							dest[2] = Utility.ClampToByte(p * source[2]);
							dest[1] = Utility.ClampToByte(p * source[1]);
							dest[0] = Utility.ClampToByte(p * source[0]);
						}
						if (y > h - 1 - m && y > h - x && y > x + h - w)
						{
							float p = (float)Math.Sin(0.5 * Math.PI * (h - y) / m);
							p = (info.Int2 * p + 8) / (info.Int2 + 8);
							dest[2] = Utility.ClampToByte(p * source[2]);
							dest[1] = Utility.ClampToByte(p * source[1]);
							dest[0] = Utility.ClampToByte(p * source[0]);
						}
						source += 4;
						dest += 4;
					}
					source += F2; dest += F2;
				}
			}
			else
			{
				byte* source = (byte*)data2.Scan0.ToPointer();
				byte* dest = (byte*)data.Scan0.ToPointer();
				// With Int2 = 50 the strength is 1, giving factors of 0.9 on the left, 1.1 on the
				// right, 1.3 on top and 0.7 on the bottom, each multiplied by the ramp p.
				float increaseStrength = 2 * info.Int2 / 100f;
				float cDec = 1 - 0.1f * increaseStrength;
				float cInc = 1 + 0.1f * increaseStrength;
				float c2Inc = 1 + 0.3f * increaseStrength;
				float c2Dec = 1 - 0.3f * increaseStrength;
				for (int y = 0; y < h; y++)
				{
					for (int x = 0; x < w; x++)
					{
						if (x < m)
						{
							// The ramp runs from 2/3 at the outer edge to 1 at depth m; with m =
							// 30, x = 0 gives p = 60/90.
							float p = (float)(2 * m + x) / (3 * m);
							dest[2] = Utility.ClampToByte(cDec * p * source[2]);
							dest[1] = Utility.ClampToByte(cDec * p * source[1]);
							dest[0] = Utility.ClampToByte(cDec * p * source[0]);
						}
						else if (x > w - m - 1)
						{
							float p = (float)(2 * m + w - x) / (3 * m);
							dest[2] = Utility.ClampToByte(cInc * p * source[2]);
							dest[1] = Utility.ClampToByte(cInc * p * source[1]);
							dest[0] = Utility.ClampToByte(cInc * p * source[0]);
						}
						if (y < m && y < x && y < w - x)
						{
							float p = (float)(2 * m + y) / (3 * m);
							dest[2] = Utility.ClampToByte(c2Inc * p * source[2]);
							dest[1] = Utility.ClampToByte(c2Inc * p * source[1]);
							dest[0] = Utility.ClampToByte(c2Inc * p * source[0]);
						}
						if (y > h - 1 - m && y > h - x && y > x + h - w)
						{
							float p = (float)(2 * m + h - y) / (3 * m);
							dest[2] = Utility.ClampToByte(c2Dec * p * source[2]);
							dest[1] = Utility.ClampToByte(c2Dec * p * source[1]);
							dest[0] = Utility.ClampToByte(c2Dec * p * source[0]);
						}
						source += 4;
						dest += 4;
					}
					source += F2; dest += F2;
				}
			}

			img.UnlockBits(data);
			srcImg.UnlockBits(data2);

			return base.ApplyBrush(srcImg, img);

		}
	}

}
