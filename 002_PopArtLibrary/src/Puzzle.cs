/*
 * Turns the image into a jigsaw. The width is split into Count columns, and rows are chosen so
 * pieces come out near square. Each inner edge gets a knob of the chosen style pointing one way or
 * the other. Some pieces are taken out; part of those are drawn again scattered and turned, and
 * the gaps show the background. All random choices come from one Random seeded with seed, so the
 * same settings give the same puzzle on every Apply and in a clone. An optional sphere mapping and
 * a left-to-right fade follow, and the result goes to ApplyBrush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	/// <summary>Cuts the image into jigsaw pieces, some taken out or scattered.</summary>
	public class Puzzle : Filter
	{
		/// <summary>Round knob, small round knob, square knob, pointed knob, straight, wave.</summary>
		public const int STYLE_COUNT = 6;

		/// <summary>
		/// Built on the first GetStyle call and then shared by all instances.
		/// </summary>
		private static GraphicsPath[] styles;

		private int count;
		private int style;
		private BackgroundType backGround;
		private bool removePieces;
		private int removeCount;
		private bool removeEdgePieces;
		private bool rotate;
		private int rotateCount;
		private bool shadow;
		private bool fade;
		private bool grayscale;
		private bool wikipedia;
		private MCGradient mcGradient;
		private TextureBrush textureBrush;
		/// <summary>
		/// Fixed in Init and copied by Clone, so repeated Apply calls keep one layout.
		/// </summary>
		private int seed;

		public Puzzle()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.PuzzleEffect;
			info.Color2 = Color.White;
			count = 10;
			style = 0;
			backGround = BackgroundType.Color;
			removePieces = true;
			removeCount = 10;
			removeEdgePieces = false;
			rotate = true;
			rotateCount = 50;
			shadow = true;
			fade = false;
			grayscale = false;
			wikipedia = false;
			mcGradient = new MCGradient();
			seed = rand.Next();
		}

		public override IFilter Clone()
		{
			Puzzle clone = new Puzzle();
			clone.Color2 = Color2;
			clone.count = count;
			clone.style = style;
			clone.backGround = backGround;
			clone.removePieces = removePieces;
			clone.removeCount = removeCount;
			clone.removeEdgePieces = removeEdgePieces;
			clone.rotate = rotate;
			clone.rotateCount = rotateCount;
			clone.shadow = shadow;
			clone.fade = fade;
			clone.grayscale = grayscale;
			clone.wikipedia = wikipedia;
			clone.mcGradient = new MCGradient(mcGradient);
			// The texture belongs to the dialog, so it is shared.
			clone.textureBrush = textureBrush;
			clone.seed = seed;
			clone.opacity = opacity;
			return clone;
		}

		#region Properties

		public int Count { get { return count; } set { count = Math.Max(2, Math.Min(50, value)); } }

		public int Style { get { return style; } set { style = Math.Max(0, Math.Min(STYLE_COUNT - 1, value)); } }

		/// <summary>What shows where pieces are missing.</summary>
		public BackgroundType BackGround { get { return backGround; } set { backGround = value; } }

		public bool RemovePieces { get { return removePieces; } set { removePieces = value; } }

		/// <summary>Percent of the pieces taken out.</summary>
		public int RemoveCount { get { return removeCount; } set { removeCount = Math.Max(0, Math.Min(100, value)); } }

		public bool RemoveEdgePieces { get { return removeEdgePieces; } set { removeEdgePieces = value; } }

		/// <summary>Removed pieces are scattered over the picture.</summary>
		public bool Rotate { get { return rotate; } set { rotate = value; } }

		/// <summary>Percent of the removed pieces that are scattered.</summary>
		public int RotateCount { get { return rotateCount; } set { rotateCount = Math.Max(0, Math.Min(100, value)); } }

		public bool Shadow { get { return shadow; } set { shadow = value; } }

		/// <summary>The picture turns into the puzzle from left to right.</summary>
		public bool Fade { get { return fade; } set { fade = value; } }

		public bool Grayscale { get { return grayscale; } set { grayscale = value; } }

		/// <summary>The puzzle is a ball.</summary>
		public bool Wikipedia { get { return wikipedia; } set { wikipedia = value; } }

		public MCGradient MCGradient { get { return mcGradient; } set { mcGradient = value; } }

		public TextureBrush TextureBrush { get { return textureBrush; } set { textureBrush = value; } }

		#endregion

		#region Styles

		/// <summary>One piece of style index in a square of 100; null for another index.</summary>
		public GraphicsPath GetStyle(int index)
		{
			if (index < 0 || index >= STYLE_COUNT)
				return null;
			if (styles == null)
			{
				styles = new GraphicsPath[STYLE_COUNT];
				for (int i = 0; i < STYLE_COUNT; i++)
				{
					List<PointF> points = new List<PointF>();
					// The top and right edges get sign 1, which puts their knobs outside the
					// square. The bottom and left get -1, which puts theirs inside, because the
					// direction of travel turns.
					AddEdge(points, new PointF(0, 0), new PointF(100, 0), 1, 100, i);
					AddEdge(points, new PointF(100, 0), new PointF(100, 100), 1, 100, i);
					AddEdge(points, new PointF(100, 100), new PointF(0, 100), -1, 100, i);
					AddEdge(points, new PointF(0, 100), new PointF(0, 0), -1, 100, i);
					styles[i] = new GraphicsPath();
					styles[i].AddPolygon(points.ToArray());
				}
			}
			return styles[index];
		}

		/// <summary>Adds the edge from a to b (b excluded); the knob bulges left of a to b for sign 1.</summary>
		private static void AddEdge(List<PointF> points, PointF a, PointF b, int sign, float knob, int style)
		{
			float dx = b.X - a.X;
			float dy = b.Y - a.Y;
			float length = (float)Math.Sqrt(dx * dx + dy * dy);
			// (nx, ny) is the unit normal to the left of the direction of travel in screen
			// coordinates: for a left-to-right edge it is (0, -1), pointing up.
			float nx = dy / length;
			float ny = -dx / length;
			foreach (PointF p in Profile(style))
			{
				// p.X runs along the edge (0 to 1), p.Y away from it in parts of knob.
				points.Add(new PointF(a.X + p.X * dx + sign * p.Y * knob * nx, a.Y + p.X * dy + sign * p.Y * knob * ny));
			}
		}

		/// <summary>
		/// Returns an edge shape from (0, 0) up to but not including (1, 0). Style 4 matches no
		/// case and leaves just the start point, which makes a straight edge.
		/// </summary>
		private static List<PointF> Profile(int style)
		{
			List<PointF> p = new List<PointF>();
			p.Add(new PointF(0, 0));
			switch (style)
			{
				case 0:
				case 1:
					{
						float r = style == 0 ? 0.13f : 0.09f;
						float cy = style == 0 ? 0.2f : 0.14f;
						p.Add(new PointF(0.5f - 2.2f * r, 0));
						p.Add(new PointF(0.5f - 1.4f * r, 0.25f * cy));
						// Adds 25 points on a circle of radius r about (0.5, cy), from 220 down to
						// -40 degrees through the peak at 90. Style 0 peaks at 0.33 of the knob
						// size.
						for (int k = 0; k <= 24; k++)
						{
							double a = (220 - k * 260.0 / 24) * Math.PI / 180;
							p.Add(new PointF(0.5f + r * (float)Math.Cos(a), cy + r * (float)Math.Sin(a)));
						}
						p.Add(new PointF(0.5f + 1.4f * r, 0.25f * cy));
						p.Add(new PointF(0.5f + 2.2f * r, 0));
					}
					break;
				case 2:
					p.Add(new PointF(0.38f, 0));
					p.Add(new PointF(0.38f, 0.2f));
					p.Add(new PointF(0.62f, 0.2f));
					p.Add(new PointF(0.62f, 0));
					break;
				case 3:
					p.Add(new PointF(0.36f, 0));
					p.Add(new PointF(0.5f, 0.22f));
					p.Add(new PointF(0.64f, 0));
					break;
				case 5:
					// One full sine period of height 0.08 along the edge.
					for (int k = 1; k < 24; k++)
						p.Add(new PointF(k / 24f, 0.08f * (float)Math.Sin(2 * Math.PI * k / 24)));
					break;
			}
			return p;
		}

		#endregion

		#region Apply

		public override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Random random = new Random(seed);

			int cols = count;
			float pieceWidth = (float)width / cols;
			// Example: 1000 x 600 with Count 10 gives 100-pixel columns, 6 rows of 100 pixels, and
			// a knob of 100.
			int rows = Math.Max(1, (int)Math.Round(height / pieceWidth));
			float pieceHeight = (float)height / rows;
			float knob = Math.Min(pieceWidth, pieceHeight);

			// Inner edges: vertical[i, j] right of piece (i, j), horizontal[i, j] below it.
			PointF[,][] vertical = new PointF[cols, rows][];
			PointF[,][] horizontal = new PointF[cols, rows][];
			// Random draws happen in a fixed order: edges, then removals, then scatter moves.
			// Reordering them changes the layout a seed gives.
			for (int i = 0; i < cols; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					// The last column and the last row have no inner edge on that side; their
					// entries stay null.
					if (i < cols - 1)
						vertical[i, j] = Edge(new PointF((i + 1) * pieceWidth, j * pieceHeight), new PointF((i + 1) * pieceWidth, (j + 1) * pieceHeight), random.Next(2) == 0 ? 1 : -1, knob);
					if (j < rows - 1)
						horizontal[i, j] = Edge(new PointF(i * pieceWidth, (j + 1) * pieceHeight), new PointF((i + 1) * pieceWidth, (j + 1) * pieceHeight), random.Next(2) == 0 ? 1 : -1, knob);
				}
			}

			bool[,] removed = new bool[cols, rows];
			List<Point> candidates = new List<Point>();
			for (int i = 0; i < cols; i++)
				for (int j = 0; j < rows; j++)
					if (removeEdgePieces || (i > 0 && j > 0 && i < cols - 1 && j < rows - 1))
						candidates.Add(new Point(i, j));
			List<Point> scattered = new List<Point>();
			if (removePieces)
			{
				// Takes a rounded percent of the candidates: 10 x 6 pieces without edge pieces
				// leave 32 candidates, and 10% gives (320 + 50) / 100 = 3.
				int n = (candidates.Count * removeCount + 50) / 100;
				for (int k = 0; k < n; k++)
				{
					int index = random.Next(candidates.Count);
					Point p = candidates[index];
					// Taking the pick out of the list keeps a piece from being removed twice.
					candidates.RemoveAt(index);
					removed[p.X, p.Y] = true;
					if (rotate && random.Next(100) < rotateCount)
						scattered.Add(p);
				}
			}

			// Pieces are filled with a texture of this copy, clamped so knobs past the image
			// border do not repeat it.
			Bitmap pieceImg = grayscale ? Gray(srcImg) : MyImage.Clone(srcImg);
			Bitmap dstImg = MyImage.NewImage(srcImg);
			using (Graphics g = Graphics.FromImage(dstImg))
			{
				DrawBackground(g, srcImg, width, height, knob);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;

				using (TextureBrush brush = new TextureBrush(pieceImg, WrapMode.Clamp))
				using (SolidBrush shadowFill = new SolidBrush(Color.FromArgb(110, 0, 0, 0)))
				using (Pen dark = new Pen(Color.FromArgb(140, 0, 0, 0), Math.Max(1f, knob / 40)))
				using (Pen light = new Pen(Color.FromArgb(110, 255, 255, 255), Math.Max(1f, knob / 60)))
				{
					// The shadow offset and pen widths grow with piece size, at least 1 pixel
					// each: a knob of 100 gives an offset of 7.1, a dark pen of 2.5 and a light
					// pen of 1.7.
					float shadowOffset = Math.Max(1f, knob / 14);
					// Shadows first so no shadow covers a piece.
					for (int pass = 0; pass < 2; pass++)
					{
						for (int i = 0; i < cols; i++)
						{
							for (int j = 0; j < rows; j++)
							{
								if (removed[i, j])
									continue;
								using (GraphicsPath path = PiecePath(i, j, cols, rows, pieceWidth, pieceHeight, vertical, horizontal))
								{
									if (pass == 0)
									{
										if (shadow)
											FillShifted(g, path, shadowFill, shadowOffset, shadowOffset);
									}
									else
									{
										g.FillPath(brush, path);
										DrawOutline(g, path, dark, light);
									}
								}
							}
						}
					}

					foreach (Point p in scattered)
					{
						using (GraphicsPath path = PiecePath(p.X, p.Y, cols, rows, pieceWidth, pieceHeight, vertical, horizontal))
						{
							// The piece's centre is moved to a random point in the image, then
							// turned about that new centre by a random angle.
							float cx = (p.X + 0.5f) * pieceWidth;
							float cy = (p.Y + 0.5f) * pieceHeight;
							float tx = (float)(random.NextDouble() * width) - cx;
							float ty = (float)(random.NextDouble() * height) - cy;
							float angle = (float)(random.NextDouble() * 360);
							using (Matrix matrix = new Matrix())
							{
								matrix.Translate(tx, ty, MatrixOrder.Append);
								matrix.RotateAt(angle, new PointF(cx + tx, cy + ty), MatrixOrder.Append);
								GraphicsState state = g.Save();
								// Replaces the whole transform; the saved state is restored after
								// each piece.
								g.Transform = matrix;
								if (shadow)
									FillShifted(g, path, shadowFill, shadowOffset, shadowOffset);
								g.FillPath(brush, path);
								DrawOutline(g, path, dark, light);
								g.Restore(state);
							}
						}
					}
				}
			}
			// The texture brush that used this image has already been disposed here.
			Utility.DisposeImage(ref pieceImg);

			if (wikipedia)
			{
				// The ball is drawn from the finished puzzle, which is then disposed and replaced.
				Bitmap ball = Ball(srcImg, dstImg, knob);
				Utility.DisposeImage(ref dstImg);
				dstImg = ball;
			}
			if (fade)
				FadeIn(srcImg, dstImg);
			return ApplyBrush(srcImg, dstImg);
		}

		/// <summary>
		/// Each inner edge array holds both end points and is shared by the two pieces beside it,
		/// so a knob out of one piece is the hole in the other.
		/// </summary>
		private PointF[] Edge(PointF a, PointF b, int sign, float knob)
		{
			List<PointF> points = new List<PointF>();
			AddEdge(points, a, b, sign, knob, style);
			points.Add(b);
			return points.ToArray();
		}

		/// <summary>
		/// Walks the piece clockwise from its top-left corner: top, right, bottom, left. Outer
		/// sides are plain corner points. For a first-column piece, the closing segment back to the
		/// start forms the left side.
		/// </summary>
		private static GraphicsPath PiecePath(int i, int j, int cols, int rows, float pieceWidth, float pieceHeight, PointF[,][] vertical, PointF[,][] horizontal)
		{
			float x0 = i * pieceWidth, x1 = (i + 1) * pieceWidth;
			float y0 = j * pieceHeight, y1 = (j + 1) * pieceHeight;
			List<PointF> points = new List<PointF>();
			// top, left to right
			if (j > 0)
				points.AddRange(horizontal[i, j - 1]);
			else
			{
				points.Add(new PointF(x0, y0));
				points.Add(new PointF(x1, y0));
			}
			// right, top to bottom
			if (i < cols - 1)
				points.AddRange(vertical[i, j]);
			else
				points.Add(new PointF(x1, y1));
			// bottom, right to left
			if (j < rows - 1)
			{
				// Stored edges run left to right and top to bottom. A copy is reversed because the
				// same array also serves the neighbouring piece.
				PointF[] edge = (PointF[])horizontal[i, j].Clone();
				Array.Reverse(edge);
				points.AddRange(edge);
			}
			else
				points.Add(new PointF(x0, y1));
			// left, bottom to top
			if (i > 0)
			{
				PointF[] edge = (PointF[])vertical[i - 1, j].Clone();
				Array.Reverse(edge);
				points.AddRange(edge);
			}
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points.ToArray());
			return path;
		}

		private static void FillShifted(Graphics g, GraphicsPath path, Brush brush, float dx, float dy)
		{
			GraphicsState state = g.Save();
			// Appended, so the shift is in output pixels after any piece rotation, and shadows
			// fall down and right.
			g.TranslateTransform(dx, dy, MatrixOrder.Append);
			g.FillPath(brush, path);
			g.Restore(state);
		}

		private static void DrawOutline(Graphics g, GraphicsPath path, Pen dark, Pen light)
		{
			GraphicsState state = g.Save();
			// A light line shifted down and right under the dark outline gives the edges a bevel.
			g.TranslateTransform(light.Width, light.Width, MatrixOrder.Append);
			g.DrawPath(light, path);
			g.Restore(state);
			g.DrawPath(dark, path);
		}

		private void DrawBackground(Graphics g, Bitmap srcImg, int width, int height, float knob)
		{
			Rectangle rect = new Rectangle(0, 0, width, height);
			switch (backGround)
			{
				case BackgroundType.Transparent:
					g.Clear(Color.Transparent);
					break;
				case BackgroundType.CurrentImage:
					// The original image under a white wash of alpha 140.
					g.DrawImage(srcImg, rect, 0, 0, width, height, GraphicsUnit.Pixel);
					using (SolidBrush wash = new SolidBrush(Color.FromArgb(140, 255, 255, 255)))
						g.FillRectangle(wash, rect);
					break;
				case BackgroundType.DottedGradient:
					g.Clear(Color2);
					if (mcGradient != null)
						mcGradient.Draw(g, rect);
					// Dot spacing is a sixth of the knob, at least 4 pixels; each dot is a third
					// of the spacing wide.
					float step = Math.Max(4f, knob / 6);
					float size = step / 3;
					g.SmoothingMode = SmoothingMode.AntiAlias;
					using (SolidBrush dot = new SolidBrush(Color.FromArgb(110, 255, 255, 255)))
					{
						for (float y = step / 2; y < height; y += step)
							for (float x = step / 2; x < width; x += step)
								g.FillEllipse(dot, x - size / 2, y - size / 2, size, size);
					}
					g.SmoothingMode = SmoothingMode.None;
					break;
				case BackgroundType.TextureBrush:
					g.Clear(Color2);
					if (textureBrush != null)
						g.FillRectangle(textureBrush, rect);
					break;
				default:
					g.Clear(Color2);
					break;
			}
		}

		private static unsafe Bitmap Gray(Bitmap img)
		{
			Bitmap dstImg = MyImage.Clone(img);
			BitmapData data = dstImg.LockBits(new Rectangle(0, 0, dstImg.Width, dstImg.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < data.Height; y++)
			{
				byte* p = (byte*)data.Scan0 + y * data.Stride;
				for (int x = 0; x < data.Width; x++, p += 4)
				{
					// Uses weights of 299, 587 and 114 per thousand for red, green and blue: (200,
					// 100, 50) gives 124.
					byte l = (byte)((p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000);
					p[0] = p[1] = p[2] = l;
				}
			}
			dstImg.UnlockBits(data);
			return dstImg;
		}

		private unsafe Bitmap Ball(Bitmap srcImg, Bitmap puzzleImg, float knob)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap dstImg = MyImage.NewImage(srcImg);
			using (Graphics g = Graphics.FromImage(dstImg))
				DrawBackground(g, srcImg, width, height, knob);

			// The ball is a centred circle with a radius of 45% of the shorter side; pixels
			// outside it keep the background.
			double radius = Math.Min(width, height) * 0.45;
			double cx = width / 2.0, cy = height / 2.0;
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData srcData = puzzleImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte* src = (byte*)srcData.Scan0;
			byte[] pixel = new byte[4];
			// Pinned so ClampBilinear can write the sampled pixel through a pointer.
			fixed (byte* color = pixel)
			{
				for (int y = 0; y < height; y++)
				{
					byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
					double ny = (y + 0.5 - cy) / radius;
					for (int x = 0; x < width; x++, d += 4)
					{
						double nx = (x + 0.5 - cx) / radius;
						double r2 = nx * nx + ny * ny;
						if (r2 >= 1)
							continue;
						double nz = Math.Sqrt(1 - r2);
						// The arcsine maps -1..1 onto the width by angle: nx = 0.5 gives pi/6, so
						// u lands at two thirds of (width - 1).
						double u = (Math.Asin(nx) / Math.PI + 0.5) * (width - 1);
						double v = (Math.Asin(ny) / Math.PI + 0.5) * (height - 1);
						ClampBilinear(width, height, u, v, color, src, srcData.Stride);
						// Diffuse light from the upper left front, along the near-unit vector
						// (-0.4, -0.5, 0.77), over a floor of 0.35.
						double light = 0.35 + 0.65 * Math.Max(0, (-0.4 * nx - 0.5 * ny + 0.77 * nz));
						double a = color[3] / 255.0;
						for (int c = 0; c < 3; c++)
						{
							double lit = Math.Min(255, color[c] * light);
							// Blended over the background by the sampled alpha; the larger of the
							// two alphas is kept.
							d[c] = (byte)(d[c] + (lit - d[c]) * a);
						}
						d[3] = Math.Max(d[3], color[3]);
					}
				}
			}
			puzzleImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
			return dstImg;
		}

		/// <summary>Mixes the original back in, fully at the left edge and not at all at the right.</summary>
		private static unsafe void FadeIn(Bitmap srcImg, Bitmap dstImg)
		{
			Rectangle rect = new Rectangle(0, 0, srcImg.Width, srcImg.Height);
			BitmapData srcData = srcImg.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dstImg.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			int width = rect.Width;
			for (int y = 0; y < rect.Height; y++)
			{
				byte* s = (byte*)srcData.Scan0 + y * srcData.Stride;
				byte* d = (byte*)dstData.Scan0 + y * dstData.Stride;
				for (int x = 0; x < width; x++, s += 4, d += 4)
				{
					// The puzzle's weight rises from 0 at x = 0, which keeps the original, to 255
					// at the last column. All four bytes, alpha included, are mixed.
					int a = width > 1 ? x * 255 / (width - 1) : 255;
					for (int c = 0; c < 4; c++)
						d[c] = (byte)(s[c] + (d[c] - s[c]) * a / 255);
				}
			}
			srcImg.UnlockBits(srcData);
			dstImg.UnlockBits(dstData);
		}

		#endregion
	}
}
