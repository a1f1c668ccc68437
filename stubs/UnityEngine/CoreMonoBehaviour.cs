// Stand-in for UnityEngine (Unity 4): MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started, filled; // Awake ran; OnEnable sent (active and enabled); Start ran; serialized fields filled

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName);
			if (m == null) { Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}

		Coroutine Begin(IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, method = method };
			PlayerLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { foreach (var c in PlayerLoop.coroutines) if (c.owner == this && c.routine == routine) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in PlayerLoop.coroutines) if (c.owner == this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in PlayerLoop.coroutines) if (c.owner == this) c.done = true; }

		// Calls the named method after time seconds of game time.
		public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, at = Time.time + time }); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done, endOfFrame;
		internal int frame;
		internal float until;
		internal Coroutine waitOn, waiter;
		internal WWW www;

		internal Coroutine() { }

		internal bool Ready { get { return waitOn != null ? waitOn.done : www != null ? www.isDone : !endOfFrame && Time.frameCount >= frame && Time.time >= until; } }

		// Runs the routine to its next yield and records what it waits for.
		internal void Step()
		{
			object y;
			try
			{
				if (!routine.MoveNext()) { Finish(); return; }
				y = routine.Current;
			}
			catch (Exception e) { Console.Error.WriteLine(e); Finish(); return; }
			frame = Time.frameCount + 1; until = 0; endOfFrame = false; waitOn = null; www = null;
			if (y is WaitForSeconds) until = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) endOfFrame = true;
			else if (y is WWW) www = (WWW)y;
			else if (y is IEnumerator) waitOn = owner.StartCoroutine((IEnumerator)y);
			else if (y is Coroutine) waitOn = (Coroutine)y;
			if (waitOn != null) waitOn.waiter = this;
		}

		void Finish()
		{
			done = true;
			if (waiter != null && !waiter.done && waiter.waitOn == this) waiter.Step(); // the waiting coroutine resumes at once
		}
	}
}
