namespace FotoviewLibrary
{
	/// <summary>
	/// Shows the help page of an effect.
	/// </summary>
	public delegate void HelpDelegate(EffectType effectType);
}
