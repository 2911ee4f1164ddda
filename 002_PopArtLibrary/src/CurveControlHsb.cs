namespace PopArtLibrary
{
	using System.Drawing;

	/// <summary>
	/// Edits the tone curves of hue, saturation and brightness, as CurveControlRgb edits those of
	/// red, green and blue.
	/// </summary>
	public class CurveControlHsb : CurveControlRgb
	{
		protected override Color ChannelColor(int channel)
		{
			return channel == 0 ? Color.DarkOrange : (channel == 1 ? Color.DarkViolet : Color.DimGray);
		}
	}
}
