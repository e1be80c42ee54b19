// Stand-in for DOTween's settings, control and shortcut extension methods, and its ease curves.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { t.playing = !t.killed; return t; }
		public static void TogglePause(this Tween t) { t.playing = !t.playing && !t.killed; }
		public static bool IsPlaying(this Tween t) { return t.playing && !t.killed; }
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.killed) return;
			if (complete)
			{
				t.Seek(t.loops < 0 ? t.duration : t.FullDuration);
				if (t.onComplete != null) t.onComplete();
			}
			t.killed = true;
			t.playing = false;
		}
		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			t.Seek(Math.Max(0f, Math.Min(to, t.loops < 0 ? to : t.FullDuration)));
			t.playing = andPlay && !t.killed;
		}
		/// <summary>
		/// includeDelay is ignored and delayLeft is not reset, so a delay already waited out is not
		/// waited again on the next Play. DOTween waits it again when includeDelay is true.
		/// </summary>
		public static void Rewind(this Tween t, bool includeDelay = true)
		{
			if (t.started) t.Seek(0f);
			t.position = 0f;
			t.playing = false;
		}
	}

	public static class ShortcutExtensions
	{
		static T On<T>(T tween, object target) where T : Tween { tween.target = target; return tween; }

		/// <summary>
		/// snapping is ignored here and in the other shortcuts that take it. DOTween rounds the
		/// tweened values to whole numbers when it is true.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
		}
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return On(DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration), target);
		}
		// Fast takes the shortest way to the end rotation; FastBeyond360 turns the Euler angles from the
		// start values to the end ones (or by them when relative), whole turns included.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Quaternion from = Quaternion.identity;
			Vector3 fromEuler = Vector3.zero, toEuler = endValue;
			Tweener tw = null;
			tw = DOTween.To(() =>
			{
				from = target.localRotation;
				fromEuler = target.localEulerAngles;
				toEuler = tw.relative ? fromEuler + endValue : endValue;
				return 0f;
			}, r => target.localRotation = mode == RotateMode.FastBeyond360 ? Quaternion.Euler(Vector3.LerpUnclamped(fromEuler, toEuler, r))
				: Quaternion.SlerpUnclamped(from, Quaternion.Euler(toEuler), r), 1f, duration);
			return On(tw, target);
		}
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
		}
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{
			Vector3 done = Vector3.zero;
			return On(DOTween.To(() => Vector3.zero, x => { target.localPosition += x - done; done = x; }, byValue, duration), target);
		}
		public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 done = Vector3.zero;
			return On(DOTween.To(() => Vector3.zero, x => { target.localRotation = target.localRotation * Quaternion.Inverse(Quaternion.Euler(done)) * Quaternion.Euler(x); done = x; }, byValue, duration), target);
		}
		public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 done = Vector3.zero;
			return On(DOTween.To(() => Vector3.zero, x => { target.rotation = Quaternion.Euler(x) * Quaternion.Inverse(Quaternion.Euler(done)) * target.rotation; done = x; }, byValue, duration), target);
		}
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return On(DOTween.To(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration), target);
		}
		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return On(DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration), target);
		}
	}

	static class Easing
	{
		const float Back = 1.70158f;

		public static float Evaluate(Ease ease, float t)
		{
			const float pi = (float)Math.PI;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
				case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
				case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.Unset:
				case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
				case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 4) / 2f;
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
				case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
				case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10f * t - 10f);
				case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
				case Ease.InOutExpo:
					if (t == 0f || t == 1f) return t;
					return t < 0.5f ? (float)Math.Pow(2, 20f * t - 10f) / 2f : (2f - (float)Math.Pow(2, -20f * t + 10f)) / 2f;
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.InOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - (float)Math.Pow(-2f * t + 2f, 2)) + 1f) / 2f;
				case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
				case Ease.OutBack: return 1f + (Back + 1f) * (float)Math.Pow(t - 1f, 3) + Back * (float)Math.Pow(t - 1f, 2);
				case Ease.InOutBack:
					float b = Back * 1.525f;
					return t < 0.5f ? (float)(Math.Pow(2 * t, 2) * ((b + 1) * 2 * t - b)) / 2f : (float)(Math.Pow(2 * t - 2, 2) * ((b + 1) * (t * 2 - 2) + b) + 2) / 2f;
				case Ease.InElastic: return t == 0f || t == 1f ? t : -(float)Math.Pow(2, 10f * t - 10f) * (float)Math.Sin((t * 10f - 10.75f) * (2f * pi / 3f));
				case Ease.OutElastic: return t == 0f || t == 1f ? t : (float)Math.Pow(2, -10f * t) * (float)Math.Sin((t * 10f - 0.75f) * (2f * pi / 3f)) + 1f;
				case Ease.InOutElastic:
					if (t == 0f || t == 1f) return t;
					float e = 2f * pi / 4.5f;
					return t < 0.5f ? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125f) * e)) / 2f : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125f) * e)) / 2f + 1f;
				case Ease.InBounce: return 1f - Bounce(1f - t);
				case Ease.OutBounce: return Bounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
				// Flash, InFlash, OutFlash and InOutFlash end here as linear. DOTween gives each
				// of them its own flashing curve.
				default: return t;
			}
		}

		static float Bounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}
