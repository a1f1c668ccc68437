// Stand-in for GameAnalytics (old GA v1 API, GA_MiniJSON, and the GameAnalyticsSDK namespace): design events are logged to the
// console; GA_MiniJSON.JsonDecode hands on to System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

public class GA : MonoBehaviour
{
	public static GA_API API = new GA_API();
}

public class GA_API
{
	public GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName) { Console.WriteLine("[GameAnalytics] design event " + eventName); }
	public void NewEvent(string eventName, float eventValue) { Console.WriteLine("[GameAnalytics] design event " + eventName + " = " + eventValue); }
}

public class GA_MiniJSON
{
	// Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON.
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json)) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
		}
		catch (JsonException) { return null; }
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = ToObject(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(ToObject(x));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}

namespace GameAnalyticsSDK
{
	// The scripts only import this namespace.
	public static class GameAnalytics { }
}
