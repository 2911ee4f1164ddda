namespace FotoviewLibrary
{
	/// <summary>
	/// A named parameter of a filter. Its name and its description are text ids of LP: a LanguageItem
	/// or a numbered text.
	/// </summary>
	public class FilterParameter
	{
		protected int nameId;
		protected int infoId;

		public FilterParameter(LanguageItem name, LanguageItem info)
			: this((int)name, (int)info)
		{
		}

		protected FilterParameter(int nameId, int infoId)
		{
			this.nameId = nameId;
			this.infoId = infoId;
		}

		/// <summary>
		/// The parameter's name in the given language.
		/// </summary>
		public string Name(int language)
		{
			return LP.Text(language, nameId);
		}

		/// <summary>
		/// A copy of this parameter, for a copy of a filter's info.
		/// </summary>
		internal FilterParameter Copy()
		{
			return (FilterParameter)MemberwiseClone();
		}

		/// <summary>
		/// The parameter's description (tool tip) in the given language.
		/// </summary>
		public string Info(int language)
		{
			return LP.Text(language, infoId);
		}
	}
}
