/*
 * Surrounds the image with a decorative frame assembled from eight embedded image pieces per frame
 * number. GetFrame loads the pieces for the chosen number (Int1) on first use, composes them into
 * one frame, and caches a landscape copy and a 90° rotated copy. Apply picks the copy matching the
 * source's orientation, scales it so its border lengths map onto the source size, and draws the
 * source inside. The caches belong to the instance, so a Clone starts with empty ones.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class PictureFrame : Filter
	{
		/// <summary>
		/// Sizes both cache arrays and sets the upper bound of the frame-number parameter, 0 to 32.
		/// </summary>
		public static int FRAME_COUNT = 33;

		/// <summary>
		/// Eight pieces per frame as laid out by GetFrame: 0–2 form the top row, 3 and 4 sit at the
		/// left and right of the middle band, and 5–7 form the bottom row.
		/// </summary>
		Bitmap[,] pic = new Bitmap[FRAME_COUNT, 8];
		/// <summary>
		/// Slot 0 holds the landscape (width ≥ height) frame and slot 1 the other orientation. A
		/// null slot 0 means the frame has not been built yet.
		/// </summary>
		Bitmap[,] frames = new Bitmap[FRAME_COUNT, 2];

		public PictureFrame() 
		{
			for (int i=0; i<pic.GetLength(0); i++)
			{
				frames[i,0] = null;
				frames[i,1] = null;
			}
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.frametype;
			info = new FilterInfo(effectType, false, true, true,
				new IntParameter(LanguageItem.frame, 0, 0, FRAME_COUNT-1, LanguageItem.number, ""));	
		}
		
		public override IFilter Clone()
		{
			return info.Clone(new PictureFrame());
		}

		public override int GetParamCount()
		{
			return FRAME_COUNT;
		}

		public override void SetParam(int index)
		{
			info.Int1 = index;
		}

		public int Index
		{
			get { return info.Int1; }
			set { info.Int1 = value; }
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg = null;

			Bitmap frame = GetFrame(srcImg.Width, srcImg.Height);

			if (frame != null)
			{
				int index = info.Int1;

				int borderX, borderY;
				// Gives the larger of the top-edge width and the left-edge height to the source's
				// longer side, matching the cached frame that was rotated to that orientation.
				if (srcImg.Width >= srcImg.Height)
				{
					borderX = Math.Max(pic[index,1].Width, pic[index,3].Height);
					borderY = Math.Min(pic[index,1].Width, pic[index,3].Height);
				}
				else
				{
					borderX = Math.Min(pic[index,1].Width, pic[index,3].Height);
					borderY = Math.Max(pic[index,1].Width, pic[index,3].Height);
				}

				// Each frame pixel is scaled by source size over border length. With a 400 px top
				// edge and a 300 px left edge, an 800×600 source scales by 2 in both directions,
				// so a 50×50 corner gives an offset of 100,100.
				int offsetX = pic[index,0].Width*srcImg.Width/borderX;
				int offsetY = pic[index,0].Height*srcImg.Height/borderY;
				int frameW = frame.Width*srcImg.Width/borderX;
				int frameH = frame.Height*srcImg.Height/borderY;

				// The frame is resized two pixels smaller than computed and the source is drawn
				// one pixel up and left of the scaled corner, so both are shifted by the same
				// pixel.
				dstImg = (new Resize(frameW-2, frameH-2, InterpolationMode.HighQualityBicubic)).Apply(frame);

				// Copies the source DPI so the framed result carries the same resolution metadata.
				dstImg.SetResolution(srcImg.HorizontalResolution, srcImg.VerticalResolution);

				Graphics g = Graphics.FromImage(dstImg);
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.DrawImage(srcImg, offsetX-1, offsetY-1, srcImg.Width, srcImg.Height);
				g.Dispose();
			}
			else
				dstImg = (Bitmap)srcImg.Clone();

			return ApplyBrush(srcImg, dstImg);
		}


		private Bitmap GetFrame(int width, int height)
		{
			int index = info.Int1;

			if (frames[index, 0] == null)	// load
			{
				for (int j=0; j<pic.GetLength(1); j++)
				{
					try {
					// The resource name is built from the frame number and piece numbers 1–8.
					// Frames 12 and 32 are JPEG files, all others GIF. A failed load is reported
					// and leaves that piece null.
					pic[index,j] = MyImage.FromResource(Assembly.GetExecutingAssembly(), "PopArtLibrary.Resources.Frames.WRM"+index+".pic"+(j+1)+(index==12 || index==32? ".jpg" : ".gif"));
					} catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
				}

				int sizeX=0, sizeY=0;
				// Pieces 0, 1, 2, 3 and 5 are read before the cache slot is set, so if one of them
				// is null the slot stays null and the next call tries loading again.
				try {
				for (int j=0; j<pic.GetLength(1); j++)
				{
					// The frame width is the sum of the top row's widths, and its height is the
					// sum of the left column's heights.
					if (j==0 || j==1 || j==2)
						sizeX += pic[index,j].Width;
					if (j==0 || j==3 || j==5)
						sizeY += pic[index,j].Height;
				}		

				frames[index,0] = MyImage.NewImage(sizeX, sizeY, 180, 180);

				Graphics g = Graphics.FromImage(frames[index,0]);

				int ix=0,iy=0;
				for (int j=0; j<pic.GetLength(1); j++)
				{
					Bitmap pc = pic[index,j];
					if (j==0 || j==3 || j==5)
						ix = 0;
					else 
						if (j==1 || j==6)
							ix = pic[index,0].Width;
						else
							if (j==2 || j==4 || j==7)
								ix = sizeX - pic[index,j].Width;

					if (j==0 || j==1 || j==2)
						iy = 0;
					else 
						if (j==3 || j==4)
							iy = pic[index,0].Height;
						else
							if (j==5 || j==6 || j==7)
								iy = sizeY - pic[index,j].Height;
					
					g.DrawImage(pc, new Rectangle(ix,iy,pc.Width,pc.Height), 0, 0, pc.Width, pc.Height, GraphicsUnit.Pixel);
				}		
				g.Dispose();

				// Whichever orientation was composed, slot 0 ends up wide and slot 1 tall, so the
				// orientation test below only has to compare width with height.
				frames[index,1] = (Bitmap)frames[index,0].Clone();
				if (frames[index,0].Width >= frames[index,0].Height)
					frames[index,1].RotateFlip(RotateFlipType.Rotate90FlipNone);
				else
					frames[index,0].RotateFlip(RotateFlipType.Rotate90FlipNone);

				} catch(Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
			}

			if (width >= height)
				return frames[index,0];
			else
				return frames[index,1];
		}
	}
}
