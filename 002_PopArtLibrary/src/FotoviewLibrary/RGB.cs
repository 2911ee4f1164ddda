/*
 * Holds one colour as red, green and blue bytes, set through the properties or a constructor.
 */
namespace FotoviewLibrary
{
	public class RGB
	{
		public byte Red { get; set; }
		public byte Green { get; set; }
		public byte Blue { get; set; }

		public RGB()
		{
		}

		public RGB(byte red, byte green, byte blue)
		{
			Red = red;
			Green = green;
			Blue = blue;
		}

		/// <summary>The alpha is not kept.</summary>
		public RGB(int alpha, byte red, byte green, byte blue)
			: this(red, green, blue)
		{
		}
	}
}
