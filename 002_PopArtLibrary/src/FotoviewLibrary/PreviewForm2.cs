namespace FotoviewLibrary
{
	/// <summary>PreviewForm1 with two sliders (GIF threshold and dithering).</summary>
	public class PreviewForm2 : PreviewForm1
	{
		public PreviewForm2(StaticVariables staticVariables, HelpDelegate helpDelegate)
			: base(staticVariables, helpDelegate, 2)
		{
		}
	}
}
