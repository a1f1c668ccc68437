// Stand-in for UnityEngine (Unity 4): Resources (host-registered assets, then files under the Resources folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8).ReadToEnd(); } }
		public byte[] bytes { get { return m_bytes; } }
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// Host hook: an asset returned by Load for this path before any file.
		public static void Register(string path, Object asset) { registered[path] = asset; }

		// The folder read: GAME_RESOURCES_DIR, else 003_LidgrenServer/Resources found above the program.
		static string Root()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
			if (!string.IsNullOrEmpty(dir)) return dir;
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "003_LidgrenServer", "Resources");
				if (Directory.Exists(p)) return p;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// Images (.png/.jpg) load as Texture2D, other files as TextAsset; the same object on every load.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (registered.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (loaded.TryGetValue(systemTypeInstance.Name + ":" + path, out o) && o) return o;
			string root = Root(), dir = root == null ? null : Path.GetDirectoryName(Path.Combine(root, path));
			if (dir == null || !Directory.Exists(dir)) return null;
			var opt = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
			foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*", opt))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".meta") continue;
				byte[] data = File.ReadAllBytes(file);
				if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
				{
					int w, h;
					ImageSize(data, out w, out h);
					o = new Texture2D(w, h);
				}
				else o = new TextAsset(data);
				if (!systemTypeInstance.IsInstanceOfType(o)) continue;
				o.name = Path.GetFileNameWithoutExtension(file);
				return loaded[systemTypeInstance.Name + ":" + path] = o;
			}
			return null;
		}

		// Width and height from a PNG header or a JPEG frame marker.
		static void ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length > 24 && d[0] == 0x89) { w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19]; h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]; return; }
			for (int i = 2; i + 9 < d.Length; i += 2 + (d[i + 2] << 8 | d[i + 3]))
			{
				if (d[i] != 0xFF) return;
				if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xC3) { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; return; }
			}
		}

		public static void UnloadAsset(Object assetToUnload) { foreach (var k in new List<string>(loaded.Keys)) if (loaded[k] == assetToUnload) loaded.Remove(k); }

		// Every object, inactive ones and prefabs included.
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.Collect(type, true); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])Object.Collect(typeof(T), true); }

		internal static void Clear() { registered.Clear(); loaded.Clear(); }
	}
}
