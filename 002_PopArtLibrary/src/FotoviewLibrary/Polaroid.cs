/*
 * Builds a collage of instant-photo cards. Apply fills a background, then lays Count cards in a
 * grid. Through a window shape from pts, each card shows the part of a processed copy of the
 * source lying beneath its centre, plus a caption, optional bend shading, a blurred shadow and a
 * pin or clip. GetPhoto builds the processed copy according to effectType and grayscale and keeps
 * it in sepiaImg, while the shadow bitmap is kept in blurImg. Init and Dispose drop both caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace FotoviewLibrary
{
	/// <summary>Instant photos laid over a background, each showing the picture beneath it.</summary>
	public class Polaroid : Filter
	{
		/// <summary>
		/// The processed photo from GetPhoto, reused while the source object, the grayscale flag
		/// and the size stay the same.
		/// </summary>
		public Bitmap sepiaImg;
		/// <summary>The blurred shadow of a card, kept for cards of the same size.</summary>
		public Bitmap blurImg;
		/// <summary>The window shapes, one row of points from 0 to 1 per shape.</summary>
		public PointF[,] pts;

		/// <summary>
		/// Every window shape is resampled to this many points, so all shapes fit the rows of one
		/// rectangular array.
		/// </summary>
		private const int SHAPE_POINTS = 48;
		/// <summary>
		/// The order here is both the ShapeIndex order and the row order of pts.
		/// </summary>
		private static readonly ShapeType[] WINDOWS = { ShapeType.Rectangle, ShapeType.Ellipse, ShapeType.SwatchesMS, ShapeType.SwatchesMS5, (ShapeType)11 };
		/// <summary>
		/// Indexed by FileType; row 0 joins all the others.
		/// </summary>
		private static readonly string[][] FILE_TYPES = {
			new[] { "*.jpg", "*.jif", "*.jpe", "*.jpeg", "*.bmp", "*.dib", "*.gif", "*.tif", "*.tiff", "*.png", "*.ico", "*.wmf" },
			new[] { "*.jpg", "*.jif", "*.jpe", "*.jpeg" },
			new[] { "*.bmp", "*.dib" },
			new[] { "*.gif" },
			new[] { "*.tif", "*.tiff" },
			new[] { "*.png" },
			new[] { "*.ico" },
			new[] { "*.wmf" } };

		private BackgroundType backGround;
		private MCGradient mcGradient = new MCGradient();
		private TextureBrush textureBrush;
		private bool shadow;
		private bool removePhotos;
		private bool rotate;
		private bool grayscale;
		private bool square;
		private bool bend;
		private int shapeIndex;
		private DirectionType direction;
		private int pinType;
		private int count;
		private int angle;
		private int textSize;
		private int timesD;
		private string familyName;
		private bool bold;
		private bool italic;
		private bool underline;
		private string[] text = new string[0];
		private int fileType;
		private string path = "";
		private List<string> files = new List<string>();

		/// <summary>
		/// GetPhoto compares this by reference, so a different bitmap of the same size rebuilds the
		/// cache.
		/// </summary>
		private Bitmap sepiaSource;
		private bool sepiaGray;

		public Polaroid(EffectType effectType)
		{
			this.effectType = effectType;
			pts = new PointF[WINDOWS.Length, SHAPE_POINTS];
			for (int i = 0; i < WINDOWS.Length; i++)
			{
				// Each shape is fetched in a unit box and respaced by Resample, which also clamps
				// every point to 0 .. 1.
				PointF[] shape = Resample(ShapeProvider.GetShape(WINDOWS[i], 0, 0, 1, 1, 0, false), SHAPE_POINTS);
				for (int j = 0; j < SHAPE_POINTS; j++)
					pts[i, j] = shape[j];
			}
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
			info.Color1 = Color.Black;
			info.Color2 = Color.White;
			backGround = BackgroundType.CurrentImage;
			mcGradient.Init();
			shadow = true;
			removePhotos = false;
			rotate = true;
			grayscale = false;
			square = false;
			bend = false;
			shapeIndex = 0;
			direction = DirectionType.Right;
			pinType = 1;
			count = 2;
			angle = 0;
			textSize = 0;
			timesD = 3;
			familyName = Fonts.ArialFontFamilyName;
			bold = italic = underline = false;
			text = new string[0];
			// Dropping the caches here makes the next Apply rebuild them; fileType, path and the
			// file list are left as they are.
			DisposeImages();
		}

		public override IFilter Clone()
		{
			// The settings below are copied by hand. The gradient, texture brush, text array and
			// file list are duplicated so the two filters share none of them, and the copy starts
			// with empty caches.
			Polaroid polaroid = (Polaroid)info.Clone(new Polaroid(effectType));
			polaroid.backGround = backGround;
			polaroid.mcGradient = new MCGradient(mcGradient);
			polaroid.textureBrush = textureBrush == null ? null : (TextureBrush)textureBrush.Clone();
			polaroid.shadow = shadow;
			polaroid.removePhotos = removePhotos;
			polaroid.rotate = rotate;
			polaroid.grayscale = grayscale;
			polaroid.square = square;
			polaroid.bend = bend;
			polaroid.shapeIndex = shapeIndex;
			polaroid.direction = direction;
			polaroid.pinType = pinType;
			polaroid.count = count;
			polaroid.angle = angle;
			polaroid.textSize = textSize;
			polaroid.timesD = timesD;
			polaroid.familyName = familyName;
			polaroid.bold = bold;
			polaroid.italic = italic;
			polaroid.underline = underline;
			polaroid.text = (string[])text.Clone();
			polaroid.fileType = fileType;
			polaroid.path = path;
			polaroid.files = new List<string>(files);
			return polaroid;
		}

		public override void Dispose()
		{
			DisposeImages();
			mcGradient.Dispose();
			if (textureBrush != null)
			{
				textureBrush.Dispose();
				textureBrush = null;
			}
		}

		private void DisposeImages()
		{
			Utility.DisposeImage(ref sepiaImg);
			Utility.DisposeImage(ref blurImg);
			sepiaSource = null;
		}

		#region Properties

		public BackgroundType BackGround { get { return backGround; } set { backGround = value; } }

		public MCGradient MCGradient
		{
			get { return mcGradient; }
			set { mcGradient = value ?? new MCGradient(); }
		}

		public TextureBrush TextureBrush
		{
			get { return textureBrush; }
			set
			{
				// The filter owns the brush it holds: replacing it disposes the old one, and
				// Dispose releases the last.
				if (textureBrush != null && textureBrush != value)
					textureBrush.Dispose();
				textureBrush = value;
			}
		}

		public bool Shadow { get { return shadow; } set { shadow = value; } }
		/// <summary>Leaves out about one card in three, never all of them.</summary>
		public bool RemovePhotos { get { return removePhotos; } set { removePhotos = value; } }
		public bool Rotate { get { return rotate; } set { rotate = value; } }
		public bool Grayscale { get { return grayscale; } set { grayscale = value; } }
		public bool Square { get { return square; } set { square = value; } }
		public bool Bend { get { return bend; } set { bend = value; } }
		/// <summary>
		/// Clamped to the rows of pts, so GetCard can index pts with it directly.
		/// </summary>
		public int ShapeIndex { get { return shapeIndex; } set { shapeIndex = Utility.Clamp(value, 0, pts.GetLength(0) - 1); } }
		/// <summary>Both (Clear), left, right or either (Random).</summary>
		public DirectionType Direction { get { return direction; } set { direction = value; } }
		/// <summary>0 random, 1 and 2 pins, 3 and 4 clips, 5 chestnut, 6 orange and 7 blue pins.</summary>
		public int PinType { get { return pinType; } set { pinType = Utility.Clamp(value, 0, 7); } }
		public int Count { get { return count; } set { count = Utility.Clamp(value, 1, 100); } }
		/// <summary>In degrees.</summary>
		public int Angle { get { return angle; } set { angle = value; } }
		/// <summary>-10 (none) to 20; 0 is the normal size.</summary>
		public int TextSize { get { return textSize; } set { textSize = value; } }
		/// <summary>The lower border of a card in side borders.</summary>
		public int TimesD { get { return timesD; } set { timesD = Utility.Clamp(value, 1, 10); } }
		public string FamilyName { get { return familyName; } set { familyName = value; } }
		public bool Bold { get { return bold; } set { bold = value; } }
		public bool Italic { get { return italic; } set { italic = value; } }
		public bool Underline { get { return underline; } set { underline = value; } }

		public string[] Text
		{
			set { text = value ?? new string[0]; }
		}

		/// <summary>0 all images, 1 JPEG, 2 BMP, 3 GIF, 4 TIF, 5 PNG, 6 ICO, 7 WMF.</summary>
		public int FileType { get { return fileType; } set { fileType = Utility.Clamp(value, 0, FILE_TYPES.Length - 1); } }

		public string Path
		{
			set { path = value ?? ""; }
		}

		public int ListFiles()
		{
			files.Clear();
			// A missing or empty path gives 0 and leaves the list empty.
			if (path.Length == 0 || !Directory.Exists(path))
				return 0;
			foreach (string pattern in FILE_TYPES[fileType])
			{
				foreach (string file in Directory.GetFiles(path, pattern))
				{
					// A file matched by more than one pattern is listed only once.
					if (!files.Contains(file))
						files.Add(file);
				}
			}
			return files.Count;
		}

		#endregion

		#region Apply

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;
			// The returned bitmap is the cache itself, so Apply does not dispose it.
			Bitmap photo = GetPhoto(srcImg);

			Bitmap dstImg = Utility.GetBackGroundImage(srcImg, w, h, backGround, info.Color2, mcGradient, textureBrush);
			// A null background falls back to a plain image in Color2.
			if (dstImg == null)
				dstImg = MyImage.NewImage(srcImg, info.Color2);

			// The cards lie in a grid of about square cells, one card to a cell.
			int columns = Utility.Clamp((int)Math.Ceiling(Math.Sqrt(count * (double)w / h)), 1, count);
			int rows = (count + columns - 1) / columns;
			float cellW = (float)w / columns;
			float cellH = (float)h / rows;

			// The card adds a border of 6 percent of the window's width, TimesD times that below.
			float aspect = square ? 1f : (float)w / h;
			float scale = count == 1 ? 0.75f : 0.8f;
			// The first bound fits the card width, winW × 1.12, into the cell. The second fits the
			// card height, winW / aspect + 0.06 × winW × (1 + TimesD). In the example with TimesD
			// 3, 400 × 0.8 / 1.12 ≈ 285.7 is below 320 / 0.907 ≈ 352.9. So winW ≈ 285.7, winH ≈
			// 190.5, border ≈ 17.1, and the card is about 320 × 259.
			float winW = Math.Min(cellW * scale / 1.12f, cellH * scale / (1 / aspect + 0.06f * (1 + timesD)) );
			float winH = winW / aspect;
			float border = winW * 0.06f;
			float cardW = winW + 2 * border;
			float cardH = winH + border * (1 + timesD);

			// A fixed seed, so the cards stay put while the settings change.
			Random random = new Random(count * 7919 + w + h);
			bool[] removed = new bool[count];
			// While more than one card remains, each is dropped with a chance of one in three, so
			// at least one card is always drawn.
			if (removePhotos && count > 1)
			{
				int left = count;
				for (int i = 0; i < count; i++)
				{
					if (left > 1 && random.Next(3) == 0)
					{
						removed[i] = true;
						left--;
					}
				}
			}

			using (Graphics g = Graphics.FromImage(dstImg))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.InterpolationMode = InterpolationMode.HighQualityBilinear;
				for (int i = 0; i < count; i++)
				{
					float jitter = count > 1 ? 0.1f : 0f;
					// Centres move up to a tenth of a cell from the cell centre; a single card
					// sits exactly in the middle.
					float cx = (i % columns + 0.5f + jitter * (float)(random.NextDouble() * 2 - 1)) * cellW;
					float cy = (i / columns + 0.5f + jitter * (float)(random.NextDouble() * 2 - 1)) * cellH;
					// Angle, plus a random tilt between -12 and 12 degrees when Rotate is set.
					float turn = angle + (rotate ? (float)(random.NextDouble() * 24 - 12) : 0f);
					DirectionType side = direction == DirectionType.Random ? (random.Next(2) == 0 ? DirectionType.Left : DirectionType.Right) : direction;
					int pin = pinType == 0 ? 1 + random.Next(7) : pinType;
					// The random values are drawn before this skip, so removing a card does not
					// move or turn the others.
					if (removed[i])
						continue;

					// A new card is built for each position because each one shows a different
					// part of the photo.
					using (Bitmap card = GetCard(photo, cx, cy, winW, winH, border, cardW, cardH, side))
					{
						// The shadow is drawn first so the card covers it.
						if (shadow)
							DrawShadow(g, cx, cy, cardW, cardH, turn, side);
						GraphicsState state = g.Save();
						// Translating before rotating turns the card about its own centre. DrawPin
						// works in these same coordinates, and Restore undoes both for the next
						// card.
						g.TranslateTransform(cx, cy);
						g.RotateTransform(turn);
						g.DrawImage(card, -cardW / 2, -cardH / 2, cardW, cardH);
						DrawPin(g, pin, cardW, cardH);
						g.Restore(state);
					}
				}
			}
			return ApplyBrush(srcImg, dstImg);
		}

		/// <summary>The picture as the effect type draws it, kept in sepiaImg.</summary>
		private Bitmap GetPhoto(Bitmap srcImg)
		{
			// The cache is reused only when the source is the same object, grayscale matches and
			// the size equals the source's.
			if (sepiaImg != null && sepiaSource == srcImg && sepiaGray == grayscale
				&& sepiaImg.Width == srcImg.Width && sepiaImg.Height == srcImg.Height)
				return sepiaImg;

			Utility.DisposeImage(ref sepiaImg);
			Bitmap photo = grayscale ? new Grayscale().Apply(srcImg) : MyImage.Clone(srcImg);
			Bitmap painted = Paint(photo);
			// Paint returns its argument when the effect type has no painting, so the intermediate
			// is disposed only when a new bitmap came back.
			if (painted != photo)
				photo.Dispose();
			sepiaImg = painted;
			sepiaSource = srcImg;
			sepiaGray = grayscale;
			return sepiaImg;
		}

		private Bitmap Paint(Bitmap photo)
		{
			switch (effectType)
			{
				case EffectType.ColorPencilEffect:
					return ColorPencil(photo);
				case EffectType.CrayonEffect:
					return Crayon(photo);
				case EffectType.BrushStrokeEffect:
					return BrushStrokes(photo);
				case EffectType.WaterColorEffect:
					return WaterColor(photo);
				case EffectType.DrawingEffect:
					return new Sketch().Apply(photo);
				case EffectType.OilPaintingEffect:
					// The radius grows with the image: a shorter side of 1500 gives 1500 / 400 =
					// 3.
					return OilPainting(photo, Math.Max(2, Math.Min(photo.Width, photo.Height) / 400), 20);
				default:
					return photo;
			}
		}

		/// <summary>One card: the part of photo under the window, on white, with the caption.</summary>
		private Bitmap GetCard(Bitmap photo, float cx, float cy, float winW, float winH, float border, float cardW, float cardH, DirectionType side)
		{
			Bitmap card = new Bitmap(Math.Max(1, (int)Math.Ceiling(cardW)), Math.Max(1, (int)Math.Ceiling(cardH)), PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(card))
			{
				g.Clear(Color.FromArgb(250, 250, 244));
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.InterpolationMode = InterpolationMode.HighQualityBilinear;

				// The window copies the photo region centred on the card's centre, moved to stay
				// inside the photo. With cx 100 and winW 285.7, the left edge would be -42.9 and
				// becomes 0.
				float sx = Math.Max(0, Math.Min(photo.Width - winW, cx - winW / 2));
				float sy = Math.Max(0, Math.Min(photo.Height - winH, cy - winH / 2));
				RectangleF window = new RectangleF(border, border, winW, winH);
				PointF[] shape = new PointF[pts.GetLength(1)];
				// Unit shape points are scaled to the window and offset by the border.
				for (int j = 0; j < shape.Length; j++)
					shape[j] = new PointF(window.X + pts[shapeIndex, j].X * winW, window.Y + pts[shapeIndex, j].Y * winH);
				using (GraphicsPath clip = new GraphicsPath())
				{
					clip.AddPolygon(shape);
					g.SetClip(clip);
					g.DrawImage(photo, window, new RectangleF(sx, sy, winW, winH), GraphicsUnit.Pixel);
					g.ResetClip();
				}

				// The caption fills the space under the window, border × TimesD high.
				DrawCaption(g, new RectangleF(border, border + winH, winW, cardH - winH - border));

				if (bend)
				{
					// InterpolationColors replaces the two colours given here, and the angle 0
					// makes the blend run left to right.
					using (LinearGradientBrush brush = new LinearGradientBrush(new RectangleF(0, 0, cardW, cardH), Color.Black, Color.Black, 0f))
					{
						ColorBlend blend = new ColorBlend(3);
						Color dark = Color.FromArgb(90, 0, 0, 0), clear = Color.FromArgb(0, 0, 0, 0);
						// Dark at the left edge for Left, at the right edge for Right, and at both
						// edges for any other direction.
						blend.Colors = side == DirectionType.Left ? new[] { dark, clear, clear }
							: side == DirectionType.Right ? new[] { clear, clear, dark }
							: new[] { dark, clear, dark };
						blend.Positions = new[] { 0f, 0.5f, 1f };
						brush.InterpolationColors = blend;
						g.FillRectangle(brush, 0, 0, cardW, cardH);
					}
				}
			}
			return card;
		}

		private void DrawCaption(Graphics g, RectangleF rect)
		{
			if (text.Length == 0 || rect.Height < 2)
				return;
			// The size is 60 percent of the area height shared among the lines, capped at 35
			// percent, then scaled by 1 + TextSize / 10. A 51.3 pixel area with two lines gives
			// 15.4 px at TextSize 0, while TextSize -10 gives 0 and so no caption.
			float size = Math.Min(rect.Height * 0.6f / text.Length, rect.Height * 0.35f) * (1 + textSize / 10f);
			if (size < 1)
				return;
			FontStyle style = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (underline ? FontStyle.Underline : 0);
			Font font = Fonts.GetFont(familyName, size, style, GraphicsUnit.Pixel);
			// A null font leaves the card without a caption.
			if (font == null)
				return;
			using (font)
			using (StringFormat format = Fonts.GetStringFormat(StringAlignment.Center, StringAlignment.Center))
			using (SolidBrush brush = new SolidBrush(info.Color1))
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				// The lines are joined and centred both ways in rect.
				g.DrawString(string.Join("\n", text), font, brush, rect, format);
			}
		}

		private void DrawShadow(Graphics g, float cx, float cy, float cardW, float cardH, float turn, DirectionType side)
		{
			// The blur radius is a fortieth of the card width, at least 2, and the bitmap gets a
			// margin of 2 × blur on each side for the blur to spread into. A 320 pixel card gives
			// blur 8 and a bitmap 352 pixels wide.
			int blur = Math.Max(2, (int)(cardW / 40));
			int sw = (int)Math.Ceiling(cardW) + 4 * blur;
			int sh = (int)Math.Ceiling(cardH) + 4 * blur;
			// All cards of one Apply share one size, so the blurred shape is built at most once
			// per Apply.
			if (blurImg == null || blurImg.Width != sw || blurImg.Height != sh)
			{
				Utility.DisposeImage(ref blurImg);
				using (Bitmap shape = new Bitmap(sw, sh, PixelFormat.Format32bppArgb))
				{
					using (Graphics sg = Graphics.FromImage(shape))
					using (SolidBrush brush = new SolidBrush(Color.FromArgb(140, 0, 0, 0)))
						sg.FillRectangle(brush, 2 * blur, 2 * blur, cardW, cardH);
					blurImg = new GaussianBlur(blur).Apply(shape);
				}
			}
			float offset = cardW / 50;
			// With Bend, the shadow shifts 1.5 offsets to the left for Left or 2.5 to the right
			// for Right, and twice as far down.
			float dx = offset * (bend && side == DirectionType.Left ? -1.5f : bend && side == DirectionType.Right ? 2.5f : 1f);
			float dy = offset * (bend ? 2f : 1f);
			GraphicsState state = g.Save();
			g.TranslateTransform(cx + dx, cy + dy);
			g.RotateTransform(turn);
			// Centred on the card's centre and rotated with it, so it follows the card's outline,
			// shifted by the offset.
			g.DrawImage(blurImg, -sw / 2f, -sh / 2f, sw, sh);
			g.Restore(state);
		}

		/// <summary>A pin or clip at the card's top edge, in card coordinates.</summary>
		/// </summary>
		private void DrawPin(Graphics g, int pin, float cardW, float cardH)
		{
			float size = cardW / 12;
			// The origin is the card's centre, so y starts on its top edge.
			float x = 0, y = -cardH / 2;
			// Values 3 and 4 draw a clip in one of two colours, straddling the top edge with a
			// pale stripe across it.
			if (pin == 3 || pin == 4)
			{
				Color clipColor = pin == 3 ? Color.FromArgb(170, 170, 178) : Color.FromArgb(30, 30, 30);
				RectangleF clip = new RectangleF(x - size, y - size * 0.6f, 2 * size, size * 1.4f);
				using (SolidBrush brush = new SolidBrush(clipColor))
					g.FillRectangle(brush, clip);
				using (Pen pen = new Pen(Color.FromArgb(120, 255, 255, 255), Math.Max(1, size / 8)))
					g.DrawLine(pen, clip.X + size / 6, clip.Y + size / 4, clip.Right - size / 6, clip.Y + size / 4);
				return;
			}
			// Head colours, indexed by the pin number.
			Color[] heads = { Color.Red, Color.Red, Color.FromArgb(0, 150, 60), Color.Gray, Color.Gray, Color.FromArgb(110, 60, 25), Color.FromArgb(255, 140, 0), Color.FromArgb(30, 80, 220) };
			float r = pin == 5 ? size * 0.7f : size / 2;
			// The head sits just below the top edge, on the card.
			y += size * 0.9f;
			// A translucent shadow offset down and right, then the head, then a small highlight
			// toward its upper left.
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(90, 0, 0, 0)))
				g.FillEllipse(brush, x - r + r / 3, y - r + r / 2, 2 * r, 2 * r);
			using (SolidBrush brush = new SolidBrush(heads[pin]))
				g.FillEllipse(brush, x - r, y - r, 2 * r, 2 * r);
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 255, 255, 255)))
				g.FillEllipse(brush, x - r / 2, y - r / 2, r / 2, r / 2);
		}

		#endregion

		#region Painting effects

		/// <summary>Pencil lines over pale colours.</summary>
		private static unsafe Bitmap ColorPencil(Bitmap photo)
		{
			// Sketch lines on a new bitmap, each channel then mixed with the photo by
			// ColorPencilMix.
			Bitmap dstImg = new Sketch().Apply(photo);
			Combine(photo, dstImg, ColorPencilMix);
			return dstImg;
		}

		/// <summary>Few flat colours with a grain of strokes and dark edges.</summary>
		private static unsafe Bitmap Crayon(Bitmap photo)
		{
			Bitmap dstImg = new Sketch().Apply(photo);
			// Seed 1 gives the same grain on every call.
			Random random = new Random(1);
			Combine(photo, dstImg, CrayonMix);
			int[] grain = new int[64];
			for (int i = 0; i < grain.Length; i++)
				grain[i] = random.Next(40);
			Rectangle r = new Rectangle(0, 0, dstImg.Width, dstImg.Height);
			BitmapData data = dstImg.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < r.Height; y++)
			{
				byte* p = (byte*)data.Scan0 + y * data.Stride;
				for (int x = 0; x < r.Width; x++, p += 4)
				{
					// (x + y) / 2 makes diagonal bands two pixels wide that repeat after 64
					// entries, each brightened by 0 to 39.
					int add = grain[((x + y) / 2) % grain.Length];
					p[0] = Utility.Byte(p[0] + add);
					p[1] = Utility.Byte(p[1] + add);
					p[2] = Utility.Byte(p[2] + add);
				}
			}
			dstImg.UnlockBits(data);
			return dstImg;
		}

		/// <summary>Smoothed areas smeared in diagonal strokes.</summary>
		private static Bitmap BrushStrokes(Bitmap photo)
		{
			// For 1600 × 1200, size is 6, so EdgePreservingBlur(3, 30) is followed by
			// MotionBlur(12, 45).
			int size = Math.Max(4, Math.Min(photo.Width, photo.Height) / 200);
			Bitmap smooth = new EdgePreservingBlur(size / 2, 30).Apply(photo);
			Bitmap dstImg = new MotionBlur(size * 2, 45).Apply(smooth);
			smooth.Dispose();
			return dstImg;
		}

		/// <summary>Washes of colour with soft dark rims.</summary>
		private static unsafe Bitmap WaterColor(Bitmap photo)
		{
			// At least 3; 1800 × 1200 gives 4.
			int size = Math.Max(3, Math.Min(photo.Width, photo.Height) / 300);
			Bitmap dstImg = new EdgePreservingBlur(size, 40).Apply(photo);
			using (Bitmap edges = new Sketch().Apply(photo))
			{
				// The sketch supplies e and the blurred picture c to WaterColorMix.
				Combine(edges, dstImg, WaterColorMix);
			}
			return dstImg;
		}

		/// <summary>Each pixel takes the average colour of the most common brightness around it.</summary>
		private static unsafe Bitmap OilPainting(Bitmap photo, int radius, int levels)
		{
			int w = photo.Width;
			int h = photo.Height;
			Bitmap dstImg = MyImage.Clone(photo);
			Rectangle rect = new Rectangle(0, 0, w, h);
			BitmapData src = photo.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dst = dstImg.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			int[] count = new int[levels];
			int[] sumR = new int[levels], sumG = new int[levels], sumB = new int[levels];
			for (int y = 0; y < h; y++)
			{
				byte* d = (byte*)dst.Scan0 + y * dst.Stride;
				for (int x = 0; x < w; x++, d += 4)
				{
					Array.Clear(count, 0, levels);
					Array.Clear(sumR, 0, levels);
					Array.Clear(sumG, 0, levels);
					Array.Clear(sumB, 0, levels);
					for (int j = Math.Max(0, y - radius); j <= Math.Min(h - 1, y + radius); j++)
					{
						byte* s = (byte*)src.Scan0 + j * src.Stride;
						for (int i = Math.Max(0, x - radius); i <= Math.Min(w - 1, x + radius); i++)
						{
							byte* p = s + i * 4;
							// The channel sum, 0 to 765, maps to 0 .. levels - 1: with 20 levels,
							// a white pixel gives 765 × 20 / 766 = 19.
							int level = (p[0] + p[1] + p[2]) * levels / 766;
							count[level]++;
							sumR[level] += p[2];
							sumG[level] += p[1];
							sumB[level] += p[0];
						}
					}
					int best = 0;
					// Ties keep the lower level.
					for (int l = 1; l < levels; l++)
						if (count[l] > count[best])
							best = l;
					// Only RGB is written, so dstImg keeps the alpha of its clone.
					d[2] = (byte)(sumR[best] / count[best]);
					d[1] = (byte)(sumG[best] / count[best]);
					d[0] = (byte)(sumB[best] / count[best]);
				}
			}
			photo.UnlockBits(src);
			dstImg.UnlockBits(dst);
			return dstImg;
		}

		private delegate int Mix(int a, int b);

		private static int ColorPencilMix(int c, int s)
		{
			// Scales the sketch value by a factor from 0.5 for a black photo channel up to 1 for a
			// full one: s 255 with c 0 gives 127.
			return s * (c + 255) / 510;
		}

		private static int CrayonMix(int c, int s)
		{
			// Posterizes c to the six steps 25, 76 … 280, multiplies by s / 255 and caps the
			// result at 255: c 100 with s 255 gives 76.
			return Math.Min(255, (c / 51 * 51 + 25) * s / 255);
		}

		private static int WaterColorMix(int e, int c)
		{
			// Posterizes c to bands of 32 taken at their middle, moves it halfway to white, then
			// darkens it by (e + 255) / 510. c 100 gives (112 + 255) / 2 = 183, which stays 183
			// where e is 255 and becomes 91 where e is 0.
			return (c / 32 * 32 + 16 + 255) / 2 * (e + 255) / 510;
		}

		/// <summary>Sets every colour channel of dstImg to mix(channel of img, channel of dstImg).</summary>
		private static unsafe void Combine(Bitmap img, Bitmap dstImg, Mix mix)
		{
			// The rectangle comes from img, so dstImg must be at least that large; the alpha of
			// dstImg is left as it was.
			Rectangle r = new Rectangle(0, 0, img.Width, img.Height);
			BitmapData a = img.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData b = dstImg.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			for (int y = 0; y < r.Height; y++)
			{
				byte* p = (byte*)a.Scan0 + y * a.Stride;
				byte* q = (byte*)b.Scan0 + y * b.Stride;
				for (int x = 0; x < r.Width; x++, p += 4, q += 4)
				{
					q[0] = Utility.Byte(mix(p[0], q[0]));
					q[1] = Utility.Byte(mix(p[1], q[1]));
					q[2] = Utility.Byte(mix(p[2], q[2]));
				}
			}
			img.UnlockBits(a);
			dstImg.UnlockBits(b);
		}

		/// <summary>n points spread evenly along the closed outline, moved into the square from 0 to 1.</summary>
		private static PointF[] Resample(PointF[] points, int n)
		{
			// at[i] is the outline length up to point i; the last entry is the whole perimeter,
			// including the closing segment back to the first point.
			double[] at = new double[points.Length + 1];
			for (int i = 0; i < points.Length; i++)
			{
				PointF a = points[i], b = points[(i + 1) % points.Length];
				at[i + 1] = at[i] + MyMath.Pythagoras((double)(b.X - a.X), (double)(b.Y - a.Y));
			}
			PointF[] result = new PointF[n];
			int k = 0;
			for (int j = 0; j < n; j++)
			{
				// Targets lie evenly at j / n of the perimeter, and because they only grow, k only
				// moves forward.
				double d = at[points.Length] * j / n;
				while (k < points.Length - 1 && at[k + 1] < d)
					k++;
				PointF a = points[k], b = points[(k + 1) % points.Length];
				double span = at[k + 1] - at[k];
				// A zero-length segment from repeated points gives f 0 instead of a division by
				// zero.
				float f = span > 0 ? (float)((d - at[k]) / span) : 0;
				// Clamping keeps every point in the unit box, and so inside the card window once
				// scaled.
				result[j] = new PointF(
					Math.Max(0, Math.Min(1, a.X + (b.X - a.X) * f)),
					Math.Max(0, Math.Min(1, a.Y + (b.Y - a.Y) * f)));
			}
			return result;
		}

		#endregion
	}
}
