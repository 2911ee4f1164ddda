/*
 * Rotates an image about its centre by mapping each target pixel's centre back into the source,
 * sampling there by nearest neighbour, bilinear or bicubic, and laying the sample over the fill
 * colour. Pixels along the source edge get partial cover, and unless KeepSize is set the target
 * grows to the rotated bounding box. The settings live in fields rather than in FilterInfo, so
 * Save and Open turn them into a separated string, and Clone copies them by that round trip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Turns the image clockwise about its centre; the corners are FillColor or transparent.</summary>
	public class RotateByAngle : Filter
	{
		private float angle;
		private InterpolationMode method;
		private bool keepSize;
		private Color fillColor;
		private bool transparent;

		public RotateByAngle()
		{
			Init();
		}

		public override void Init()
		{
			// The effect type is set here, before it is used to build the FilterInfo.
			effectType = EffectType.ROTATEBYANGLE;
			info = new FilterInfo(effectType, false, false, true);
			angle = 45;
			method = InterpolationMode.Bicubic;
			keepSize = false;
			fillColor = Color.White;
			transparent = false;
		}

		#region Properties

		/// <summary>Degrees, clockwise.</summary>
		public float Angle
		{
			get { return angle; }
			set { angle = value; }
		}

		/// <summary>NearestNeighbor, Bilinear, or any other mode Bicubic.</summary>
		public InterpolationMode Method
		{
			get { return method; }
			set { method = value; }
		}

		public bool KeepSize
		{
			get { return keepSize; }
			set { keepSize = value; }
		}

		public Color FillColor
		{
			get { return fillColor; }
			set { fillColor = value; }
		}

		public bool Transparent
		{
			get { return transparent; }
			set { transparent = value; }
		}

		#endregion

		#region Clone, open and save

		public override IFilter Clone()
		{
			RotateByAngle filter = (RotateByAngle)info.Clone(new RotateByAngle());
			filter.Open(Save());
			return filter;
		}

		public override string Save()
		{
			// Open reads five fields in this order, so SaveBool2 has to yield keepSize and
			// transparent as two fields.
			return filterIO.SaveFloat1(angle, 4) + filterIO.SEPERATOR
				+ filterIO.SaveInt1((int)method) + filterIO.SEPERATOR
				+ filterIO.SaveBool2(keepSize, transparent) + filterIO.SEPERATOR
				+ filterIO.SaveColor1(fillColor);
		}

		public override void Open(string text)
		{
			// An empty or null text keeps the current settings.
			if (string.IsNullOrEmpty(text))
				return;
			string[] s = filterIO.Split(text);
			angle = float.Parse(s[0], System.Globalization.CultureInfo.InvariantCulture);
			method = (InterpolationMode)int.Parse(s[1]);
			keepSize = bool.Parse(s[2]);
			transparent = bool.Parse(s[3]);
			fillColor = filterIO.StringToColor(s[4]);
		}

		#endregion

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			double rad = angle * Math.PI / 180.0;
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			int dw = w;
			int dh = h;
			if (!keepSize)
			{
				// Rounding noise below a thousandth of a pixel is dropped.
				dw = Math.Max(1, (int)Math.Ceiling(Math.Abs(w * cos) + Math.Abs(h * sin) - 0.001));
				dh = Math.Max(1, (int)Math.Ceiling(Math.Abs(w * sin) + Math.Abs(h * cos) - 0.001));
			}

			Bitmap dstImg = MyImage.NewImage(srcImg, dw, dh);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, dw, dh), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					byte* src = (byte*)srcData.Scan0;
					int stride = srcData.Stride;
					byte* sample = stackalloc byte[4];
					// Transparent ignores the fill colour's alpha, so uncovered pixels come out
					// fully transparent.
					int fillA = transparent ? 0 : fillColor.A;
					int fillR = fillColor.R, fillG = fillColor.G, fillB = fillColor.B;
					for (int y = 0; y < dh; y++)
					{
						byte* dst = (byte*)dstData.Scan0 + y * dstData.Stride;
						double ty = y + 0.5 - dh / 2.0;
						for (int x = 0; x < dw; x++, dst += 4)
						{
							double tx = x + 0.5 - dw / 2.0;
							// This is the inverse of a clockwise turn with y pointing down; the
							// 0.5 offsets map pixel centres to pixel centres.
							double sx = tx * cos + ty * sin + w / 2.0 - 0.5;
							double sy = -tx * sin + ty * cos + h / 2.0 - 0.5;

							// Pixels across the edge are covered in part, which smooths the edge.
							double inside = Math.Min(Math.Min(sx + 0.5, w - 0.5 - sx), Math.Min(sy + 0.5, h - 0.5 - sy));
							// inside is the distance to the nearest source edge: 0.5 or more gives
							// full cover, -0.2 gives 0.3, and -0.5 or less gives none; nearest
							// neighbour keeps a hard edge.
							double cover;
							if (method == InterpolationMode.NearestNeighbor)
								cover = inside >= 0 ? 1 : 0;
							else
								cover = Math.Max(0, Math.Min(1, inside + 0.5));

							int sa = 0;
							if (cover > 0)
							{
								if (method == InterpolationMode.NearestNeighbor)
									*(uint*)sample = *(uint*)(src + Utility.Clamp((int)Math.Floor(sy + 0.5), 0, h - 1) * stride + Utility.Clamp((int)Math.Floor(sx + 0.5), 0, w - 1) * 4);
								else if (method == InterpolationMode.Bilinear)
									ClampBilinear(w, h, sx, sy, sample, src, stride);
								else
									Bicubic(w, h, sx, sy, sample, src, stride);
								// Only alpha is scaled by cover; the colours stay as sampled.
								sa = (int)(sample[3] * cover + 0.5);
							}

							// Lays the sample over the fill: sa 128 on an opaque fill gives a =
							// 128 + 127 = 255 and fa 127, so each colour is (c * 128 + fill * 127)
							// / 255.
							int a = sa + fillA * (255 - sa) / 255;
							// There is nothing to show, and this keeps the divisions below from
							// dividing by 0.
							if (a == 0)
							{
								*(uint*)dst = 0;
								continue;
							}
							int fa = a - sa;
							dst[0] = (byte)((sample[0] * sa + fillB * fa) / a);
							dst[1] = (byte)((sample[1] * sa + fillG * fa) / a);
							dst[2] = (byte)((sample[2] * sa + fillR * fa) / a);
							dst[3] = (byte)a;
						}
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(dstData);
				srcImg.UnlockBits(srcData);
			}
			return dstImg;
		}

		/// <summary>As Filter.ClampBicubic, with the weights worked out once for all channels.</summary>
		private static unsafe void Bicubic(int w, int h, double x, double y, byte* dst, byte* src, int stride)
		{
			// Clamped so that x0 and y0 stay on the image; neighbours past an edge repeat the edge
			// pixel.
			x = Math.Max(0, Math.Min(w - 1, x));
			y = Math.Max(0, Math.Min(h - 1, y));
			int x0 = (int)x, y0 = (int)y;
			double* wx = stackalloc double[4];
			double* wy = stackalloc double[4];
			int* xs = stackalloc int[4];
			int* ys = stackalloc int[4];
			for (int i = 0; i < 4; i++)
			{
				// Weights of the pixels at offsets -1 to 2; a fraction of 0 gives 0, 1, 0, 0,
				// which is the pixel itself.
				wx[i] = Cubic(i - 1 - (x - x0));
				wy[i] = Cubic(i - 1 - (y - y0));
				xs[i] = Math.Max(0, Math.Min(w - 1, x0 + i - 1)) * 4;
				ys[i] = Math.Max(0, Math.Min(h - 1, y0 + i - 1)) * stride;
			}
			double b = 0, g = 0, r = 0, a = 0;
			for (int j = 0; j < 4; j++)
			{
				for (int i = 0; i < 4; i++)
				{
					byte* p = src + ys[j] + xs[i];
					double f = wx[i] * wy[j];
					b += p[0] * f;
					g += p[1] * f;
					r += p[2] * f;
					a += p[3] * f;
				}
			}
			dst[0] = Utility.Byte(b + 0.5);
			dst[1] = Utility.Byte(g + 0.5);
			dst[2] = Utility.Byte(r + 0.5);
			dst[3] = Utility.Byte(a + 0.5);
		}

		private static double Cubic(double t)
		{
			// The offsets passed here can be negative, so the sign is dropped first.
			t = Math.Abs(t);
			if (t <= 1)
				return 1.5 * t * t * t - 2.5 * t * t + 1;
			if (t < 2)
				return -0.5 * t * t * t + 2.5 * t * t - 4 * t + 2;
			return 0;
		}
	}
}
