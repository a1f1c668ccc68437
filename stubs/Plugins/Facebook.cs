// Stand-in for Stan's Assets SPFacebook (+ CEvent) and the Facebook SDK's FB: the SDK initialises locally ("facebook_inited"),
// the service itself is not reachable, so nobody is signed in and nothing is sent; calls are logged to the console.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent { }

public delegate void DataEventHandlerFunction(CEvent e);

public delegate void FacebookDelegate(object result);

public class SPFacebook : MonoBehaviour
{
	static SPFacebook mInstance;
	readonly Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

	public static SPFacebook instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("SPFacebook");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<SPFacebook>();
			}
			return mInstance;
		}
	}

	public bool IsInited { get; private set; }

	public void addEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<DataEventHandlerFunction>();
		listeners[eventName].Add(handler);
	}

	public void Init()
	{
		Console.WriteLine("[SPFacebook] Init");
		IsInited = true;
		List<DataEventHandlerFunction> handlers;
		if (listeners.TryGetValue("facebook_inited", out handlers))
			foreach (var h in handlers.ToArray()) h(new CEvent());
	}
}

public static class FB
{
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void PublishInstall(string appId, FacebookDelegate callback = null)
	{
		Console.WriteLine("[FB] PublishInstall(" + appId + "): Facebook is not reachable; nothing sent");
	}
}
