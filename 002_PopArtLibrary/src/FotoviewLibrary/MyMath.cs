using System;
using System.Collections.Generic;
using System.Drawing;

namespace FotoviewLibrary
{
	public static class MyMath
	{
		#region Pythagoras

		public static double Pythagoras(double a, double b)
		{
			return Math.Sqrt(a * a + b * b);
		}

		public static float Pythagoras(float a, float b)
		{
			return (float)Math.Sqrt((double)a * a + (double)b * b);
		}

		/// <summary>In double, so large sides do not overflow an int.</summary>
		public static float Pythagoras(int a, int b)
		{
			return (float)Math.Sqrt((double)a * a + (double)b * b);
		}

		#endregion

		/// <summary>In radians; with y pointing down a positive angle turns clockwise.</summary>
		public static PointF Rotate(double angle, PointF point)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new PointF(
				(float)(point.X * cos - point.Y * sin),
				(float)(point.X * sin + point.Y * cos));
		}

		/// <summary>Where the line through p1 and p2 crosses rect's border, in the order p1 to p2; null when it misses.</summary>
		public static PointF[] LineIntercept(RectangleF rect, PointF p1, PointF p2)
		{
			double dx = p2.X - p1.X;
			double dy = p2.Y - p1.Y;
			if (dx == 0.0 && dy == 0.0)
				return null;

			// Parameters t of p1 + t * (dx, dy) on each border line inside the rectangle's side.
			List<double> ts = new List<double>();
			const double eps = 1e-6;
			if (dx != 0.0)
			{
				foreach (double x in new double[] { rect.Left, rect.Right })
				{
					double t = (x - p1.X) / dx;
					double y = p1.Y + t * dy;
					if (y >= rect.Top - eps && y <= rect.Bottom + eps)
						ts.Add(t);
				}
			}
			if (dy != 0.0)
			{
				foreach (double y in new double[] { rect.Top, rect.Bottom })
				{
					double t = (y - p1.Y) / dy;
					double x = p1.X + t * dx;
					if (x >= rect.Left - eps && x <= rect.Right + eps)
						ts.Add(t);
				}
			}
			if (ts.Count < 2)
				return null;

			ts.Sort();
			double t0 = ts[0];
			double t1 = ts[ts.Count - 1];
			// A line through a corner alone hits two sides at the same point.
			if (Math.Abs(t1 - t0) * Math.Sqrt(dx * dx + dy * dy) < eps)
				return null;

			return new PointF[]
			{
				new PointF((float)(p1.X + t0 * dx), (float)(p1.Y + t0 * dy)),
				new PointF((float)(p1.X + t1 * dx), (float)(p1.Y + t1 * dy))
			};
		}
	}
}
