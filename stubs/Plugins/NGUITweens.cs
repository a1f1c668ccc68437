// Stand-in for NGUI 3.x tweens (UITweener, TweenPosition, TweenScale, TweenAlpha): an enabled tweener moves from -> to over
// duration (after delay), in real time when ignoreTimeScale, then disables itself and runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] float mFactor;
	[NonSerialized] float mDirection = 1f;
	[NonSerialized] float mDelayLeft;
	[NonSerialized] bool mStarted;
	[NonSerialized] List<EventDelegate> mTemp;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled) { enabled = true; mStarted = false; }
		Step(0f);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void RemoveOnFinished(EventDelegate del)
	{
		if (onFinished != null) onFinished.Remove(del);
		if (mTemp != null) mTemp.Remove(del);
	}

	protected void Update() { Step(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime); }

	void Step(float delta)
	{
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
		}
		mFactor += (duration > 0f ? delta / duration : 1000f) * mDirection;

		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.FloorToInt(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		if (style == Style.Once && (duration == 0f || mFactor >= 1f && mDirection > 0f || mFactor <= 0f && mDirection < 0f))
		{
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);
			OnUpdate(mFactor);
			enabled = false;
			// Delegates added while these run wait for the next finish; non-one-shot ones stay.
			mTemp = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(mTemp);
			foreach (EventDelegate ed in mTemp)
				if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed);
			mTemp = null;
		}
		else OnUpdate(mFactor);
	}

	/// <summary>
	/// OnUpdate gets the factor exactly as stepped, which is linear; NGUI's UITweener first maps it
	/// through its method and animationCurve.
	/// </summary>
	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

// Fades the UIWidget or UIPanel on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = Mathf.Lerp(from, to, f);
	}
}
