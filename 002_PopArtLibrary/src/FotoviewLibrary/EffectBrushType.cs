namespace FotoviewLibrary
{
	/// <summary>
	/// How a filter's result is mixed with the original under a brush: as a whole image, or pixel
	/// by pixel where the pixels themselves move.
	/// </summary>
	public enum EffectBrushType
	{
		Image,
		PixelDomain
	}
}
