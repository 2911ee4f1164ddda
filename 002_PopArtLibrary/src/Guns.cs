/*
 * Produces a two-layer offset print. The source is thresholded twice, once into Color1 and once
 * into Color2, with the other side of the threshold set to tpcColor. The Color2 layer is drawn at
 * the origin and the Color1 layer is shifted diagonally onto a Color3 canvas enlarged by that
 * shift. The canvas is then Gaussian-blurred and passed to ApplyBrush. SetParam and GetParamName
 * expose twenty threshold presets through Int2.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FotoviewLibrary;

namespace PopArtLibrary {
	public class Guns : Filter{
		public override void Init(){
			this.effectType = EffectType.Guns;
			this.info = new FilterInfo
			(
				this.effectType,
				false, false, true,
				new IntParameter(LanguageItem.Strength, 40, 0, 100, LanguageItem.Percent),
				new IntParameter(LanguageItem.Size, LanguageItem.FilterSize),
				null, null, null,
				new BoolParameter(LanguageItem.Negative),
				null,
				new ColorParameter(Color.FromArgb(28, 22, 18), LanguageItem.Color1),
				new ColorParameter(Color.FromArgb(218, 218, 232), LanguageItem.Color2),
				new ColorParameter(LanguageItem.Color3, Color.FromArgb(160, 44, 48), LanguageItem.Background),
				null, null
			);
		}
		
		public override IFilter Clone(){
			return this.info.Clone(new Guns());
		}
		
		public override int GetParamCount(){
			return 20;
		}
		
		/// <summary>
		/// Maps a preset index to a threshold level. Index 0 gives 50, and index 19, the last of
		/// GetParamCount's 20, gives 145.
		/// </summary>
		public override void SetParam(int index){
			this.info.Int2 = 50 + 5*index;
		}
		
		/// <summary>
		/// Int2 is overwritten here and not restored, so naming a preset also selects it.
		/// </summary>
		public override string GetParamName(int language, int index){
			this.SetParam(index);
			return this.info.TextInt1(language, 2);
		}
		
		public Guns(){
			this.Init();
		}
		
		GaussianBlur gaussianBlur = new GaussianBlur(5);
		
		public override Bitmap Apply(Bitmap srcImg){
			int width = srcImg.Width, height = srcImg.Height;
			
			this.CheckColor(1);
			this.CheckColor(2);
			
			// Bool1 swaps which side of the threshold takes the layer color and which takes
			// tpcColor.
			Threshold filter = new Threshold((byte)this.info.Int2,
				255,
				((this.info.Bool1)? this.tpcColor: this.info.Color1),
				((this.info.Bool1)? this.info.Color1: this.tpcColor)
			);
			Bitmap newImg1 = filter.Apply(srcImg);
			filter.Dispose();
			filter = null;
			
			filter = new Threshold((byte)this.info.Int2,
				255,
				((this.info.Bool1)? this.tpcColor: this.info.Color2),
				((this.info.Bool1)? this.info.Color2: this.tpcColor)
			);
			Bitmap newImg2 = filter.Apply(srcImg);
			filter.Dispose();
			filter = null;
			
			// Strength runs 0..100, so the divisor stays within 1..101. The default of 40 on a
			// 600x400 image gives 400/61 = 6 pixels.
			int iShift = (Math.Min(width, height)/(101 - this.info.Int1));
			
			Bitmap tempImg = MyImage.NewImage(srcImg, width + iShift, height + iShift);
			
			Graphics gGraphics = Graphics.FromImage(tempImg);
			gGraphics.Clear(this.info.Color3);
			
			ImageAttributes ImgAttr = new ImageAttributes();
			// tpcColor is keyed out, so only the colored parts of each layer cover the background.
			ImgAttr.SetColorKey(tpcColor, tpcColor);
			
			// newImg2 is drawn first so the shifted newImg1 lands on top where the two overlap.
			if(newImg2 != null)
				gGraphics.DrawImage(newImg2, new Rectangle(0,0, width,height),
					0,0, width,height, GraphicsUnit.Pixel, ImgAttr);
			if(newImg1 != null)
				gGraphics.DrawImage(newImg1, new Rectangle(iShift,iShift, width,height),
					0,0, width,height, GraphicsUnit.Pixel, ImgAttr);
			ImgAttr.Dispose();
			ImgAttr = null;
			gGraphics.Dispose();
			gGraphics = null;
			Utility.DisposeImage(ref newImg1);
			Utility.DisposeImage(ref newImg2);
			
			// The blur runs after both layers are composed and softens their edges against the
			// background.
			gaussianBlur.Apply(ref tempImg);
			return this.ApplyBrush(srcImg, tempImg);
		}
	}
}
