/*
 * Twists the image around its centre. It builds a map giving each pixel's rotated coordinate and
 * passes it to Deform.OffsetFilterAntiAlias. Int1 is the rotation in degrees at the centre. The
 * rotation fades quadratically to zero at the largest circle that fits inside the image, and
 * pixels outside that circle map to themselves.
 */
using System;
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class Swirl : Filter
	{
		public Swirl() { Init(); }

		public override void Init()
		{
			effectType = EffectType.popart_swirl;
			info = new FilterInfo(effectType, false, false, true,
				new IntParameter(LanguageItem.rotation, 10, 0, 360, LanguageItem.degrees, ""));	
		}
		
		public override IFilter Clone()
		{
			return info.Clone(new Swirl());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// The presets run from 5° to 81° in steps of 4.
			info.Int1 = 5 + 4*index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			// Zero rotation returns a plain copy and skips ApplyBrush.
			if (info.Int1 == 0)
				return (Bitmap)srcImg.Clone();

			int w = srcImg.Width;
			int h = srcImg.Height;

			// Stores absolute coordinates, not deltas, at 16 bytes per pixel.
			double [,,] offset = new double[w,h,2];	// x,y
			double newX, newY;
			double centerX = w/2.0;
			double centerY = h/2.0;
			double minCenter = Math.Min(centerX, centerY);
			double degrees = info.Int1*2*Math.PI/360.0;
			for (int x=0; x<w; x++)
			{
				double diffX = x - centerX;
				for (int y=0; y<h; y++)
				{
					double diffY = y - centerY;
					double dist = MyMath.Pythagoras(diffX, diffY);

					double theta = Math.Atan2(diffY, diffX);
					// disc falls from 1 at the centre to 0 at minCenter. With 90° on a 400×300
					// image, minCenter is 150, so a pixel 75 px out gets disc 0.5 and turns 22.5°.
					double disc = 1.0 - dist/minCenter;
					if (disc > 0.0)
					{
						double r = degrees*disc*disc;
						newX = centerX + dist*Math.Cos(theta + r); 
						newY = centerY + dist*Math.Sin(theta + r); 
					}
					else
					{
						newX = x;
						newY = y;
					}

					// Clamps the mapped point into the image.
					if (newX < 0.0)
						newX = 0.0;
					if (newY < 0.0)
						newY = 0.0;
					if (newX >= w)
						newX = w-1;
					if (newY >= h)
						newY = h-1;

					offset[x,y,0] = newX;
					offset[x,y,1] = newY;
				}
			}

			return ApplyBrush(srcImg, Deform.OffsetFilterAntiAlias(srcImg, offset, false));
		}
	}
}
