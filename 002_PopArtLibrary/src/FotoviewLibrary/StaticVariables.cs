/*
 * Holds what the forms share: program type, startup folder, a Settings created in the constructor,
 * language, background colour, image limit and registration data. Language defaults to English and
 * registration to Trial.
 */
using System.Drawing;

namespace FotoviewLibrary
{
	/// <summary>What the program's forms share.</summary>
	public class StaticVariables
	{
		public ProgramType programType;
		public string startupPath;
		public Settings settings;
		public int language = (int)global::Language.English;
		public Color bgColor = SystemColors.Control;
		public int maxImageSize;
		public RegistrationType regType = RegistrationType.Trial;
		public string regName = "";

		public StaticVariables(ProgramType programType, string startupPath)
		{
			this.programType = programType;
			this.startupPath = startupPath;
			settings = new Settings();
		}
	}
}
