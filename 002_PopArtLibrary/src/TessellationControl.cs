namespace PopArtLibrary
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;
	using FotoviewLibrary;
	using System.Drawing.Imaging;

	/// <summary>
	/// Tile grid coloured with the mouse. colors is indexed [column, row]. Squares use size x size
	/// entries; triangles and hexagons use 4*size columns by 2*size rows.
	/// </summary>
	public class TessellationControl: System.Windows.Forms.Control
	{
		//*** field of the TessellationControl class
		//
		public const int MAX_SIZE = 40;

		//*** private fields
		//
		private int size = 4; //number of tiles per row/column, initially 4
		public Color[,] colors = new Color[MAX_SIZE, MAX_SIZE];
		public int tool; //0 = pencil, 1 = paint bucket
		public EffectType effectType = EffectType.Triangle; //line added 02Aug2012
		private bool down;
		private Color leftColor = Color.Black;
		private Color rightColor = Color.White;
		private System.Windows.Forms.Cursor cursorPencil;
		private System.Windows.Forms.Cursor cursorPaintBucket;
		private System.ComponentModel.IContainer components = null;

		//*** events
		//
		public event System.EventHandler ValuesChanged;

		public TessellationControl(IContainer container) //Jul2017
		{
			// The container takes over disposing the control. A null container throws here.
			container.Add(this);
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			new SortTabIndex().Sort(this);
			//set double buffering
			this.SetStyle(
				ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);

			//inmitialize the colors array
			for(int i = 0; i < TessellationControl.MAX_SIZE; i++)
				for(int j = 0; j < TessellationControl.MAX_SIZE; j++)
					this.colors[i, j] = Color.White;
			cursorPencil = Settings.CURSOR_PENCIL;
			cursorPaintBucket = Settings.CURSOR_PAINTBUCKET;
		} //TessellationControl

		public int TileSize
		{
			get { return this.size; }
			set
			{
				// Values outside 1..MAX_SIZE are ignored. colors is kept, so growing the grid
				// again shows the earlier colours.
				if(value > 0 && value <= TessellationControl.MAX_SIZE)
				{
					this.size = value;
					Invalidate();
				}
			}
		}
		public Color LeftColor { get { return this.leftColor; } set { this.leftColor = value; } }
		public Color RightColor { get { return this.rightColor; } set { this.rightColor = value; } }

		//*** methods of the TessellationControl class
		//
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;

			//because triangles need to be drawn all the time to update the mouse clicked color
			if(effectType == EffectType.Triangle) PaintTriangles(g);
			else if(effectType == EffectType.Square) PaintSquares(g);
			else if(effectType == EffectType.Hexagon) PaintHexagons(g);
		} //OnPaint
		//
		private void PaintTriangles(Graphics g) //added 02Aug2012
		{
			try
			{
				Rectangle rect = this.ClientRectangle;
				//
				//add some visual separation from the other controls
				//
				ControlPaint.DrawBorder3D(g,rect,Border3DStyle.Sunken);
				//
				//now invoke the tilling method with the necesary arguments
				//
				SolidBrush brush = new SolidBrush(Color.White);
				Pen pen    = new Pen(Color.LightGray,1);
				PointF p = new PointF(rect.X + 2, rect.Top + rect.Height / 2); //first center, on the left
				// Example: width 204, size 4 gives 200 / 17 = 11. UpdateColors uses the same
				// expression for hit-testing, so both must change together.
				int tileSide = (rect.Width - 4) / (4 * this.size + 1);
				Tessellation.DrawTriangle(g, brush, pen, this.colors, p, tileSide, this.size);
				//
				//dispose remaining resources
				//
				brush.Dispose();
				pen.Dispose();
			} //try
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		} //PaintTriangles
		private void PaintSquares(Graphics g) //added 02Aug2012
		{
			try
			{
				Rectangle rect = this.ClientRectangle;
				//
				//add some visual separation from the other controls
				//
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
				//
				//first clear the client rectangle
				//
				float x = (rect.Width - 4) / Math.Max(1, this.size);
				float y = (rect.Height - 4) / Math.Max(1, this.size);
				SolidBrush brush = new SolidBrush(Color.White);
				g.FillRectangle(Brushes.White, rect.X + 2, rect.Y + 2, this.size * x, this.size * y); 
				//
				//now draw all the color squares
				//
				int i, j;
				Color c;
				for(i = 0; i < this.size; i++)
				{
					for(j = 0; j < this.size; j++)
					{
						c = this.colors[i, j];
						// The area is already filled white, so white tiles are skipped. Alpha is
						// not compared.
						if(!(c.R == 255 && c.G == 255 && c.B == 255))
						{
							brush.Color = c;
							g.FillRectangle(brush, rect.X + 2 + i * x, rect.Y + 2 + j * y, x, y);
						}
					}
				}
				//
				//now dispose the brush
				//
				brush.Dispose();
				//
				//now draw the squares
				//
				Pen pen    = new Pen(Color.LightGray,1);
				for(i = 0; i < this.size; i++) 
				{
					g.DrawLine(pen, rect.X + 2 + i * x, rect.Top + 2, rect.X + 2 + i * x, rect.Bottom - 2);
				}
				for(j = 0; j < this.size; j++) 
				{
					g.DrawLine(pen, rect.Left + 2, rect.Y + 2 + j * y, rect.Right - 2, rect.Y + 2 + j * y);
				}
				pen.Dispose();
			}
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		} //PaintSquares
		private void PaintHexagons(Graphics g) //added 02Aug2012
		{
			try
			{
				Rectangle rect = this.ClientRectangle;
				//
				//add some visual separation from the other controls
				//
				ControlPaint.DrawBorder3D(g,rect,Border3DStyle.Sunken);
				//
				//now invoke the tilling method with the necesary arguments
				//
				SolidBrush brush = new SolidBrush(Color.White);
				Pen pen    = new Pen(Color.LightGray,1);
				PointF p = new PointF(rect.X + 2, rect.Top + rect.Height / 2); //first center, on the left
				int d = (rect.Width - 4) / (4 * this.size);
				Tessellation.DrawHexagon(g, brush, pen, colors, p, d, this.size);
				//
				//dispose remaining resources
				//
				brush.Dispose();
				pen.Dispose();
			} //try
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		} //PaintHexagons
		//
		private void SquaresControl_SizeChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}
		public void RefreshSquaresControl()
		{
			Invalidate();
		}
		private void SquaresControl_MouseDown(object sender, MouseEventArgs e)
		{
			// Capture keeps mouse moves arriving while dragging outside the control. Points that
			// fall outside are rejected in the overload.
			this.Capture = true;
			this.down = true;
			UpdateColors(e);
		}
		private void SquaresControl_MouseUp(object sender, MouseEventArgs e)
		{
			this.Capture = false; 
			this.down = false;
		}
		private void SquaresControl_MouseMove(object sender, MouseEventArgs e)
		{
			if(this.down) UpdateColors(e);
		}
		private void UpdateColors(MouseEventArgs e)
		{
			Rectangle rect = this.ClientRectangle;
			try
			{
				if(effectType == EffectType.Triangle)
				{
					Point p = Tessellation.GetTriangleColorIndex(new PointF(rect.X + 2, rect.Top + rect.Height / 2), new Point(e.X, e.Y), (rect.Width - 4) / (4 * this.size + 1), this.size);
					UpdateColors(p, 4 * this.size, 2 * this.size, e);
				}
				else if(effectType == EffectType.Square)
				{
					// Integer division truncates toward zero, so points just left of or above the
					// grid still map to tile 0.
					UpdateColors(new Point((e.X - 2) * this.size / (rect.Width - 4), (e.Y - 2) * this.size / (rect.Height - 4)), this.size, this.size, e);
				}
				else if(effectType == EffectType.Hexagon)
				{
					Point p = Tessellation.GetHexagonColorIndex(new PointF(rect.X + 2, rect.Top + rect.Height / 2), new Point(e.X, e.Y), (rect.Width - 4) / (4 * this.size), this.size);
					UpdateColors(p, 4 * this.size, 2 * this.size, e);
				}
			} //try
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		} //UpdateColors
		//
		private unsafe void UpdateColors(Point p, int w, int h, MouseEventArgs e)
		{
			try
			{
				// Checked against the grid in use (w x h), not the whole array.
				if(p.X < 0 || p.Y < 0 || p.X > w - 1 || p.Y > h - 1) return;
				Color value = colors[p.X , p.Y];
				Color dst = (e.Button == MouseButtons.Right ? this.rightColor : this.leftColor);
				// Clicking a tile that already has the colour does nothing and raises no event.
				// Alpha is ignored.
				if(value.R != dst.R || value.G != dst.G || value.B != dst.B) //added 08Aug2012 only if not the same clicked color
				{
					// Tool 0 sets one tile. Any other value runs the paint bucket.
					if(tool == 0) colors[p.X , p.Y] = dst;
					else
					{
						//create a source image from the tiles
						Bitmap src = MyImage.NewImage(w, h, colors[0, 0], 180f, 180f);
						BitmapData dataSrc = src.LockBits(new Rectangle(0, 0, w, h),
							ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
						//point to the 32 bits per pixel
						int skipS = dataSrc.Stride - w * 4; byte* ptrS = (byte*)dataSrc.Scan0.ToPointer();
						int y, x;
						Color color;
						for(y = 0; y < h; y++)
						{
							for(x = 0; x < w; x++)
							{
								color = colors[x, y];
								*(ptrS + 2) = color.R; // red
								*(ptrS + 1) = color.G; // green
								*(ptrS    ) = color.B; // blue
								//to next pixel
								ptrS += 4;
							}
							ptrS += skipS;
						}
						//unlock bits
						src.UnlockBits(dataSrc);
						//apply a paintbucket at the given point
						PaintBucket paintBucket = new PaintBucket(p, dst, FloodModeType.Explicit, 0, 100, false);
						paintBucket.Apply(ref src);
						//
						//now copy arrange remove the clicked color information
						//
						dataSrc = src.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
						//point to the 32 bits per pixel
						skipS = dataSrc.Stride - w * 4; ptrS = (byte*)dataSrc.Scan0.ToPointer();
						for(y = 0; y < h; y++)
						{
							for(x = 0; x < w; x++)
							{
								// The whole grid is rebuilt from the bitmap, and every tile gets
								// full alpha.
								colors[x, y] = Color.FromArgb(*(ptrS + 2), *(ptrS + 1), *(ptrS));
								//to next pixel
								ptrS += 4;
							}
							ptrS += skipS;
						}
						//unlock bits and dispose source image
						src.UnlockBits(dataSrc);
						Utility.DisposeImage(ref src);
					}
					// Repainted before ValuesChanged is raised, so handlers see the new state on
					// screen.
					Refresh();
					Utility.RaiseEvent(this, ValuesChanged);
				}
			} //try
			catch(Exception ex) { MyMsgBox.ErrorBoxDev(this, ex); }
		} //UpdateColors
		//
		private void SquaresControl_MouseEnter(object sender, System.EventArgs e)
		{
			// With no custom cursor, or a tool other than 0 or 1, the current cursor is kept.
			if(this.tool == 0 && cursorPencil != null) //pencil and Not WINDOWS
				Cursor = cursorPencil;
			else if(this.tool == 1 && cursorPaintBucket != null) //paint bucket and Not WINDOWS
				Cursor = cursorPaintBucket;
		}
		private void SquaresControl_MouseLeave(object sender, System.EventArgs e)
		{
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.MouseLeave += new System.EventHandler(this.SquaresControl_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseUp);
			this.MouseEnter += new System.EventHandler(this.SquaresControl_MouseEnter);
			this.ResumeLayout(false);

		}
		#endregion
	} //TessellationControl

	/// <summary>
	/// Abastract class for all brushes
	/// </summary>
	public abstract class BasicBrush : Filter
	{
		//*** public field of this abstract class
		//
		public HatchStyle hatchStyle;

		//*** private fields of this class
		//
		protected Rectangle size;//area to fill
		protected bool start; //is the first point in a series of points
		protected int count; //operation count
		protected bool randomColors = false; 
		protected double[,,] defmap;
		protected double[,] factors;

		//*** methods of the abstract class
		//
		public override void Init()
		{
		}

		//*** private properties of the class
		//
		protected  bool ellipse = true; //true:circular round/square/, false:linear round/square
		protected int hardness = 100; //lineal round hardness or square/linear chance/width //changed 13May2012
		protected int tolerance = 10; //color tolerance when mixing colors
		protected Color color = Color.White; //initial color, in blending to smoothen gradients
		public Color foreColor = Color.Black, backColor = Color.White;
		public bool solid = true; //draw solid or hatched
		protected Brush brush = new SolidBrush(Color.Black); //or HatchBrush

		//*** construnctor(s)/destructor
		//
		public BasicBrush(bool e, int h, int t, Color c)
		{
			// An overriding Init runs before the derived constructor body. The settings below then
			// replace anything Init set.
			Init();
			Ellipse = e;
			Hardness = h;
			Tolerance = t;
			StartColor = c;
		}

		//*** properties of the class
		//
		public bool Start { get { return start; } set { start = value; count = 0; prevX = prevY = -1; } }
		/// <summary>
		/// factors depends on hardness, fill size and ellipse. Changing any of them clears it.
		/// </summary>
		public int Hardness { get { return hardness; } set { if(hardness != value) factors = null; hardness = value; } }
		/// <summary>
		/// Only width and height count. Moving the rectangle keeps factors.
		/// </summary>
		public Rectangle FillSize { get { return size; } set { if (value.Width != size.Width || value.Height != size.Height) factors = null; size = value; } }
		public bool Ellipse { get { return ellipse; } set { factors = null; ellipse = value; } }
		public int Tolerance { get { return tolerance; } set { tolerance = value; } }
		public Color StartColor { get { return color; } set { color = value; } }
		public bool RandomColors { get { return this.randomColors; } set { this.randomColors = value; } } 

		//*** methods of the class
		//
		public void SetColors(Color foreColor, Color backColor, bool solid, HatchStyle hatchStyle)
		{
			this.foreColor = foreColor;
			this.backColor = backColor;
			this.solid = solid;
			this.hatchStyle = hatchStyle;
			// The old brush is disposed before its replacement. brush is a SolidBrush when solid,
			// otherwise a HatchBrush.
			if(brush != null) { brush.Dispose(); brush = null; }
			if(solid) brush = new SolidBrush(foreColor);
			else brush = new HatchBrush(hatchStyle, foreColor, backColor);
		} //SetColors

		//*** the class fields
		//
		protected int prevX = -1, prevY = -1; //to interpolate lines
	}
}
