namespace FotoviewLibrary
{
	/// <summary>A named parameter of a filter; name and description are text ids of LP.</summary>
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

		public string Name(int language)
		{
			return LP.Text(language, nameId);
		}

		internal FilterParameter Copy()
		{
			return (FilterParameter)MemberwiseClone();
		}

		/// <summary>The description (tool tip).</summary>
		public string Info(int language)
		{
			return LP.Text(language, infoId);
		}
	}
}
