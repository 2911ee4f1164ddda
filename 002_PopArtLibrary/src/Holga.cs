/*
 * Gives a photo a toy-camera look by chaining reusable helper filters whose settings are
 * overwritten on every Apply. The PopArt_Holga_prez variant runs the CMYK filter on the source. It
 * also takes an RGB-shifted copy through the gradient. Every other effect type runs the RGB,
 * brightness/contrast and HSL filters instead. Both branches draw the gradient layer over the
 * base, shifted right by Int1 percent of the width. An optional hue pass (Int2), an optional
 * vignette (Bool1) and ApplyBrush then finish the image.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary
{
	public class Holga : Filter
	{		
		RedGreenBlue redGreenBlue = new RedGreenBlue();
		CyanMagentaYellowKey cyanMagentaYellowKey = new CyanMagentaYellowKey();
		BrightnessContrast brightnessContrast = new BrightnessContrast();
		HSLCorrection hslCorrection = new HSLCorrection();
		Gradient gradient = new Gradient(EffectType.PopArt_Holga_Exposure);
		Vignette vignette = new Vignette();
		public override void Init()
		{
			info = new FilterInfo(this.effectType, false, false, true,
				new IntParameter(LanguageItem.Shift, 0, 0, 100, LanguageItem.percent, "%"),
				new IntParameter(LanguageItem.Angle, 0, -180, 180, LanguageItem.deg, ""),
				new BoolParameter(LanguageItem.Vignette, true, LanguageItem.nosoftening));
		}
		public override void RandomValues()
		{	
			info.RandomValues(rand);
			// About half the time the shift is zero; otherwise it is drawn with Utility.Rand and
			// the bound 21.
			info.Int1 = Utility.Rand(rand, 100) > 50 ? 0 : Utility.Rand(rand, 21);
		}
		public override IFilter Clone()
		{
			return this.info.Clone(new Holga(this.effectType));
		}
		public Holga(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}
		public override int GetParamCount()
		{			
			return 18;
		}
		public override int GetParamMainIndex()
		{
			return 9;
		}
		public override void SetParam(int index)
		{			
			// Maps preset index to angle in steps of 20. Index 0 gives -180, the main index 9
			// gives 0, and the last index 17 gives 160.
			this.info.Int2 = -180 + 20 * index;
		}
		public override string GetParamName(int language, int index)
		{			
			this.SetParam(index);			
			return this.info.TextInt1(language, 2);
		}
		public override Bitmap Apply(Bitmap srcImg)
		{			
			Bitmap destImg;
			if(this.effectType == EffectType.PopArt_Holga_prez)
			{
				cyanMagentaYellowKey.info.Int3 = 50;
				destImg = cyanMagentaYellowKey.Apply(srcImg);
				redGreenBlue.info.Int1 = -50;			
				redGreenBlue.info.Int3 = 25;
				Bitmap tmp = redGreenBlue.Apply(srcImg);
				gradient.info.List2 = 0;
				gradient.info.List3 = 100;
				gradient.Apply(ref tmp);
				Graphics g = Graphics.FromImage(destImg);
				// The layer is offset horizontally only. With Int1 = 20 and a 500 px wide image it
				// lands 100 px to the right, so the left strip shows the base layer alone.
				g.DrawImage(tmp, (float)this.info.Int1 * destImg.Width / 100f, 0f);
				g.Dispose();
				g = null;
				Utility.DisposeImage(ref tmp);
			}
			else
			{
				// This branch starts from the source with the first RGB setting at -100, then
				// brightens and raises contrast in place.
				redGreenBlue.info.Int1 = -100;				
				destImg = redGreenBlue.Apply(srcImg);
				brightnessContrast.info.Int1 = 30;
				brightnessContrast.info.Int2 = 140;
				brightnessContrast.Apply(ref destImg);
				hslCorrection.info.Int1 = 180;
				// The HSL filter is set to 180 here, and its result becomes the layer drawn over
				// the base.
				Bitmap tmp = hslCorrection.Apply(destImg);				
				gradient.info.List2 = 0;
				gradient.info.List3 = 100;
				gradient.Apply(ref tmp);
				Graphics g = Graphics.FromImage(destImg);
				g.DrawImage(tmp, (float)this.info.Int1 * destImg.Width / 100f, 0f);
				g.Dispose();
				g = null;
				Utility.DisposeImage(ref tmp);
			}
			// An angle of 0 skips the extra HSL pass; any other value reuses the same HSL filter
			// with Int2 in place of the earlier 180.
			if(this.info.Int2 != 0)
			{				
				hslCorrection.info.Int1 = this.info.Int2;
				hslCorrection.Apply(ref destImg);															
			}			
			if(this.info.Bool1)
				this.vignette.Apply(ref destImg);
			return this.ApplyBrush(srcImg, destImg);
		}
	}
}
