using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>Base of the filters that bend the image by handles, kept in 0..Max whatever the image size.</summary>
	public abstract class BasicDistort : Filter
	{
		public const int Max = 10000;

		protected MCGradient bgGradient = new MCGradient();

		protected BasicDistort()
		{
			shadowBrush = new SolidBrush(Color.Black);
		}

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

		/// <summary>Handle index in pixels of a width × height image.</summary>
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
