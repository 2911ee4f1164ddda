namespace FotoviewLibrary
{
	/// <summary>
	/// Which curves of a Curves filter work on the image: the red, green and blue curves, or the
	/// hue, saturation and brightness curves.
	/// </summary>
	public enum ColorTransferMode
	{
		ctRgb,
		ctHue
	}
}
