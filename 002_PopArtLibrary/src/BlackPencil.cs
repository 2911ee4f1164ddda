/*
 * Builds a pencil-sketch effect: Apply runs Sketch with white as Color1, converts the result to
 * grayscale in place, copies the source alpha back, then hands both images to ApplyBrush.
 */
using System.Drawing;
using FotoviewLibrary;

namespace PopArtLibrary {
	public class BlackPencil : Filter{
		public override void Init(){
			this.effectType = EffectType.ShapeBorder;
			this.info = new FilterInfo(this.effectType, false, false, true);
		}
		
		public BlackPencil(){
			this.Init();
		}
		
		public override IFilter Clone(){
			return this.info.Clone(new BlackPencil());
		}
		
		public override Bitmap Apply(Bitmap srcImg){
			Sketch filter = new Sketch();
			filter.Color1 = Color.White;
			Bitmap newImg = filter.Apply(srcImg);
			(new Grayscale()).Apply(ref newImg);
			this.CopyAlpha(srcImg, newImg);
			return this.ApplyBrush(srcImg, newImg);
		}
	}
}
