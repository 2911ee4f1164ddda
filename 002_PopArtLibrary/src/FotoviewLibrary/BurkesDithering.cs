using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>Black and white pixels by Burkes error diffusion; alpha is kept.</summary>
	public class BurkesDithering : Filter
	{
		/// <summary>Right, down, weight.</summary>
		private static readonly int[,] kernel = { { 1, 0, 8 }, { 2, 0, 4 }, { -2, 1, 2 }, { -1, 1, 4 }, { 0, 1, 8 }, { 1, 1, 4 }, { 2, 1, 2 } };
		private const int divisor = 32;

		public BurkesDithering()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return info.Clone(new BurkesDithering());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			return FloydSteinbergDithering.Diffuse(srcImg, kernel, divisor);
		}
	}
}
