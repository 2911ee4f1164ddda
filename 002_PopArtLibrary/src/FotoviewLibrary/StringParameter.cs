namespace FotoviewLibrary
{
	/// <summary>
	/// A text parameter, shown as a text box.
	/// </summary>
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
