/*
 * Stamps many small shapes or clip-art glyph paths onto a bitmap, either spaced along a supplied
 * list of points or evenly around an ellipse that fills the image. Settings live in fields and
 * properties, are given defaults by Init, copied by the copy constructor, and round-trip through a
 * '#'-separated string written by Save and read by Open. Apply either hands off to Draw for the
 * ring layout or walks the point list, and every single stamp goes through DrawShape, which picks
 * random colours, angle or shape, draws an offset shadow and then the fill and border. Opacity
 * ties the colours together: setting it rewrites the alpha of Color1, BorderColor, GapColor and
 * ShadowColor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;
using ColorSpace;
namespace PopArtLibrary
{
	/// <summary>
	/// A Filter whose effectType selects the layout: CircularClip gives the ring around the image,
	/// and any other value gives the point-path layout. CircularShape reads and writes that choice.
	/// </summary>
	public class ClipArtPen : Filter
	{
		/// <summary>
		/// When true, DrawShape draws glyph paths from clipArtItems instead of built-in ShapeType
		/// geometry, and ClipArtName resolves against that list.
		/// </summary>
		private bool clipart = true;
		/// <summary>
		/// When true, each stamp picks a random clip-art item or a random SHAPE_TYPE entry instead
		/// of the fixed index or Type.
		/// </summary>
		private bool randomShape = true;
		/// <summary>
		/// The copy constructor shares this list reference, so clones see the same items.
		/// </summary>
		public List<ClipArtItem> clipArtItems;
		/// <summary>
		/// Index into clipArtItems; the ClipArtIndex setter does not range-check it.
		/// </summary>
		public int clipIndex = 0;

		/// <summary>
		/// effectType is set before Init because Init reads CircularShape, which is derived from
		/// effectType, to choose the default sizes.
		/// </summary>
		public ClipArtPen(EffectType effectType, List<ClipArtItem> items)
		{
			this.effectType = effectType;
			this.clipArtItems = items;

			Init();
		}

		/// <summary>
		/// Forces the path layout and applies defaults, then lets Open overwrite them; the parsed
		/// string may switch CircularShape back on.
		/// </summary>
		public ClipArtPen(string file, List<ClipArtItem> items)
		{
			this.effectType = EffectType.ColorPencilClip;
			this.clipArtItems = items;

			Init();
			Open(file);
		}		
		
		/// <summary>
		/// Defaults depend on the layout: the ring uses 20x20 stamps with Spacing 24, which there
		/// is the stamp count, while the path layout uses 40x40 stamps with Spacing 10, which there
		/// is an extra pixel gap.
		/// </summary>
		public override void Init()
		{
			this.Type = SHAPE_TYPE[Utility.Rand(rand, SHAPE_TYPE.Length)];
			this.Angle = 0;

			if (CircularShape)
			{
				this.Width = 20;
				this.Height = 20;
				this.BorderWidth = 1;
				this.Spacing = 24;
			}
			else
			{
				this.Width = 40;
				this.Height = 40;
				this.BorderWidth = 2;
				this.Spacing = 10;
			}

			// Opacity comes before Color1 so that the Color1 setter, through GetAlpha, builds the
			// colour with full alpha 255.
			this.Opacity = 100;

			this.Curve = false;
			this.Antialias = true;

			this.RandomSize = false;
			this.RandomColor = true;
			this.RandomBorderColor = true;
			this.RandomAngle = true;
			this.RandomSpacing = false;

			this.Color1 = Color.FromArgb(0, 128, 255);
			this.brushPen.Dispose();
			this.brushPen = new BrushPen(Color.Black, Color.White, 0, false);
			this.Fill = true;
			this.preview = false;

			this.shadow = false;
			this.shadowX = 8;
			this.shadowY = 8;
			this.shadowColor = Color.Black;
			// The ShadowOpacity setter re-applies ShadowColor, so the black assigned to the field
			// above gets alpha 25*100*255/10000 = 63 and the shadow brush is refreshed.
			this.ShadowOpacity = 25; //out of 100
		}
		
		public override IFilter Clone()
		{
			// Deep-copies settings through the copy constructor; only the brush pen is cloned, and
			// the clip-art list is shared.
			return new ClipArtPen(this);
		}

		public ClipArtPen(ClipArtPen magicPen)
		{
			this.Type = magicPen.Type;
			this.Curve = magicPen.Curve;

			this.Width = magicPen.Width;
			this.Height = magicPen.Height;
			this.Spacing = magicPen.Spacing;

			this.Angle = magicPen.Angle;

			this.Antialias = magicPen.Antialias;
			// The instance's initial brushPen is released before the clone replaces it.
			this.brushPen.Dispose();
			this.brushPen = magicPen.brushPen.Clone();
			this.Fill = magicPen.Fill;
			this.Color1 = magicPen.Color1;

			// Assigned after brushPen and Color1, so its setter rewrites the alpha of the fill,
			// border and gap colours from the copied opacity.
			this.Opacity = magicPen.Opacity;

			this.RandomSize = magicPen.RandomSize;
			this.RandomColor = magicPen.RandomColor;
			this.RandomBorderColor = magicPen.RandomBorderColor;
			this.RandomAngle = magicPen.RandomAngle;
			this.RandomSpacing = magicPen.RandomSpacing;

			// Copying this also copies the layout, because the setter writes effectType.
			this.CircularShape = magicPen.CircularShape;

			this.Shadow = magicPen.Shadow;
			this.ShadowX = magicPen.ShadowX;
			this.ShadowY = magicPen.ShadowY;
			this.ShadowColor = magicPen.ShadowColor;
			this.ShadowOpacity = magicPen.ShadowOpacity;

			this.ClipArt = magicPen.ClipArt;
			this.clipArtItems = magicPen.clipArtItems;
			this.ClipArtIndex = magicPen.ClipArtIndex;
			this.RandomShape = magicPen.RandomShape;
		}

		public override int PresetCount()
		{
			// Presets are offered only in the ring layout; the path layout reports none.
			if (effectType == EffectType.CircularClip)
			{
				return preset.Length;
			}

			return 0;
		}

		public override void Open(int index)
		{
			try
			{
				// A bad index or a string that fails to parse is shown in an error box rather than
				// thrown.
				Open(preset[index]);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
		}

		public override void Open(string file)
		{
			// Fields are read in the exact order Save writes them. The first 18 are mandatory: 7
			// ints, 4 bools, 5 random flags and 2 colours. A missing or malformed one throws to
			// the caller.
			string[] s = file.Split(new char[] { '#' });

			int i = 0;
			this.Type = ShapeProvider.IntToShapeType(int.Parse(s[i++]));
			this.Angle = int.Parse(s[i++]);

			this.Width = int.Parse(s[i++]);
			this.Height = int.Parse(s[i++]);
			this.BorderWidth = int.Parse(s[i++]);
			this.Spacing = int.Parse(s[i++]);

			this.Opacity = int.Parse(s[i++]);

			this.Curve = bool.Parse(s[i++]);
			this.Antialias = bool.Parse(s[i++]);
			// A true value selects a round line join; Save always writes false here, so reloaded
			// pens get a miter join.
			this.brushPen.pen.LineJoin = (bool.Parse(s[i++]) == true) ? LineJoin.Round : LineJoin.Miter;
			this.Fill = bool.Parse(s[i++]);

			this.RandomSize = bool.Parse(s[i++]);
			this.RandomColor = bool.Parse(s[i++]);
			this.RandomBorderColor = bool.Parse(s[i++]);
			this.RandomAngle = bool.Parse(s[i++]);
			this.RandomSpacing = bool.Parse(s[i++]);

			this.Color1 = filterIO.StringToColor(s[i++]);
			this.BorderColor = filterIO.StringToColor(s[i++]);

			//for prererences
			try
			{
				//prevent null crash
				CircularShape = false;

				// Together with the CircularShape reset above, these values remain when the string
				// ends right after the two colours.
				this.Shadow = false;
				this.brushPen.pen.DashStyle = DashStyle.Solid;
				if (i < s.Length)
				{
					// This group is optional. The order is ring flag, shadow offsets, shadow
					// opacity, shadow flag, shadow colour and dash style, and a failure part-way
					// keeps whatever was parsed before it.
					this.CircularShape = bool.Parse(s[i++]);

					this.ShadowX = int.Parse(s[i++]);
					this.ShadowY = int.Parse(s[i++]);
					// Shadow opacity is set before the shadow colour so the colour setter builds
					// its alpha from the new opacity.
					this.ShadowOpacity = int.Parse(s[i++]);
					this.Shadow = bool.Parse(s[i++]);
					this.ShadowColor = filterIO.StringToColor(s[i++]);
					// The dash style is stored as the enum's integer; Save writes 0, which is
					// DashStyle.Solid.
					this.brushPen.pen.DashStyle = (DashStyle)int.Parse(s[i++]);
				}

			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}

			try
			{
				// Each trailing field is optional on its own. ClipArt is read before ClipArtName
				// because the name setter only resolves while clip art is on.
				if (i < s.Length)
				{
					this.ClipArt = bool.Parse(s[i++]);
				}
				if (i < s.Length)
				{
					this.RandomShape = bool.Parse(s[i++]);
				}
				if (i < s.Length)
				{
					this.ClipArtName = s[i++];
				}
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
			try
			{
				// Whatever remains is handed to the brush pen's own parser.
				if (i < s.Length) this.brushPen.BrushPenIO(false, s[i++]);
			}
			catch (Exception exc)
			{
				MyMsgBox.ErrorBoxDev(exc);
			}
			// Cleared so a loaded pen draws on the supplied points instead of a synthetic preview
			// curve.
			this.preview = false;
		}

		public override string Save()
		{
			FilterIO fio = new FilterIO('#');
			// Mirrors Open's order. BorderWidth is truncated to int, so a width of 2.5 saves as 2.
			// The line-join flag is written as false and the dash style as 0.
			string s =
				fio.SaveInt7(
				ShapeProvider.ShapeTypeToInt(Type), Angle,
				Width, Height, (int)(BorderWidth), Spacing,
				Opacity) + fio.SEPERATOR
				+ fio.SaveBool4(Curve, Antialias, false, Fill) + fio.SEPERATOR												
				+ fio.SaveBool5(RandomSize, RandomColor, RandomBorderColor, RandomAngle, RandomSpacing) + fio.SEPERATOR
				+ fio.SaveColor2(Color1, BorderColor) + fio.SEPERATOR
				+ fio.SaveBool1(CircularShape) + fio.SEPERATOR
				+ fio.SaveInt3Bool1Color1(ShadowX, ShadowY, ShadowOpacity, Shadow, ShadowColor) + fio.SEPERATOR
				+ fio.SaveInt1(0) + fio.SEPERATOR
				;

			s = s + fio.SaveBool2(this.ClipArt, RandomShape) + fio.SEPERATOR;
			// The name is written as "fontFamily character", or as an empty string when clip art
			// is off or the index is out of range.
			s = s + this.ClipArtName + fio.SEPERATOR;
			s += brushPen.BrushPenIO(true, "");
			return s;
		}

		//scale filter from percent scale factor to arbitrary scale factor
		int orgWidth;
		/// <summary>
		/// These hold the sizes from before scaling. ScaleFilter and ScaleBack must be paired,
		/// because a second ScaleFilter overwrites the saved values with already scaled ones.
		/// </summary>
		int orgHeight;
		float orgBorderWidth;
		/// <summary>
		/// aScale is a percentage: Width 40 at 150 becomes 60, and at 1 it becomes 0.4, which is
		/// clamped to 1. A border of 0 also becomes 1 while scaled.
		/// </summary>
		public override void ScaleFilter(float aScale, int par1)
		{
			orgWidth = Width;
			orgHeight = Height;
			orgBorderWidth = BorderWidth;

			Width = (int)Math.Max(1, Width * aScale / 100);
			Height = (int)Math.Max(1, Height * aScale / 100);
			BorderWidth = (int)Math.Max(1, BorderWidth * aScale / 100);
		}

		public override void ScaleBack()
		{
			this.Width = orgWidth;
			this.Height = orgHeight;
			this.BorderWidth = orgBorderWidth;
		}

		public bool ClipArt
		{
			get
			{
				return clipart;
			}
			set
			{
				clipart = value;
			}
		}

		public bool RandomShape
		{
			set
			{
				randomShape = value;
			}
			get
			{
				return randomShape;
			}
		}

		/// <summary>
		/// Not range-checked here; the ClipArtName getter guards the upper bound.
		/// </summary>
		public int ClipArtIndex
		{
			set
			{
				clipIndex = value;
			}
			get
			{
				return clipIndex;
			}
		}

		/// <summary>
		/// Items are keyed by "fontFamily character". The setter does nothing when clip art is off
		/// or the list is null, the first match wins for duplicates, and an unknown name keeps the
		/// current index.
		/// </summary>
		public string ClipArtName
		{
			set
			{
				if (clipart)
				{
					if (clipArtItems != null)
					{
						for (int i = 0; i < clipArtItems.Count; i++)
						{
							if (clipArtItems[i].fontFamily + " " + clipArtItems[i].character == value)
							{
								ClipArtIndex = i;
								break;
							}
						}
					}
				}
			}
			get
			{
				if ((clipart) && (clipArtItems != null)&&(ClipArtIndex < clipArtItems.Count))
				{
					return clipArtItems[ClipArtIndex].fontFamily + " " + clipArtItems[ClipArtIndex].character;
				}
				return "";
			}
		}

        /// <summary>
        /// Saved settings strings in Save's format used by Open(int); they stop after the shadow
        /// colour.
        /// </summary>
        private string[] preset = new string[]{"67#0#32#32#0#12#100#False#True#False#True#False#False#True#False#False#0,0,255#64,0,0#True#4#4#25#True#0,0,0",
"43#315#34#34#2#12#100#True#True#False#True#False#False#False#False#False#225,231,69#46,8,3#True#6#6#25#True#0,0,0",
"74#84#50#50#0#30#100#True#True#True#True#True#False#False#False#False#255,255,0#255,255,0#True#3#3#30#True#0,0,0"};
		

        //from icon to enum
        public ShapeType[] SHAPE_TYPE = new ShapeType[]{
            ShapeType.Sphere,
            (ShapeType)19,
            (ShapeType)17,
            (ShapeType)18,
            (ShapeType)20,
            (ShapeType)21,
            (ShapeType)22,
            (ShapeType)23,
            ShapeType.Star,
            ShapeType.Star6p,
            ShapeType.Star9p,
            ShapeType.Pie,
            (ShapeType)28,
            (ShapeType)29,
            (ShapeType)30,
            (ShapeType)31,
            (ShapeType)32,
            (ShapeType)33,
            (ShapeType)35,
            (ShapeType)36,
            (ShapeType)37,
            (ShapeType)38,
            (ShapeType)39,
            (ShapeType)40,
            (ShapeType)113,
            (ShapeType)114,
            (ShapeType)41,
            (ShapeType)42,
            (ShapeType)43,
            (ShapeType)44,
            (ShapeType)45,
            (ShapeType)46,
            (ShapeType)47,
            (ShapeType)48,
            (ShapeType)49,
            (ShapeType)50,
            (ShapeType)51,
            (ShapeType)52,
            (ShapeType)53,
            (ShapeType)54,
            (ShapeType)55,
            (ShapeType)117,
            (ShapeType)56,
            (ShapeType)57,
            (ShapeType)58,
            (ShapeType)59,
            (ShapeType)60,
            (ShapeType)61,
            (ShapeType)62,
            (ShapeType)63,
            (ShapeType)64,
            (ShapeType)65,
            (ShapeType)66,
            (ShapeType)67,
            (ShapeType)150,
            (ShapeType)68,
            (ShapeType)69,
            (ShapeType)115,
            (ShapeType)116,
            (ShapeType)70,
            (ShapeType)71,
            (ShapeType)72,
            (ShapeType)73,
            (ShapeType)74,
            (ShapeType)75,
            (ShapeType)76,
            (ShapeType)77,
            (ShapeType)78,
            (ShapeType)79,
            (ShapeType)80,
            (ShapeType)34,
            (ShapeType)103,
            (ShapeType)104,
            (ShapeType)105,
            (ShapeType)106,
            (ShapeType)107,
            (ShapeType)108,
            (ShapeType)109,
            (ShapeType)110,
            (ShapeType)111,
            (ShapeType)112
        };

        /// <summary>
        /// Rebuilt from brushPen's pen on every DrawShape call, so it follows the current border
        /// width and dash; this initial gray pen is released on the first draw.
        /// </summary>
        private Pen shadowPen = new Pen(Color.Gray, 1);

		/// <summary>
		/// Spacing means the number of stamps in the ring layout and the extra pixel gap between
		/// stamps in the path layout.
		/// </summary>
		int width = 40;
		int height = 40;
		int spacing = 10;

		//Shape
		private ShapeType shapeType;

		private bool curve;

		//Shape pen

		private Point[] p;

		private bool antialias;

		//Shape brush
		private bool fill;

		/// <summary>
		/// Draws all borders; BorderWidth, BorderColor and GapColor read and write straight through
		/// to it.
		/// </summary>
		public BrushPen brushPen = new BrushPen(Color.Black, Color.White, 0, false);

		/// <summary>
		/// Its alpha comes from shadowOpacity and opacity together; see the ShadowColor setter.
		/// </summary>
		private Color shadowColor;

		private int angle;
		private double radangle;

		/// <summary>
		/// When true, Apply replaces p with a generated cosine curve of 200 points.
		/// </summary>
		private bool preview;
		private bool randomSize;
		private bool randomColor;
		private bool randomBorderColor;
		private bool randomAngle;
		private bool randomSpacing;

		private bool shadow;
		private int shadowX;
		private int shadowY;
		private int shadowOpacity;

		public void Draw(Graphics g, RectangleF layoutRectangle)
		{
			Draw(g, layoutRectangle, null, 0);
		}

		/// <summary>
		/// Places spacing stamps on an ellipse centred in the rectangle. Each semi-axis is the side
		/// minus 1.5 times the larger stamp size minus the border, halved: a 400x300 rectangle with
		/// 20x20 stamps and border 1 gives a = 184.5 and b = 134.5.
		/// </summary>
		public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
		{
			g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;

			//size
			int sizex = width;
			int sizey = height;

			if (randomSize)
			{
				// Random sizes are always square, from 1 up to the larger of width and height.
				sizex = sizey = 1 + Utility.Rand(rand, Math.Max(width, height));
			}

			//angle
			int angl = angle;

			double a = (layoutRectangle.Width - 1.5 * Math.Max(width, height) - BorderWidth) / 2;
			double b = (layoutRectangle.Height - 1.5 * Math.Max(width, height) - BorderWidth) / 2;

			System.Drawing.PointF center = new System.Drawing.PointF(layoutRectangle.X + layoutRectangle.Width / 2, layoutRectangle.Y + layoutRectangle.Height / 2);
			double theta1 = 0;//start angle in radians
			double theta2 = 2 * Math.PI;//end angle in radians
			// A negative step of one full turn divided by the count, so 24 stamps sit 15 degrees
			// apart.
			double dtheta = (theta1 - theta2) / (spacing);
			{
				// DrawShape overwrites the border and gap colours with random picks; they are
				// saved here and restored after the loop so the configured colours survive.
				Color tempBorderColor = BorderColor;
				Color tempGapColor = GapColor;
				try
				{
					// A Spacing of 0 draws nothing.
					for (int i = 0; i < spacing; i++)
					{

						DrawShape(g, (float)(center.X + a * Math.Cos(theta1 + i * dtheta)), (float)(center.Y + b * Math.Sin(theta1 + i * dtheta)), sizex, sizey, angl);

						if (randomSize)
						{
							sizex = sizey = 1 + Utility.Rand(rand, Math.Max(width, height));
						}
					}

				}
				catch { };

				if (randomBorderColor)
				{
					BorderColor = tempBorderColor;
					GapColor = tempGapColor;
				}
			}
		}

		/// <summary>
		/// Returns a drawn-on copy, so the source bitmap is left unchanged. The ring layout returns
		/// early; otherwise stamps need p, either supplied through Points or generated by preview.
		/// </summary>
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap targetImg = (Bitmap)srcImg.Clone();            
			Graphics g = Graphics.FromImage(targetImg);

			//curved only            
			if (CircularShape)
			{
				Draw(g, new RectangleF(0, 0, srcImg.Width, srcImg.Height));
				
				g.Dispose();
				g = null;
				return targetImg;
			}

			if (preview)
			{
				p = new Point[200];

				// Integer division: a width of 450 gives a step of 4, so the 200 points span x
				// from 0 to 796. The curve's y is half the height minus a quarter-height cosine
				// with a 300-point period.
				double x = srcImg.Width / 100;
				double theta = Math.PI * 2 / 300;
				for (int i = 0; i < 200; i++)
				{
					p[i] = new Point((int)(i * x), (int)(srcImg.Height / 2 - srcImg.Height / 4 * Math.Cos(theta * (i))));
				}
			}

			//point
			if (p != null && p.Length > 0)
			{
				g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;

				//size

				int sizex = width;
				int sizey = height;
				if (randomSize)
				{
					sizex = sizey = 1 + Utility.Rand(rand, Math.Max(width, height));
				}

				//angle
				int angl = angle;

				int sp = spacing;
				int j = 0;
				// The first point is always stamped. After that a point is stamped once its
				// distance from the last stamped point j reaches the larger stamp size plus sp:
				// 40x40 with spacing 10 needs 50 pixels.
				for (int i = 0; i < p.Length; i++)
				{
					if (randomSpacing)
					{
						// With random spacing a new gap from 0 to 100 is drawn for every point
						// tested.
						sp = Utility.Rand(rand, 101);
					}
					if ((i == 0) || (MyMath.Pythagoras(p[i].X - p[j].X, p[i].Y - p[j].Y) >= Math.Max(width, height) + sp))
					{
						DrawShape(g, i, sizex, sizey, angl);
						if (randomSize)
						{
							sizex = sizey = 1 + Utility.Rand(rand, Math.Max(width, height));
						}
						j = i;
					}
				}
			}


			g.Dispose();
			g = null;

			return targetImg;
		}

		/// <summary>
		/// Draws into srcImg in place and adds at most one stamp. It replays the spacing walk over
		/// all of p, with sp chosen once per call, and draws only when the last point is itself a
		/// stamp position.
		/// </summary>
		public override void Apply(Bitmap srcImg, Bitmap orgImg)
		{
			Graphics g;

			if (CircularShape)
			{
				return;
			}

			//point
			if (p.Length > 0)
			{
				int j = 0;
				bool show = true;

				//size
				int sizex = width;
				int sizey = height;
				int sp = spacing;
				if (randomSpacing)
				{
					sp = Utility.Rand(rand, 101);
				}
				if (randomSize)
				{
					sizex = sizey = 1 + Utility.Rand(rand, Math.Max(width, height));
				}

				for (int i = 0; i < p.Length; i++)
				{
					if ((i == 0) || (MyMath.Pythagoras(p[i].X - p[j].X, p[i].Y - p[j].Y) >= Math.Max(width, height) + sp))
					{
						j = i;
						show = true;
					}
					else
					{
						show = false;
					}

				}

				if (show)
				{
					g = Graphics.FromImage(srcImg);
					g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;

					//angle
					int angl = angle;

					DrawShape(g, j, sizex, sizey, angl);

					g.Dispose();
					g = null;
				}
			}
		}
		/// <summary>
		/// Stamps at point i, restoring the border and gap colours when DrawShape replaced them
		/// with random ones.
		/// </summary>
		private void DrawShape(Graphics g, int i, int w, int h, int a)
		{
			//colors
			Color tempBorderColor = BorderColor;
			Color tempGapColor = GapColor;

			DrawShape(g, p[i].X, p[i].Y, w, h, a);
			if (randomBorderColor)
			{
				BorderColor = tempBorderColor;
				GapColor = tempGapColor;
			}
		}

		private void DrawShape(Graphics g, float x, float y, int w, int h, int a)
		{
			try
			{
                // The fill colour is picked per stamp: a random colour when RandomColor is set,
                // otherwise Color1.
                SolidBrush sb = new SolidBrush((randomColor) ? ColorSpace.PMS.RandomColor(rand) : Color1);
				if (randomBorderColor)
				{
                    BorderColor = ColorSpace.PMS.RandomColor(rand);
                    GapColor = ColorSpace.PMS.RandomColor(rand);
				}					

				if (randomAngle)
				{
					a = Utility.Rand(rand, 360);
				}

				// The shadow outline is moved by the shadow offset minus half the border and
				// shrunk by the border width. ShadowX 8 with border 2 gives dx = 7 and dw = -2.
				// With a zero border all four stay 0.
				float dx = 0, dy = 0, dw = 0, dh = 0;
				if (shadowPen != null)
				{
					shadowPen.Dispose();
					shadowPen = null;
				}
				if (shadow && (BorderWidth != 0))
				{
					shadowPen = (Pen)(brushPen.pen.Clone());
					shadowPen.Color = shadowColor;
					// With a gap colour in use the shadow outline is forced solid.
					if (brushPen.UseGapColor)
					{
						shadowPen.DashStyle = DashStyle.Solid;
					}
					dx = ShadowX - BorderWidth / 2;
					dy = ShadowY - BorderWidth / 2;
					dw = -BorderWidth;
					dh = -BorderWidth;
				}

				// Clip-art stamps return from this branch, so the shape branches below run only
				// when clip art is off.
				if (clipart)
				{
					GraphicsPath gp1;

					int clip = ClipArtIndex;
					if (randomShape)
					{
						clip = Utility.Rand(rand, clipArtItems.Count);
					}

					if (shadow)
					{
						// The shadow is drawn first so the stamp paints over it.
						gp1 = ShapeProvider.GetGraphicsPath(clipArtItems[clip].gp, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh, a);
						if (fill || (BorderWidth == 0))
						{
							g.FillPath(shadowBrush, gp1);
						}
						else if (shadowPen != null)
						{
							g.DrawPath(shadowPen, gp1);
						}
						gp1.Dispose();
						gp1 = null;
					}

					gp1 = ShapeProvider.GetGraphicsPath(clipArtItems[clip].gp, x - w / 2, y - h / 2, w, h, a);

					// A shape is filled when Fill is on or the border is zero. The border is
					// stroked whenever its width is non-zero, so both can apply.
					if (fill || (BorderWidth == 0))
					{
						g.FillPath(sb, gp1);
					}
					if (BorderWidth != 0)
					{
						brushPen.DrawPath(g, gp1);
					}

					gp1.Dispose();
					gp1 = null;
					return;
				}

				if (randomShape)
				{
					// Writes the shapeType field, so Type and Method afterwards report the last
					// random pick.
					shapeType = SHAPE_TYPE[Utility.Rand(rand, SHAPE_TYPE.Length)];
				}

				if (shapeType == ShapeType.Pie)
				{
					if (shadow)
					{
						if (fill || (BorderWidth == 0))
						{
							// The pie sweeps 315 degrees from start angle a, leaving a 45 degree
							// opening that rotates with the angle.
							g.FillPie(shadowBrush, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh, a, 315);

						}
						else if (shadowPen != null)
						{
							g.DrawPie(shadowPen, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh, a, 315);
						}
					}

					if (fill || (BorderWidth == 0))
					{
						g.FillPie(sb, x - w / 2, y - h / 2, w, h, a, 315);

					}
					if (BorderWidth != 0)
					{
						brushPen.DrawPie(g, x - w / 2, y - h / 2, w, h, a, 315);
					}
				}

				else
					if (shapeType == ShapeType.Sphere)
					{
						if (shadow)
						{
							if (fill || (BorderWidth == 0))
							{
								g.FillEllipse(shadowBrush, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh);
							}
							else if (shadowPen != null)
							{
								g.DrawEllipse(shadowPen, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh);
							}
						}

						if (fill || (BorderWidth == 0))
						{
							g.FillEllipse(sb, x - w / 2, y - h / 2, w, h);
						}
						if (BorderWidth != 0)
						{
							brushPen.DrawEllipse(g, x - w / 2, y - h / 2, w, h);
						}
					}
					else if ((curve) && (shapeType != ShapeType.Star) && (shapeType != ShapeType.Star6p) && (shapeType != ShapeType.Star9p) && (shapeType != ShapeType.Sphere))
					{
						if (shadow)
						{
							PointF[] points = ShapeProvider.GetShape(shapeType, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh, a, true);
							if (fill || (BorderWidth == 0))
							{
								g.FillClosedCurve(shadowBrush, points);
							}
							else if (shadowPen != null)
							{
								g.DrawClosedCurve(shadowPen, points);
							}
						}

						PointF[] points1 = ShapeProvider.GetShape(shapeType, x - w / 2, y - h / 2, w, h, a, true);
						if (fill || (BorderWidth == 0))
						{
							g.FillClosedCurve(sb, points1);

						}
						if (BorderWidth != 0)
						{
							brushPen.DrawClosedCurve(g, points1);
						}
					}
					else
					{
						if (shadow)
						{
							PointF[] points = ShapeProvider.GetShape(shapeType, x - w / 2 + dx, y - h / 2 + dy, w + dw, h + dh, a, false);
							if (fill || (BorderWidth == 0))
							{
								g.FillPolygon(shadowBrush, points);
							}
							else if (shadowPen != null)
							{
								g.DrawPolygon(shadowPen, points);
							}
						}

						PointF[] points1 = ShapeProvider.GetShape(shapeType, x - w / 2, y - h / 2, w, h, a, false);
						if (fill || (BorderWidth == 0))
						{
							g.FillPolygon(sb, points1);

						}
						if (BorderWidth != 0)
						{
							brushPen.DrawPolygon(g, points1);
						}
					}

				if (sb != null)
				{
					sb.Dispose();
					sb.Dispose();
					sb = null;
				}
			}
			catch { };
		}

		/// <summary>
		/// Derived from effectType. Setting it to false always selects ColorPencilClip.
		/// </summary>
		public bool CircularShape
		{
			get
			{
				return effectType == EffectType.CircularClip;
			}
			set
			{
				if (value)
				{
					this.effectType = EffectType.CircularClip;
				}
				else
				{
					this.effectType = EffectType.ColorPencilClip;
				}

			}
		}

		/// <summary>
		/// Position of Type in SHAPE_TYPE. An unknown type also yields 0, which is the same as the
		/// first entry.
		/// </summary>
		public int Method
		{
			get
			{
				for (int i = 0; i < SHAPE_TYPE.Length; i++)
				{
					if (shapeType == SHAPE_TYPE[i])
					{
						return i;
					}
				}
				return 0;
			}
		}
		public Point[] Points
		{
			set
			{
				p = value;
			}
		}

		public ShapeType Type
		{
			get
			{
				return shapeType;
			}
			set
			{
				shapeType = value;
			}
		}

		public bool Preview
		{
			set
			{
				preview = value;
			}
			get
			{
				return preview;
			}
		}

		public bool Curve
		{
			get
			{
				return curve;
			}
			set
			{
				curve = value;
			}
		}

		public int Width
		{
			set
			{
				width = value;
			}
			get
			{
				return width;
			}
		}

		public int Height
		{
			set
			{
				height = value;
			}
			get
			{
				return height;
			}
		}

		public int Spacing
		{
			set
			{
				spacing = value;
			}
			get
			{
				return spacing;
			}
		}

		/// <summary>
		/// Degrees. radangle holds the negated radians: 90 gives -π/2.
		/// </summary>
		public int Angle
		{
			set
			{
				angle = value;
				radangle = -2 * angle * Math.PI / 360;
			}
			get
			{
				return angle;
			}
		}
		public bool Antialias
		{
			get
			{
				return antialias;
			}
			set
			{
				antialias = value;
			}
		}

		public float BorderWidth
		{
			get
			{
				return brushPen.Width;
			}
			set
			{
				brushPen.Width = value;
			}
		}

		public bool Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		public Color BorderColor
		{
			get
			{
				return brushPen.Color;
			}
			set
			{
				// The alpha of the incoming colour is ignored and replaced by the opacity-derived
				// alpha.
				brushPen.Color = Color.FromArgb(GetAlpha(), value);
			}
		}

		public Color GapColor
		{
			get
			{
				return brushPen.GapColor;
			}
			set
			{
				brushPen.GapColor = Color.FromArgb(GetAlpha(), value.R, value.G, value.B);
			}
		}

		public override Color Color1
		{
			get
			{
				return info.Color1;
			}
			set
			{
				info.Color1 = Color.FromArgb(GetAlpha(), value.R, value.G, value.B);
			}
		}

		/// <summary>
		/// A percentage from 0 to 100; values outside that range are ignored. Each colour is
		/// re-assigned to itself so its setter rebuilds the alpha: 50 gives alpha 127 for the fill,
		/// border and gap colours.
		/// </summary>
		public int Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				if ((value >= 0) && (value <= 100))
				{
					opacity = value;

					info.Color1 = Color.FromArgb(GetAlpha(), info.Color1.R, info.Color1.G, info.Color1.B);
					BorderColor = BorderColor;
					GapColor = GapColor;
					ShadowColor = shadowColor;
				}
			}
		}

		public bool RandomSize
		{
			set
			{
				randomSize = value;
			}
			get
			{
				return randomSize;
			}
		}

		public bool RandomColor
		{
			set
			{
				randomColor = value;
			}
			get
			{
				return randomColor;
			}
		}

		public bool RandomBorderColor
		{
			set
			{
				randomBorderColor = value;
			}
			get
			{
				return randomBorderColor;
			}
		}

		public bool RandomAngle
		{
			set
			{
				randomAngle = value;
			}
			get
			{
				return randomAngle;
			}
		}

		public bool RandomSpacing
		{
			set
			{
				randomSpacing = value;
			}
			get
			{
				return randomSpacing;
			}
		}

		public bool Shadow
		{
			set
			{
				shadow = value;
			}
			get
			{
				return shadow;
			}
		}

		public int ShadowX
		{
			set
			{
				shadowX = value;
			}
			get
			{
				return shadowX;
			}
		}

		public int ShadowY
		{
			set
			{
				shadowY = value;
			}
			get
			{
				return shadowY;
			}
		}

		public Color ShadowColor
		{
			set
			{
				// Alpha scales by both percentages: shadowOpacity 25 at opacity 100 gives 63, and
				// at opacity 50 gives 31.
				shadowColor = Color.FromArgb((int)((double)shadowOpacity * (double)opacity * 255 / 10000), value.R, value.G, value.B);
				// The shadow brush is created on first use and recoloured afterwards.
				if (shadowBrush == null)
				{
					shadowBrush = new SolidBrush(shadowColor);
				}
				else
				{
					shadowBrush.Color = shadowColor;
				}
			}
			get
			{
				return shadowColor;
			}
		}

		public int ShadowOpacity
		{
			set
			{
				// Out-of-range values are ignored; a valid one re-applies the shadow colour to
				// refresh its alpha.
				if ((value >= 0) && (value <= 100))
				{
					shadowOpacity = value;
					ShadowColor = shadowColor;
				}
			}
			get
			{
				return shadowOpacity;
			}
		}

		private int GetAlpha()
		{
			// Integer percentage to a byte value: 100 gives 255 and 1 gives 2.
			return opacity * 255 / 100;
		}

		public override void Dispose()
		{
			// brushPen is set to null after disposal, so a second Dispose call does nothing.
			if (brushPen != null)
			{
				brushPen.Dispose();
				brushPen = null;
			}
		}
	}
}
