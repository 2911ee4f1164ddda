/*
 * Abstract base for filters that stamp a shape, drawn by the subclass's DrawShape, along a path of
 * points set through Points. A stamp is made at the first point and at each later point that lies
 * at least Int1 plus Spacing from the last stamp. Apply(Bitmap) stamps the whole path on a copy,
 * or stamps a generated curve when Preview is set. Apply(Bitmap, Bitmap) draws at most one stamp
 * directly onto the first image.
 */
using System;
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>
	/// Magic pen.
	/// 
	/// To be able to create your own magic pen filter you have to define
	/// the magic pen in the filter collection and map the magic pen type
	/// to your drawing routine.
	/// 
	/// START DOCUMENTATION
	/// :Filter types
	/// Paint effect
	/// END DOCUMENTATION
	/// </summary>
	abstract public class MagicPen : Filter
	{
		private Point[] p;
		public Point[] Points
		{
			set { p = value; }
		}

		private bool preview;
		public bool Preview
		{
			get { return preview; }
			set { preview = value; }
		}

		private int spacing = 10;
		public int Spacing
		{
			get { return spacing; }
			set { spacing = value; }
		}

		private int GetSize()
		{
			// With Bool2 set, the size varies per stamp but never drops below 10; Int1 40 gives
			// Math.Max(10, 10 plus Utility.Rand(rand, 30)).
			if (info.Bool2) return Math.Max(10, info.Int1 / 4 + Utility.Rand(rand, info.Int1 * 3 / 4));
			else return info.Int1;
		}

		abstract public void DrawShape(Graphics g, float x, float y, int w);

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg = (Bitmap)srcImg.Clone();
			Graphics grp = Graphics.FromImage(dstImg);
			if (preview)
			{
				p = new Point[200];
				// Width is divided as integers, so width 250 gives dx 2. The 200 points swing
				// around mid-height by a quarter of the height.
				double dx = srcImg.Width / 100;
				double b = Math.PI/150;
				for (int i = 0; i < 200; i++)
				{
					p[i] = new Point((int)(i * dx), (int)(srcImg.Height / 2 - srcImg.Height/4 * Math.Cos(b * i)));
				}
			}
			if (p != null && p.Length > 0)
			{
				int index = 0;
				for (int i = 0; i < p.Length; i++)
				{
					// Distance is measured from the last stamped point, not from the previous
					// point in the array.
					if (i == 0 || MyMath.Pythagoras(p[i].X - p[index].X, p[i].Y - p[index].Y) >= info.Int1 + spacing)
					{
						DrawShape(grp, i, GetSize());
						index = i;
					}
				}
			}
			grp.Dispose(); grp = null;
			return dstImg;
		}

		public override void Apply(Bitmap srcImg, Bitmap orgImg)
		{
			if (p != null && p.Length > 0)
			{
				int oldI = 0;
				bool shouldDrawShape = true;
				int w = GetSize();
				int s = spacing;
				for (int i = 0; i < p.Length; i++)
				{
					if (i == 0 || MyMath.Pythagoras(p[i].X - p[oldI].X, p[i].Y - p[oldI].Y) >= info.Int1 + s)
					{
						oldI = i;
						shouldDrawShape = true;
					}
					else shouldDrawShape = false;
				}
				// shouldDrawShape holds only the result for the final point, so a shape is drawn
				// only when the last point is itself far enough from the previous stamp position.
				if (shouldDrawShape)
				{
					Graphics grp = Graphics.FromImage(srcImg);
					DrawShape(grp, oldI, w);
					grp.Dispose(); grp = null;
				}
			}
		}

		private void DrawShape(Graphics g, int i, int w)
		{
			DrawShape(g, p[i].X, p[i].Y, w);
		}
	}
}
