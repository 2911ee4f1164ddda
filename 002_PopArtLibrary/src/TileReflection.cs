/*
 * Warps the image through a rotated, repeating tangent distortion with wrap-around, averaging ten
 * sub-samples per output pixel. Int1 is the rotation in degrees, Int2 the repeat period in pixels,
 * and Int3 the bend strength. Each sample is rotated into the grid frame, bent on each axis,
 * rotated back, and read from the source at the wrapped position. ApplyBrush then combines the
 * result with the source.
 */
using System;
using System.Drawing;

using FotoviewLibrary;

namespace PopArtLibrary
{
	public class TileReflection : Filter
	{
		public override void Init()
		{
			effectType = EffectType.TileReflection;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.ANALOG_ROTATION, 30, -45, 45, LanguageItem.DEGREES, ""),
				new IntParameter(LanguageItem.ANALOG_REFLECTION, 40, 2, 200, LanguageItem.POP_FM, "px"),
				new IntParameter(LanguageItem.ANALOG_CURVE, 8, -20, 20, LanguageItem.DIAMETER, "")
				);
		}
		public override void RandomValues()
		{
			info.Int1 = -45 + Utility.Rand(rand, 91);
			info.Int2 = 2 + Utility.Rand(rand, 199);
			info.Int3 = -20 + Utility.Rand(rand, 41);
		}		
		public override IFilter Clone()
		{
			return info.Clone(new TileReflection());
		}
		public override int GetParamCount()
		{
			return (5 * 4);
		}
		public override void SetParam(int index)
		{
			// Presets move angle and period together. Index 3 gives -30° and 20 px.
			info.Int1 = -45 + 5 * index;
			info.Int2 = 5 + 5 * index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}
		public TileReflection()
			: base()
		{
			Init();
		}
		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			float x0 = width / 2.0f;
			float y0 = height / 2.0f;

			float cosa = (float) Math.Cos(info.Int1 * Math.PI / 180.0);
			float sina = (float) Math.Sin(info.Int1 * Math.PI / 180.0);

			float reflection = (float) Math.PI / info.Int2;
			float dbend = info.Int3;
			// The bend is squared and divided by 10, keeping its sign: Int3 = 8 gives 6.4, and -8
			// gives -6.4.
			dbend = dbend * dbend / 10.0f * Math.Sign(dbend);

			int r = 3;
			// Ten sub-sample offsets, each rotated by the angle. For i = 4, x = 1.2 keeps its
			// fraction 0.2 and y = 0.4.
			int aPointsLength = r * r + 1;
			PointF[] aPoints = new PointF[aPointsLength];
			for (int i = 0; i < aPointsLength; i++)
			{
				double x = i * r / (double) aPointsLength;
				double y = i / (double) aPointsLength;
				x -= (int) x;
				aPoints[i] = new PointF((float) (cosa * x + sina * y), (float) (cosa * y - sina * x));
			}
			Bitmap dstImg = (Bitmap) srcImg.Clone();
			var dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			var srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// Padding bytes after each row's 4-byte pixels. Only dst steps over it, because source
			// reads are addressed by Stride directly.
			int scanline = srcData.Stride - (width << 2);
			byte* src = (byte*) srcData.Scan0.ToPointer();
			byte* srcTemp = src;
			byte* dst = (byte*) dstData.Scan0.ToPointer();
			for (int y = 0; y < height; y++)
			{
				float yy = y - y0;
				for (int x = 0; x < width; x++)
				{
					float sumR = 0;
					float sumG = 0;
					float sumB = 0;
					float sumA = 0;
					float xx = x - x0;
					foreach (PointF p in aPoints)
					{
						float Xx = xx + p.X;
						float Yy = yy - p.Y;
						float Xs = cosa * Xx + sina * Yy;
						float Ys = -sina * Xx + cosa * Yy;
						// Adding dbend·tan(coord·π/Int2) repeats every Int2 pixels, because tan
						// has period π. It grows steeply near its asymptotes.
						Xs = Xs + dbend * (float) Math.Tan(Xs * reflection);
						Ys = Ys + dbend * (float) Math.Tan(Ys * reflection);
						Xx = cosa * Xs - sina * Ys;
						Yy = sina * Xs + cosa * Ys;
						int realX = (int) (x0 + Xx);
						int realY = (int) (y0 + Yy);
						// The double modulo maps negatives into range: -5 with width 100 gives (-5
						// + 100) % 100 = 95.
						realX = ((realX % width) + width) % width;
						if (realX < 0)
						{
							realX = ((realX + width) % width);
						}
						realY = ((realY % height) + height) % height;
						if (realY < 0)
						{
							realY = ((realY + height) % height);
						}
						srcTemp = src + srcData.Stride * realY + (realX << 2);
						// Pixels are stored as B, G, R, A at byte offsets 0 to 3.
						sumR += srcTemp[2];
						sumG += srcTemp[1];
						sumB += srcTemp[0];
						sumA += srcTemp[3];
					}
					// Each channel, alpha included, is the plain mean of the ten samples.
					dst[2] = (byte) (sumR / aPointsLength);
					dst[1] = (byte) (sumG / aPointsLength);
					dst[0] = (byte) (sumB / aPointsLength);
					dst[3] = (byte) (sumA / aPointsLength);
					dst += 4;
				}
				dst += scanline;
			}
			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
