/*
 * Remaps colour channels through lookup tables built from control points. The channels are either
 * red, green and blue directly, or hue, saturation and brightness after a conversion. Settings
 * pick the mode and whether tables follow a spline or straight segments. Apply builds three
 * 256-entry tables, rewrites a clone of the image pixel by pixel, and passes it to ApplyBrush.
 * Points are held as copies, so callers can change their own lists afterwards without touching the
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Maps each RGB or HSB channel through a tone curve; a channel without points stays.</summary>
	public class Curves : Filter
	{
		/// <summary>
		/// Indexed by channel; each list maps input levels (keys) to output levels (values), kept
		/// sorted by key.
		/// </summary>
		public SortedList<int, int>[] controlPointsRgb;
		public SortedList<int, int>[] controlPointsHsb;
		private ColorTransferMode colorTransferMode;
		private bool curve;
		/// <summary>
		/// One set of flags is kept per mode, and GetSelected and SetSelected pick the set by the
		/// current mode.
		/// </summary>
		private bool[] selectedRgb = new bool[3];
		private bool[] selectedHsb = new bool[3];

		public Curves()
		{
			Init();
		}

		/// <summary>No curves, RGB, smooth, all channels selected.</summary>
		public override void Init()
		{
			effectType = EffectType.Curves;
			info = new FilterInfo(effectType, false, false, true);
			controlPointsRgb = null;
			controlPointsHsb = null;
			colorTransferMode = ColorTransferMode.ctRgb;
			curve = true;
			for (int i = 0; i < 3; i++)
				selectedRgb[i] = selectedHsb[i] = true;
		}

		public override IFilter Clone()
		{
			// info.Clone covers the shared filter settings. The curve-specific state below is
			// copied by hand, the points through SetControlPoints, so the clone owns separate
			// lists and arrays.
			Curves curves = (Curves)info.Clone(new Curves());
			curves.SetControlPoints(controlPointsRgb, controlPointsHsb);
			curves.colorTransferMode = colorTransferMode;
			curves.curve = curve;
			curves.selectedRgb = (bool[])selectedRgb.Clone();
			curves.selectedHsb = (bool[])selectedHsb.Clone();
			return curves;
		}

		#region Settings

		public ColorTransferMode ColorTransferMode
		{
			get { return colorTransferMode; }
			set { colorTransferMode = value; }
		}

		public bool Curve
		{
			get { return curve; }
			set { curve = value; }
		}

		public bool GetSelected(int channel)
		{
			// Only ctHue selects the HSB flags; every other mode uses the RGB ones.
			return (colorTransferMode == ColorTransferMode.ctHue ? selectedHsb : selectedRgb)[channel];
		}

		public void SetSelected(int channel, bool selected)
		{
			(colorTransferMode == ColorTransferMode.ctHue ? selectedHsb : selectedRgb)[channel] = selected;
		}

		/// <summary>Keeps copies of the points.</summary>
		public void SetControlPoints(SortedList<int, int>[] rgb, SortedList<int, int>[] hsb)
		{
			controlPointsRgb = Copy(rgb);
			controlPointsHsb = Copy(hsb);
		}

		private static SortedList<int, int>[] Copy(SortedList<int, int>[] points)
		{
			if (points == null)
				return null;
			SortedList<int, int>[] copy = new SortedList<int, int>[points.Length];
			for (int i = 0; i < points.Length; i++)
				copy[i] = points[i] == null ? null : new SortedList<int, int>(points[i]);
			return copy;
		}

		#endregion

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			bool hsb = colorTransferMode == ColorTransferMode.ctHue;
			SortedList<int, int>[] points = hsb ? controlPointsHsb : controlPointsRgb;
			byte[][] table = new byte[3][];
			for (int c = 0; c < 3; c++)
				table[c] = GetTable(points != null && c < points.Length ? points[c] : null);

			int w = srcImg.Width;
			int h = srcImg.Height;
			Bitmap dstImg = MyImage.Clone(srcImg);
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
			{
				byte* p = (byte*)data.Scan0 + y * data.Stride;
				for (int x = 0; x < w; x++, p += 4)
				{
					// Format32bppArgb stores bytes as blue, green, red, alpha. Table 0 (red)
					// therefore applies to p[2] and table 2 (blue) to p[0], and alpha is left as
					// is.
					if (!hsb)
					{
						p[2] = table[0][p[2]];
						p[1] = table[1][p[1]];
						p[0] = table[2][p[0]];
						continue;
					}
					double hue, saturation, brightness;
					ToHsb(p[2], p[1], p[0], out hue, out saturation, out brightness);
					// Hue is scaled from degrees to a 0 to 255 index and back. Since ToHsb keeps
					// hue below 360, the index tops out at 254. For hue 180 the index is 127, and
					// an identity table returns 127 * 360 / 255, about 179.3 degrees.
					hue = table[0][(int)(hue * 255 / 360)] * 360.0 / 255;
					saturation = table[1][(int)(saturation * 255)] / 255.0;
					brightness = table[2][(int)(brightness * 255)] / 255.0;
					FromHsb(hue, saturation, brightness, out p[2], out p[1], out p[0]);
				}
			}
			dstImg.UnlockBits(data);
			return ApplyBrush(srcImg, dstImg);
		}

		/// <summary>The identity without points.</summary>
		private byte[] GetTable(SortedList<int, int> points)
		{
			byte[] table = new byte[256];
			if (points == null || points.Count == 0)
			{
				for (int i = 0; i < 256; i++)
					table[i] = (byte)i;
				return table;
			}

			IList<int> xs = points.Keys;
			IList<int> ys = points.Values;
			int n = xs.Count;
			SplineInterpolator spline = null;
			// A spline is used only for smooth curves with three or more points; with two points,
			// or with Curve off, segments are straight.
			if (curve && n > 2)
			{
				spline = new SplineInterpolator(true);
				for (int i = 0; i < n; i++)
					spline.Add(xs[i], ys[i]);
			}
			for (int x = 0; x < 256; x++)
			{
				double y;
				// Levels left of the first point or right of the last take that point's output, so
				// the curve is flat beyond its ends.
				if (x <= xs[0])
					y = ys[0];
				else if (x >= xs[n - 1])
					y = ys[n - 1];
				else if (spline != null)
					y = spline.Interpolate(x);
				else
				{
					// Here x lies strictly between the first and last keys, so the scan stops on
					// the segment containing x. With points (0,0), (128,200), (255,255), x = 64
					// stops at i = 0 and gives 200 * 64 / 128 = 100.
					int i = 0;
					while (xs[i + 1] < x)
						i++;
					y = ys[i] + (ys[i + 1] - ys[i]) * (double)(x - xs[i]) / (xs[i + 1] - xs[i]);
				}
				table[x] = Utility.Byte(Math.Round(y));
			}
			return table;
		}

		/// <summary>Hue 0 to 360, saturation and brightness 0 to 1.</summary>
		private static void ToHsb(int r, int g, int b, out double hue, out double saturation, out double brightness)
		{
			// Brightness is the largest channel, and saturation is the spread between largest and
			// smallest over that maximum. For 255, 128, 0 this gives brightness 1, saturation 1
			// and hue 60 * 128 / 255, about 30.1 degrees.
			int max = Math.Max(r, Math.Max(g, b));
			int min = Math.Min(r, Math.Min(g, b));
			brightness = max / 255.0;
			saturation = max == 0 ? 0 : (max - min) / (double)max;
			if (max == min)
				hue = 0;
			else if (max == r)
				hue = 60.0 * (g - b) / (max - min);
			else if (max == g)
				hue = 60.0 * (b - r) / (max - min) + 120;
			else
				hue = 60.0 * (r - g) / (max - min) + 240;
			if (hue < 0)
				hue += 360;
			if (hue >= 360)
				hue -= 360;
		}

		private static void FromHsb(double hue, double saturation, double brightness, out byte r, out byte g, out byte b)
		{
			double v = brightness * 255;
			double c = v * saturation;
			// hh is the hue's sextant, from 0 up to but not including 6. c is the chroma, x the
			// middle channel's share, and m the level added to all three channels.
			double hh = (hue % 360) / 60;
			double x = c * (1 - Math.Abs(hh % 2 - 1));
			double m = v - c;
			double rr, gg, bb;
			if (hh < 1) { rr = c; gg = x; bb = 0; }
			else if (hh < 2) { rr = x; gg = c; bb = 0; }
			else if (hh < 3) { rr = 0; gg = c; bb = x; }
			else if (hh < 4) { rr = 0; gg = x; bb = c; }
			else if (hh < 5) { rr = x; gg = 0; bb = c; }
			else { rr = c; gg = 0; bb = x; }
			r = Utility.Byte(Math.Round(rr + m));
			g = Utility.Byte(Math.Round(gg + m));
			b = Utility.Byte(Math.Round(bb + m));
		}
	}
}
