// Stand-in for Lean Touch (the old `Lean` namespace): the LeanTouch component, which each frame reads
// the fingers on the touch screen, keeps them in Fingers, works out the frame's drag, pinch and twist
// and raises the gesture events, and LeanFinger, one finger. The touch screen is the stand-in's own:
// the host or a test puts a finger down or moves it (Touch) and lifts it (Lift), as a device reports
// touches, and the next frame's LeanTouch.Update reads them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	public class LeanFinger
	{
		public int Index;
		/// <summary>Seconds since the finger went down.</summary>
		public float Age;
		public Vector2 StartScreenPosition;
		public Vector2 LastScreenPosition;
		public Vector2 ScreenPosition;

		public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }

		/// <summary>Whether an enabled uGUI graphic of an enabled canvas lies under the finger.</summary>
		public bool IsOverGui
		{
			get
			{
				foreach (var graphic in UnityEngine.Object.FindObjectsOfType<Graphic>())
				{
					var canvas = graphic.GetComponentInParent<Canvas>();
					if (!graphic.enabled || canvas == null || !canvas.enabled || graphic.rectTransform == null) continue;
					Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
					if (RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, ScreenPosition, cam)) return true;
				}
				return false;
			}
		}
	}

	public class LeanTouch : MonoBehaviour
	{
		static readonly SortedDictionary<int, Vector2> screen = new SortedDictionary<int, Vector2>();

		/// <summary>The touch screen: finger id is down at a position (in pixels from the bottom left).</summary>
		public static void Touch(int id, Vector2 position) { screen[id] = position; }
		/// <summary>The touch screen: finger id leaves it.</summary>
		public static void Lift(int id) { screen.Remove(id); }

		/// <summary>A finger lifted within this many seconds, having moved less than SwipeThreshold pixels, taps.</summary>
		public float TapThreshold = 0.5f;
		public float SwipeThreshold = 50f;

		public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();
		/// <summary>This frame's mean finger movement in pixels.</summary>
		public static Vector2 DragDelta;
		/// <summary>This frame's spread of the fingers over the last frame's (1 with fewer than two fingers).</summary>
		public static float PinchScale = 1f;
		/// <summary>This frame's turn of the fingers about their centre, in degrees, clockwise on screen.</summary>
		public static float TwistDegrees;

		public static event Action<LeanFinger> OnFingerDrag;
		public static event Action<LeanFinger> OnFingerTap;
		public static event Action<Vector2> OnMultiDrag;
		public static event Action<float> OnTwistDegrees;

		/// <summary>Turns the object about the camera's view axis (Camera.main's when none is given).</summary>
		public static void RotateObject(Transform transform, float deltaRotation, Camera camera = null)
		{
			if (transform == null || deltaRotation == 0f) return;
			if (camera == null) camera = Camera.main;
			Vector3 axis = camera != null ? camera.transform.forward : Vector3.forward;
			transform.rotation = Quaternion.AngleAxis(deltaRotation, axis) * transform.rotation;
		}

		public static void ScaleObject(Transform transform, float scale)
		{
			if (transform == null || scale == 1f) return;
			transform.localScale *= scale;
		}

		protected virtual void Update()
		{
			foreach (var finger in Fingers.ToArray())
			{
				if (screen.ContainsKey(finger.Index)) continue;
				Fingers.Remove(finger);
				bool tap = finger.Age <= TapThreshold && (finger.ScreenPosition - finger.StartScreenPosition).magnitude < SwipeThreshold;
				if (tap && OnFingerTap != null) OnFingerTap(finger);
			}
			foreach (var finger in Fingers)
			{
				finger.LastScreenPosition = finger.ScreenPosition;
				finger.Age += Time.deltaTime;
			}
			foreach (var touch in screen)
			{
				var finger = Fingers.Find(f => f.Index == touch.Key);
				if (finger == null)
				{
					finger = new LeanFinger { Index = touch.Key, StartScreenPosition = touch.Value, LastScreenPosition = touch.Value };
					Fingers.Add(finger);
				}
				finger.ScreenPosition = touch.Value;
			}

			Vector2 last = Vector2.zero, now = Vector2.zero;
			foreach (var finger in Fingers) { last += finger.LastScreenPosition; now += finger.ScreenPosition; }
			DragDelta = Fingers.Count == 0 ? Vector2.zero : (now - last) / Fingers.Count;
			PinchScale = 1f;
			TwistDegrees = 0f;
			if (Fingers.Count > 1)
			{
				last /= Fingers.Count; now /= Fingers.Count;
				float lastSpread = 0f, spread = 0f;
				foreach (var finger in Fingers)
				{
					Vector2 a = finger.LastScreenPosition - last, b = finger.ScreenPosition - now;
					lastSpread += a.magnitude;
					spread += b.magnitude;
					float turn = (Mathf.Atan2(a.y, a.x) - Mathf.Atan2(b.y, b.x)) * Mathf.Rad2Deg;
					TwistDegrees += Mathf.Repeat(turn + 180f, 360f) - 180f;
				}
				TwistDegrees /= Fingers.Count;
				if (lastSpread > 0f) PinchScale = spread / lastSpread;
			}

			foreach (var finger in Fingers.ToArray())
				if (finger.DeltaScreenPosition != Vector2.zero && OnFingerDrag != null) OnFingerDrag(finger);
			if (DragDelta != Vector2.zero && OnMultiDrag != null) OnMultiDrag(DragDelta);
			if (TwistDegrees != 0f && OnTwistDegrees != null) OnTwistDegrees(TwistDegrees);
		}
	}
}
