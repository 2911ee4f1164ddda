namespace PopArtLibrary
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using FotoviewLibrary;

	/// <summary>Edits the tone curves (0..255 to 0..255) of the red, green and blue channels.</summary>
	public class CurveControlRgb : UserControl
	{
		private const int CHANNELS = 3;
		private const int GRAB = 6;
		private SortedList<int, int>[] controlPoints = new SortedList<int, int>[CHANNELS];
		private bool[] selected = { true, true, true };
		private bool curve;
		private int dragKey = -1;

		public event EventHandler ValueChanged;

		public CurveControlRgb()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			for (int c = 0; c < CHANNELS; c++)
				controlPoints[c] = DefaultPoints();
		}

		#region Properties

		/// <summary>Setting copies them; a missing list is the straight line.</summary>
		public SortedList<int, int>[] ControlPoints
		{
			get { return controlPoints; }
			set
			{
				for (int c = 0; c < CHANNELS; c++)
				{
					SortedList<int, int> points = value != null && c < value.Length ? value[c] : null;
					controlPoints[c] = points != null && points.Count >= 2 ? new SortedList<int, int>(points) : DefaultPoints();
				}
				Invalidate();
			}
		}

		/// <summary>Smooth curves through the points instead of straight lines.</summary>
		public bool Curve
		{
			get { return curve; }
			set { curve = value; Invalidate(); }
		}

		#endregion

		#region Public methods

		public void ResetControlPoints()
		{
			for (int c = 0; c < CHANNELS; c++)
			{
				if (selected[c])
					CopyPoints(DefaultPoints(), controlPoints[c]);
			}
			Invalidate();
			Utility.RaiseEvent(this, ValueChanged);
		}

		public void SetSelected(int channel, bool value)
		{
			selected[channel] = value;
			Invalidate();
		}

		#endregion

		protected virtual Color ChannelColor(int channel)
		{
			return channel == 0 ? Color.Red : (channel == 1 ? Color.Green : Color.Blue);
		}

		private static SortedList<int, int> DefaultPoints()
		{
			SortedList<int, int> points = new SortedList<int, int>();
			points.Add(0, 0);
			points.Add(255, 255);
			return points;
		}

		private static void CopyPoints(SortedList<int, int> from, SortedList<int, int> to)
		{
			if (from == to)
				return;
			to.Clear();
			foreach (KeyValuePair<int, int> point in from)
				to.Add(point.Key, point.Value);
		}

		/// <summary>The first selected channel; -1 for none.</summary>
		private int EditChannel
		{
			get
			{
				for (int c = 0; c < CHANNELS; c++)
					if (selected[c])
						return c;
				return -1;
			}
		}

		private void SyncSelected(int edit)
		{
			for (int c = 0; c < CHANNELS; c++)
				if (selected[c] && c != edit)
					CopyPoints(controlPoints[edit], controlPoints[c]);
		}

		#region Coordinates

		private Rectangle Area
		{
			get
			{
				Rectangle area = ClientRectangle;
				area.Inflate(-GRAB / 2, -GRAB / 2);
				return area;
			}
		}

		private PointF ToScreen(int level, int output)
		{
			Rectangle area = Area;
			return new PointF(area.Left + level * (area.Width - 1) / 255f, area.Bottom - 1 - output * (area.Height - 1) / 255f);
		}

		private int LevelFromX(int x)
		{
			Rectangle area = Area;
			return Math.Max(0, Math.Min(255, (int)Math.Round((x - area.Left) * 255.0 / Math.Max(1, area.Width - 1))));
		}

		private int OutputFromY(int y)
		{
			Rectangle area = Area;
			return Math.Max(0, Math.Min(255, (int)Math.Round((area.Bottom - 1 - y) * 255.0 / Math.Max(1, area.Height - 1))));
		}

		/// <summary>-1 for none.</summary>
		private int PointAt(SortedList<int, int> points, int x, int y)
		{
			foreach (KeyValuePair<int, int> point in points)
			{
				PointF p = ToScreen(point.Key, point.Value);
				if (Math.Abs(p.X - x) <= GRAB && Math.Abs(p.Y - y) <= GRAB)
					return point.Key;
			}
			return -1;
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			Rectangle area = Area;
			using (Pen grid = new Pen(Color.FromArgb(60, Color.Gray)))
			{
				for (int i = 1; i < 4; i++)
				{
					PointF p = ToScreen(i * 255 / 4, i * 255 / 4);
					g.DrawLine(grid, p.X, area.Top, p.X, area.Bottom - 1);
					g.DrawLine(grid, area.Left, p.Y, area.Right - 1, p.Y);
				}
				g.DrawLine(grid, ToScreen(0, 0), ToScreen(255, 255));
			}

			g.SmoothingMode = SmoothingMode.AntiAlias;
			// Unselected channels drawn faint and first.
			for (int pass = 0; pass < 2; pass++)
			{
				for (int c = 0; c < CHANNELS; c++)
				{
					if (selected[c] != (pass == 1))
						continue;
					PointF[] screen = new PointF[controlPoints[c].Count];
					int i = 0;
					foreach (KeyValuePair<int, int> point in controlPoints[c])
						screen[i++] = ToScreen(point.Key, point.Value);
					Color color = selected[c] ? ChannelColor(c) : Color.FromArgb(70, ChannelColor(c));
					using (Pen pen = new Pen(color, selected[c] ? 2f : 1f))
					{
						if (curve && screen.Length > 2)
							g.DrawCurve(pen, screen, 0.5f);
						else
							g.DrawLines(pen, screen);
					}
					if (selected[c])
					{
						using (SolidBrush brush = new SolidBrush(color))
							foreach (PointF p in screen)
								g.FillRectangle(brush, p.X - 3, p.Y - 3, 6, 6);
					}
				}
			}
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int edit = EditChannel;
			if (edit < 0)
				return;
			try
			{
				SortedList<int, int> points = controlPoints[edit];
				int key = PointAt(points, e.X, e.Y);
				if (e.Button == MouseButtons.Right)
				{
					// The first and the last point stay.
					if (key < 0 || key == points.Keys[0] || key == points.Keys[points.Count - 1])
						return;
					points.Remove(key);
					SyncSelected(edit);
					Invalidate();
					Utility.RaiseEvent(this, ValueChanged);
					return;
				}
				if (e.Button != MouseButtons.Left)
					return;
				if (key < 0)
				{
					key = LevelFromX(e.X);
					if (key <= points.Keys[0] || key >= points.Keys[points.Count - 1])
						return;
					points[key] = OutputFromY(e.Y);
					SyncSelected(edit);
					Invalidate();
					Utility.RaiseEvent(this, ValueChanged);
				}
				dragKey = key;
				Capture = true;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int edit = EditChannel;
			if (dragKey < 0 || edit < 0)
				return;
			try
			{
				SortedList<int, int> points = controlPoints[edit];
				int index = points.IndexOfKey(dragKey);
				if (index < 0)
				{
					dragKey = -1;
					return;
				}
				// An end point moves only up and down; the others stay between their neighbours.
				int key = dragKey;
				if (index > 0 && index < points.Count - 1)
					key = Math.Max(points.Keys[index - 1] + 1, Math.Min(points.Keys[index + 1] - 1, LevelFromX(e.X)));
				int output = OutputFromY(e.Y);
				if (key == dragKey && points[key] == output)
					return;
				points.Remove(dragKey);
				points[key] = output;
				dragKey = key;
				SyncSelected(edit);
				Invalidate();
				Utility.RaiseEvent(this, ValueChanged);
			}
			catch (Exception ex)
			{
				dragKey = -1;
				MyMsgBox.ErrorBoxDev(FindForm(), ex);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragKey = -1;
			Capture = false;
		}

		#endregion
	}
}
