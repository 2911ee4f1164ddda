/*
 * Copies every value under the current user's settings registry key into a dictionary and later
 * writes that copy back, removing values added in between; disabling test parallelization keeps
 * tests from touching that key at the same time.
 */
using System.Collections.Generic;
using FotoviewLibrary;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PopArtBooth.Tests
{
	/// <summary>
	/// The user's stored settings, kept before a test and put back after it.
	/// </summary>
	static class UserSettings
	{
		public static Dictionary<string, object> Keep()
		{
			Dictionary<string, object> kept = new Dictionary<string, object>();
			// CreateSubKey creates the key if it is missing, so on a first run this returns an
			// empty dictionary.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Settings.KEY))
				foreach (string name in key.GetValueNames())
					kept[name] = key.GetValue(name);
			return kept;
		}

		public static void Restore(Dictionary<string, object> kept)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Settings.KEY))
			{
				// Values the snapshot lacks are deleted, so settings created during a test do not
				// remain afterwards.
				foreach (string name in key.GetValueNames())
					if (!kept.ContainsKey(name))
						key.DeleteValue(name);
				foreach (KeyValuePair<string, object> value in kept)
					key.SetValue(value.Key, value.Value);
			}
		}
	}
}
