namespace FotoviewLibrary
{
	/// <summary>Linear, or rings starting at the centre or the edge; the numbers are those saved.</summary>
	public enum GradientType
	{
		Linear = 0,
		CircularInside = 1,
		CircularOutside = 2
	}
}
