namespace FotoviewLibrary
{
	/// <summary>The RGB or the HSB curves of a Curves filter.</summary>
	public enum ColorTransferMode
	{
		ctRgb,
		ctHue
	}
}
