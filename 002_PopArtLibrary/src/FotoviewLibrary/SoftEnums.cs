namespace FotoviewLibrary
{
	public enum SoftType
	{
		Plus
	}

	/// <summary>The filled area, the colour change, or jumps between neighbours.</summary>
	public enum SoftMode
	{
		Fill,
		Color,
		Jump
	}
}
