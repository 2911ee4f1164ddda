/*
 * Folds the image like an accordion. The image goes onto a canvas taller by `Int2` percent of its
 * height, split into `Int1` vertical strips. Each column is then shifted down by a ramp that rises
 * and falls in alternate strips. When `Bool2` is set, strips are shaded by the same ramp. When
 * `Bool1` is off, the result is laid on a `Color1` background before `ApplyBrush`.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using FotoviewLibrary;
namespace PopArtLibrary
{
	public class Fold : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Fold;
		
			info = new FilterInfo(effectType, false, false, true,
			                      new IntParameter(1141, 4, 0, 100, 224),
			                      new IntParameter(1142, 10, 0, 100, 537, "%"),
			                      new BoolParameter(964, false, 609),
			                      new BoolParameter(820, true, 527),
			                      new ColorParameter(678, Color.White, 146), null);
	
	
		}
		public override void RandomValues()
		{
			info.Int1 = 1+Utility.Rand(rand, 25);
			info.Int2 = 1+Utility.Rand(rand, 25);
			info.Bool2 = !(Utility.Rand(rand, 4) == 0);
			
			info.Color1 = ColorSpace.PMS.RandomColor(rand);

			
		}
		public override IFilter Clone()
		{
			return info.Clone(new Fold());
		}
		public override int GetParamCount()
		{
			return 24;
		}
		public override void SetParam(int index)
		{
			// Preset indexes 0 to 23 give 4 to 27 folds, each with 10 percent depth.
			info.Int1 = 4 + index;
			info.Int2 = 10;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}
		public Fold()
		{
			Init();
		}
		/// <summary>
		/// `Bool1` is set from `transparent`; when it is false, `Apply` fills the background with
		/// `Color1`.
		/// </summary>
		public Fold(int count, int size, bool transparent)
		{
			Init();
			info.Int1 = count;
			info.Int2 = size;
			info.Bool1 = transparent;
		}
		unsafe public override Bitmap Apply(Bitmap srcImg)
		{
			// Zero folds or zero depth return an unchanged copy.
			if(info.Int1 == 0 || info.Int2 == 0)
				return (Bitmap)srcImg.Clone();
				
			int fWidth = srcImg.Width;
			int fHeight = srcImg.Height;

			// The fold depth is in pixels. A 400 pixel tall image with `Int2` 10 gets 40 extra
			// rows.
			double size = fHeight * (double)info.Int2 /100d;
			// This can be 0 when Int1 is larger than the image width, so the strip is then kept
			// one pixel wide.
			int width = fWidth / info.Int1;
			if(width == 0)
				width = 1;

			Bitmap newImg = MyImage.NewImage(srcImg, fWidth, fHeight +(int)size);
			Graphics graph = Graphics.FromImage(newImg);
			graph.DrawImage(srcImg, new Rectangle(0,0, fWidth, fHeight), 0,0, fWidth, fHeight, GraphicsUnit.Pixel);
			graph.Dispose();
			graph = null;
			fHeight = newImg.Height;
			
			// For each target pixel this holds the source x (unchanged) and the source y (shifted
			// by the fold ramp).
			double[,,] trans = new double[fWidth, fHeight, 2];
			int x,y;
			for(x = 0; x < fWidth; x++)
				for(y = 0; y < fHeight; y++)
				{
					trans[x,y,0] = x;
					
					int m = x % width;

					// Odd strips raise the offset from 0 toward `size`; even strips lower it from
					// `size` toward 0, so neighbouring strips meet without a jump. With width 100
					// and size 40 at m 25, odd strips read y-10 and even strips read y-30.
					if( ((x/width) % 2) == 1)
					{
						trans[x,y,1] = y - (m * size /width);
					}
					else
					{
						trans[x,y,1] = y - ((width - m) * size /width);
					}
				}
			Bitmap tImg = Deform.OffsetFilterAntiAlias(newImg, trans, true);
			Utility.DisposeImage(ref newImg);
			if(info.Bool2)
			{
				BitmapData tData = tImg.LockBits(new Rectangle(0,0,tImg.Width, tImg.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				int progOffset = tData.Stride - fWidth * 4;
				byte* ptrRes = (byte *)tData.Scan0.ToPointer();
				for(y = 0; y < fHeight; y++)
				{
					int m;
					for(x = 0; x < fWidth; x++)
					{
						m = x % width;
						
						double light = 0;
						
						if( ((x/width) % 2) == 0)
						{
							light = (double)m/((double)width);
						}
						else
						{
							light = (double)(width-m)/((double)width);
						}

						// The ramp 0..1 maps to a factor 0.5..1, so no fold goes fully black. For
						// example, m 50 of 100 gives 0.75. Alpha is left unchanged.
						light = (1d + light)/2d;
						*(ptrRes + 2) = (byte)(light * *(ptrRes + 2));
						*(ptrRes + 1) = (byte)(light * *(ptrRes + 1));
						*(ptrRes + 0) = (byte)(light * *(ptrRes + 0));
					
						ptrRes += 4;
					}
					ptrRes += progOffset;
				}
				tImg.UnlockBits(tData);
				

			}
			// When transparency is off, the folded image is drawn over a `Color1` canvas, which
			// fills the areas the shift left uncovered.
			if(!info.Bool1)
			{
	
				newImg = MyImage.NewImage(tImg, info.Color1);
				graph = Graphics.FromImage(newImg);
				graph.DrawImage(tImg, new Rectangle(0,0,newImg.Width, newImg.Height), 0,0,tImg.Width, tImg.Height, GraphicsUnit.Pixel);
				graph.Dispose();
				graph = null;
				Utility.DisposeImage(ref tImg);
				tImg = newImg;

			}

			return ApplyBrush(srcImg, tImg);
		}
	}
}
