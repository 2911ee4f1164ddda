using System.Drawing;
using System.Drawing.Imaging;

namespace FotoviewLibrary
{
	/// <summary>Black and white pixels by Floyd–Steinberg error diffusion; alpha is kept.</summary>
	public class FloydSteinbergDithering : Filter
	{
		/// <summary>Right, down, weight.</summary>
		private static readonly int[,] kernel = { { 1, 0, 7 }, { -1, 1, 3 }, { 0, 1, 5 }, { 1, 1, 1 } };
		private const int divisor = 16;

		public FloydSteinbergDithering()
		{
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return info.Clone(new FloydSteinbergDithering());
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			return Diffuse(srcImg, kernel, divisor);
		}

		/// <summary>Black and white pixels, each error spread by kernel (right, down, weight) / divisor.</summary>
		internal static Bitmap Diffuse(Bitmap srcImg, int[,] kernel, int divisor)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			Bitmap dstImg = MyImage.Clone(srcImg);
			// The errors of this row and the next two, times divisor, with two spare places at either end.
			int[][] errors = { new int[w + 4], new int[w + 4], new int[w + 4] };
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				unsafe
				{
					for (int y = 0; y < h; y++)
					{
						byte* p = (byte*)data.Scan0 + y * data.Stride;
						int[] row = errors[0];
						for (int x = 0; x < w; x++, p += 4)
						{
							int gray = (p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000 + row[x + 2] / divisor;
							int value = gray < 128 ? 0 : 255;
							int error = gray - value;
							for (int k = 0; k < kernel.GetLength(0); k++)
								errors[kernel[k, 1]][x + 2 + kernel[k, 0]] += error * kernel[k, 2];
							p[0] = p[1] = p[2] = (byte)value;
						}
						System.Array.Clear(row, 0, row.Length);
						errors[0] = errors[1];
						errors[1] = errors[2];
						errors[2] = row;
					}
				}
			}
			finally
			{
				dstImg.UnlockBits(data);
			}
			return dstImg;
		}
	}
}
