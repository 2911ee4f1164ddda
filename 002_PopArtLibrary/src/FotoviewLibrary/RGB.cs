namespace FotoviewLibrary
{
	/// <summary>
	/// A colour as red, green and blue bytes.
	/// </summary>
	public class RGB
	{
		public byte Red { get; set; }
		public byte Green { get; set; }
		public byte Blue { get; set; }

		/// <summary>
		/// Black.
		/// </summary>
		public RGB()
		{
		}

		public RGB(byte red, byte green, byte blue)
		{
			Red = red;
			Green = green;
			Blue = blue;
		}

		/// <summary>
		/// Takes an ARGB quadruple; the alpha is not kept, since an RGB has none.
		/// </summary>
		public RGB(int alpha, byte red, byte green, byte blue)
			: this(red, green, blue)
		{
		}
	}
}
