using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog of the gradient effects (MCGradient, ColorTable): a live preview of the filter it is
	/// handed, with OK and Cancel. Nothing opens it: the effect list does not offer MCGradient,
	/// which covers the photo with nothing to set, and ColorTable has nothing to set, so its
	/// settings button is hidden (LP.GetPreviewIndex 0).
	/// It is CustomFilterForm taking its name and help from the filter.
	/// </summary>
	public class MCGradientForm : CustomFilterForm
	{
		public MCGradientForm()
			: base(FormMain.staticVariables, null, EffectType.MCGradient, true, false)
		{
		}
	}
}
