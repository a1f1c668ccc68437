// Stand-in for UnityEngine (Unity 4): Object.Instantiate, copying a whole hierarchy and its serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static readonly object Skip = new object();

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (src == null)
			{
				// Anything outside a GameObject hierarchy, such as a ScriptableObject, gets a
				// shallow copy of every field here, including non-serialized and readonly ones,
				// unlike Unity, which copies only serialized fields. A null original throws
				// NullReferenceException here, where Unity throws ArgumentException.
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			PlayerLoop.defer++;
			try
			{
				copy = Copy(src, null, map);
				foreach (var kv in new List<KeyValuePair<object, object>>(map))
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map, 0);
				copy.name = src.name + "(Clone)";
				copy.tr.position = place ? position : src.tr.position;
				copy.tr.rotation = place ? rotation : src.tr.rotation;
			}
			finally { PlayerLoop.defer--; }
			PlayerLoop.Refresh(copy);
			return (Object)map[original];
		}

		// New objects and components (constructors and field initializers run); no lifecycle yet.
		static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { prefab = false, self = src.self, layer = src.layer, tag = src.tag };
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
			if (parent != null) { g.tr.par = parent; parent.children.Add(g.tr); }
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
				if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				if (n is MonoBehaviour) PlayerLoop.behaviours.Add((MonoBehaviour)n);
			}
			foreach (var t in src.tr.children) Copy(t.go, g.tr, map);
			return g;
		}

		// Stand-in types (this assembly and the Plugins one) keep all their state in fields; scripts only their serialized ones.
		static bool StandIn(Type t) { return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins"; }

		// The fields Unity would copy: every field of stand-in types; public or [SerializeField] ones of scripts.
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (StandIn(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (var f in Serialized(type))
			{
				var v = CopyValue(f.GetValue(src), map, depth, StandIn(f.DeclaringType));
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		// As Unity's serializer leaves them (run before Awake): no serialized string, array, list or [Serializable] class of a script is null.
		internal static void Fill(object o, int depth)
		{
			foreach (var f in Serialized(o.GetType()))
			{
				if (StandIn(f.DeclaringType)) continue;
				object v = f.GetValue(o);
				if (v == null && (v = Blank(f.FieldType, depth)) != null) f.SetValue(o, v);
				var l = v as IList;
				if (l != null && !(v is Array && ((Array)v).Rank != 1))
				{
					Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					for (int i = 0; i < l.Count; i++) { if (l[i] == null) l[i] = Blank(e, depth); if (l[i] != null && IsData(l[i].GetType())) Fill(l[i], depth + 1); }
				}
				else if (v != null && depth < 7 && IsData(v.GetType())) Fill(v, depth + 1);
			}
		}

		static object Blank(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			return depth < 7 && IsData(t) ? New(t) : null;
		}

		static bool IsData(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Objects inside the copied hierarchy map to their copies; arrays, lists and serializable classes are copied deeply.
		static object CopyValue(object v, Dictionary<object, object> map, int depth, bool all)
		{
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return Skip;
			if (v is Array)
			{
				var a = (Array)v;
				if (a.Rank != 1) return Skip;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Elem(a.GetValue(i), map, depth, all), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(Elem(e, map, depth, all));
				return n;
			}
			if (v is Delegate)
			{
				if (!all) return Skip;
				Delegate r = null;
				foreach (var d in ((Delegate)v).GetInvocationList())
					r = Delegate.Combine(r, d.Target is Object && map.TryGetValue(d.Target, out m) ? Delegate.CreateDelegate(d.GetType(), m, d.Method) : d);
				return r;
			}
			if (StandIn(t) || IsData(t))
			{
				var n = New(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return Skip;
		}

		static object Elem(object e, Dictionary<object, object> map, int depth, bool all) { var v = CopyValue(e, map, depth + 1, all); return v == Skip ? null : v; }
	}
}
