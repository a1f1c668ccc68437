// Stand-in for DOTween 1.x (DG.Tweening): value tweens and append-only sequences that move over game time and fire their
// OnComplete callbacks in order. A hidden MonoBehaviour on a DontDestroyOnLoad object, made on first use, advances them.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions { }
	public struct NoOptions { }
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public abstract class ABSSequentiable { }

	// Reads its start from the getter when it first runs, then sets lerp(start, end, eased t) each step.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		readonly DOGetter<T1> getter;
		readonly DOSetter<T1> setter;
		readonly Func<T1, T2, float, T1> lerp;
		T1 startValue;
		T2 endValue;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup()
		{
			startValue = getter();
			if (startValue is Vector3 s && endValue is Vector3 e)
			{
				if (isRelative) endValue = (T2)(object)(s + e);
				if (isSpeedBased) duration = Vector3.Distance(s, (Vector3)(object)endValue) / duration;
			}
		}

		internal override void Apply(float t) { setter(lerp(startValue, endValue, t)); }
	}

	internal sealed class DOTweenComponent : MonoBehaviour, IDOTweenInit
	{
		static DOTweenComponent instance;
		internal static readonly List<Tween> tweens = new List<Tween>();

		internal static DOTweenComponent Instance
		{
			get
			{
				if (instance == null)
				{
					tweens.Clear(); // tweens of a world that was torn down (PlayerLoop.Reset) go with their driver
					GameObject go = new GameObject("[DOTween]");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<DOTweenComponent>();
				}
				return instance;
			}
		}

		// Tweens are not pooled here, so there is nothing to reserve.
		public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }

		void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.isPlaying) continue;
				// A tween whose target was destroyed dies with it; in safe mode (DOTween's default, which Init may turn off) so,
				// silently, does one that fails on a destroyed object in its getter or setter.
				if ((object)t.target != null && t.target == null) { tweens.Remove(t); continue; }
				try { if (t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) >= 0f) tweens.Remove(t); }
				catch (NullReferenceException) when (DOTween.useSafeMode) { tweens.Remove(t); }
			}
		}
	}
}

namespace DG.Tweening
{
	public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
	public enum Ease { Unset, Linear, OutQuad }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }
	public enum LoopType { Restart }
	public enum UpdateType { Normal }

	public delegate void TweenCallback();

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public abstract class Tween : ABSSequentiable
	{
		internal object id;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool isPlaying, isSpeedBased, isRelative, isIndependentUpdate;
		internal float duration;
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;

		// Moves the tween on by dt; returns the time left over once it completes, else -1.
		internal abstract float Advance(float dt);

		protected void Complete()
		{
			isPlaying = false;
			if (onComplete != null) onComplete();
		}
	}

	public abstract class Tweener : Tween
	{
		bool started;
		float elapsed;

		internal abstract void Startup();
		internal abstract void Apply(float t);

		internal override float Advance(float dt)
		{
			if (!started) { started = true; Startup(); }
			elapsed += dt;
			if (elapsed < duration)
			{
				float t = elapsed / duration;
				Apply(ease == Ease.Linear ? t : t * (2f - t)); // anything else eases out (quad), DOTween's default
				return -1f;
			}
			Apply(1f);
			Complete();
			return elapsed - duration;
		}
	}

	// Plays its appended tweens one after another, carrying left-over time on, then completes.
	public sealed class Sequence : Tween
	{
		internal readonly List<Tween> items = new List<Tween>();
		int index;

		internal override float Advance(float dt)
		{
			while (index < items.Count)
			{
				dt = items[index].Advance(dt);
				if (dt < 0f) return -1f;
				index++;
			}
			Complete();
			return dt;
		}
	}

	public class DOTween
	{
		public static AutoPlay defaultAutoPlay = AutoPlay.All;
		public static Ease defaultEaseType = Ease.OutQuad;
		public static LoopType defaultLoopType = LoopType.Restart;
		public static bool defaultRecyclable;
		internal static bool useSafeMode = true;

		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (recycleAllByDefault.HasValue) defaultRecyclable = recycleAllByDefault.Value;
			if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
			return DOTweenComponent.Instance;
		}

		// Kills every tween without completing it; returns how many were killed.
		public static int KillAll()
		{
			int killed = DOTweenComponent.tweens.Count;
			foreach (Tween t in DOTweenComponent.tweens) t.isPlaying = false; // none moves again, even in a pass under way
			DOTweenComponent.tweens.Clear();
			return killed;
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence(), defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlaySequences);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return AddTweener(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t)));
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return AddTweener(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return AddTweener(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		static T AddTweener<T>(T t) where T : Tween
		{
			return Add(t, defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners);
		}

		static T Add<T>(T t, bool play) where T : Tween
		{
			_ = DOTweenComponent.Instance;
			DOTweenComponent.tweens.Add(t);
			t.isPlaying = play;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Tweener t = DOTween.To(() => target.position, x => target.position = snapping ? new Vector3(Mathf.Round(x.x), Mathf.Round(x.y), Mathf.Round(x.z)) : x, endValue, duration);
			t.target = target;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void PlayForward(this Tween t) { t.isPlaying = true; }
	}

	public static class TweenSettingsExtensions
	{
		// The sequence now drives the tween.
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTweenComponent.tweens.Remove(t);
			s.items.Add(t);
			if ((object)s.target == null) s.target = t.target;
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.isRelative = isRelative; return t; }
		// Duration becomes units per second (worked out for Vector3 tweens when they start).
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
	}
}
