// Licence check stand-in: it refuses every key. The stored name and key are read, but no name,
// key, setting, date or other class makes a copy licensed, so the program always runs as a
// trial copy (RegistrationType.Trial) and watermarks its saves and prints.

namespace FotoviewLibrary
{
	/// <summary>
	/// Reads the stored registration and asks the licence check, a stand-in that refuses every
	/// key.
	/// </summary>
	public class Registration
	{
		/// <summary>Setting that holds the registered name.</summary>
		internal const string REG_NAME = "RegName";
		/// <summary>Setting that holds the registration key.</summary>
		internal const string REG_KEY = "RegKey";

		/// <summary>
		/// Reads the stored name and key and checks them. The check refuses every key, so
		/// staticVariables.regType is Trial and regName empty afterwards.
		/// </summary>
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

		/// <summary>
		/// The licence check. This stand-in refuses every name and key.
		/// </summary>
		internal bool CheckKey(string name, string key)
		{
			return false;
		}
	}
}
