using FotoviewLibrary;

namespace PopArtBooth
{
	/// <summary>Preview dialog of the gradient effects; nothing opens it, as neither has anything to set.</summary>
	public class MCGradientForm : CustomFilterForm
	{
		public MCGradientForm()
			: base(FormMain.staticVariables, null, EffectType.MCGradient, true, false)
		{
		}
	}
}
