/*
 * Holds one colour setting of a filter, with a Hide flag. Every constructor ends in the (int name,
 * Color value, int info) one, which hands name and info to FilterParameter.
 */
using System.Drawing;

namespace FotoviewLibrary
{
	public class ColorParameter : FilterParameter
	{
		public Color Value;
		public bool Hide;

		public ColorParameter(int name, Color value, int info)
			: base(name, info)
		{
			Value = value;
		}

		/// <summary>
		/// The info number is also used as the name. Hide stays false unless this overload or the
		/// four-argument LanguageItem overload sets it.
		/// </summary>
		public ColorParameter(Color value, int info, bool hide)
			: this(info, value, info)
		{
			Hide = hide;
		}

		public ColorParameter(Color value, int info)
			: this(info, value, info)
		{
		}

		public ColorParameter(Color value, LanguageItem info)
			: this((int)info, value, (int)info)
		{
		}

		public ColorParameter(Color value, RM info)
			: this((int)info, value, (int)info)
		{
		}

		public ColorParameter(LanguageItem name, Color value, LanguageItem info, bool hide)
			: this((int)name, value, (int)info)
		{
			Hide = hide;
		}

		public ColorParameter(LanguageItem name, Color value, LanguageItem info)
			: this((int)name, value, (int)info)
		{
		}

		public ColorParameter(RM name, Color value, RM info)
			: this((int)name, value, (int)info)
		{
		}
	}
}
