// Licence check stand-in: it refuses every key, so the program always runs as a trial copy
// (RegistrationType.Trial) and watermarks its saves and prints.

namespace FotoviewLibrary
{
	/// <summary>Asks the licence check, a stand-in that refuses every key.</summary>
	public class Registration
	{
		internal const string REG_NAME = "RegName";
		internal const string REG_KEY = "RegKey";

		/// <summary>regType stays Trial and regName empty.</summary>
		public void GetRegCode(StaticVariables staticVariables)
		{
			string name = staticVariables.settings.GetString(REG_NAME);
			string key = staticVariables.settings.GetString(REG_KEY);
			if (!CheckKey(name, key))
			{
				staticVariables.regType = RegistrationType.Trial;
				staticVariables.regName = "";
			}
		}

		/// <summary>This stand-in refuses every name and key.</summary>
		internal bool CheckKey(string name, string key)
		{
			return false;
		}
	}
}
