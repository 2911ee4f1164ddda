/*
 * A WinForms control that draws up to 256 bars per channel from count arrays. It shows them as one
 * grey histogram or as translucent red, green and blue overlays, on a linear or logarithmic scale.
 * For a levels dialog, it shades the parts left of input black and right of input white. Every
 * setter invalidates, so the control repaints on any change.
 */
namespace PopArtLibrary
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using FotoviewLibrary;

	/// <summary>Shows the histogram of an image, in grey or by red, green and blue.</summary>
	public class Histogram : UserControl
	{
		private int[] values;
		private int[] redValues;
		private int[] greenValues;
		private int[] blueValues;
		private bool red = true;
		private bool green = true;
		private bool blue = true;
		private bool logView;
		private bool isLevels;
		private int max;
		private int inputBlack;
		private int inputWhite = 255;

		public Histogram()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		#region Properties

		/// <summary>Null shows an empty histogram.</summary>
		public int[] Values
		{
			get { return values; }
			set { values = value; Invalidate(); }
		}

		public int[] RedValues
		{
			get { return redValues; }
			set { redValues = value; Invalidate(); }
		}

		public int[] GreenValues
		{
			get { return greenValues; }
			set { greenValues = value; Invalidate(); }
		}

		public int[] BlueValues
		{
			get { return blueValues; }
			set { blueValues = value; Invalidate(); }
		}

		public bool Red
		{
			get { return red; }
			set { red = value; Invalidate(); }
		}

		public bool Green
		{
			get { return green; }
			set { green = value; Invalidate(); }
		}

		public bool Blue
		{
			get { return blue; }
			set { blue = value; Invalidate(); }
		}

		public bool LogView
		{
			get { return logView; }
			set { logView = value; Invalidate(); }
		}

		public bool IsLevels
		{
			get { return isLevels; }
			set { isLevels = value; Invalidate(); }
		}

		/// <summary>The count drawn at full height; 0 takes the largest count shown.</summary>
		public int Max
		{
			get { return max; }
			set { max = value; Invalidate(); }
		}

		#endregion

		/// <summary>The int parameters 1 and 2 of a levels filter.</summary>
		public void SetInputLevels(FilterInfo info)
		{
			inputBlack = info.Int1;
			inputWhite = info.Int2;
			Invalidate();
		}

		private bool IsColor
		{
			// Colour mode is chosen only when values is the very same array as redValues and green
			// and blue are set; otherwise values alone is drawn in grey.
			get { return values != null && values == redValues && greenValues != null && blueValues != null; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			Rectangle area = ClientRectangle;
			// Leaves a one-pixel margin; a control too small for it draws nothing but the
			// background.
			area.Inflate(-1, -1);
			if (area.Width <= 0 || area.Height <= 0)
				return;

			if (values != null)
			{
				if (IsColor)
				{
					// One top serves all shown channels, so their bars share a scale; hidden
					// channels do not count toward it.
					int top = max > 0 ? max : Math.Max(red ? Largest(redValues) : 0, Math.Max(green ? Largest(greenValues) : 0, blue ? Largest(blueValues) : 0));
					if (red)
						DrawCounts(g, area, redValues, top, Color.FromArgb(110, 255, 0, 0));
					if (green)
						DrawCounts(g, area, greenValues, top, Color.FromArgb(110, 0, 200, 0));
					if (blue)
						DrawCounts(g, area, blueValues, top, Color.FromArgb(110, 0, 0, 255));
				}
				else
				{
					DrawCounts(g, area, values, max > 0 ? max : Largest(values), Color.DimGray);
				}
			}

			if (isLevels)
			{
				using (SolidBrush shade = new SolidBrush(Color.FromArgb(80, Color.Black)))
				{
					int xBlack = LevelToX(area, Math.Max(0, Math.Min(255, inputBlack)));
					// The white level plus 1 keeps the white level's own bar unshaded. At 255 this
					// is area.Right, so no right shade is drawn.
					int xWhite = LevelToX(area, Math.Max(0, Math.Min(255, inputWhite)) + 1);
					if (xBlack > area.Left)
						g.FillRectangle(shade, area.Left, area.Top, xBlack - area.Left, area.Height);
					if (xWhite < area.Right)
						g.FillRectangle(shade, xWhite, area.Top, area.Right - xWhite, area.Height);
				}
			}
		}

		private static int Largest(int[] counts)
		{
			int largest = 0;
			if (counts != null)
				foreach (int count in counts)
					largest = Math.Max(largest, count);
			return largest;
		}

		private static int LevelToX(Rectangle area, int level)
		{
			// Spreads levels 0 to 256 over the width: on 512 pixels, level 10 starts 20 pixels in.
			return area.Left + level * area.Width / 256;
		}

		private void DrawCounts(Graphics g, Rectangle area, int[] counts, int top, Color color)
		{
			if (counts == null || top <= 0)
				return;
			// In log view, heights are log(1 + count) / log(1 + top), so small counts stay
			// visible.
			double scale = logView ? Math.Log(1 + top) : top;
			using (SolidBrush brush = new SolidBrush(color))
			{
				for (int level = 0; level < 256 && level < counts.Length; level++)
				{
					double f = (logView ? Math.Log(1 + Math.Max(0, counts[level])) : counts[level]) / scale;
					// Clamped because a fixed Max can be smaller than a count; such bars stop at
					// full height.
					int height = (int)Math.Round(Math.Max(0, Math.Min(1, f)) * area.Height);
					if (height <= 0)
						continue;
					int x1 = LevelToX(area, level);
					// Each bar is at least one pixel wide when the area is narrower than 256.
					int x2 = Math.Max(x1 + 1, LevelToX(area, level + 1));
					g.FillRectangle(brush, x1, area.Bottom - height, x2 - x1, height);
				}
			}
		}
	}
}
