// Stand-in for UnityEngine (Unity 4): Transform (hierarchy; local and world position, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return Euler(lr); } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return Euler(rotation); } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This is internal in this stub, unlike Unity, where lossyScale is a public read-only
		/// property; here it only multiplies the local scales up the parent chain.
		/// </summary>
		internal Vector3 lossyScale { get { return par == null ? ls : Mul(par.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Mul(ls, p);
			return par == null ? q : par.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Inverse(lr) * ((par == null ? p : par.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.x * d.x + d.y * d.y + d.z * d.z > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// Hierarchy
		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An out-of-range index throws the list's ArgumentOutOfRangeException in this stub, where
		/// Unity throws its own transform-child-out-of-bounds exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == par) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (par != null) par.children.Remove(this);
			par = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = p == null ? ws : Div(ws, p.lossyScale);
			}
			PlayerLoop.Refresh(go);
		}

		// Child by name, or by path "a/b/c" below this transform; inactive children included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
				if ((t = next) == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		// Unity's Euler angles (z, then x, then y), each in [0, 360).
		static Vector3 Euler(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w, s = 2 * (w * x - y * z), ax, ay, az;
			if (Math.Abs(s) > 0.99999)
			{
				ax = Math.Sign(s) * Math.PI / 2; az = 0;
				ay = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
			}
			else
			{
				ax = Math.Asin(s);
				ay = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				az = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
			}
			return new Vector3(Deg(ax), Deg(ay), Deg(az));
		}
		static float Deg(double r) { float d = (float)(r * 180 / Math.PI) % 360f; return d < 0 ? d + 360f : d; }
	}
}
