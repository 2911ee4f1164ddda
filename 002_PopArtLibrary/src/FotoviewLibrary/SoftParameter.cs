namespace FotoviewLibrary
{
	/// <summary>How strongly and in which way the change of a filter is eased.</summary>
	public class SoftParameter : FilterParameter
	{
		public string Unit;
		public int Minimum;
		public int Value;
		public int Maximum;
		public SoftType Type;
		public SoftMode Mode;
		public bool Enabled;

		public SoftParameter(LanguageItem name, string unit, int minimum, int value, int maximum, SoftType type, SoftMode mode, bool enabled)
			: base(name, name)
		{
			Unit = unit;
			Minimum = minimum;
			Value = value;
			Maximum = maximum;
			Type = type;
			Mode = mode;
			Enabled = enabled;
		}
	}
}
