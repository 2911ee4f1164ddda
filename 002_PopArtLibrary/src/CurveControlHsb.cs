namespace PopArtLibrary
{
	using System.Drawing;

	/// <summary>CurveControlRgb for hue, saturation and brightness.</summary>
	public class CurveControlHsb : CurveControlRgb
	{
		protected override Color ChannelColor(int channel)
		{
			return channel == 0 ? Color.DarkOrange : (channel == 1 ? Color.DarkViolet : Color.DimGray);
		}
	}
}
