// Stand-in for DOTween (DG.Tweening): DOTween, Tween, Tweener, Sequence, Ease, TweenCallback. Only what src/ calls.
// Tweens run on the player loop (UnityEngine.EngineLoop.OnFrame), advance by Time.deltaTime, honour their delay,
// reach their end value exactly, call onComplete and are then killed. A tween whose target was destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset,
		Linear,
		OutQuad,
		InOutQuad,
		OutQuint,
		OutBack
	}

	public static class DOTween
	{
		public static Sequence Sequence()
		{
			var s = new Sequence();
			TweenManager.Add(s);
			return s;
		}

		// Plays the given tween, or every live tween whose target is the given object.
		public static int Play(object targetOrId)
		{
			if (targetOrId == null) return 0;
			int n = 0;
			if (targetOrId is Tween t && t.active && !t.playing)
			{
				t.playing = true;
				n++;
			}
			foreach (var tw in TweenManager.tweens)
			{
				if (tw.active && !tw.playing && tw.target != null && ReferenceEquals(tw.target, targetOrId))
				{
					tw.playing = true;
					n++;
				}
			}
			return n;
		}
	}

	public abstract class Tween
	{
		public TweenCallback onComplete;

		internal object target;
		internal float delay;
		internal bool isRelative;
		internal bool active = true;
		internal bool playing = true;
		internal bool isSequenced;
		internal bool started;
		internal float elapsed;

		// Slack for the float sums of fixed frame steps, so a 0.1 s tween ends after five 0.02 s frames.
		internal const float Eps = 1e-4f;

		internal abstract float Duration { get; }
		internal float Span { get { return delay + Duration; } }

		internal bool TargetDestroyed
		{
			get
			{
				if (target == null) return false;
				var o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		// Called once when the tween begins moving (after its delay).
		internal virtual void Startup() { }

		// Moves the tween to local time t (0..Span, delay included). Returns true once it has reached its end.
		internal abstract bool GoTo(float t);

		internal void Kill()
		{
			active = false;
			playing = false;
		}

		internal static void Call(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class Tweener : Tween
	{
		internal float duration;
		internal Ease ease = Ease.OutQuad;
		internal Action begin;
		internal Action<float> apply;

		internal Tweener(object target, float duration)
		{
			this.target = target;
			this.duration = duration < 0 ? 0 : duration;
		}

		internal override float Duration { get { return duration; } }

		internal override void Startup()
		{
			begin?.Invoke();
		}

		internal override bool GoTo(float t)
		{
			if (t < delay - Eps) return false;
			if (!started)
			{
				started = true;
				Startup();
			}
			float local = t - delay;
			bool done = local >= duration - Eps;
			apply?.Invoke(done ? 1f : EaseCurve.Evaluate(ease, local / duration));
			return done;
		}
	}

	public class Sequence : Tween
	{
		class Entry
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool done;
		}

		readonly List<Entry> entries = new List<Entry>();
		float duration;

		internal Sequence() { }

		internal override float Duration { get { return duration; } }

		public Sequence Append(Tween t)
		{
			if (t == null) return this;
			t.isSequenced = true;
			t.playing = true;
			entries.Add(new Entry { at = duration, tween = t });
			duration += t.Span;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			if (interval > 0) duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			entries.Add(new Entry { at = duration, callback = callback });
			return this;
		}

		internal override bool GoTo(float t)
		{
			if (t < delay - Eps) return false;
			started = true;
			float local = t - delay;
			foreach (var e in entries)
			{
				if (e.done || e.at > local + Eps) continue;
				if (e.callback != null || e.tween == null)
				{
					e.done = true;
					Call(e.callback);
					continue;
				}
				var child = e.tween;
				if (!child.active || child.TargetDestroyed)
				{
					e.done = true;
					continue;
				}
				bool childDone;
				try { childDone = child.GoTo(Math.Min(local - e.at, child.Span)); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					childDone = true;
					child.Kill();
				}
				if (childDone)
				{
					e.done = true;
					if (child.active)
					{
						child.Kill();
						Call(child.onComplete);
					}
				}
			}
			return local >= duration - Eps;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			// A Sequence keeps linear timing here whatever ease it is given, because only a
			// Tweener stores the ease. In DOTween, SetEase on a Sequence eases its whole timeline.
			if (t is Tweener tw) tw.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && !t.started) t.delay = delay < 0 ? 0 : delay;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween
		{
			if (t != null && !t.started) t.isRelative = true;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onComplete = action;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active) t.playing = true;
			return t;
		}
	}

	static class EaseCurve
	{
		public static float Evaluate(Ease ease, float x)
		{
			if (x <= 0) return 0;
			if (x >= 1) return 1;
			switch (ease)
			{
				case Ease.Linear:
					return x;
				case Ease.InOutQuad:
					return x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
				case Ease.OutQuint:
				{
					float u = 1 - x;
					return 1 - u * u * u * u * u;
				}
				case Ease.OutBack:
				{
					const float s = 1.70158f;
					float u = x - 1;
					return 1 + (s + 1) * u * u * u + s * u * u;
				}
				default: // OutQuad, the default ease
					return 1 - (1 - x) * (1 - x);
			}
		}
	}

	// Drives every live tween from the player loop.
	static class TweenManager
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static readonly List<Tween> running = new List<Tween>();
		static bool subscribed;

		internal static void Add(Tween t)
		{
			tweens.Add(t);
			if (subscribed) return;
			subscribed = true;
			EngineLoop.OnFrame += Update;
			EngineLoop.OnReset += Clear;
		}

		// EngineLoop.Reset(): every tween is dropped.
		static void Clear()
		{
			foreach (var t in tweens) t.Kill();
			tweens.Clear();
		}

		static void Update()
		{
			float dt = Time.deltaTime;
			running.Clear();
			running.AddRange(tweens);
			foreach (var t in running)
			{
				if (!t.active || t.isSequenced || !t.playing) continue;
				if (t.TargetDestroyed)
				{
					t.Kill();
					continue;
				}
				bool done;
				try
				{
					t.elapsed += dt;
					done = t.GoTo(Math.Min(t.elapsed, t.Span));
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					t.Kill();
					continue;
				}
				if (done && t.active)
				{
					t.Kill();
					Tween.Call(t.onComplete);
				}
			}
			tweens.RemoveAll(t => !t.active || t.isSequenced);
			running.Clear();
		}
	}
}
