using System.Drawing;
using System.Reflection;
using Microsoft.Win32;

namespace FotoviewLibrary
{
	/// <summary>
	/// Named settings of the program, kept under the current user's registry key
	/// Software\PopArtBooth.
	/// </summary>
	public class Settings
	{
		public const string KEY = @"Software\PopArtBooth";
		public static readonly Color BLUE_GRAY = Color.FromArgb(96, 112, 136);
		/// <summary>Width and height of the sample images of an effect browser.</summary>
		public const int EFFECT_BROWSER_IMG_SIZE = 120;

		/// <summary>
		/// The program's name and version, for title bars.
		/// </summary>
		public string NAME_VERSION
		{
			get
			{
				System.Version version = (Assembly.GetEntryAssembly() ?? typeof(Settings).Assembly).GetName().Version;
				return "PopArtBooth " + version.Major + "." + version.Minor;
			}
		}

		private object GetValue(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY))
				return key?.GetValue(name);
		}

		private void SetValue(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
				key.SetValue(name, value);
		}

		public string GetString(string name, string defaultValue)
		{
			object value = GetValue(name);
			return value != null ? value.ToString() : defaultValue;
		}

		public string GetString(string name)
		{
			return GetString(name, "");
		}

		public void SetString(string name, string value)
		{
			SetValue(name, value);
		}

		public int GetInt32(string name, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(name, null), out value) ? value : defaultValue;
		}

		public void SetInt32(string name, int value)
		{
			SetValue(name, value.ToString());
		}

		public bool GetBoolean(string name, bool defaultValue)
		{
			bool value;
			return bool.TryParse(GetString(name, null), out value) ? value : defaultValue;
		}

		public void SetBoolean(string name, bool value)
		{
			SetValue(name, value.ToString());
		}

		public Color GetColor(string name, Color defaultValue)
		{
			return Color.FromArgb(GetInt32(name, defaultValue.ToArgb()));
		}

		public void SetColor(string name, Color value)
		{
			SetInt32(name, value.ToArgb());
		}
	}
}
