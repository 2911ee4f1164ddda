/*
 * Provides two pop-art filters for 32-bit ARGB bitmaps, and each one works on a clone of the input
 * image. PaintBucket reads the colour at a start point and builds a tolerance window for each
 * channel around it. It marks the matching pixels in pixelsChecked, either with a stack-driven
 * flood fill from the start point (local mode) or by scanning every pixel (global mode). It then
 * recolours the marked pixels with a solid colour, a brush pattern, an opacity blend, or
 * transparency. BlackMask turns every pixel black and sets its alpha to the inverse of the pixel's
 * luminosity.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	#region PaintBucket
	public class PaintBucket : Filter
	{
		/// <summary>
		/// Creates a PaintBucket object that replaces
		/// pixels on an Image with the specified pixel
		/// values in a scan line.
		/// </summary>
		/// <param name="pt">Coordinates where to start the fill.</param>
		/// <param name="color">Color for the PaintBucket</param>
		/// <param name="floodMode">Can be global or local.</param>
		/// <param name="toleranceARGB">Color tolerance for replaceing pixels.</param>
		/// <param name="opacity">Opacity of the PaintBucket (0-100).</param>
		/// <param name="makeTransparent">Sets whether the PaintBucket will make the modified pixels transparent.</param>
		public PaintBucket(Point pt, Color color, FloodModeType floodMode, int toleranceARGB, int opacity, bool makeTransparent)
		{
			// This constructor tags the filter as a painting bucket, so Apply goes on to recolour
			// the marked pixels.
			effectType = EffectType.PopArt_PaintBucket;
			StartPoint = pt;
            PaintColor = color;
			this.floodMode = floodMode;
			// All four channels share the same tolerance, and Apply widens each channel of the
			// sampled colour by this amount.
			tolerance[0] = toleranceARGB;
			tolerance[1] = toleranceARGB;
			tolerance[2] = toleranceARGB;
			tolerance[3] = toleranceARGB;
			transparent = makeTransparent;
			Opacity = opacity;
		}

		/// <summary>
		/// Creates a PaintBucket object that only marks
		/// the matching pixels of an Image in pixelsChecked.
		/// </summary>
		/// <param name="pt">Coordinates where to start the fill.</param>
		/// <param name="floodMode">Can be global or local.</param>
		/// <param name="toleranceARGB">Color tolerance for replaceing pixels.</param>
		public PaintBucket(Point pt, FloodModeType floodMode, int toleranceARGB)
		{
			// This constructor tags the filter as MoveHandleTool. Apply then only fills
			// pixelsChecked and disposes the bitmap it worked on, leaving the colour, brush and
			// opacity fields unused.
			effectType = EffectType.MoveHandleTool;
			StartPoint = pt;
			this.floodMode = floodMode;
			tolerance[0] = toleranceARGB;
			tolerance[1] = toleranceARGB;
			tolerance[2] = toleranceARGB;
			tolerance[3] = toleranceARGB;
		}
		
		public override void Init()
		{
		}

		public override IFilter Clone()
		{
			// Only tolerance[0] is passed because the constructors give all four entries the same
			// value. A clone is always built with the painting constructor, and it shares the same
			// brush reference.
			PaintBucket copy = new PaintBucket(StartPoint, PaintColor, floodMode, tolerance[0], Opacity, transparent);
			copy.brush = brush;
			return copy;
		}

		public override void Open(string file)
		{
		}

		public override string Save()
		{
			return "";
		}

		#region Properties
		public Brush aBrush
		{
			get
			{
				return brush;
			}

			set
			{
				brush = value;
			}
		}

		public Point StartPoint
		{
			get
			{
				return startPoint;
			}

			set
			{
				startPoint = value;
			}
		}

		public Color PaintColor
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		public int Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = value;
			}
		}

		#endregion

		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap bmp = (Bitmap)srcImg.Clone();

			// A start point outside the image returns the untouched clone, and pixelsChecked is
			// not rebuilt.
			if (this.startPoint.X < 0 || this.startPoint.X >= width ||
				this.startPoint.Y < 0 || this.startPoint.Y >= height)
				return bmp;

			// The pointer and stride are stored in fields so that LinearFloodFill4 and CheckPixel
			// can reach the pixels. They stay meaningful only until UnlockBits runs.
			BitmapData bmData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			PaintBucket pntbkt = this;
			pntbkt.scan0 = (byte*) bmData.Scan0.ToPointer();
			this.stride = bmData.Stride;
			// Each pixel takes 4 bytes in B, G, R, A order, so p[2] is red and p[3] is alpha.
			byte* p = scan0 + stride * startPoint.Y + 4 * this.startPoint.X;
			Color trgc = Color.FromArgb(p[3], p[2], p[1], p[0]);

			// Builds an inclusive window for each channel. For example, a sampled red of 100 with
			// tolerance 10 accepts red values from 90 through 110, and bounds may fall below 0 or
			// above 255.
			this.mincolor[0] = trgc.R - this.tolerance[0];
			this.mincolor[1] = trgc.G - this.tolerance[1];
			this.mincolor[2] = trgc.B - this.tolerance[2];
			this.mincolor[3] = trgc.A - this.tolerance[3];
			this.maxcolor[0] = trgc.R + this.tolerance[0];
			this.maxcolor[1] = trgc.G + this.tolerance[1];
			this.maxcolor[2] = trgc.B + this.tolerance[2];
			this.maxcolor[3] = trgc.A + this.tolerance[3];
			// Every cell starts at 0, meaning not visited. The fill writes 1 for a checked pixel
			// that did not match and 2 for a matching pixel, and the later passes recolour only
			// cells holding 2.
			this.pixelsChecked = new byte[width + 1, height + 1];

			if (floodMode == FloodModeType.Local) 
			{
				this.bmpsize = new Size(width, height);
				this.LinearFloodFill4(this.startPoint.X, this.startPoint.Y);
			} 
			else 
			{
				// Global mode relocks the bitmap and scans every pixel, so matching pixels that
				// are not connected to the start point are marked too.
				bmp.UnlockBits(bmData);
				bmData = bmp.LockBits(new Rectangle(0, 0, width, height), 
					ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				// The stride can exceed width*4. diff skips the padding bytes at the end of each
				// row.
				int diff = bmData.Stride - width * 4;
				byte* pBmp = (byte*) bmData.Scan0.ToPointer();
				int i;
				int j;

				for (i = 0; i < height; ++i) 
				{
					for (j = 0; j < width; ++j) 
					{
						if (this.CheckPixel(pBmp) != false) 
							this.pixelsChecked[j, i] = 2;
						
						pBmp += 4;
					}
					pBmp+= diff;
				}
			}
			bmp.UnlockBits(bmData);

			// The marking-only variant keeps nothing of the image. The caller is left with
			// pixelsChecked.
			if (this.effectType == EffectType.MoveHandleTool)
			{
				Utility.DisposeImage(ref bmp);
			}
			else if (this.brush == null || this.transparent != false) 
			{
				// This pass runs when there is no brush or when transparency is requested, so it
				// recolours from the solid colour or clears alpha.
				bmData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, 
					PixelFormat.Format32bppArgb);
				int diff = bmData.Stride - width * 4;
				byte* pBmp = (byte*) bmData.Scan0.ToPointer();
				int i;
				int j;

				for (i = 0; i < height; ++i) 
				{
					for (j = 0; j < width; ++j) 
					{	
						// Transparency takes precedence and zeroes only alpha. At opacity 100 the
						// paint colour replaces the pixel; otherwise each channel is a weighted
						// average. For example, opacity 40, paint red 200 and pixel red 100 give
						// (40*200+60*100)/100 = 140.
						if (pixelsChecked[j, i] == 2) 
						{
							if (this.transparent != false) 
							{
								*(pBmp + 3) = 0;
							} 
							else if (this.opacity == 100) 
							{
								*(pBmp + 2) = (byte) this.color.R;
								*(pBmp + 1) = (byte) this.color.G;
								*pBmp       = (byte) this.color.B;
								*(pBmp + 3) = (byte) this.color.A;
							} 
							else 
							{
								*(pBmp + 2) = (byte)((this.opacity * this.color.R + (100 - this.opacity) * *(pBmp + 2)) / 100);
								*(pBmp + 1) = (byte)((this.opacity * this.color.G + (100 - this.opacity) * *(pBmp + 1)) / 100);
								*pBmp       = (byte)((this.opacity * this.color.B + (100 - this.opacity) * *pBmp	   ) / 100);
								*(pBmp + 3) = (byte)((this.opacity * this.color.A + (100 - this.opacity) * *(pBmp + 3)) / 100);
							}
						}
						pBmp += 4;
					}
					pBmp += diff;
				}
				bmp.UnlockBits(bmData);
			} 
			else 
			{
				// Fills a same-size copy entirely with the brush, so that each marked pixel can
				// take the brush colour from the same position. The same transparency and opacity
				// rules then apply.
				Bitmap bmpclone = (Bitmap) srcImg.Clone();
				Graphics ges = Graphics.FromImage(bmpclone);
				ges.FillRectangle(this.brush, 0, 0, width, height);
				ges.Dispose();
				ges = null;
				bmData = bmp.LockBits(new Rectangle(0, 0, width, height), 
					ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				BitmapData cdata = bmpclone.LockBits(new Rectangle(0, 0, width, height), 
					ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int diff = cdata.Stride - width * 4;
				byte* pcBmp = (byte*) cdata.Scan0.ToPointer();
				byte* pBmp = (byte*) bmData.Scan0.ToPointer();
				int i;
				int j;

				for (i = 0; i < height; ++i) 
				{
					for (j = 0; j < width; ++j) 
					{	
						if (this.pixelsChecked[j, i] == 2) 
						{
							if (this.transparent != false) 
							{
								*(pBmp + 3) = 0;
							} 
							else if (this.opacity == 100) 
							{
								*(pBmp + 2) = *(pcBmp + 2);
								*(pBmp + 1) = *(pcBmp + 1);
								*pBmp       = *(pcBmp    );
								*(pBmp + 3) = *(pcBmp + 3);
							} 
							else 
							{
								*(pBmp + 2) = (byte)((this.opacity * *(pcBmp + 2) + (100 - this.opacity) * *(pBmp + 2)) / 100);
								*(pBmp + 1) = (byte)((this.opacity * *(pcBmp + 1) + (100 - this.opacity) * *(pBmp + 1)) / 100);
								*pBmp       = (byte)((this.opacity * *(pcBmp    ) + (100 - this.opacity) * *(pBmp    )) / 100);
								*(pBmp + 3) = (byte)((this.opacity * *(pcBmp + 3) + (100 - this.opacity) * *(pBmp + 3)) / 100);
							}
						}
						pcBmp += 4;
						pBmp += 4;
					}
					pcBmp += diff;
					pBmp += diff;
				}
				bmp.UnlockBits(bmData);
				bmpclone.UnlockBits(cdata);
				// The brush copy is only a colour source and is released once it is read.
				Utility.DisposeImage(ref bmpclone);
			}
			return bmp;
		}

		/// <summary>
		/// Extends from (x, y) in all four directions until a pixel fails CheckPixel, then continues
		/// from unvisited neighbours of the row span and of the column span. Pending neighbours are
		/// kept on a heap-allocated stack, so large regions do not deepen the call stack.
		/// </summary>
		private unsafe void LinearFloodFill4(int x, int y) 
		{
			// Points waiting to be expanded are kept here. Every pushed point is already marked 2,
			// so no point is pushed twice.
			Stack<Point> pending = new Stack<Point>();
			pending.Push(new Point(x, y));
			while (pending.Count > 0)
			{
			Point next = pending.Pop();
			x = next.X;
			y = next.Y;
			byte* rowPtr = scan0 + stride * y + 4 * x;

			// The popped pixel was either the start point or passed CheckPixel when it was pushed.
			pixelsChecked[x, y] = 2;

			int xpos = x;
			byte* pixPtr = rowPtr;
			// Walks left until a pixel fails, which is marked 1, or until a visited pixel is
			// reached. For example, from x=5 with columns 4 and 3 matching and column 2 failing,
			// the loop stops at 2 and the increment leaves xpos at 3, the leftmost matched column.
			while (--xpos >= 0 && this.pixelsChecked[xpos, y] <= 0) 
			{
				pixPtr -= 4;
				if (this.CheckPixel(pixPtr) != false) 
					this.pixelsChecked[xpos, y] = 2;
				else
				{
					this.pixelsChecked[xpos, y] = 1;
					break;
				}
			}
			++xpos;

			int zpos = x;
			pixPtr = rowPtr;
			// Walks right in the same way, bounded by the width, and zpos ends on the rightmost
			// matched column.
			while (++zpos < bmpsize.Width && this.pixelsChecked[zpos, y] <= 0) 
			{
				pixPtr += 4;
				if (this.CheckPixel(pixPtr) != false) 
					this.pixelsChecked[zpos, y] = 2;
				else
				{
					this.pixelsChecked[zpos, y] = 1;
					break;
				}
			}
			--zpos;

			int ypos = y;
			pixPtr = rowPtr;
			while (--ypos >= 0 && this.pixelsChecked[x, ypos] <= 0) 
			{
				// Vertical moves rebuild the pointer from the stride, because rows are not 4 bytes
				// apart.
				pixPtr = scan0 + stride * ypos + 4 * x;
				if (this.CheckPixel(pixPtr) != false) 
					this.pixelsChecked[x, ypos] = 2;
				else
				{
					this.pixelsChecked[x, ypos] = 1;
					break;
				}
			}
			++ypos;

			int wpos = y;
			pixPtr = rowPtr;
			while (++wpos < bmpsize.Height && this.pixelsChecked[x, wpos] <= 0) 
			{
				pixPtr = scan0 + stride * wpos + 4 * x;
				if (this.CheckPixel(pixPtr) != false) 
					this.pixelsChecked[x, wpos] = 2;
				else
				{
					this.pixelsChecked[x, wpos] = 1;
					break;
				}
			}
			--wpos;

			int i;
			// Checks the unvisited cells directly above and below the horizontal span. Matches are
			// marked and pushed so that their own runs are expanded later.
			for (i = xpos; i <= zpos; i++) 
			{
				if (y > 0 && this.pixelsChecked[i, y - 1] == 0) 
				{
					if (this.CheckPixel(scan0 + stride*(y - 1) + 4*i) != false)
					{
						this.pixelsChecked[i, y - 1] = 2;
						pending.Push(new Point(i, y - 1));
					}
					else				
						this.pixelsChecked[i, y - 1] = 1;
				}
				if (y < bmpsize.Height - 1 && this.pixelsChecked[i, y + 1] == 0) 
				{
					if (this.CheckPixel(scan0 + stride*(y + 1) + 4*i) != false)
					{
						this.pixelsChecked[i, y + 1] = 2;
						pending.Push(new Point(i, y + 1));
					}
					else				
						this.pixelsChecked[i, y + 1] = 1;
				}
			}
			// Does the same for the cells left and right of the vertical span through x.
			for (i = ypos; i <= wpos; i++) 
			{
				if (x > 0 && this.pixelsChecked[x - 1, i] == 0) 
				{
					if (this.CheckPixel(scan0 + stride*i + 4*(x - 1)) != false)
					{
						this.pixelsChecked[x - 1, i] = 2;
						pending.Push(new Point(x - 1, i));
					}
					else								
						this.pixelsChecked[x - 1, i] = 1;
				}
				if (x < bmpsize.Width - 1 && this.pixelsChecked[x + 1, i] == 0) 
				{
					if (this.CheckPixel(scan0 + stride*i + 4*(x + 1)) != false)
					{
						this.pixelsChecked[x + 1, i] = 2;
						pending.Push(new Point(x + 1, i));
					}
					else								
						this.pixelsChecked[x + 1, i] = 1;
				}
			}
			}
		}

		/// <summary>
		/// Compares a pixel against the window built in Apply, reading bytes in B, G, R, A order.
		/// </summary>
		private unsafe bool CheckPixel(byte* ptr) 
		{
			// A nearly transparent pixel (alpha 0 or 1) matches regardless of colour when the
			// window's lower alpha bound is 1 or less. For example, sampling a transparent pixel
			// lets every transparent pixel match.
			if (*(ptr + 3) <= 1 && this.mincolor[3] <= 1)
				return true;
			if (*(ptr + 2) < this.mincolor[0] || *(ptr + 2) > this.maxcolor[0])
				return false;
			if (*(ptr + 1) < this.mincolor[1] || *(ptr + 1) > this.maxcolor[1])
				return false;
			if (*ptr 	   < this.mincolor[2] || *ptr 	   > this.maxcolor[2])
				return false;
			if (*(ptr + 3) < this.mincolor[3] || *(ptr + 3) > this.maxcolor[3])
				return false;
			return true;
		}

#region Private Member Variables
		/// <summary>
		/// White is the paint colour used when no colour is given.
		/// </summary>
		private Color color = Color.White;
		private Point startPoint;
		private int[] tolerance = new int[4];
		private int[] mincolor = new int[4];
		private int[] maxcolor = new int[4];
		private Brush brush;
		private FloodModeType floodMode;
		/// <summary>
		/// Indexed [x, y], and Apply sizes it one larger than the image in each direction. The
		/// result stays readable after Apply returns.
		/// </summary>
		public byte[,] pixelsChecked;
		private Size bmpsize;
		private bool transparent;
		/// <summary>
		/// Points into the bitmap locked by Apply and is valid only while that lock is held.
		/// </summary>
		private unsafe byte* scan0;
		private int stride;
#endregion
	}
	#endregion

	#region BlackMask
	/// <summary>
	/// Produces a black silhouette whose opacity follows darkness: bright pixels become see-through
	/// and dark pixels stay opaque.
	/// </summary>
	public class BlackMask : Filter
	{
		public override void Init()
		{
			effectType = EffectType.PopArt_BlackMask;
		}

		public override IFilter Clone()
		{
			return new BlackMask();
		}

		public override void Open(string file)
		{
		}

		public override string Save()
		{
			return "";
		}

		/// <summary>
		/// Init sets the effect type, so each construction path tags the filter.
		/// </summary>
		public BlackMask()
		{
			Init();
		}

		//**********************************
		//Black Mask
		//*********************************
		public override unsafe System.Drawing.Bitmap Apply(System.Drawing.Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			System.Drawing.Bitmap dstImg = (System.Drawing.Bitmap)srcImg.Clone();
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			//load the source data
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Number of padding bytes after each row's width*4 pixel bytes.
			int scanline = srcData.Stride - width * 4;
			byte* p;
			byte* q;

			int x, y;
			byte lum;

			p = (byte*)srcData.Scan0.ToPointer();
			q = (byte*)dstData.Scan0.ToPointer();

			for (y = 0; y < height; ++y)
			{
				for (x = 0; x < width; ++x)
				{
					//calculate luminosity
					lum = (byte)(0.2125f * p[2] + 0.7154f * p[1] + 0.0721f * p[0]);
					// The weights sum to 1.0, so lum stays within 0 to 255. White gives lum near
					// 255, and black gives 0.
					lum = (byte)Math.Min(255, Math.Max(0, (int)lum));

					// The colour channels are zeroed and alpha is set to 255 - lum. For example, a
					// black source pixel becomes fully opaque black, while white becomes almost
					// fully transparent.
					q[3] = (byte)(255 - lum);
					q[2] = 0;
					q[1] = 0;
					q[0] = 0;

					p += 4;
					q += 4;
				}
				p += scanline;
				q += scanline;
			}

			//Release and return the result bitmap
			dstImg.UnlockBits(dstData);
			// Both locks are released before returning so that neither bitmap stays locked.
			srcImg.UnlockBits(srcData);

			return dstImg;
		}
	}
	#endregion
}
