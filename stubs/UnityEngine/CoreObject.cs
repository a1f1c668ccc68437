// Stand-in for UnityEngine (Unity 4): Object (== null once destroyed, Destroy at frame end, Find), ScriptableObject, HideFlags, SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, NotEditable = 8, HideAndDontSave = 13 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public partial class Object
	{
		internal bool destroyed;
		string m_name;

		public string name
		{
			get { var c = this as Component; return c != null ? (c.go != null ? c.go.m_name : null) : m_name; }
			set { var c = this as Component; if (c != null) c.go.m_name = value; else m_name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.destroyed; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destroy takes effect at the end of the frame (or t seconds of game time later).
		public static void Destroy(Object obj, float t = 0f) { if (obj) PlayerLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		/// <summary>
		/// Destroying a Transform, here or through Destroy, is silently ignored in this stub, while
		/// Unity logs an error that a Transform can't be destroyed.
		/// </summary>
		public static void DestroyImmediate(Object obj) { PlayerLoop.Kill(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (go != null) go.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? (Object)a.GetValue(0) : null; }

		// Active scene objects of the type; the array has the asked element type, as in Unity.
		public static Object[] FindObjectsOfType(Type type) { return Collect(type, false); }

		internal static Object[] Collect(Type type, bool all)
		{
			var found = new List<Object>();
			foreach (var g in GameObject.all)
			{
				if (g.destroyed || !(all || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (var c in g.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var a = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(a);
			return a;
		}
	}

	public class ScriptableObject : Object { }
}
