using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Preview dialog of the linear gradient effect; no filter class sets its effect.</summary>
	public class LinearGradientForm : CustomFilterForm
	{
		public LinearGradientForm()
			: base(FormMain.staticVariables, null, EffectType.LinearGradient, false, false)
		{
		}
	}
}
