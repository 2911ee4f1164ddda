/*
 * Paints one airbrush dab of BrushColor into a 32-bit ARGB bitmap at the rectangle held in size,
 * as a disc when ellipse is set or else as a square. Each pixel becomes k*colour + (1-k)*old, with
 * k falling off from the centre according to hardness. The weights are computed into factors on
 * the call that finds it null and read back on later calls, so the dabs of one brush share one
 * falloff. Apply(Bitmap) only returns a copy, and Apply(Bitmap, Bitmap) paints only once start is
 * set.
 */
using System;
using System.Linq;
using FotoviewLibrary ;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class Airbrush : BasicBrush
	{
		public Airbrush (bool e, int h, Rectangle fillSize, Color brushColor)
			: base (e, h, 0, Color.White)
		{
			Init ();
			FillSize = fillSize;
			BrushColor = brushColor;
		}

		public Color BrushColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		public override void Init ()
		{
			effectType = EffectType.AIRBRUSH;
		}

		public override IFilter Clone ()
		{
			return new Airbrush (Ellipse, Hardness, FillSize, BrushColor);
		}

		public override void Open (string file)
		{
		}

		public override string Save ()
		{
			return "";
		}

		public override Bitmap Apply (Bitmap srcImg)
		{
			return (Bitmap) srcImg.Clone ();
		}

		public override unsafe void Apply (Bitmap srcImg, Bitmap orgImg)
		{
			if (! start) {
				return;
			}
			try	{
				int n = size.Width; 			//  図形の幅
				int offsetx = size.X;	//  図形ｘ座標
				int offsety = size.Y;	//  図形ｙ座標
				// The grid is one pixel wider than size.Width: for width 9, n is 10 and axis 5.
				n ++;
				double axis = n / 2.0;
				double axis2 = axis*axis;
				// The peak weight grows as hardness to the power 1.5, so hardness 50 gives m ≈
				// 0.354; at 100 the weight code is skipped and k stays 1.
				double m = hardness * Math.Sqrt(hardness) / 1000.0;
				bool CreateFactorsFlg = false;
				// While the table is being built, cells outside the bitmap are still visited so
				// that every entry of factors gets a value.
				if (factors == null) {
					factors = new double[n, n];
					CreateFactorsFlg = true;
				}
				int i, j;
				BitmapData srcData =
					srcImg.LockBits (new Rectangle (0, 0, srcImg.Width, srcImg.Height),
					ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				System.IntPtr Scan0 = srcData.Scan0;
				byte* ptrSrc = (byte*) Scan0.ToPointer ();
				for (i = 0; i < n; i ++) {
					bool rowOutside = offsety + i < 0 || offsety + i >= srcImg.Height;
					if (rowOutside && ! CreateFactorsFlg) {
						continue;
					}
					double y2 = (i - axis)*(i - axis);
					for (j = 0; j < n; j ++) {
						bool outside = rowOutside || offsetx + j < 0 || offsetx + j >= srcImg.Width;
						if (outside && ! CreateFactorsFlg) {
							continue;
						}
						byte* ptr = ptrSrc + srcData.Stride*(offsety + i) + (offsetx + j)*4;
						if (ellipse) {
							double x2y2 = (j - axis)*(j - axis) + y2;
							double d = Math.Sqrt (x2y2);
							if (d <= axis) {
								double k = 1.0;
								if (hardness < 100) {
									if (CreateFactorsFlg) {
										// k is m at the centre and falls with squared distance to
										// 0 at the rim, capped at 1.
										double val = m - m*x2y2/axis2;
										k = Math.Min (1.0, val);
										// In the outermost pixel ring k is scaled by the distance
										// left to the rim, softening the edge.
										if (d > axis - 1) {
											k *= axis - d;
										}
										factors[j, i] = k;
									} else {
										k = factors[j, i];
									}
								}
								double l = 1.0 - k;
								// Alpha moves toward 255 by the same weight, plus 1, so repeated
								// dabs make the pixel opaque.
								if (! outside) {
									*(ptr + 2) = (byte) Math.Min (255, k*foreColor.R + l*(*(ptr + 2)));
									*(ptr + 1) = (byte) Math.Min (255, k*foreColor.G + l*(*(ptr + 1)));
									*(ptr) = (byte) Math.Min (255, k*foreColor.B + l*(*ptr));
									*(ptr + 3) = (byte) Math.Min (255, k*255 + l*(*(ptr + 3)) + 1);
								}
							}
						} else {
							double k = 1.0;
							if (hardness < 100) {
								if (CreateFactorsFlg) {
									double d = Math.Max (Math.Abs (j - axis), Math.Abs (i - axis));
									double val = m - m*d/(double) axis;
									k = Math.Min (1.0, val);
									factors[j, i] = k;
								} else {
									k = factors[j, i];
								}
							}
							double l = 1.0 - k;
							if (! outside) {
								*(ptr + 2) = (byte) Math.Min (255, k*foreColor.R + l*(*(ptr + 2)));
								*(ptr + 1) = (byte) Math.Min (255, k*foreColor.G + l*(*(ptr + 1)));
								*(ptr) = (byte) Math.Min (255, k*foreColor.B + l*(*ptr));
								*(ptr + 3) = (byte) Math.Min (255, k*255 + l*(*(ptr + 3)) + 1);
							}
						}
					}
				}
				srcImg.UnlockBits (srcData);
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev (ex);
			}
		}
	}

}
