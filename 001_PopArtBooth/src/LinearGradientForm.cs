using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>
	/// Dialog of the linear gradient effect: a live preview of the filter it is handed, with OK and
	/// Cancel. No filter class sets EffectType.LinearGradient, so the effect list does not open it.
	/// It is CustomFilterForm for this effect.
	/// </summary>
	public class LinearGradientForm : CustomFilterForm
	{
		public LinearGradientForm()
			: base(FormMain.staticVariables, null, EffectType.LinearGradient, false, false)
		{
		}
	}
}
