using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>Repeats the image W × H times, each tile turned and mirrored on its own.</summary>
	public class AdvancedMultiply : Filter
	{
		public const int MAX = 10;

		public bool[,] fliph = new bool[MAX, MAX];
		public bool[,] flipv = new bool[MAX, MAX];
		public bool[,] rotate = new bool[MAX, MAX];
		public RotateFlipType[,] rotateFlipType = new RotateFlipType[MAX, MAX];

		private int w = 2;
		private int h = 2;

		public AdvancedMultiply()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.AdvancedMultiply;
			w = 2;
			h = 2;
			Reset();
		}

		public override IFilter Clone()
		{
			AdvancedMultiply clone = new AdvancedMultiply();
			clone.W = W;
			clone.H = H;
			clone.fliph = (bool[,])fliph.Clone();
			clone.flipv = (bool[,])flipv.Clone();
			clone.rotate = (bool[,])rotate.Clone();
			clone.rotateFlipType = (RotateFlipType[,])rotateFlipType.Clone();
			clone.opacity = opacity;
			return clone;
		}

		public int W
		{
			get { return w; }
			set { w = Math.Max(1, Math.Min(MAX, value)); }
		}

		public int H
		{
			get { return h; }
			set { h = Math.Max(1, Math.Min(MAX, value)); }
		}

		/// <summary>Clears the flips and turns; the grid size stays.</summary>
		public void Reset()
		{
			for (int i = 0; i < MAX; i++)
			{
				for (int j = 0; j < MAX; j++)
				{
					fliph[i, j] = false;
					flipv[i, j] = false;
					rotate[i, j] = false;
					rotateFlipType[i, j] = RotateFlipType.Rotate90FlipNone;
				}
			}
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap dstImg = MyImage.NewImage(srcImg, width * W, height * H);
			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				Rectangle srcRect = new Rectangle(0, 0, width, height);
				for (int i = 0; i < W; i++)
				{
					for (int j = 0; j < H; j++)
					{
						int quarters;
						bool flipX;
						GetTurn(i, j, out quarters, out flipX);
						// A quarter turn of a picture that is not square is stretched back to the tile.
						PointF[] corners = new PointF[]
						{
							Corner(quarters, flipX, 0, 0, i, j, width, height),
							Corner(quarters, flipX, 1, 0, i, j, width, height),
							Corner(quarters, flipX, 0, 1, i, j, width, height)
						};
						g.DrawImage(srcImg, corners, srcRect, GraphicsUnit.Pixel);
					}
				}
			}
			return dstImg;
		}

		/// <summary>Mirroring top to bottom is a half turn and a mirror left to right.</summary>
		private void GetTurn(int i, int j, out int quarters, out bool flipX)
		{
			quarters = 0;
			if (rotate[i, j])
			{
				if (rotateFlipType[i, j] == RotateFlipType.Rotate90FlipNone)
					quarters = 1;
				else if (rotateFlipType[i, j] == RotateFlipType.Rotate180FlipNone)
					quarters = 2;
				else if (rotateFlipType[i, j] == RotateFlipType.Rotate270FlipNone)
					quarters = 3;
			}
			flipX = fliph[i, j];
			if (flipv[i, j])
			{
				quarters += 2;
				flipX = !flipX;
			}
			quarters %= 4;
		}

		/// <summary>Where (u, v) of the picture (0 to 1) lies in tile [i, j] after its turn and mirror.</summary>
		private static PointF Corner(int quarters, bool flipX, float u, float v, int i, int j, int width, int height)
		{
			float x = u, y = v;
			switch (quarters)
			{
				case 1: x = 1 - v; y = u; break;
				case 2: x = 1 - u; y = 1 - v; break;
				case 3: x = v; y = 1 - u; break;
			}
			if (flipX)
				x = 1 - x;
			return new PointF((i + x) * width, (j + y) * height);
		}
	}
}
