namespace FotoviewLibrary
{
	/// <summary>What a FrameBrush fills its frame with, kept in info.Int1.</summary>
	public static class BrushMode
	{
		public const int COLOR = 0;
		public const int IMAGE = 1;
		public const int EFFECT = 2;
	}
}
