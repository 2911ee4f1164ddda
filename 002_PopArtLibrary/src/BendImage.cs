/*
 * Bends an image along a circular arc. Each output column is shifted down by the sag of a circle
 * whose radius grows with Int1, so one edge curves and the output gains border2 rows. List1 picks
 * that edge. Left and right are handled by rotating a copy 90°, bending it as top or bottom, and
 * rotating the result back. Pixels that map outside the source keep the background filled in by
 * MyImage.NewImage.
 */
using System;
using System.Drawing;
using FotoviewLibrary;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class BendImage: Filter
	{
		public override void Init()
		{
			effectType = EffectType.BENDIMAGE;	

			info = new FilterInfo( 
				effectType,
				false,
				false,
				true,		
				new IntParameter(LanguageItem.PROP_RADIUS, 12, 1, 100, LanguageItem.PROP_LEVEL, ""),
				null,
				null,
				null,
				null,
				null,                         
				new BoolParameter(LanguageItem.SEAMLESS_TILE, true, LanguageItem.CHECK_TILE, true),
				null,
				null,
				null,
				null,
				new ColorParameter(LanguageItem.BORDER_COLOR, Color.White, LanguageItem.PROP_BORDER, true),
				null,
				null,
				null,
				null,	
				null,	
				new ListParameter(LanguageItem.PROP_DIRECTION, 1, LanguageItem.PROP_TYPE, "",
					LanguageItem.TOP, LanguageItem.BOTTOM, LanguageItem.LEFT, LanguageItem.RIGHT),	
				null,
				null				
				);		
		}

		public override IFilter Clone()
		{
			return info.Clone(new BendImage());
		}

		public BendImage()
		{      
			Init();
		}

		public BendImage(int radius, DirectionType directionType)
		{    
			Init();
			info.Int1 = radius;
			info.List1 = (int)directionType;
		}
 
		public override int GetParamCount()
		{
			return 24;
		}

		public override void SetParam(int index)
		{
    		// Index 0..23 is six radii (2, 4, ..., 12) crossed with four directions; e.g. index 13
    		// gives Int1 4 and List1 2.
    		info.Int1 = 2 + 2 * (index%6);
    		info.List1 = index/6;
		}
  
  		public override string GetParamName(int language, int index)
		{
         	SetParam(index);	
          	return ((FilterParameter)info.listPar[0]).Name(language) + " = " + Utility.GetDirection(language, info.List1) + ", " 
        	+ ((FilterParameter)info.intPar[0]).Name(language) + " = " + info.intPar[0];        	
		}
  
		public override unsafe Bitmap Apply(Bitmap srcImg)
		{
            Bitmap inImg = srcImg;
			if (info.List1 == 2 || info.List1 == 3)
			{
				inImg = (Bitmap)srcImg.Clone();
    			inImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
			}	
            int w = inImg.Width;
			int h = inImg.Height;			
			double r2 = w/2.0; //half width
			// Int1*(w+h)/2/4 uses integer division, and rr never drops below half the width, so
			// the square roots below stay real. Example: w 100, h 80, Int1 12 gives 270, so rr is
			// 270 and border2 is 270 - sqrt(70400), truncated to 4, making the output 84 high.
			double rr = Math.Max(r2, info.Int1 * (w + h)/ 2 / 4);

			int border2 = (int)(rr-Math.Sqrt(rr * rr - r2 * r2));
			int width = w;
			int height = h + border2;

			// With Bool1 the background is Color1 at zero alpha; otherwise Color1 is used as is.
			Bitmap outImg = info.Bool1 ? MyImage.NewImage(srcImg, width, height, Color.FromArgb (0, info.Color1.R, info.Color1.G, info.Color1.B)) 
				: MyImage.NewImage(srcImg, width, height, info.Color1);           	
			
			BitmapData outImgData = outImg.LockBits(new Rectangle(0, 0, width, height), 
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData inImgData = inImg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			int offsetDst = outImgData.Stride - width * 4;

			byte* dstPixel = (byte*)outImgData.Scan0.ToPointer();
			byte* srcPixel = (byte*)inImgData.Scan0.ToPointer();

			for (int y = 0; y < height; ++y)
			{
				for (int x = 0; x < width; ++x, dstPixel += 4)
				{
					double xDist = Math.Abs(x - r2);
					double y1 = rr - Math.Sqrt(rr * rr - xDist * xDist);
					// For 0 and 2 each column moves down by its sag y1, which is zero at the
					// centre and largest at the sides; otherwise it moves by border2 - y1, which
					// turns the curve the other way.
					double yy = (info.List1 == 0 || info.List1 == 2) ? y - y1 : y - border2 + y1;
					if (yy < 0 || yy >= h)
						continue;

					double xx = x;

					Filter.ClampBilinear(w, h, xx, yy, dstPixel, srcPixel, inImgData.Stride);
					//smooth horizontal line
					if (yy < 1)
						dstPixel[3] = (byte)(yy * dstPixel[3]);
					else if (yy > h - 1 && yy < h)
    					dstPixel[3] = (byte)((h - yy) * dstPixel[3]);
				}
				// Skips the destination row padding; the source is addressed through its own
				// stride inside ClampBilinear.
				dstPixel += offsetDst;				

			}
			outImg.UnlockBits(outImgData);
			inImg.UnlockBits(inImgData);	

			// Rotate270 undoes the earlier Rotate90, and the rotated clone is disposed only in
			// this case because only then was it created.
			if (info.List1 == 2 || info.List1 == 3)
			{
				Utility.DisposeImage(ref inImg);			
				outImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
			}
	        
			return ApplyBrush(srcImg, outImg);		
		}
	}
}
