// Stand-in for NGUI 3.x Localization and UILocalize: the "Localization" text file from Resources (CSV: KEY,English,Indonesia,...
// with a header row; quoted fields may hold commas, "" and line breaks), the current language kept in PlayerPrefs "Language".
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDict;
	static string[] mLanguages;
	static TextAsset mAsset;

	// Setting it relocalizes every enabled UILocalize.
	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set
		{
			if (language == value) return;
			PlayerPrefs.SetString("Language", value);
			foreach (UILocalize l in UILocalize.live.ToArray()) l.OnLocalize();
		}
	}

	public static bool Exists(string key)
	{
		Load();
		return key != null && mDict.ContainsKey(key);
	}

	// The text in the current language, else English; the key itself when there is none.
	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key == null || !mDict.TryGetValue(key, out row)) return key;
		string s = Cell(row, Array.IndexOf(mLanguages, language));
		if (string.IsNullOrEmpty(s)) s = Cell(row, Array.IndexOf(mLanguages, "English"));
		return string.IsNullOrEmpty(s) ? key : s;
	}

	static string Cell(string[] row, int i) { return i >= 0 && i < row.Length ? row[i] : null; }

	// (Re)reads the table when Resources hands out a different Localization asset.
	static void Load()
	{
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (mDict != null && ReferenceEquals(asset, mAsset)) return;
		mAsset = asset;
		mDict = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		if (asset == null) { Debug.LogWarning("Localization: no Localization text file in Resources"); return; }
		List<List<string>> rows = ReadCSV(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		mLanguages = new string[rows[0].Count - 1];
		for (int i = 1; i < rows[0].Count; i++) mLanguages[i - 1] = rows[0][i].Trim();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row[0].Length == 0) continue;
			string[] values = new string[row.Count - 1];
			for (int i = 1; i < row.Count; i++) values[i - 1] = row[i].Replace("\\n", "\n");
			mDict[row[0]] = values;
		}
	}

	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') sb.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(sb.ToString()); sb.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(sb.ToString()); sb.Clear();
				rows.Add(row); row = new List<string>();
			}
			else sb.Append(c);
		}
		if (sb.Length > 0 || row.Count > 0) { row.Add(sb.ToString()); rows.Add(row); }
		return rows;
	}
}

// Sets the UILabel on its object to Localization.Get(key) on Start, on re-enable and when the language changes.
public class UILocalize : MonoBehaviour
{
	internal static readonly List<UILocalize> live = new List<UILocalize>();

	public string key;
	[NonSerialized] bool mStarted;

	protected void OnEnable()
	{
		live.Add(this);
		if (mStarted) OnLocalize();
	}

	protected void OnDisable() { live.Remove(this); }

	protected void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.Get(key);
	}
}
