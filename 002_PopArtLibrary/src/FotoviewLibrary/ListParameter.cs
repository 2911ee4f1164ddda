namespace FotoviewLibrary
{
	/// <summary>A choice of named items or of the numbers from Minimum to Maximum.</summary>
	public class ListParameter : FilterParameter
	{
		public int Value;
		public int Minimum;
		public int Maximum;
		public string Unit;
		private int[] itemIds;
		private string[] items;

		public ListParameter(int name, int value, int minimum, int maximum, int info, string unit)
			: base(name, info)
		{
			Value = value;
			Minimum = minimum;
			Maximum = maximum;
			Unit = unit;
		}

		public ListParameter(LanguageItem name, int value, int minimum, int maximum, LanguageItem info, string unit)
			: this((int)name, value, minimum, maximum, (int)info, unit)
		{
		}

		public ListParameter(RM name, int value, int minimum, int maximum, RM info, string unit)
			: this((int)name, value, minimum, maximum, (int)info, unit)
		{
		}

		public ListParameter(int name, int value, int info, string unit, params int[] itemIds)
			: this(name, value, 0, itemIds.Length, info, unit)
		{
			this.itemIds = itemIds;
		}

		public ListParameter(LanguageItem name, int value, LanguageItem info, string unit, params LanguageItem[] itemIds)
			: this((int)name, value, (int)info, unit, ToInts(itemIds))
		{
		}

		private static int[] ToInts(LanguageItem[] itemIds)
		{
			int[] ids = new int[itemIds.Length];
			for (int i = 0; i < itemIds.Length; i++)
				ids[i] = (int)itemIds[i];
			return ids;
		}

		public ListParameter(LanguageItem name, int value, LanguageItem info, string unit, params string[] items)
			: this((int)name, value, 0, items.Length, (int)info, unit)
		{
			this.items = items;
		}

		public string Text(int language, int index)
		{
			if (itemIds != null)
				return LP.Text(language, itemIds[index]);
			if (items != null)
				return items[index];
			return index.ToString();
		}

		public string Text(int language)
		{
			return Text(language, Value);
		}

		public int Count
		{
			get { return (itemIds != null || items != null) ? Maximum : Maximum - Minimum + 1; }
		}
	}
}
