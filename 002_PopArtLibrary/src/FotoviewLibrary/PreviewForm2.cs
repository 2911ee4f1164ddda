namespace FotoviewLibrary
{
	/// <summary>
	/// This dialog previews one filter and edits its two integer parameters with sliders, such as
	/// the transparency threshold and the dithering of a GIF file (MyImage.GIFQuality). It is
	/// PreviewForm1 with two sliders.
	/// </summary>
	public class PreviewForm2 : PreviewForm1
	{
		/// <summary>
		/// helpDelegate shows the help of the filter's effect; without one the help does nothing.
		/// </summary>
		public PreviewForm2(StaticVariables staticVariables, HelpDelegate helpDelegate)
			: base(staticVariables, helpDelegate, 2)
		{
		}
	}
}
