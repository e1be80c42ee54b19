// Stand-in for DOTween (DG.Tweening), the tweening plug-in: tweens and sequences that run over the
// engine's frames from a "[DOTween]" object, with eases, loops, relative ends, callbacks, pause,
// kill and goto, and the shortcut methods the app calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
	}

	public abstract class Tween
	{
		internal float duration, position, delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool playing = true, killed, started, relative, autoKill = true, inSequence;
		internal TweenCallback onComplete, onUpdate;
		internal float delayLeft = -1f;
		public object target;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		/// <summary>Places the tween at a time since its start (loops included) and applies its value.</summary>
		internal void Seek(float t)
		{
			if (!started) { started = true; Startup(); }
			int loop = duration <= 0f ? 0 : (int)Math.Floor(t / duration);
			float local;
			if (loops >= 0 && t >= FullDuration) { loop = loops - 1; local = duration; }
			else local = t - loop * duration;
			float ratio = duration <= 0f ? 1f : local / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) ratio = 1f - ratio;
			Apply(Easing.Evaluate(ease, ratio), loopType == LoopType.Incremental ? loop : 0);
			position = t;
		}

		internal abstract void Startup();
		internal abstract void Apply(float easedRatio, int increment);

		/// <summary>One frame: returns false once the tween is done or killed.</summary>
		internal bool Step(float dt)
		{
			if (killed) return false;
			if (!playing) return true;
			if (delayLeft < 0f) delayLeft = delay;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f) return true;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			float t = position + dt;
			Seek(loops >= 0 ? Math.Min(t, FullDuration) : t);
			if (onUpdate != null) onUpdate();
			if (loops >= 0 && t >= FullDuration)
			{
				playing = false;
				if (onComplete != null) onComplete();
				if (autoKill) { killed = true; return false; }
			}
			return true;
		}
	}

	public class Tweener : Tween
	{
		readonly Action startup;
		readonly Action<float, int> apply;
		internal Tweener(float duration, Action startup, Action<float, int> apply)
		{
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
		}
		internal override void Startup() { startup(); }
		internal override void Apply(float easedRatio, int increment) { apply(easedRatio, increment); }
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
		readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
		float lastStart;
		float fired = -1f;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t) { return Insert(duration, t); }
		/// <summary>
		/// Join starts at the start of the last tween added. Intervals and callbacks do not move
		/// that point here, while DOTween joins at the last tween, callback or interval added.
		/// </summary>
		public Sequence Join(Tween t) { return Insert(lastStart, t); }
		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Adopt(t);
			t.inSequence = true;
			items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			lastStart = atPosition;
			duration = Math.Max(duration, atPosition + t.delay + t.FullDuration);
			return this;
		}
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
			duration = Math.Max(duration, atPosition);
			return this;
		}

		internal override void Startup() { }
		internal override void Apply(float easedRatio, int increment)
		{
			float t = easedRatio * duration;
			foreach (var item in items)
			{
				float local = t - item.Key - item.Value.delay;
				if (local < 0f && !item.Value.started) continue;
				item.Value.Seek(Math.Max(0f, Math.Min(local, item.Value.FullDuration)));
			}
			foreach (var cb in callbacks)
				if (cb.Key <= t && cb.Key > fired) cb.Value();
			fired = t;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		// The component that moves the tweens every frame, made on first use as DOTween makes its own.
		class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (var t in tweens.ToArray())
					if (!t.Step(Time.deltaTime)) tweens.Remove(t);
			}
		}

		internal static T Add<T>(T t) where T : Tween
		{
			if (GameObject.Find("[DOTween]") == null)
			{
				tweens.Clear();
				var go = new GameObject("[DOTween]");
				go.AddComponent<Runner>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			tweens.Add(t);
			return t;
		}
		internal static void Adopt(Tween t) { tweens.Remove(t); }

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Value(getter, setter, endValue, duration, (a, b, r) => a + (b - a) * r, (a, b) => a + b, (a, b) => a - b);
		}
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Value(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b);
		}
		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Value(getter, setter, endValue, duration, (a, b, r) => a + (b - a) * r, (a, b) => a + b, (a, b) => a - b);
		}

		// A value tween: the start is read at startup, the end made relative if asked, and each
		// finished Incremental loop adds one more change.
		static Tweener Value<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> sub)
		{
			T start = default(T), end = endValue;
			Tweener tw = null;
			tw = new Tweener(duration,
				() => { start = getter(); end = tw.relative ? add(start, endValue) : endValue; },
				(r, n) =>
				{
					T change = sub(end, start), from = start;
					for (int i = 0; i < n; i++) from = add(from, change);
					setter(lerp(from, add(from, change), r));
				});
			return Add(tw);
		}
	}
}
