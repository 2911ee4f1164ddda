namespace FotoviewLibrary
{
	/// <summary>A whole image, or pixel by pixel where the pixels themselves move.</summary>
	public enum EffectBrushType
	{
		Image,
		PixelDomain
	}
}
