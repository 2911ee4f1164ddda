using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace FotoviewLibrary
{
	/// <summary>
	/// Texts of the user interface (LanguageItem) and names of the effects (EffectType) in the
	/// seven languages, read from the embedded files Resources/Languages/&lt;Language&gt;.txt with one
	/// "Name&lt;TAB&gt;Text" line each. English holds every text and stands in for a missing one;
	/// numbered texts (RM and bare numbers) have no text here.
	/// </summary>
	public class LP
	{
		private static Dictionary<int, Dictionary<string, string>> texts = new Dictionary<int, Dictionary<string, string>>();
		private int language;

		public LP(int language)
		{
			this.language = language;
		}

		public string Text(LanguageItem item)
		{
			return Text(language, item);
		}

		public string Name(EffectType effectType)
		{
			return Name(language, effectType);
		}

		/// <summary>
		/// The name of a menu item.
		/// </summary>
		public string MenuName(EffectType effectType)
		{
			return Name(language, effectType);
		}

		public static string Text(int language, LanguageItem item)
		{
			return Lookup(language, item.ToString());
		}

		/// <summary>
		/// The text of a text id: a LanguageItem, or a numbered text, which has none.
		/// </summary>
		public static string Text(int language, int id)
		{
			return Enum.IsDefined(typeof(LanguageItem), id) ? Text(language, (LanguageItem)id) : "";
		}

		public static string Name(int language, EffectType effectType)
		{
			return Lookup(language, effectType.ToString());
		}

		private static string Lookup(int language, string name)
		{
			string text;
			if (Texts(language).TryGetValue(name, out text) || Texts((int)global::Language.English).TryGetValue(name, out text))
				return text;
			return "";
		}

		private static Dictionary<string, string> Texts(int language)
		{
			lock (texts)
			{
				Dictionary<string, string> table;
				if (!texts.TryGetValue(language, out table))
				{
					table = new Dictionary<string, string>();
					Stream stream = typeof(LP).Assembly.GetManifestResourceStream("PopArtLibrary.Resources.Languages." + (global::Language)language + ".txt");
					if (stream != null)
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								int tab = line.IndexOf('\t');
								if (tab > 0)
									table[line.Substring(0, tab)] = line.Substring(tab + 1);
							}
						}
					}
					texts[language] = table;
				}
				return table;
			}
		}
	}
}
