/*
 * Wraps a GDI+ Pen with a gap colour, so a dashed outline can show a solid line in that colour
 * underneath. Each Draw method builds a temporary GraphicsPath and passes it to DrawPath, which
 * draws the gap pass first and the pen on top. BrushPenIO saves or restores colours, width, the
 * gap flag, dash style, join and caps as one semicolon-separated string. The object owns its pen,
 * and Dispose releases it and sets the field to null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace FotoviewLibrary
{
	/// <summary>A pen for outlines whose dash gaps can take a second colour.</summary>
	public class BrushPen
	{
		public Pen pen;
		private Color gapColor;
		private bool useGapColor;

		public BrushPen(Color color, Color gapColor, float width, bool useGapColor)
		{
			pen = new Pen(color, width);
			this.gapColor = gapColor;
			this.useGapColor = useGapColor;
		}

		public BrushPen Clone()
		{
			BrushPen brushPen = new BrushPen(Color, gapColor, Width, useGapColor);
			brushPen.pen.Dispose();
			// The constructor makes a pen from colour and width only. It is replaced by a clone of
			// the whole pen, so dash style, joins and caps carry over too.
			brushPen.pen = (Pen)pen.Clone();
			return brushPen;
		}

		public void Dispose()
		{
			if (pen != null)
			{
				pen.Dispose();
				pen = null;
			}
		}

		#region Properties

		public Color Color
		{
			get { return pen.Color; }
			set { pen.Color = value; }
		}

		public Color GapColor
		{
			get { return gapColor; }
			set { gapColor = value; }
		}

		public bool UseGapColor
		{
			get { return useGapColor; }
			set { useGapColor = value; }
		}

		public float Width
		{
			get { return pen.Width; }
			set { pen.Width = value; }
		}

		#endregion

		#region Save and open

		/// <summary>save true returns the settings joined by ';'; false reads them and returns "".</summary>
		public string BrushPenIO(bool save, string text)
		{
			if (save)
			{
				// Colours are written as ARGB ints and the width in the invariant culture, so the
				// text reads back the same under any locale. The field order here must match the
				// order of reading below.
				return string.Join(";", new string[] {
					pen.Color.ToArgb().ToString(CultureInfo.InvariantCulture),
					gapColor.ToArgb().ToString(CultureInfo.InvariantCulture),
					pen.Width.ToString(CultureInfo.InvariantCulture),
					useGapColor.ToString(),
					((int)pen.DashStyle).ToString(),
					((int)pen.LineJoin).ToString(),
					((int)pen.StartCap).ToString(),
					((int)pen.EndCap).ToString(),
					((int)pen.DashCap).ToString() });
			}

			// Fields are read by position. Fewer than nine parts, or one that won't parse, throws,
			// and the fields already read stay applied.
			string[] s = text.Split(';');
			int i = 0;
			pen.Color = Color.FromArgb(int.Parse(s[i++], CultureInfo.InvariantCulture));
			gapColor = Color.FromArgb(int.Parse(s[i++], CultureInfo.InvariantCulture));
			pen.Width = float.Parse(s[i++], CultureInfo.InvariantCulture);
			useGapColor = bool.Parse(s[i++]);
			pen.DashStyle = (DashStyle)int.Parse(s[i++]);
			pen.LineJoin = (LineJoin)int.Parse(s[i++]);
			pen.StartCap = (LineCap)int.Parse(s[i++]);
			pen.EndCap = (LineCap)int.Parse(s[i++]);
			pen.DashCap = (DashCap)int.Parse(s[i++]);
			return "";
		}

		#endregion

		#region Drawing

		public void DrawLines(Graphics g, Point[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddLines(points);
				DrawPath(g, path);
			}
		}

		public void DrawPolygon(Graphics g, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(points);
				DrawPath(g, path);
			}
		}

		public void DrawClosedCurve(Graphics g, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddClosedCurve(points);
				DrawPath(g, path);
			}
		}

		public void DrawEllipse(Graphics g, float x, float y, float width, float height)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(x, y, width, height);
				DrawPath(g, path);
			}
		}

		public void DrawPie(Graphics g, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(x, y, width, height, startAngle, sweepAngle);
				DrawPath(g, path);
			}
		}

		/// <summary>The gap colour first, solid, when used; a pen of width 0 draws nothing.</summary>
		public void DrawPath(Graphics g, GraphicsPath path)
		{
			// A width of 0 or less draws nothing at all, not even the gap pass.
			if (pen.Width <= 0)
				return;
			// The gap pass is needed only when the dash style leaves gaps; with a solid pen it
			// would be hidden anyway.
			if (useGapColor && pen.DashStyle != DashStyle.Solid)
			{
				using (Pen gapPen = (Pen)pen.Clone())
				{
					gapPen.DashStyle = DashStyle.Solid;
					gapPen.Color = gapColor;
					// The gap line is drawn first, so the pen's dashes land on top of it.
					g.DrawPath(gapPen, path);
				}
			}
			g.DrawPath(pen, path);
		}

		#endregion
	}
}
