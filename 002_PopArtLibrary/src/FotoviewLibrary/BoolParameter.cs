/*
 * A named on/off setting for a filter, holding its value and a Hide flag. Each constructor funnels
 * into the int-keyed one, casting LanguageItem or RM name and info ids to int.
 */
namespace FotoviewLibrary
{
	public class BoolParameter : FilterParameter
	{
		public bool Value;
		public bool Hide;

		public BoolParameter(int name, bool value, int info)
			: base(name, info)
		{
			Value = value;
		}

		public BoolParameter(LanguageItem name, bool value, LanguageItem info, bool hide)
			: this((int)name, value, (int)info)
		{
			Hide = hide;
		}

		public BoolParameter(LanguageItem name, bool value, LanguageItem info)
			: this((int)name, value, (int)info)
		{
		}

		public BoolParameter(LanguageItem name)
			: this((int)name, false, (int)name)
		{
		}

		public BoolParameter(RM name, bool value, RM info)
			: this((int)name, value, (int)info)
		{
		}
	}
}
