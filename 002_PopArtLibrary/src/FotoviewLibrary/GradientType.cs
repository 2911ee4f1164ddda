namespace FotoviewLibrary
{
	/// <summary>
	/// The geometry of an MCGradient: along a line at the gradient's angle, or in rings around the
	/// centre, starting with the first colour at the centre (inside) or at the edge (outside).
	/// The numbers are the ones saved settings hold.
	/// </summary>
	public enum GradientType
	{
		Linear = 0,
		CircularInside = 1,
		CircularOutside = 2
	}
}
