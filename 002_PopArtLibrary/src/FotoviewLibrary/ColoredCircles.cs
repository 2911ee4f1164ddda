/*
 * Stamps a stack of concentric circles or squares centred in the w by w cell at (x, y). Ring
 * colours come from the colors argument or Color2 to Color6 and cycle from a random start. The
 * outlines use Color1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>Stamps a target of coloured rings for the retro pen.</summary>
	public class ColoredCircles
	{
		public FilterInfo info = new FilterInfo();
		private Random rand = new Random();

		/// <summary>colors, when not null, stand in for Color2 to Color6.</summary>
		public void DrawShape(Graphics g, Color[] colors, float x, float y, int w)
		{
			if (colors == null)
				colors = new Color[] { info.Color2, info.Color3, info.Color4, info.Color5, info.Color6 };
			// With Bool1 the stamp is 50 to 100 percent of w: w 40 and a draw of 25 give 40 * 75 /
			// 100 = 30.
			float size = info.Bool1 ? w * (50 + rand.Next(51)) / 100f : w;
			// A stamp under one pixel draws nothing.
			if (size < 1)
				return;
			float cx = x + w / 2f, cy = y + w / 2f;
			int rings = Math.Max(1, info.Int2);
			int c = rand.Next(colors.Length);

			SmoothingMode oldMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (SolidBrush brush = new SolidBrush(colors[c]))
			using (Pen pen = new Pen(info.Color1, Math.Max(1f, size / (8 * rings))))
			{
				for (int k = 0; k < rings; k++)
				{
					// Rings are drawn from largest to smallest, so each smaller one covers the
					// middle of the last: size 60 with 3 rings gives 60, 40, 20.
					float d = size * (rings - k) / rings;
					// The index wraps, so more rings than colours reuses them in order.
					brush.Color = colors[(c + k) % colors.Length];
					if (info.Bool2)
					{
						PointF[] square = ShapeProvider.GetShape(ShapeType.Rectangle, cx - d / 2, cy - d / 2, d, d, info.Int3, false);
						g.FillPolygon(brush, square);
						g.DrawPolygon(pen, square);
					}
					else
					{
						g.FillEllipse(brush, cx - d / 2, cy - d / 2, d, d);
						g.DrawEllipse(pen, cx - d / 2, cy - d / 2, d, d);
					}
				}
			}
			// Puts back the caller's smoothing mode, which was switched to antialiasing for the
			// stamp.
			g.SmoothingMode = oldMode;
		}
	}
}
