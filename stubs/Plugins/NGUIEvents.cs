// Stand-in for NGUI 3.x: EventDelegate (callback or target + method name) and the NGUITools members the scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] protected MonoBehaviour mTarget;
	[SerializeField] protected string mMethodName;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		if (call == null) return;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }

	// Runs the callback, or the target's parameterless method found by name. False when there is nothing to run.
	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo m = null;
		for (Type t = mTarget.GetType(); m == null && t != null; t = t.BaseType)
			m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		if (m == null) { Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()"); return false; }
		try { m.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	// As in an NGUI player build: each entry runs, an exception is logged, and one-shot entries are removed afterwards.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null && del != null && !list.Contains(del)) list.Add(del);
	}

	// Same target and method (or, without a MonoBehaviour target, the same callback) counts as the same delegate.
	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if ((object)mTarget == null || (object)d.mTarget == null)
			return (object)mTarget == (object)d.mTarget && (mCallback != null ? mCallback.Equals(d.mCallback) : d.mCallback == null && mMethodName == d.mMethodName);
		return (object)mTarget == (object)d.mTarget && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	// Inclusive of max, as NGUI's.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}
}
