using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>
	/// The white and light gray checkerboard shown behind a layer, so that its transparent parts
	/// can be seen.
	/// </summary>
	public class LayerBackGround
	{
		private readonly int size;

		/// <summary>
		/// Squares of size pixels.
		/// </summary>
		public LayerBackGround(int size)
		{
			this.size = size;
		}

		/// <summary>
		/// Fills rect, or only the part of it inside path when path is given, with the
		/// checkerboard turned by rotationAngle degrees about the centre of rect.
		/// </summary>
		public void Draw(Graphics g, Rectangle rect, GraphicsPath path, int rotationAngle)
		{
			GraphicsState state = g.Save();
			try
			{
				if (path != null)
					g.SetClip(path, CombineMode.Intersect);
				float cx = rect.X + rect.Width / 2f;
				float cy = rect.Y + rect.Height / 2f;
				g.TranslateTransform(cx, cy);
				g.RotateTransform(rotationAngle);
				g.TranslateTransform(-cx, -cy);
				g.SmoothingMode = SmoothingMode.None;

				g.FillRectangle(Brushes.White, rect);
				using (SolidBrush gray = new SolidBrush(Color.FromArgb(204, 204, 204)))
				{
					for (int y = 0; y * size < rect.Height; y++)
					{
						for (int x = (y & 1); x * size < rect.Width; x += 2)
						{
							int w = System.Math.Min(size, rect.Width - x * size);
							int h = System.Math.Min(size, rect.Height - y * size);
							g.FillRectangle(gray, rect.X + x * size, rect.Y + y * size, w, h);
						}
					}
				}
			}
			finally
			{
				g.Restore(state);
			}
		}
	}
}
