/*
 * Paints a random splatter inside FillSize. It draws a closed curve of 32 jittered points around
 * the centre, then scatters small round drops further out. Both use one solid or hatch brush whose
 * alpha comes from the transparency. One static Random serves all instances, so each Draw gives a
 * different shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>Paints one splatter; the harder the brush, the rounder the blob and the fewer the drops.</summary>
	public class SplatterBrush
	{
		private static Random random = new Random();

		private int hardness;
		private Rectangle fillSize;
		private Color color1;
		private Color color2;
		private bool solid;
		private HatchStyle hatchStyle;
		private bool antialias;
		private int transparency;

		/// <summary>hardness 0 to 100; transparency in percent.</summary>
		public SplatterBrush(int hardness, Rectangle fillSize, Color color1, Color color2, bool solid, HatchStyle hatchStyle, bool antialias, int transparency)
		{
			Hardness = hardness;
			this.fillSize = fillSize;
			this.antialias = antialias;
			// Hardness and transparency are clamped to 0..100 here, so softness and alpha in Draw
			// stay in range.
			this.transparency = Utility.Clamp(transparency, 0, 100);
			SetColors(color1, color2, solid, hatchStyle);
		}

		public int Hardness
		{
			get { return hardness; }
			set { hardness = Utility.Clamp(value, 0, 100); }
		}

		public Rectangle FillSize
		{
			get { return fillSize; }
			set { fillSize = value; }
		}

		public void SetColors(Color color1, Color color2, bool solid, HatchStyle hatchStyle)
		{
			this.color1 = color1;
			this.color2 = color2;
			this.solid = solid;
			this.hatchStyle = hatchStyle;
		}

		public void Draw(Graphics g)
		{
			// The splatter fits the shorter side; below one pixel of radius nothing is drawn.
			float radius = Math.Min(fillSize.Width, fillSize.Height) / 2f;
			if (radius < 1)
				return;
			float cx = fillSize.X + fillSize.Width / 2f;
			float cy = fillSize.Y + fillSize.Height / 2f;
			float softness = (100 - hardness) / 100f;
			// Example: transparency 25 gives 255 × 75 / 100 = 191.
			int alpha = 255 * (100 - transparency) / 100;

			SmoothingMode oldMode = g.SmoothingMode;
			g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
			using (Brush brush = solid
				? (Brush)new SolidBrush(Color.FromArgb(alpha, color1))
				: new HatchBrush(hatchStyle, Color.FromArgb(alpha, color1), Color.FromArgb(alpha, color2)))
			{
				// The blob: a ragged ring of points, with spikes for a soft brush.
				float blob = radius * 0.45f;
				int n = 32;
				PointF[] points = new PointF[n];
				for (int i = 0; i < n; i++)
				{
					double a = 2 * Math.PI * i / n;
					// At softness 1 each point wanders up to ±17.5 % of the blob radius; at
					// softness 0 it does not move. With chance softness × 0.3 the point instead
					// jumps out to somewhere between the blob and the full radius, making a spike.
					double r = blob * (1 + softness * 0.35 * (random.NextDouble() - 0.5));
					if (random.NextDouble() < softness * 0.3)
						r = blob + (radius - blob) * random.NextDouble();
					points[i] = new PointF((float)(cx + r * Math.Cos(a)), (float)(cy + r * Math.Sin(a)));
				}
				g.FillClosedCurve(brush, points);

				// The drops: smaller the farther out they land.
				int drops = 4 + (int)(softness * 20);
				for (int i = 0; i < drops; i++)
				{
					double a = 2 * Math.PI * random.NextDouble();
					double d = blob + (radius - blob) * random.NextDouble();
					// (d − blob) / radius runs from 0 to 0.55, so the last factor falls from 1.2
					// at the blob's edge to 0.65 at the rim.
					float size = (float)(radius * (0.03 + 0.12 * random.NextDouble()) * (1.2 - (d - blob) / radius));
					g.FillEllipse(brush, (float)(cx + d * Math.Cos(a)) - size / 2, (float)(cy + d * Math.Sin(a)) - size / 2, size, size);
				}
			}
			g.SmoothingMode = oldMode;
		}
	}
}
