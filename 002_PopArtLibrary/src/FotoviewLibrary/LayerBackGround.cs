using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>The checkerboard shown behind a layer's transparent parts.</summary>
	public class LayerBackGround
	{
		private readonly int size;

		public LayerBackGround(int size)
		{
			this.size = size;
		}

		/// <summary>Only inside path when given, turned by rotationAngle degrees.</summary>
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
