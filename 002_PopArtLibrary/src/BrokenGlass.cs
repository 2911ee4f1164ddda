/*
 * Splits an image into a divisions x divisions grid and redraws each cell's pixels, scaled, as an
 * outlined shard over a translucent black shadow. Each shard gets a partly random size and
 * position and can optionally be rotated. Shards grow toward the grid corners. A final pass copies
 * the source alpha into every pixel whose drawn alpha exceeds 128, and the result then goes to the
 * base ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using FotoviewLibrary;

namespace PopArtLibrary
{
	public class BrokenGlass : Filter
	{
		public override void Init()
		{
			effectType = EffectType.sfBrokenGlass;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.divisions, 16, 2, 50, LanguageItem.count, ""), //int1
				new IntParameter(LanguageItem.randomness, 60, 0, 100, LanguageItem.Px, "px"),//int2
				new BoolParameter(LanguageItem.Reshape, true, LanguageItem.SquareTip),//bool1
				new BoolParameter(LanguageItem.stained, false, LanguageItem.StainedTip),//bool2
				new ColorParameter(LanguageItem.light, Color.White, LanguageItem.color2),
				null);
		}

		public override IFilter Clone()
		{
			return info.Clone(new BrokenGlass());
		}

		public override int GetParamCount()
		{
			return 16;
		}

		/// <summary>
		/// The 16 presets only vary the grid count: Int1 = 5 + index, which gives 5 to 20.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 5 + index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}



		public BrokenGlass()
		{
			Init();
		}

		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int divisions = info.Int1;
			int randomness = info.Int2;
			int width = srcImg.Width / divisions;
			int height = srcImg.Height / divisions;
			// The base shard size shrinks as randomness falls: at Int2 = 60 it is 80/120 of the
			// cell, and at 0 it is 20/120.
			int ow1 = width * (20 + randomness)/120;
			int oh1 = height * (20 + randomness)/120;
			int border = Math.Max(4, Math.Min(ow1, oh1) / 10);

			Bitmap img = info.Bool2 ? MyImage.NewImage(srcImg) : MyImage.NewImage(srcImg, info.Color1);
			Graphics g = Graphics.FromImage(img);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
			g.PixelOffsetMode = PixelOffsetMode.Half;

			int srcx = 0;
			int srcy = 0;
			int dstx = 0;
			int dsty = 0;
			// These offsets centre a base-sized shard inside its cell.
			int offx = (width - ow1) / 2;
			int offy = (height - oh1) / 2;

			// Alpha 51 of 255 gives a shadow of about 20 percent black.
			SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(51, Color.Black));
			Pen pen = new Pen(info.Color1, (float)Math.Max(1, border / 3));
			Matrix matrix = new Matrix();
			
			for (int x = 0; x < divisions; x++)
			{
				srcx = x * width;
				dstx = x * width + offx;
				for (int y = 0; y < divisions; y++)
				{
					// Each shard is wrapped so that an exception is reported through
					// MyMsgBox.ErrorBoxDev and the loop moves on to the next cell.
					try
					{
						srcy = y * height;
						dsty = y * height + offy;
						// x2 and y2 give the cell's distance from the grid centre, and the quartic
						// growth term reaches 1 at the corners. For divisions 16 and cell (0,0),
						// x2 = y2 = 8 and 4096/4096 = 1, so ow2 = 2*ow1 plus the random part; the
						// centre row and column add nothing.
						float x2 = (float)Math.Abs(divisions / 2 - x);
						float y2 = (float)Math.Abs(divisions / 2 - y);
						float rest = (float)divisions * (float)divisions * divisions * divisions / 16;
						float ow2 = (float)(ow1 + ow1 * x2 * x2 * y2 * y2 / rest) + Utility.Rand(rand, ow1);
						float oh2 = ow2 * oh1 / ow1;
						int xx = (int)(dstx - ow2 / 4 + Utility.Rand(rand, (int)(ow2 / 2)));
						int yy = (int)(dsty - oh2 / 2 + Utility.Rand(rand, (int)(oh2 / 2)));
						// With Bool1 on, about half the shards rotate about their own centre by an
						// angle within roughly plus or minus x2*y2 degrees, so shards in the
						// centre row and column stay level.
						if (info.Bool1 && Utility.Rand(rand, 2) == 0)
						{
							matrix.Reset();
							matrix.RotateAt(-x2 * y2 + Utility.Rand(rand, (int)(2 * x2 * y2)), new PointF(xx + ow2 / 2, yy + oh2 / 2));
							g.Transform = matrix;
							g.SmoothingMode = SmoothingMode.AntiAlias;
						}
						else
						{
							g.SmoothingMode = SmoothingMode.None;
						}
						g.FillRectangle(brush, new Rectangle(xx + border, yy + border, (int)ow2, (int)oh2));
						g.DrawImage(srcImg, new Rectangle(xx, yy, (int)ow2, (int)oh2),
							srcx, srcy, width, height, GraphicsUnit.Pixel);
						g.DrawRectangle(pen, new Rectangle(xx, yy, (int)ow2, (int)oh2));
						// Clears the rotation so that the next unrotated shard does not inherit
						// it.
						if (info.Bool1)
						{
							g.ResetTransform();
						}
					}
					catch (Exception e)
					{ MyMsgBox.ErrorBoxDev(e); }
				}
			}



			brush.Dispose();
			brush = null;
			pen.Dispose();
			pen = null;
			matrix.Dispose();
			matrix = null;
			g.Dispose();
			g = null;

			int w = srcImg.Width;
			int h = srcImg.Height;

			BitmapData data = img.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData data2 = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int F2 = data2.Stride - w * 4;

			byte* source = (byte*)data2.Scan0.ToPointer();
			byte* m = (byte*)data.Scan0.ToPointer();
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					// Pixels painted with alpha above 128 take the source pixel's alpha, while the
					// rest keep the new image's alpha.
					if (m[3] > 128)
					{
						m[3] = source[3];
					}
					source += 4;
					m += 4;
				}
				source += F2; m += F2;
			}

			img.UnlockBits(data);
			srcImg.UnlockBits(data2);


			return ApplyBrush(srcImg, img);

		}


	}


}
