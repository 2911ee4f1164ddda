/*
 * A callback type that takes one EffectType and returns nothing.
 */
namespace FotoviewLibrary
{
	public delegate void HelpDelegate(EffectType effectType);
}
