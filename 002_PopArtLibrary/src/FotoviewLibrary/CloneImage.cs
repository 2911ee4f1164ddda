using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>A finished picture as a filter, for effects whose dialog renders the result itself.</summary>
	public class CloneImage : Filter
	{
		private Bitmap img;

		public CloneImage(EffectType effectType, Bitmap img)
		{
			this.effectType = effectType;
			this.img = MyImage.Clone(img);
			Init();
		}

		public override void Init()
		{
			info = new FilterInfo(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return info.Clone(new CloneImage(effectType, img));
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			return MyImage.Clone(img);
		}

		public override void Dispose()
		{
			Utility.DisposeImage(ref img);
		}
	}
}
