using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>The outlines of the shapes and clip art, fitted into a rectangle and turned.</summary>
	public static class ShapeProvider
	{
		/// <summary>The saved number of the stripes (ShapeType.Line).</summary>
		private const int LINE_NUMBER = 15;

		/// <summary>The figures that stand in for the motifs known by number only: n draws NUMBERED[n % NUMBERED.Length].</summary>
		private static readonly ShapeType[] NUMBERED = { ShapeType.Circle, ShapeType.Rectangle, ShapeType.Star, ShapeType.Diamonds,
			ShapeType.Cross, ShapeType.Star6p, ShapeType.EightPoint, ShapeType.FourPoint, ShapeType.House, ShapeType.LMHex, ShapeType.XThick };

		#region Numbers

		public static ShapeType IntToShapeType(int number)
		{
			if (number == LINE_NUMBER)
				return ShapeType.Line;
			return (ShapeType)number;
		}

		public static int ShapeTypeToInt(ShapeType shapeType)
		{
			if (shapeType == ShapeType.Line)
				return LINE_NUMBER;
			return (int)shapeType;
		}

		/// <summary>False for the types MCShape draws as one pattern over the whole area.</summary>
		public static bool IsShape(ShapeType shapeType)
		{
			switch (shapeType)
			{
				case ShapeType.Star:
				case ShapeType.Pie:
				case ShapeType.PerspectiveSunburst:
				case ShapeType.Circle:
				case ShapeType.Rectangles:
				case ShapeType.RectangleClip:
				case ShapeType.RadiationsSuperimposed:
				case ShapeType.LM:
				case ShapeType.LMsmooth:
					return false;
				default:
					return true;
			}
		}

		#endregion

		#region Shapes

		/// <summary>Turned by angle degrees counter-clockwise; curve rounds the corners.</summary>
		public static PointF[] GetShape(ShapeType shapeType, RectangleF rect, int angle, bool curve)
		{
			return GetShape(shapeType, rect.X, rect.Y, rect.Width, rect.Height, angle, curve);
		}

		public static PointF[] GetShape(ShapeType shapeType, float x, float y, float width, float height, int angle, bool curve)
		{
			PointF[] unit = UnitShape(shapeType);
			if (curve && !IsRing(shapeType))
				unit = Smooth(unit);

			// Drawn in a square from -1 to 1, stretched to the rectangle, then turned.
			double a = -angle * Math.PI / 180.0;
			double cos = Math.Cos(a), sin = Math.Sin(a);
			float cx = x + width / 2f, cy = y + height / 2f;
			PointF[] points = new PointF[unit.Length];
			for (int i = 0; i < unit.Length; i++)
			{
				double px = unit[i].X * width / 2.0;
				double py = unit[i].Y * height / 2.0;
				points[i] = new PointF((float)(cx + px * cos - py * sin), (float)(cy + px * sin + py * cos));
			}
			return points;
		}

		/// <summary>A copy of path fitted into the rectangle with its proportions kept, turned by angle.</summary>
		public static GraphicsPath GetGraphicsPath(GraphicsPath path, float x, float y, float width, float height, double angle)
		{
			return GetGraphicsPath(path, x, y, width, height, angle, false, false, false);
		}

		/// <summary>A copy of path fitted into the rectangle, mirrored, stretched or centred, turned by angle.</summary>
		public static GraphicsPath GetGraphicsPath(GraphicsPath path, float x, float y, float width, float height, double angle, bool flipX, bool flipY, bool stretch)
		{
			GraphicsPath result = (GraphicsPath)path.Clone();
			RectangleF bounds = path.GetBounds();
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return result;

			float sx = width / bounds.Width;
			float sy = height / bounds.Height;
			if (!stretch)
				sx = sy = Math.Min(sx, sy);
			if (flipX)
				sx = -sx;
			if (flipY)
				sy = -sy;

			using (Matrix matrix = new Matrix())
			{
				// Applied in reverse order: centre on the origin, scale, turn, move to the centre.
				matrix.Translate(x + width / 2f, y + height / 2f);
				matrix.Rotate((float)-angle);
				matrix.Scale(sx, sy);
				matrix.Translate(-(bounds.X + bounds.Width / 2f), -(bounds.Y + bounds.Height / 2f));
				result.Transform(matrix);
			}
			return result;
		}

		#endregion

		#region Figures

		/// <summary>The figure in the square from -1 to 1 (y down).</summary>
		private static PointF[] UnitShape(ShapeType shapeType)
		{
			switch (shapeType)
			{
				case ShapeType.NoShape:
				case ShapeType.Rectangle:
				case ShapeType.RectangleClip:
				case ShapeType.Rectangles:
				case ShapeType.SquareScreen:
				case ShapeType.Swatches:
					return Polygon(4, -45);
				case ShapeType.Circle:
				case ShapeType.ColorBlob:
				case ShapeType.Ellipse:
				case ShapeType.Round:
				case ShapeType.Sphere:
					return Ellipse();
				case ShapeType.ConcentricCircles:
				case ShapeType.ConcentricCirclesSuperimposed:
				case ShapeType.ConcentricLMs:
					return Ring(0.5f);
				case ShapeType.Cross:
					return Plus(0.33f);
				case ShapeType.DiamondScreen:
				case ShapeType.Diamonds:
					return Polygon(4, -90);
				case ShapeType.Dog:
					return Dog();
				case ShapeType.EdgyFlower:
					return Star(8, 0.6f, -90);
				case ShapeType.EightPoint:
					return Star(8, 0.5f, -90);
				case ShapeType.FlowBar:
					return Capsule();
				case ShapeType.FourPoint:
					return Star(4, 0.35f, -90);
				case ShapeType.House:
					return House();
				case ShapeType.LM:
				case ShapeType.LMsmooth:
					return Box(0.5f, 1f);
				case ShapeType.LMHex:
					return Polygon(6, 0);
				case ShapeType.Line:
					return Box(1f, 0.2f);
				case ShapeType.OcelliSlash:
					return Parallelogram();
				case ShapeType.PerspectiveSunburst:
					return Star(12, 0.45f, -90);
				case ShapeType.Pie:
					return Pie(0, 315);
				case ShapeType.Pinwheel:
				case ShapeType.PinwheelSmooth:
					return Pinwheel(false);
				case ShapeType.Twirl:
					return Pinwheel(true);
				case ShapeType.Radiations:
				case ShapeType.RadiationsSuperimposed:
					return Star(16, 0.25f, -90);
				case ShapeType.Spiral:
					return Spiral();
				case ShapeType.Star:
				case ShapeType.Stars5:
					return Star(5, 0.38f, -90);
				case ShapeType.Star6p:
					return Star(6, 0.55f, -90);
				case ShapeType.Star9p:
					return Star(9, 0.55f, -90);
				case ShapeType.SwatchesMS:
					return RoundedSquare();
				case ShapeType.SwatchesMS1:
					return Polygon(3, -90);
				case ShapeType.SwatchesMS2:
					return Trapezoid();
				case ShapeType.SwatchesMS3:
					return Parallelogram();
				case ShapeType.SwatchesMS4:
					return Polygon(5, -90);
				case ShapeType.SwatchesMS5:
					return Polygon(8, -67.5);
				case ShapeType.XDots:
					return Rotate(Plus(0.45f), 45);
				case ShapeType.XLines:
					return Rotate(Plus(0.15f), 45);
				case ShapeType.XThick:
					return Rotate(Plus(0.35f), 45);
				default:
					// Motifs known by number only.
					return UnitShape(NUMBERED[Math.Abs((int)shapeType) % NUMBERED.Length]);
			}
		}

		/// <summary>Rings go around and back inside; rounding would join the two.</summary>
		private static bool IsRing(ShapeType shapeType)
		{
			switch (shapeType)
			{
				case ShapeType.ConcentricCircles:
				case ShapeType.ConcentricCirclesSuperimposed:
				case ShapeType.ConcentricLMs:
					return true;
				default:
					return false;
			}
		}

		/// <summary>The first corner at startAngle degrees (-90 is the top).</summary>
		private static PointF[] Polygon(int n, double startAngle)
		{
			PointF[] points = new PointF[n];
			// A square from -1 to 1 has its corners at radius √2.
			double r = n == 4 && startAngle == -45 ? Math.Sqrt(2) : 1;
			for (int i = 0; i < n; i++)
			{
				double a = (startAngle + 360.0 * i / n) * Math.PI / 180;
				points[i] = new PointF((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
			return points;
		}

		private static PointF[] Ellipse()
		{
			return Polygon(64, 0);
		}

		/// <summary>Inner corners at inner times the outer radius.</summary>
		private static PointF[] Star(int n, float inner, double startAngle)
		{
			PointF[] points = new PointF[2 * n];
			for (int i = 0; i < 2 * n; i++)
			{
				double r = i % 2 == 0 ? 1 : inner;
				double a = (startAngle + 180.0 * i / n) * Math.PI / 180;
				points[i] = new PointF((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
			return points;
		}

		/// <summary>A circle with a hole of inner times its radius.</summary>
		private static PointF[] Ring(float inner)
		{
			const int n = 48;
			PointF[] points = new PointF[2 * n + 2];
			for (int i = 0; i <= n; i++)
			{
				double a = 2 * Math.PI * i / n;
				points[i] = new PointF((float)Math.Cos(a), (float)Math.Sin(a));
				points[2 * n + 1 - i] = new PointF((float)(inner * Math.Cos(a)), (float)(inner * Math.Sin(a)));
			}
			return points;
		}

		private static PointF[] Pie(double startAngle, double sweepAngle)
		{
			const int n = 40;
			PointF[] points = new PointF[n + 2];
			points[0] = new PointF(0, 0);
			for (int i = 0; i <= n; i++)
			{
				double a = (startAngle + sweepAngle * i / n) * Math.PI / 180;
				points[i + 1] = new PointF((float)Math.Cos(a), (float)Math.Sin(a));
			}
			return points;
		}

		/// <summary>Arms thickness wide, in halves of the figure.</summary>
		private static PointF[] Plus(float thickness)
		{
			float t = thickness;
			return new PointF[] {
				new PointF(-t, -1), new PointF(t, -1), new PointF(t, -t), new PointF(1, -t),
				new PointF(1, t), new PointF(t, t), new PointF(t, 1), new PointF(-t, 1),
				new PointF(-t, t), new PointF(-1, t), new PointF(-1, -t), new PointF(-t, -t) };
		}

		private static PointF[] Box(float width, float height)
		{
			return new PointF[] { new PointF(-width, -height), new PointF(width, -height), new PointF(width, height), new PointF(-width, height) };
		}

		private static PointF[] RoundedSquare()
		{
			List<PointF> points = new List<PointF>();
			const float r = 0.35f;
			float[][] corners = { new[] { 1 - r, -1 + r, -90f }, new[] { 1 - r, 1 - r, 0f }, new[] { -1 + r, 1 - r, 90f }, new[] { -1 + r, -1 + r, 180f } };
			foreach (float[] c in corners)
			{
				for (int i = 0; i <= 6; i++)
				{
					double a = (c[2] + 15 * i) * Math.PI / 180;
					points.Add(new PointF((float)(c[0] + r * Math.Cos(a)), (float)(c[1] + r * Math.Sin(a))));
				}
			}
			return points.ToArray();
		}

		private static PointF[] Capsule()
		{
			List<PointF> points = new List<PointF>();
			const float r = 0.5f;
			for (int i = 0; i <= 12; i++)
			{
				double a = (-90 + 15 * i) * Math.PI / 180;
				points.Add(new PointF((float)(1 - r + r * Math.Cos(a)), (float)(r * Math.Sin(a))));
			}
			for (int i = 0; i <= 12; i++)
			{
				double a = (90 + 15 * i) * Math.PI / 180;
				points.Add(new PointF((float)(-1 + r + r * Math.Cos(a)), (float)(r * Math.Sin(a))));
			}
			return points.ToArray();
		}

		private static PointF[] House()
		{
			return new PointF[] {
				new PointF(0, -1), new PointF(1, -0.1f), new PointF(0.75f, -0.1f), new PointF(0.75f, 1),
				new PointF(-0.75f, 1), new PointF(-0.75f, -0.1f), new PointF(-1, -0.1f) };
		}

		private static PointF[] Trapezoid()
		{
			return new PointF[] { new PointF(-0.55f, -0.8f), new PointF(0.55f, -0.8f), new PointF(1, 0.8f), new PointF(-1, 0.8f) };
		}

		private static PointF[] Parallelogram()
		{
			return new PointF[] { new PointF(-0.4f, -1), new PointF(1, -1), new PointF(0.4f, 1), new PointF(-1, 1) };
		}

		private static PointF[] Spiral()
		{
			const int n = 60;
			const double turns = 2;
			PointF[] points = new PointF[2 * n];
			for (int i = 0; i < n; i++)
			{
				double t = (double)i / (n - 1);
				double a = 2 * Math.PI * turns * t;
				double outer = 0.2 + 0.8 * t;
				double inner = Math.Max(0, outer - 0.25);
				points[i] = new PointF((float)(outer * Math.Cos(a)), (float)(outer * Math.Sin(a)));
				points[2 * n - 1 - i] = new PointF((float)(inner * Math.Cos(a)), (float)(inner * Math.Sin(a)));
			}
			return points;
		}

		/// <summary>Four blades, straight or bent (twirl).</summary>
		private static PointF[] Pinwheel(bool bent)
		{
			List<PointF> points = new List<PointF>();
			for (int blade = 0; blade < 4; blade++)
			{
				double a0 = blade * Math.PI / 2;
				points.Add(new PointF(0, 0));
				if (bent)
				{
					for (int i = 1; i <= 8; i++)
					{
						double s = i / 8.0;
						double a = a0 + s * Math.PI / 3;
						points.Add(new PointF((float)(s * Math.Cos(a)), (float)(s * Math.Sin(a))));
					}
					for (int i = 7; i >= 1; i--)
					{
						double s = i / 8.0;
						double a = a0 + s * Math.PI * 5 / 9;
						points.Add(new PointF((float)(0.75 * s * Math.Cos(a)), (float)(0.75 * s * Math.Sin(a))));
					}
				}
				else
				{
					points.Add(new PointF((float)Math.Cos(a0), (float)Math.Sin(a0)));
					points.Add(new PointF((float)(0.7 * Math.Cos(a0 + Math.PI / 4)), (float)(0.7 * Math.Sin(a0 + Math.PI / 4))));
				}
			}
			return points.ToArray();
		}

		/// <summary>A sitting dog looking right.</summary>
		private static PointF[] Dog()
		{
			return new PointF[] {
				new PointF(0.35f, -0.95f), new PointF(0.55f, -0.75f), new PointF(0.95f, -0.6f), new PointF(0.95f, -0.4f),
				new PointF(0.6f, -0.3f), new PointF(0.55f, 0.1f), new PointF(0.6f, 1), new PointF(0.4f, 1),
				new PointF(0.3f, 0.3f), new PointF(0.1f, 0.55f), new PointF(0.1f, 1), new PointF(-0.65f, 1),
				new PointF(-0.7f, 0.6f), new PointF(-1, 0.2f), new PointF(-0.85f, 0.15f), new PointF(-0.55f, 0.4f),
				new PointF(-0.45f, 0f), new PointF(0.1f, -0.35f), new PointF(0.15f, -0.8f), new PointF(0.2f, -1) };
		}

		private static PointF[] Rotate(PointF[] points, double angle)
		{
			double a = angle * Math.PI / 180;
			double cos = Math.Cos(a), sin = Math.Sin(a);
			PointF[] result = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				double x = points[i].X, y = points[i].Y;
				result[i] = new PointF((float)(x * cos - y * sin), (float)(x * sin + y * cos));
			}
			return result;
		}

		/// <summary>A closed Catmull-Rom curve through points, eight to a side.</summary>
		private static PointF[] Smooth(PointF[] points)
		{
			const int steps = 8;
			int n = points.Length;
			if (n < 3)
				return points;
			PointF[] result = new PointF[n * steps];
			for (int i = 0; i < n; i++)
			{
				PointF p0 = points[(i + n - 1) % n], p1 = points[i], p2 = points[(i + 1) % n], p3 = points[(i + 2) % n];
				for (int s = 0; s < steps; s++)
				{
					float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
					result[i * steps + s] = new PointF(
						0.5f * (2 * p1.X + (p2.X - p0.X) * t + (2 * p0.X - 5 * p1.X + 4 * p2.X - p3.X) * t2 + (3 * p1.X - p0.X - 3 * p2.X + p3.X) * t3),
						0.5f * (2 * p1.Y + (p2.Y - p0.Y) * t + (2 * p0.Y - 5 * p1.Y + 4 * p2.Y - p3.Y) * t2 + (3 * p1.Y - p0.Y - 3 * p2.Y + p3.Y) * t3));
				}
			}
			return result;
		}

		#endregion
	}
}
