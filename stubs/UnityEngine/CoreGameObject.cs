// Stand-in for UnityEngine (Unity 4): GameObject, Component and Behaviour (components, activation, messages by name).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>(); // scene objects and prefabs, in creation order
		// Host hook: while true, new GameObjects are prefabs (templates outside the scene: no lifecycle, not found by Find).
		public static bool prefabMode;

		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform tr;
		internal bool self = true, prefab, keep, dying;

		public GameObject(string name)
		{
			this.name = name;
			prefab = prefabMode;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			all.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, whose setter throws a
		/// UnityException for a tag that is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return !prefab && Chain; } }
		internal bool Chain { get { return self && !destroyed && (tr.par == null || tr.par.go.Chain); } }

		public void SetActive(bool value)
		{
			if (value == self) return;
			self = value;
			PlayerLoop.Refresh(this);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in all)
			{
				if (!g.activeInHierarchy || g.name != path[0] || (name.StartsWith("/") && g.tr.par != null)) continue;
				if (path.Length == 1) return g;
				var t = g.tr.Find(path[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			// [RequireComponent] is ignored in this stub, unlike Unity, whose AddComponent also
			// adds any required components that are missing.
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			comps.Add(c);
			if (!prefab && c is MonoBehaviour) PlayerLoop.behaviours.Add((MonoBehaviour)c);
			PlayerLoop.Refresh(this, false);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in comps) if (c is T) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { var l = new List<T>(); Gather(l, false, false); return l.ToArray(); }
		public T GetComponentInChildren<T>() { var l = new List<T>(); Gather(l, true, false); return l.Count > 0 ? l[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Gather(l, true, includeInactive); return l.ToArray(); }
		// Depth first, self first; inactive objects only when asked (prefabs count by their own active flags).
		void Gather<T>(List<T> list, bool children, bool inactive)
		{
			if (children && !inactive && !Chain) return;
			foreach (var c in comps) if (c is T) list.Add((T)(object)c);
			if (children) foreach (var t in tr.children.ToArray()) t.go.Gather(list, true, inactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Calls the named method (0 or 1 parameter) on every script of this object.
		bool Send(string methodName, object value)
		{
			bool got = false;
			foreach (var c in comps.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName);
				if (m == null) continue;
				got = true;
				PlayerLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return got;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.tr : null; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Enabling/disabling sends OnEnable/OnDisable when the object is active.
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (go != null) PlayerLoop.Refresh(go, false); }
		}
	}
}
