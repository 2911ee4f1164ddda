using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog of the gradient effects (MCGradient, ColorTable): a live preview of the filter it is
	/// handed, with OK and Cancel. The effect list offers neither effect, so it does not open it.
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
