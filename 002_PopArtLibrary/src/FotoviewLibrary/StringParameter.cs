/*
 * A filter parameter that carries one string value besides its name and info.
 */
namespace FotoviewLibrary
{
	public class StringParameter : FilterParameter
	{
		public string Value;

		public StringParameter(LanguageItem name, string value, LanguageItem info)
			: base(name, info)
		{
			Value = value;
		}
	}
}
