using System;
using System.Collections.Generic;
using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>
	/// Small geometry helpers.
	/// </summary>
	public static class MyMath
	{
		#region Pythagoras

		/// <summary>
		/// Length of the hypotenuse: (3, 4) gives 5.
		/// </summary>
		public static double Pythagoras(double a, double b)
		{
			return Math.Sqrt(a * a + b * b);
		}

		public static float Pythagoras(float a, float b)
		{
			return (float)Math.Sqrt((double)a * a + (double)b * b);
		}

		/// <summary>
		/// Computed in double, so large sides such as 40000 do not overflow an int.
		/// </summary>
		public static float Pythagoras(int a, int b)
		{
			return (float)Math.Sqrt((double)a * a + (double)b * b);
		}

		#endregion

		/// <summary>
		/// Turns point about the origin by angle radians; with y pointing down a positive angle
		/// turns clockwise on screen. (1, 0) turned by PI/2 gives (0, 1).
		/// </summary>
		public static PointF Rotate(double angle, PointF point)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			return new PointF(
				(float)(point.X * cos - point.Y * sin),
				(float)(point.X * sin + point.Y * cos));
		}

		/// <summary>
		/// The two points where the endless line through p1 and p2 crosses the border of rect,
		/// ordered along the direction from p1 to p2, or null when the line misses rect or
		/// only touches a corner. For rect (0, 0, 100, 50) and the horizontal line through
		/// (50, 25) and (60, 25) they are (0, 25) and (100, 25).
		/// </summary>
		public static PointF[] LineIntercept(RectangleF rect, PointF p1, PointF p2)
		{
			double dx = p2.X - p1.X;
			double dy = p2.Y - p1.Y;
			if (dx == 0.0 && dy == 0.0)
				return null;

			// Parameters t of p1 + t * (dx, dy) on each of the four border lines, kept when
			// the point lies on that side of the rectangle.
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
