// Stand-in for UnityEngine (Unity 4): Time, Application (scenes built by host-registered builders) and the player loop the host drives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public sealed class Application
	{
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>(); // pending: name, additive

		public static string loadedLevelName { get; internal set; }
		public static bool runInBackground { get; set; }

		// Host hook: the builder that creates the named scene's objects; the level index is the registration order.
		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadLevel(string name) { loads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevelAdditive(string name) { loads.Add(new KeyValuePair<string, bool>(name, true)); }
		public static void Quit() { PlayerLoop.quit = true; }
	}

	// Host hook (not Unity API): runs frames of a fixed step and the lifecycle of scripts.
	public static class PlayerLoop
	{
		public static float step = 1f / 30f;   // unscaled seconds per frame
		public static bool quit;               // set by Application.Quit; the host stops when it sees it

		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static int defer;   // > 0 while a scene is built: Awake/OnEnable wait until it is complete
		static bool quitSent;
		static double now, real, sinceLoad; // clocks summed in double so that waits end on the expected frame

		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

		sealed class Messages { internal MethodInfo Awake, Start, Update, LateUpdate, OnGUI, OnEnable, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationQuit; }
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

		static Messages Of(Type t)
		{
			Messages m;
			if (cache.TryGetValue(t, out m)) return m;
			m = new Messages();
			foreach (var f in typeof(Messages).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				f.SetValue(m, FindMethod(t, f.Name, f.Name == "OnLevelWasLoaded" ? new[] { typeof(int) } : Type.EmptyTypes));
			return cache[t] = m;
		}

		// A method of a script type or its bases, public or not; with parameter types when given.
		internal static MethodInfo FindMethod(Type t, string name, Type[] args = null)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (args != null) { var m = t.GetMethod(name, f, null, args, null); if (m != null) return m; }
				else foreach (var m in t.GetMethods(f)) if (m.Name == name && m.GetParameters().Length <= 1) return m;
			}
			return null;
		}

		// Runs a script method; its exception is logged and the loop goes on. A returned IEnumerator runs as a coroutine.
		internal static void Call(Object target, MethodInfo m, object[] args = null)
		{
			if (m == null) return;
			try
			{
				var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is System.Collections.IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)r);
			}
			catch (Exception e) { Console.Error.WriteLine(e); }
		}

		// Brings the scripts of go (and below) in line with its active state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go, bool below = true)
		{
			if (defer > 0 || go.prefab || go.destroyed) return;
			foreach (var c in go.comps.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (!b.filled) { b.filled = true; Object.Fill(b, 0); } // as Unity deserializes it at load, active or not
				if (!b.awoken && go.activeInHierarchy) { b.awoken = true; Call(b, Of(b.GetType()).Awake); }
				bool want = go.activeInHierarchy && b.enabled && !b.destroyed;
				if (want && !b.live) { b.live = true; Call(b, Of(b.GetType()).OnEnable); }
				else if (!want && b.live) { b.live = false; Call(b, Of(b.GetType()).OnDisable); }
				if (!go.activeInHierarchy) b.StopAllCoroutines();
			}
			if (below) foreach (var t in go.tr.children.ToArray()) Refresh(t.go);
		}

		static void RefreshAll() { foreach (var g in GameObject.all.ToArray()) Refresh(g, false); }

		internal static void Kill(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject) KillObject((GameObject)o);
			else if (o is Component) { if (!(o is Transform)) { KillComponent((Component)o); ((Component)o).go.comps.Remove((Component)o); } }
			else o.destroyed = true;
		}

		static void KillComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.live) { b.live = false; Call(b, Of(b.GetType()).OnDisable); }
				if (b.awoken) Call(b, Of(b.GetType()).OnDestroy);
				b.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		static void KillObject(GameObject g)
		{
			if (g.dying) return;
			g.dying = true;
			foreach (var c in g.comps.ToArray()) if (!(c is Transform)) KillComponent(c);
			foreach (var t in g.tr.children.ToArray()) KillObject(t.go);
			g.destroyed = g.tr.destroyed = true;
			if (g.tr.par != null && !g.tr.par.go.dying) g.tr.par.children.Remove(g.tr);
		}

		static void Load(string name, bool additive)
		{
			int index = Application.scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Console.Error.WriteLine("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (!additive)
			{
				foreach (var g in GameObject.all.ToArray())
				{
					if (g.prefab || g.destroyed || g.tr.par != null || g.keep) continue;
					KeepMarked(g.tr);
					KillObject(g);
				}
				Time.timeSinceLevelLoad = (float)(sinceLoad = 0);
				Application.loadedLevelName = name;
			}
			defer++;
			try { Application.scenes[index].Value(); }
			catch (Exception e) { Console.Error.WriteLine(e); }
			finally { defer--; }
			RefreshAll();
			if (!additive)
				foreach (var b in behaviours.ToArray())
					if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, Of(b.GetType()).OnLevelWasLoaded, new object[] { index });
		}

		// A DontDestroyOnLoad object below a dying root is moved to the top and kept.
		static void KeepMarked(Transform t)
		{
			foreach (var c in t.children.ToArray()) if (c.go.keep) c.SetParent(null); else KeepMarked(c);
		}

		// Host hook: loads a registered scene now (the first scene).
		public static void LoadNow(string name) { Load(name, false); }

		// Host hook: one frame.
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			Time.time = (float)(now += Time.deltaTime);
			Time.timeSinceLevelLoad = (float)(sinceLoad += Time.deltaTime);
			Time.realtimeSinceStartup = (float)(real += step);
			Network.Pump();

			for (bool again = true; again;)
			{
				again = false;
				foreach (var b in behaviours.ToArray())
					if (!b.started && b.live && !b.destroyed) { b.started = again = true; Call(b, Of(b.GetType()).Start); }
			}
			foreach (var b in behaviours.ToArray()) if (b.started && b.live && !b.destroyed) Call(b, Of(b.GetType()).Update);
			foreach (var c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (!c.done && c.Ready) c.Step();
			}
			foreach (var i in invokes.ToArray())
			{
				if (i.owner.destroyed) invokes.Remove(i);
				else if (Time.time >= i.at)
				{
					invokes.Remove(i);
					var m = FindMethod(i.owner.GetType(), i.method, Type.EmptyTypes);
					if (m == null) Console.Error.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					Call(i.owner, m);
				}
			}
			foreach (var b in behaviours.ToArray()) if (b.started && b.live && !b.destroyed) Call(b, Of(b.GetType()).LateUpdate);
			GUI.drawn.Clear(); GUI.buttons.Clear();
			foreach (var b in behaviours.ToArray()) if (b.started && b.live && !b.destroyed) Call(b, Of(b.GetType()).OnGUI);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (var c in coroutines.ToArray()) if (c.endOfFrame && !c.done) c.Step();
			foreach (var d in destroys.ToArray()) if (d.Value <= Time.time) { destroys.Remove(d); Kill(d.Key); }
			while (Application.loads.Count > 0)
			{
				var l = Application.loads[0];
				Application.loads.RemoveAt(0);
				Load(l.Key, l.Value);
			}
			if (quit && !quitSent)
			{
				quitSent = true;
				foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, Of(b.GetType()).OnApplicationQuit);
			}
			coroutines.RemoveAll(c => c.done);
			behaviours.RemoveAll(b => b.destroyed);
			GameObject.all.RemoveAll(g => g.destroyed);
		}

		// Host hook: frames for the given unscaled seconds (stops early on quit).
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !quit; t += step) Step();
		}

		// Host/test hook: destroys every object and clears time, scenes, registries, settings caches and connections.
		public static void Reset()
		{
			foreach (var g in GameObject.all.ToArray()) if (g.tr.par == null) KillObject(g);
			GameObject.all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			Application.scenes.Clear(); Application.loads.Clear(); Application.loadedLevelName = null;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
			now = real = sinceLoad = 0;
			Time.frameCount = 0; Time.timeScale = 1f;
			quit = quitSent = false; defer = 0; GameObject.prefabMode = false;
			Resources.Clear(); PlayerPrefs.Clear(); Input.Clear(); GUI.pressed = null; Network.Reset();
		}
	}
}
