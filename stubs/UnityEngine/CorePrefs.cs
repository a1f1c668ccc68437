// Stand-in for UnityEngine (Unity 4): PlayerPrefs, kept in a JSON file in GAME_PREFS_DIR (default ~/.game_prefs), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> values; // key -> "i:123" or "s:text"

		static string PrefsFile()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_prefs");
			return Path.Combine(dir, "playerprefs.json");
		}

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				string f = PrefsFile();
				values = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
			}
			return values;
		}

		static string Get(string key, string kind)
		{
			string v;
			return Values().TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			string f = PrefsFile();
			Directory.CreateDirectory(Path.GetDirectoryName(f));
			// Every set rewrites the whole file at once in this stub, unlike Unity, which keeps
			// changes in memory until PlayerPrefs.Save is called or the application quits.
			File.WriteAllText(f, JsonSerializer.Serialize(values));
		}

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		internal static void Clear() { values = null; }
	}
}
