/*
 * Interpolates with a cubic spline. Add appends a point and drops the cached second derivatives.
 * The next Interpolate rebuilds them by solving a tridiagonal system, then evaluates the segment
 * containing x.
 */
using System;
using System.Collections.Generic;

namespace FotoviewLibrary
{
	/// <summary>A cubic spline through points added in rising x; natural ends run straight, others level.</summary>
	public class SplineInterpolator
	{
		private readonly bool natural;
		private readonly List<double> xs = new List<double>();
		private readonly List<double> ys = new List<double>();
		/// <summary>Second derivatives at the points.</summary>
		private double[] m;

		public SplineInterpolator(bool natural)
		{
			this.natural = natural;
		}

		public void Add(float x, float y)
		{
			xs.Add(x);
			ys.Add(y);
			m = null;
		}

		public double Interpolate(double x)
		{
			int n = xs.Count;
			if (n == 0)
				return 0;
			if (n == 1)
				return ys[0];
			if (m == null)
				Solve();

			int i = 0;
			// A linear scan finds the segment. An x below the first point uses the first segment,
			// and an x beyond the last uses the last segment, extrapolating its cubic.
			while (i < n - 2 && x >= xs[i + 1])
				i++;
			double h = xs[i + 1] - xs[i];
			// Two points with the same x give a zero-width segment, and its left y is returned.
			if (h == 0)
				return ys[i];
			double a = (xs[i + 1] - x) / h;
			double b = (x - xs[i]) / h;
			return a * ys[i] + b * ys[i + 1] + ((a * a * a - a) * m[i] + (b * b * b - b) * m[i + 1]) * h * h / 6;
		}

		private void Solve()
		{
			int n = xs.Count;
			m = new double[n];
			double[] diag = new double[n];
			double[] upper = new double[n];
			double[] lower = new double[n];
			double[] rhs = new double[n];

			for (int i = 1; i < n - 1; i++)
			{
				double h0 = xs[i] - xs[i - 1];
				double h1 = xs[i + 1] - xs[i];
				lower[i] = h0;
				diag[i] = 2 * (h0 + h1);
				upper[i] = h1;
				rhs[i] = 6 * (Slope(i) - Slope(i - 1));
			}
			if (natural)
			{
				// Upper[0], lower[n − 1] and both end rhs values stay 0, so these rows force m to
				// 0 at both ends. With two points there are no interior rows, both m are 0, and
				// Interpolate draws a straight line.
				diag[0] = diag[n - 1] = 1;
			}
			else
			{
				// Level ends: the slope at the first and the last point is 0.
				double h0 = xs[1] - xs[0];
				double h1 = xs[n - 1] - xs[n - 2];
				diag[0] = 2 * h0;
				upper[0] = h0;
				rhs[0] = 6 * Slope(0);
				lower[n - 1] = h1;
				diag[n - 1] = 2 * h1;
				rhs[n - 1] = -6 * Slope(n - 2);
			}

			for (int i = 1; i < n; i++)
			{
				// This is the forward elimination of the Thomas method. A zero pivot skips its
				// row, and a zero diagonal below yields m of 0.
				if (diag[i - 1] == 0)
					continue;
				double f = lower[i] / diag[i - 1];
				diag[i] -= f * upper[i - 1];
				rhs[i] -= f * rhs[i - 1];
			}
			for (int i = n - 1; i >= 0; i--)
			{
				double v = rhs[i] - (i < n - 1 ? upper[i] * m[i + 1] : 0);
				m[i] = diag[i] != 0 ? v / diag[i] : 0;
			}
		}

		private double Slope(int i)
		{
			double h = xs[i + 1] - xs[i];
			return h != 0 ? (ys[i + 1] - ys[i]) / h : 0;
		}
	}
}
