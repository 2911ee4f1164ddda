using System.Drawing;
using System.Reflection;
using Microsoft.Win32;

namespace FotoviewLibrary
{
	/// <summary>Named settings under the registry key HKCU\Software\PopArtBooth.</summary>
	public class Settings
	{
		public const string KEY = @"Software\PopArtBooth";
		public static readonly Color BLUE_GRAY = Color.FromArgb(96, 112, 136);
		public const int EFFECT_BROWSER_IMG_SIZE = 120;

		public static System.Windows.Forms.Cursor CURSOR_COLORPICKER
		{
			get { return System.Windows.Forms.Cursors.Cross; }
		}

		public static System.Windows.Forms.Cursor CURSOR_PAINTBUCKET
		{
			get { return System.Windows.Forms.Cursors.Hand; }
		}

		public static System.Windows.Forms.Cursor CURSOR_PENCIL
		{
			get { return System.Windows.Forms.Cursors.Cross; }
		}

		/// <summary>The blank placeholder icon.</summary>
		public static Icon ICON_PRINT_PREVIEW
		{
			get { return new Icon(typeof(Settings).Assembly.GetManifestResourceStream("PopArtLibrary.Resources.Placeholders.blank.ico")); }
		}

		/// <summary>Brush mask index, 256 × 256 grey, white where an effect shows fully; null after the last.</summary>
		public static Bitmap GetMaskFile(int index)
		{
			if (index < 0 || index > 8)
				return null;
			const int size = 256;
			Bitmap mask = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			System.Drawing.Imaging.BitmapData data = mask.LockBits(new Rectangle(0, 0, size, size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			unsafe
			{
				for (int y = 0; y < size; y++)
				{
					byte* p = (byte*)data.Scan0 + y * data.Stride;
					// u and v run from -1 to 1 across the mask.
					double v = (y + 0.5) / size * 2 - 1;
					for (int x = 0; x < size; x++, p += 4)
					{
						double u = (x + 0.5) / size * 2 - 1;
						double w;
						switch (index)
						{
							case 0: w = (1 - System.Math.Sqrt(u * u + v * v)) / 0.5; break;
							case 1: w = (0.9 - System.Math.Sqrt(u * u + v * v)) * size / 2; break;
							case 2: w = (0.95 - System.Math.Max(System.Math.Abs(u), System.Math.Abs(v))) / 0.3; break;
							case 3: w = (0.95 - System.Math.Abs(u) - System.Math.Abs(v)) * size / 2; break;
							case 4: w = (u + 1) / 2; break;
							case 5: w = (v + 1) / 2; break;
							case 6: w = (u + v + 2) / 4; break;
							case 7: w = (0.5 - System.Math.Abs(v)) / 0.3; break;
							default: w = (0.5 - System.Math.Abs(u)) / 0.3; break;
						}
						byte b = (byte)(255 * System.Math.Max(0, System.Math.Min(1, w)) + 0.5);
						p[0] = p[1] = p[2] = b;
						p[3] = 255;
					}
				}
			}
			mask.UnlockBits(data);
			return mask;
		}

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
			return GetString(name, null);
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
