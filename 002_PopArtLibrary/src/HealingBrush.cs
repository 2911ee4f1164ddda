/*
 * Pulls each pixel toward values taken from MyGraphics.Mean of the whole image. The pull is
 * strongest at the centre and fades to nothing at the larger half-dimension, and the same centre
 * weight then raises saturation. Strength comes from info.Int1, and zero returns an unchanged
 * copy.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;
using FotoviewLibrary;
using ColorSpace;

namespace PopArtLibrary
{
    public class HealingBrush : Filter
    {
        public override void Init()
        {
			effectType = EffectType.HEALING_BRUSH;
			info = new FilterInfo (
				effectType,
				false,
				false,
				true,
				new IntParameter(LanguageItem.STRENGTH, 50, 0, 100, LanguageItem.RANDOMNESS, "")
			);
        }
		public override IFilter Clone()
		{
			return info.Clone(new HealingBrush());
		}
		
		public HealingBrush ()
		{
			Init();
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			if (info.Int1 == 0)
				return (Bitmap)srcImg.Clone();
				
			double[] mean = MyGraphics.Mean(srcImg);
			double averageR = mean[0];
			double averageG = mean[1];
			double averageB = mean[2];
			double average = mean[3];
			double averageStdDevR = mean[4];
			double averageStdDevG = mean[5];
			Bitmap dstImg = (Bitmap)srcImg.Clone();

			int width = dstImg.Width;
			int height = dstImg.Height;
			// Lock it
			BitmapData dstData = dstImg.LockBits (
				new Rectangle (0 , 0 , width , height ),
				ImageLockMode.ReadWrite , PixelFormat.Format32bppArgb );
			int offset = dstData.Stride - width * 4;
			// get source address
			unsafe
			{
				byte * dst = ( byte *) dstData.Scan0.ToPointer ();
				
				double halfwidth = width / 2.0;
				double halfheight = height / 2.0;
				// A 200x100 image gives radius 100: the centre weight is 1, and the corners, about
				// 112 away, clamp to 0.
				double radius = Math.Max(halfwidth, halfheight);
				
				for (int y = 0; y < height; ++y)
				{
					double dy = (double)y - halfheight;
					for (int x = 0; x < width; ++x, dst += 4)
					{
						double dx = (double) x - halfwidth;
						double distance = MyMath.Pythagoras(dx, dy);
						double angle = Math.Atan2(dy, dx);
						double sizeFactor = Math.Max(0.0, 1.0 - distance / radius);
						
						// Probability correction
						double fisher = Math.Sqrt((Math.Abs(dst[2] - averageR) + Math.Abs(dst[1] - averageG) + Math.Abs(dst[0] - averageB)) / 3.0); 
						if (Math.Abs(dst[2] - averageR) <= 16 && Math.Abs(dst[1] - averageG) <= 16 && Math.Abs(dst[0] - averageB) <= 16)
						{
							// similar
							fisher = Math.Sqrt(fisher);
						}
						
						// Strength 50 doubles the weight.
						sizeFactor = sizeFactor * (double)info.Int1 / 25.0;
						double factor = sizeFactor * fisher;
						double factorTotal = 1.0 + factor;
						// Weighted blend (p + t*f) / (1 + f): an f of 0 keeps the pixel, and an f
						// of 1 lands halfway.
						dst[2] = (byte)((dst[2] + average * factor) / factorTotal);
						dst[1] = (byte)((dst[1] + averageStdDevR * factor) / factorTotal);
						dst[0] = (byte)((dst[0] + averageStdDevG * factor) / factorTotal);
						
						
						// convert color into HSB
						HSB hsb = ColorSpaceConverter.RGB2HSB(dst[2], dst[1], dst[0]);
						// Increase the Saturation
						hsb.S = hsb.S * (1 + 0.01 * sizeFactor);
						// convert result RGB
						Color newColor = ColorSpaceConverter.HSB2RGB(hsb);
						// get result
						dst[2] = newColor.R;
						dst[1] = newColor.G;
						dst[0] = newColor.B;
					}
					dst += offset;
				}
			}	
			// Unlock
			dstImg.UnlockBits(dstData);
			return dstImg;			
		}
    }
}
