/*
 * Holds an integer setting with its range and unit label; every constructor ends in the first, and
 * the enum overloads cast LanguageItem or RM to int.
 */
namespace FotoviewLibrary
{
	public class IntParameter : FilterParameter
	{
		public int Value;
		/// <summary>
		/// Minimum and Maximum are only stored here; nothing in this class keeps Value inside them.
		/// </summary>
		public int Minimum;
		public int Maximum;
		public string Unit;

		public IntParameter(int name, int value, int minimum, int maximum, int info, string unit)
			: base(name, info)
		{
			Value = value;
			Minimum = minimum;
			Maximum = maximum;
			Unit = unit;
		}

		public IntParameter(int name, int value, int minimum, int maximum, int info)
			: this(name, value, minimum, maximum, info, "")
		{
		}

		public IntParameter(LanguageItem name, int value, int minimum, int maximum, LanguageItem info, string unit)
			: this((int)name, value, minimum, maximum, (int)info, unit)
		{
		}

		public IntParameter(LanguageItem name, int value, int minimum, int maximum, LanguageItem info)
			: this((int)name, value, minimum, maximum, (int)info, "")
		{
		}

		/// <summary>
		/// Without an info item, the name is used for it and the unit is empty.
		/// </summary>
		public IntParameter(LanguageItem name, int value, int minimum, int maximum)
			: this((int)name, value, minimum, maximum, (int)name, "")
		{
		}

		/// <summary>A level from 0 to 255, 128 at the start.</summary>
		public IntParameter(LanguageItem name, LanguageItem info)
			: this((int)name, 128, 0, 255, (int)info, "")
		{
		}

		public IntParameter(RM name, int value, int minimum, int maximum, RM info, string unit)
			: this((int)name, value, minimum, maximum, (int)info, unit)
		{
		}
	}
}
