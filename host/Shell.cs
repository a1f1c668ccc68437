// The typed commands: what a player sees (show) and does (click, type, key, wait, quit).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Shell
{
	// Registers every scene and loads the first one.
	public static void Boot()
	{
		Scenes.Register();
		PlayerLoop.LoadNow(Scenes.First);
		PlayerLoop.Step();
	}

	public static string Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0) return "";
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		try
		{
			switch (verb)
			{
				case "show": return Show();
				case "click": Click(rest); return "";
				case "type":
					// The path may hold spaces: the longest prefix that names an active object is the path.
					int at = rest.Length;
					while (at > 0 && TryFind(rest.Substring(0, at)) == null) at = rest.LastIndexOf(' ', at - 1);
					Type(at <= 0 ? rest : rest.Substring(0, at), at <= 0 || at >= rest.Length ? "" : rest.Substring(at + 1));
					return "";
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					PlayerLoop.Step();
					return "";
				case "wait": PlayerLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
				case "quit": PlayerLoop.quit = true; return "";
			}
			return "unknown command: " + verb + "\n";
		}
		catch (Exception e)
		{
			return e.Message + "\n";
		}
	}

	// The active objects by path, in scene order; a path that several share is told apart as PATH#1, PATH#2 ...
	static List<KeyValuePair<string, GameObject>> Active()
	{
		List<KeyValuePair<string, GameObject>> all = new List<KeyValuePair<string, GameObject>>();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (!go.activeInHierarchy) continue;
			string path = PathOf(go.transform);
			int n;
			seen.TryGetValue(path, out n);
			seen[path] = n + 1;
			all.Add(new KeyValuePair<string, GameObject>(n == 0 ? path : path + "#" + n, go));
		}
		return all;
	}

	static GameObject TryFind(string path)
	{
		foreach (var p in Active()) if (p.Key == path) return p.Value;
		return null;
	}

	static GameObject Find(string path)
	{
		GameObject go = TryFind(path);
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	// A tap: NGUI's OnClick and the collider mouse messages, then one frame; on OnGUI/CAPTION, the button the last OnGUI pass
	// drew, which the next pass takes, and one more pass draws what it changed (as the engine's repaint does).
	public static void Click(string path)
	{
		if (path.StartsWith("OnGUI/") && GUI.buttons.Contains(path.Substring(6)))
		{
			GUI.pressed = path.Substring(6);
			PlayerLoop.Step();
			PlayerLoop.Step();
			return;
		}
		GameObject go = Find(path);
		// A disabled button takes no tap at all (NGUI turns its collider off).
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) throw new ArgumentException(path + " is disabled");
		if (go.GetComponent<Collider>() != null)
		{
			go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Step();
	}

	public static void Type(string path, string text)
	{
		UIInput input = Find(path).GetComponent<UIInput>();
		if (input == null) throw new ArgumentException(path + " takes no text");
		input.value = text;
		PlayerLoop.Step();
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// The active objects a player would see: labels, buttons, toggles, inputs and graph series, by path; the OnGUI buttons.
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
		List<string> lines = new List<string>();
		foreach (var p in Active())
		{
			GameObject go = p.Value;
			StringBuilder what = new StringBuilder();
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled) what.Append(" \"").Append(label.text).Append('"');
			UIButton button = go.GetComponent<UIButton>();
			if (button != null) what.Append(button.isEnabled ? " [button]" : " [button, disabled]");
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null) what.Append(toggle.value ? " [x]" : " [ ]");
			UIInput input = go.GetComponent<UIInput>();
			if (input != null) what.Append(" [input: ").Append(input.value).Append(']');
			WMG_Series series = go.GetComponent<WMG_Series>();
			if (series != null)
			{
				what.Append(" [series ").Append(series.seriesName).Append(':');
				foreach (Vector2 v in series.pointValues) what.Append(' ').Append(v.y.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture));
				what.Append(']');
			}
			if (what.Length > 0) lines.Add(p.Key + what);
		}
		foreach (string b in GUI.buttons) lines.Add("OnGUI/" + b + " [button]");
		lines.Sort(StringComparer.Ordinal);
		foreach (string l in lines) sb.Append(l).Append('\n');
		return sb.ToString();
	}
}
