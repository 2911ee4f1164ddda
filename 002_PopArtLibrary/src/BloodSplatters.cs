/*
 * Paints blood-like splatters over a copy of the image with one reused SplatterBrush, then passes
 * the original and the result to ApplyBrush. Apply makes two passes. A grid pass tries one
 * splatter per splatSize cell, and a scatter pass drops splatters at random positions; their count
 * grows with image area and density. Int1 is the splatter size, Int2 the density, Color1 the
 * default colour, and Bool1 gives every splatter a random colour instead. The brush field is
 * shared by both passes and is reconfigured before each Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class BloodSplatters : Filter
	{
		public BloodSplatters() { Init(); }		

		public override void Init()
		{
			effectType = EffectType.poparttype5;
			info = new FilterInfo(effectType, false, true, true,
				new IntParameter(LanguageItem.size, 150, 30, 1000, LanguageItem.pixels, "px"),
				new IntParameter(LanguageItem.density, 25, 0, 100, LanguageItem.density_of_splatters, ""),
				new BoolParameter(LanguageItem.random, false, LanguageItem.random_colors),
				null,
				new ColorParameter(Color.FromArgb(168, 0, 0), LanguageItem.splatter_color),
				null);
		}

		public override void RandomValues()
		{
			info.Int1 = 50 + Utility.Rand(rand, 351);
			info.Int2 = 10 + Utility.Rand(rand, 41);
		}

		public override IFilter Clone()
		{
			return info.Clone(new BloodSplatters());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Maps the 20 presets to sizes 30, 45 … 315 at a fixed density of 25, so index 19
			// gives 30 + 285 = 315.
			info.Int1 = 30 + 15*index;
			info.Int2 = 25;
		}

		public override string GetParamName(int language, int index)
		{
			// The preset is written into info so that the label reflects it, which also changes
			// the filter's live settings.
			SetParam(index);
			return info.TextInt12(language);
		}

		SplatterBrush splatterBrush = new SplatterBrush(60, new Rectangle(0,0,1,1), Color.Black, Color.White, true, HatchStyle.BackwardDiagonal, false, 0);

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg = (Bitmap)srcImg.Clone();

			int splatSize = info.Int1;
			int splatQuantity = info.Int2;
			int imgWidth = dstImg.Width;
			int imgHeight = dstImg.Height;
			// Math.Max keeps at least one grid cell when the splatter is larger than the image
			// side, e.g. size 150 on a 100 px wide image gives 0, raised to 1.
			int maxSplatX = Math.Max(1,imgWidth/splatSize);
			int maxSplatY = Math.Max(1,imgHeight/splatSize);

			splatterBrush.SetColors(info.Color1, Color.White, true, HatchStyle.BackwardDiagonal);

			Graphics g = Graphics.FromImage(dstImg);

			for (int x=0; x<maxSplatX; x++)
			{
				for (int y=0; y<maxSplatY; y++)
				{
					// The bound uses integer division: density 25 gives 1 + 2 = 3, and density 0–9
					// gives 1. A cell is drawn only when the roll is nonzero.
					if (Utility.Rand(rand, 1+splatQuantity/10) != 0)
					{
						if (info.Bool1)	// randomcolor
							splatterBrush.SetColors(ColorSpace.PMS.RandomColor(rand), Color.White, true, HatchStyle.BackwardDiagonal);
						// A roll of 0 out of 5 enlarges the splatter to 1.5 times its size, e.g.
						// 150 becomes 225.
						int wide = Utility.Rand(rand, 5)==0? 3*splatSize/2 : splatSize;
						splatterBrush.Hardness = Utility.Rand(rand, 60);
						splatterBrush.FillSize = new Rectangle(x*splatSize, y*splatSize, wide, wide);
						splatterBrush.Draw(g);
					}
				}
			}

			// For example, density 25 on 1000×800 with size 150 gives 20,000,000 / 22,500 = 888,
			// then / 5 = 177 scattered splatters.
			int totalSplats = splatQuantity*(imgWidth*imgHeight)/(splatSize*splatSize)/5;	// max at 20
			for (int i=0; i<totalSplats; i++)
			{
				if (info.Bool1)	// randomcolor
					splatterBrush.SetColors(ColorSpace.PMS.RandomColor(rand), Color.White, true, HatchStyle.BackwardDiagonal);

				int r = Utility.Rand(rand, 5)==0? 3*splatSize/2 : splatSize;
				splatterBrush.Hardness = 30 + Utility.Rand(rand, 50);
				// Subtracting half a size lets splatters start partly off the left and top edges
				// so that the borders get covered too.
				splatterBrush.FillSize = new Rectangle(-splatSize/2 + Utility.Rand(rand,Math.Max(1,imgWidth)),
					-splatSize/2 + Utility.Rand(rand,Math.Max(1,imgHeight)), r, r);
				splatterBrush.Draw(g);
			}
			g.Dispose();g=null;
			return ApplyBrush(srcImg, dstImg);

		}

	}

}
