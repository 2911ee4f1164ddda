/*
 * A frame filter that keeps the source picture inside a shape and fills the area around it. Apply
 * first builds the frame layer by the mode in Int1: the output of another filter, an image
 * stretched to the picture size, or the plain colour Color1. It then paints the source into the
 * opening chosen by Index, whose margins come from Int2 and Int3 as percents, and hands both
 * images to ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FotoviewLibrary
{
	/// <summary>Keeps the picture inside a shape and fills the frame by the mode in Int1 (BrushMode).</summary>
	public class FrameBrush : Filter
	{
		/// <summary>
		/// Index picks the opening's shape from this table and is clamped to its bounds.
		/// </summary>
		private static readonly ShapeType[] SHAPES = new ShapeType[]
		{
			ShapeType.Rectangle, ShapeType.Ellipse, ShapeType.SwatchesMS, ShapeType.SwatchesMS5, ShapeType.LMHex,
			ShapeType.Diamonds, ShapeType.SwatchesMS4, ShapeType.SwatchesMS1, ShapeType.Star, ShapeType.Star6p,
			ShapeType.Star9p, ShapeType.EightPoint, ShapeType.FourPoint, ShapeType.EdgyFlower, ShapeType.PerspectiveSunburst,
			ShapeType.Radiations, ShapeType.Cross, ShapeType.XThick, ShapeType.House, ShapeType.SwatchesMS2,
			ShapeType.SwatchesMS3, ShapeType.FlowBar, ShapeType.Pie, ShapeType.Pinwheel, ShapeType.Twirl,
			ShapeType.Spiral, ShapeType.Dog, (ShapeType)11, (ShapeType)12, (ShapeType)16,
			(ShapeType)17, (ShapeType)18, (ShapeType)22, (ShapeType)23, (ShapeType)25,
			(ShapeType)26, ShapeType.ConcentricCircles,
		};

		private Bitmap image;
		private IFilter filter;

		public FrameBrush()
		{
			Init();
		}

		/// <summary>A white rectangular frame of 10 percent.</summary>
		public override void Init()
		{
			effectType = EffectType.BRUSH;
			info = new FilterInfo(effectType, false, false, true);
			info.Int1 = BrushMode.COLOR;
			info.Int2 = 10;
			info.Int3 = 10;
			info.Int4 = 0;
			info.Color1 = Color.White;
		}

		public override IFilter Clone()
		{
			// The copy holds references to the same frame image and effect filter objects as this
			// one, not copies of them.
			FrameBrush frameBrush = (FrameBrush)info.Clone(new FrameBrush());
			frameBrush.image = image;
			frameBrush.filter = filter;
			return frameBrush;
		}

		#region Settings

		public int Index
		{
			get { return info.Int4; }
			// Values outside the table are clamped: -3 gives 0, and a value past the end gives the
			// last shape.
			set { info.Int4 = Utility.Clamp(value, 0, SHAPES.Length - 1); }
		}

		/// <summary>Fills the frame in BrushMode.IMAGE.</summary>
		public Bitmap Image
		{
			set { image = value; }
		}

		/// <summary>Fills the frame in BrushMode.EFFECT.</summary>
		public IFilter Filter
		{
			set { filter = value; }
		}

		/// <summary>In percent of the width.</summary>
		public void SetWidth(int width)
		{
			// Capped at 49 so that the opening keeps some width: on 400 pixels, 49 gives a margin
			// of 196 and leaves 400 - 2 × 196 = 8.
			info.Int2 = Utility.Clamp(width, 0, 49);
		}

		/// <summary>In percent of the height.</summary>
		public void SetHeight(int height)
		{
			info.Int3 = Utility.Clamp(height, 0, 49);
		}

		/// <summary>
		/// Every index reads and writes the same Color1, the frame colour.
		/// </summary>
		public Color ColorX(int index)
		{
			return info.Color1;
		}

		public void ColorX(int index, Color color)
		{
			info.Color1 = color;
		}

		#endregion

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width;
			int h = srcImg.Height;

			// The colour when the image or effect is missing.
			Bitmap dstImg = null;
			// The effect's output is used only when it has the source's size; otherwise the colour
			// or image frame below replaces it.
			if (info.Int1 == BrushMode.EFFECT && filter != null)
				dstImg = filter.Apply(srcImg);
			if (dstImg == null || dstImg.Width != w || dstImg.Height != h)
			{
				Utility.DisposeImage(ref dstImg);
				dstImg = MyImage.NewImage(srcImg, info.Color1);
				// In image mode the frame image is stretched over the whole picture, whatever its
				// aspect ratio.
				if (info.Int1 == BrushMode.IMAGE && image != null)
				{
					using (Graphics g = Graphics.FromImage(dstImg))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBilinear;
						g.DrawImage(image, new Rectangle(0, 0, w, h), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
					}
				}
			}

			// w * Int2 is multiplied as integers before the float division: w 400 and Int2 10 give
			// mx 40, so the opening starts 40 pixels in and is 320 wide.
			float mx = w * info.Int2 / 100f;
			float my = h * info.Int3 / 100f;
			PointF[] opening = ShapeProvider.GetShape(SHAPES[Index], mx, my, w - 2 * mx, h - 2 * my, 0, false);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (TextureBrush brush = new TextureBrush(srcImg))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// The texture brush tiles the source from the origin, so each pixel inside the
				// opening lands at its own position in the frame layer, with anti-aliased edges.
				g.FillPolygon(brush, opening);
			}
			// At this point dstImg holds the frame with the opening painted in, and srcImg is
			// unchanged.
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
