namespace FotoviewLibrary
{
	/// <summary>Indexes for FrameBrush.ColorX.</summary>
	public static class BrushColor
	{
		/// <summary>The colour that fills the frame in BrushMode.COLOR.</summary>
		public const int COLOR = 0;
	}
}
