using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>
	/// Base of the filters that bend the image by corner handles. The handles are info.points[i, 0]
	/// in a space from 0 to Max across and down, whatever the image size, so DeformControl can
	/// move them over a preview of any size. The filter draws its shadow with shadowBrush and its
	/// background with bgGradient.
	/// </summary>
	public abstract class BasicDistort : Filter
	{
		/// <summary>
		/// The right and bottom edge of the image in the space of the handles.
		/// </summary>
		public const int Max = 10000;

		protected MCGradient bgGradient = new MCGradient();

		protected BasicDistort()
		{
			shadowBrush = new SolidBrush(Color.Black);
		}

		/// <summary>
		/// Puts the handles back at their starting places.
		/// </summary>
		public abstract void InitPoints();

		public PointF GetPointF(int index)
		{
			return info.points[index, 0];
		}

		public void SetPointF(int index, PointF point)
		{
			info.points[index, 0] = point;
		}

		public void SetPointF(int index, float x, float y)
		{
			SetPointF(index, new PointF(x, y));
		}

		/// <summary>
		/// Handle index of points in pixels of an image of width × height: (5000, 2500) on
		/// 800 × 600 gives (400, 150).
		/// </summary>
		protected PointF CalculatePoint(PointF[,] points, int index, int width, int height)
		{
			return new PointF(points[index, 0].X * width / Max, points[index, 0].Y * height / Max);
		}

		public override void Dispose()
		{
			bgGradient.Dispose();
			shadowBrush.Dispose();
		}
	}
}
