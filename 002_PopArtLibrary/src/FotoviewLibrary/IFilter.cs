/*
 * The members a filter exposes: initialise its parameters, apply to a bitmap, clone, and get or
 * set its brush index and inversion.
 */
using System.Drawing;

namespace FotoviewLibrary
{
	public interface IFilter
	{
		void Init();
		Bitmap Apply(Bitmap srcImg);
		IFilter Clone();
		void Dispose();
		EffectType GetEffectType();
		FilterInfo GetFilterInfo();
		string Name(int language);
		void IsPreview(bool preview);
		int GetBrushIndex();
		void SetBrushIndex(int index);
		bool GetBrushInvert();
		void SetBrushInvert(bool invert);
	}
}
