namespace FotoviewLibrary
{
	/// <summary>Numbered texts; each member keeps its number. LP holds no text for them.</summary>
	public enum RM
	{
		gText146 = 146,
		gText194 = 194,
		gText203 = 203,
		gText204 = 204,
		gText205 = 205,
		gText206 = 206,
		gText207 = 207,
		gText224 = 224,
		gText512 = 512,
		gText521 = 521,
		gText537 = 537,
		gText566 = 566,
		gText609 = 609,
		gText678 = 678,
		gText717 = 717,
		gText816 = 816,
		gText818 = 818,
		gText964 = 964,
		gText1323 = 1323,
		gText1325 = 1325,
		gText1410 = 1410,
	}
}
