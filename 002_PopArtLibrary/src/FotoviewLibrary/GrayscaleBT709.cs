namespace FotoviewLibrary
{
	/// <summary>Brightness by the weights of ITU-R BT.709.</summary>
	public static class GrayscaleBT709
	{
		public static int GetGrayscaleBT709(byte red, byte green, byte blue)
		{
			return (red * 2125 + green * 7154 + blue * 721 + 5000) / 10000;
		}
	}
}
