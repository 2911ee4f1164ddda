namespace FotoviewLibrary
{
	/// <summary>
	/// How a soft parameter's value is counted.
	/// </summary>
	public enum SoftType
	{
		Plus
	}

	/// <summary>
	/// What a soft parameter eases: the filled area, the colour change, or jumps between neighbours.
	/// </summary>
	public enum SoftMode
	{
		Fill,
		Color,
		Jump
	}
}
