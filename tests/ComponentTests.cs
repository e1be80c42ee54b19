// The scene components, each placed on an object in the booted app's scene and run over frames:
// DalvoRia's events, messengers and point trackers, the gestures on Lean Touch, the AR tracking and
// focus helpers, the VR cursor, the log viewer's GUI, depth output and the root folder's helpers;
// then the branches they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using DalvoRia;
using DalvoRia.UnityUI;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Vuforia;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// Each test boots the app first, so the engine, player and scene are ready.
	/// </summary>
	public ComponentTests() { TestApp.Start(); }

	/// <summary>
	/// Creates an object with the given components; SetParent with false keeps the local transform
	/// values rather than the world ones.
	/// </summary>
	static GameObject Place(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Advances the engine one frame at a time, n times.
	/// </summary>
	static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>
	/// Compares by distance within a small tolerance, because positions come out of float math.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	static Camera NewCamera(string name = "Camera")
	{
		return Place(name).AddComponent<Camera>();
	}

	// ---- DalvoRia: events and messengers ----

	[Fact]
	public void ADelayedEventFiresOnceAfterItsDelay()
	{
		var delay = Place("Delay").AddComponent<EzDelayEvent>();
		delay.Delay = 0.3f;
		int fired = 0;
		delay.OnEvent.AddListener(() => fired++);

		// After the first 0.15 s the 0.3 s delay has not run out, so nothing has fired; after a
		// further 0.35 s (0.5 s in all) it has fired exactly once.
		delay.Send();
		Player.Run(0.15);
		Assert.Equal(0, fired);
		Player.Run(0.35);
		Assert.Equal(1, fired);
	}

	[Fact]
	public void SendKeepsARunningCountdownWhileResendRestartsItAndCancelDropsIt()
	{
		// All three start 0.4 s countdowns at the same moment.
		var counts = new int[3];
		var delays = Enumerable.Range(0, 3).Select(i =>
		{
			var d = Place("Delay" + i).AddComponent<EzDelayEvent>();
			d.Delay = 0.4f;
			d.OnEvent.AddListener(() => counts[i]++);
			d.Send();
			return d;
		}).ToArray();

		// At 0.2 s: Send on a running countdown keeps its 0.4 s deadline, Resend restarts it so it
		// ends at 0.6 s, and Cancel drops it.
		Player.Run(0.2);
		delays[0].Send();
		delays[1].Resend();
		delays[2].Cancel();
		// At 0.5 s only the kept countdown has fired; at 0.8 s the restarted one has fired too,
		// and the cancelled one never does.
		Player.Run(0.3);
		Assert.Equal(new[] { 1, 0, 0 }, counts);
		Player.Run(0.3);
		Assert.Equal(new[] { 1, 1, 0 }, counts);
	}

	[Fact]
	public void AReceiverHearsItsSenderAndABroadcastReachesTheChildren()
	{
		// own and other sit on the panel itself and child sits on an object below it; other
		// listens for a different message.
		var panel = Place("Panel");
		var own = panel.AddComponent<EzMessageReceiver>();
		var child = Place("Child", panel.transform).AddComponent<EzMessageReceiver>();
		var other = panel.AddComponent<EzMessageReceiver>();
		own.listen = child.listen = "open";
		other.listen = "close";
		var heard = new List<string>();
		own.onMessage.AddListener(() => heard.Add("own"));
		child.onMessage.AddListener(() => heard.Add("child"));
		other.onMessage.AddListener(() => heard.Add("other"));
		var sender = Place("Button").AddComponent<EzMessageSender>();
		sender.message = "open";
		sender.target = panel;

		// Send reaches only the target's own receivers whose listen matches, so other and child
		// stay silent.
		sender.Send();
		Assert.Equal(new[] { "own" }, heard);
		// Broadcast also reaches the panel's children, so own hears a second time and child hears
		// for the first time.
		sender.Broadcast();
		Assert.Equal(new[] { "own", "own", "child" }, heard);
	}

	/// <summary>
	/// Its Opened method is private and is reached only by its name, counting each call.
	/// </summary>
	class Listener : MonoBehaviour
	{
		public int opened;
		void Opened() { opened++; }
	}

	[Fact]
	public void QuickMessengerCallsTheNamedMethodOnItsTargetOrItself()
	{
		var door = Place("Door");
		var listener = door.AddComponent<Listener>();
		// here has no target, so its message goes to its own object, the door.
		var here = door.AddComponent<QuickMessenger>();
		here.message = "Opened";
		var remote = Place("Switch").AddComponent<QuickMessenger>();
		remote.message = "Opened";
		remote.target = door;
		var quick = Place("Quick").AddComponent<QuickEvent>();
		// Invoking the QuickEvent calls remote's Broadcast, which sends Opened to the door a
		// second time.
		quick.onEvent.AddListener(remote.Broadcast);

		here.Send();
		quick.Invoke();
		Assert.Equal(2, listener.opened);
	}

	[Fact]
	public void RuntimeEventsTellEnableBeforeStartAndRepeatEnableAndDisable()
	{
		// The object is inactive when the component is added, so nothing is heard until it is
		// activated.
		var go = Place("Runtime");
		go.SetActive(false);
		var events = go.AddComponent<EzRuntimeEvents>();
		var heard = new List<string>();
		events.StartEvent.AddListener(() => heard.Add("start"));
		events.OnEnableEvent.AddListener(() => heard.Add("enable"));
		events.OnDisableEvent.AddListener(() => heard.Add("disable"));

		// Activation gives enable and then start; two frames make sure start has run.
		go.SetActive(true);
		Frames(2);
		// Turning it off and on again repeats disable and enable, but start is not heard a second
		// time.
		go.SetActive(false);
		go.SetActive(true);
		Frames();
		Assert.Equal(new[] { "enable", "start", "disable", "enable" }, heard);
	}

	// ---- DalvoRia: a UI rect over a 3D point ----

	[Fact]
	public void APointTrackerKeepsItsRectOverTheTargetsScreenPoint()
	{
		// The camera sits at the origin with default settings, 10 units from the target along z.
		var camera = NewCamera();
		var target = Place("Target").transform;
		target.position = new Vector3(1f, 0.5f, 10f);
		var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas));
		var panel = Place("Panel", canvas.transform, typeof(RectTransform)).transform;
		// The panel sits at (540, 960) in screen units, and the label's local position is measured
		// from it.
		panel.position = new Vector3(540f, 960f, 0f);
		var rect = (RectTransform)Place("Label", panel, typeof(RectTransform)).transform;
		var tracker = rect.gameObject.AddComponent<TransformPointTracker>();
		tracker.TargetCamera = camera;
		tracker.TargetTransform = target;
		tracker.Rect = rect;

		Frames();
		// Expected: the target's screen point minus the panel's position, with the target's depth
		// (10 here, 8 below) taken off z so the label stays in the panel's plane.
		Near(camera.WorldToScreenPoint(target.position) - new Vector3(540f, 960f, 10f), rect.localPosition);
		// Moving the target closer: the tracker follows on the next frame.
		target.position = new Vector3(-2f, -1f, 8f);
		Frames();
		Near(camera.WorldToScreenPoint(target.position) - new Vector3(540f, 960f, 8f), rect.localPosition);
	}

	[Fact]
	public void OnACameraCanvasTheRectSitsOnTheLineOfSightAndOnAWorldCanvasItStays()
	{
		var camera = NewCamera();
		var target = Place("Target").transform;
		target.position = new Vector3(1f, 0.5f, 10f);
		var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
		// On a screen-space-camera canvas the label is placed in world units instead of pixels.
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		var panel = Place("Panel", canvas.transform, typeof(RectTransform)).transform;
		// The panel is 5 units in front of the camera, half way to the target at z 10.
		panel.position = new Vector3(0f, 0f, 5f);
		var rect = (RectTransform)Place("Label", panel, typeof(RectTransform)).transform;
		var tracker = rect.gameObject.AddComponent<TransformPointTracker>();
		tracker.TargetCamera = camera;
		tracker.TargetTransform = target;
		tracker.Rect = rect;

		Frames();
		// Expected on the line from the camera to the target, at the panel's depth: (1, 0.5, 10) ×
		// 0.5 = (0.5, 0.25, 5).
		Near(target.position * 0.5f, rect.position);
		// Once the canvas is in world space, the label keeps its place even though the target
		// moves.
		canvas.renderMode = RenderMode.WorldSpace;
		Vector3 before = rect.position;
		target.position = new Vector3(-3f, 0f, 10f);
		Frames();
		Near(before, rect.position);
	}

	[Fact]
	public void APointTriggerTellsEachEnterAndExitOnce()
	{
		var camera = NewCamera();
		var target = Place("Target").transform;
		target.position = new Vector3(1f, 0.5f, 10f);
		var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas));
		var rect = (RectTransform)Place("Zone", canvas.transform, typeof(RectTransform)).transform;
		// The zone is placed 20 px left of and 30 px above the target's screen point, so the
		// target starts inside it.
		rect.position = camera.WorldToScreenPoint(target.position) + new Vector3(-20f, 30f, -10f);
		var trigger = rect.gameObject.AddComponent<TransformPointTrigger>();
		trigger.TargetCamera = camera;
		trigger.TargetTransform = target;
		trigger.Rect = rect;
		var heard = new List<string>();
		trigger.OnEnter.AddListener(() => heard.Add("enter"));
		trigger.OnExit.AddListener(() => heard.Add("exit"));

		// Two frames in each state: the trigger must report enter and exit once each, not once per
		// frame.
		Frames(2);
		// Moving the target 2 units left takes its screen point out of the zone.
		target.position = new Vector3(-1f, 0.5f, 10f);
		Frames(2);
		Assert.Equal(new[] { "enter", "exit" }, heard);
	}

	// ---- gestures on Lean Touch ----

	static void Lift(params int[] ids)
	{
		// Lifts each finger, then runs a frame so the release is processed; the tests call it from
		// finally blocks so no touch is left down after a test.
		foreach (int id in ids) LeanTouch.Lift(id);
		Frames();
	}

	[Fact]
	public void AOneFingerDragTurnsThePivotAboutItsCamerasAxis()
	{
		// The LeanTouch component has to be in the scene for touches to reach the gestures.
		Place("Lean Touch").AddComponent<LeanTouch>();
		var drag = Place("Model").AddComponent<DragRotate>();
		drag.x = Place("X").transform;
		drag.y = Place("Y").transform;
		drag.cx = NewCamera("CX");
		drag.cy = NewCamera("CY");
		// cy is turned 90° about up, so its view axis is world right; cx keeps world forward.
		drag.cy.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

		try
		{
			// One finger moves 100 px right and 20 px up between the two frames.
			LeanTouch.Touch(0, new Vector2(500f, 900f));
			Frames();
			LeanTouch.Touch(0, new Vector2(600f, 920f));
			Frames();
		}
		finally { Lift(0); }

		// Expected 10° about cx's axis and 2° about cy's: a tenth of a degree per pixel, with x
		// driven by the horizontal move and y by the vertical one.
		Assert.True(drag.x.rotation == Quaternion.AngleAxis(10f, Vector3.forward));
		Assert.True(drag.y.rotation == Quaternion.AngleAxis(2f, Vector3.right));
	}

	[Fact]
	public void ADragWithTwoFingersOrOverTheUiTurnsNothing()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var drag = Place("Model").AddComponent<DragRotate>();
		drag.x = Place("X").transform;
		drag.y = Place("Y").transform;
		// A UI Text at (100, 100) gives a spot over the UI for the second half of the test.
		var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas));
		var label = Place("Label", canvas.transform, typeof(RectTransform));
		label.AddComponent<Text>();
		label.transform.position = new Vector3(100f, 100f, 0f);

		try
		{
			// Two fingers move together by 100 px; a two-finger drag must not turn the model.
			LeanTouch.Touch(0, new Vector2(500f, 900f));
			LeanTouch.Touch(1, new Vector2(700f, 900f));
			Frames();
			LeanTouch.Touch(0, new Vector2(600f, 900f));
			LeanTouch.Touch(1, new Vector2(800f, 900f));
			Frames();
			// Finger 1 is lifted; finger 0 jumps onto the label at (110, 90) and drags 10 px from
			// there, which must not turn the model either.
			LeanTouch.Lift(1);
			LeanTouch.Touch(0, new Vector2(110f, 90f));
			Frames(2);
			LeanTouch.Touch(0, new Vector2(120f, 100f));
			Frames();
		}
		finally { Lift(0, 1); }

		// Both pivots are still at identity, so neither drag turned them.
		Assert.True(drag.x.rotation == Quaternion.identity);
		Assert.True(drag.y.rotation == Quaternion.identity);
	}

	[Fact]
	public void ATwoFingerDragPansTheRigAndAPinchZoomsTheCamera()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var zoom = Place("Rig").AddComponent<DragZoomVR>();
		// MinFov 20 is the narrowest view the pinch may reach.
		zoom.camera = NewCamera();
		zoom.MinFov = 20f;

		try
		{
			// Fingers 200 px apart, centred at (500, 900); they move to 400 px apart, centred at
			// (500, 1000).
			LeanTouch.Touch(0, new Vector2(400f, 900f));
			LeanTouch.Touch(1, new Vector2(600f, 900f));
			Frames();
			LeanTouch.Touch(0, new Vector2(300f, 1000f));
			LeanTouch.Touch(1, new Vector2(700f, 1000f));
			Frames();
		}
		finally { Lift(0, 1); }

		// The centre's 100 px move up shifts the rig 1 unit down, a hundredth of a unit per pixel,
		// against the drag.
		Near(new Vector3(0f, -1f, 0f), zoom.transform.position);
		// Doubling the spread halves the field of view, from the camera's 60° to 30°.
		Assert.Equal(30f, zoom.camera.fieldOfView, 3);
	}

	[Fact]
	public void ThePanStaysInsideItsBoxAndTheZoomWithinItsFieldOfViewLimits()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var zoom = Place("Rig").AddComponent<DragZoomVR>();
		zoom.camera = NewCamera();
		zoom.MinFov = 20f;

		try
		{
			// Fingers 900 px apart, centred at (550, 900).
			LeanTouch.Touch(0, new Vector2(100f, 900f));
			LeanTouch.Touch(1, new Vector2(1000f, 900f));
			Frames();
			// Now 100 px apart and centred at (-1400, -1000): the centre moved by (-1950, -1900),
			// which without limits would pan to (19.5, 19, 0).
			LeanTouch.Touch(0, new Vector2(-1450f, -1000f));
			LeanTouch.Touch(1, new Vector2(-1350f, -1000f));
			Frames();
			// The box holds x at 11 while y's 19 stands; the spread shrank ninefold, which would
			// widen the view to 540°, but it is held at 60°.
			Near(new Vector3(11f, 19f, 0f), zoom.transform.position);
			Assert.Equal(60f, zoom.camera.fieldOfView, 3);
			// Same centre with a 1200 px spread, twelve times wider: that would give 5°, so the
			// view is held at MinFov, 20°.
			LeanTouch.Touch(0, new Vector2(-2000f, -1000f));
			LeanTouch.Touch(1, new Vector2(-800f, -1000f));
			Frames();
		}
		finally { Lift(0, 1); }

		Assert.Equal(20f, zoom.camera.fieldOfView, 3);
	}

	[Fact]
	public void ATwistTurnsTheModelAboutTheViewAxisAndItsPinchScalesIt()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var model = Place("Model").AddComponent<ProjectionRotatieScale>();
		// The camera supplies the view axis the twist turns about.
		model.camera = NewCamera();

		try
		{
			// The line between the fingers goes from 200 px along x to 400 px down y: a quarter
			// turn that doubles its length.
			LeanTouch.Touch(0, new Vector2(400f, 900f));
			LeanTouch.Touch(1, new Vector2(600f, 900f));
			Frames();
			LeanTouch.Touch(0, new Vector2(500f, 1100f));
			LeanTouch.Touch(1, new Vector2(500f, 700f));
			Frames();
		}
		finally { Lift(0, 1); }

		// The quarter turn of the fingers gives 90° about forward, and twice the spread gives
		// twice the scale.
		Assert.True(model.transform.rotation == Quaternion.AngleAxis(90f, Vector3.forward));
		Near(new Vector3(2f, 2f, 2f), model.transform.localScale);
	}

	[Fact]
	public void AShortStillTouchTaps()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var taps = Place("Stage").AddComponent<TapEvents>();
		int tapped = 0;
		taps.onTap.AddListener(() => tapped++);

		// A shift of 10 by 5 px over one frame, then a lift, still counts as a tap.
		LeanTouch.Touch(0, new Vector2(500f, 900f));
		Frames();
		LeanTouch.Touch(0, new Vector2(510f, 905f));
		Frames();
		Lift(0);
		Assert.Equal(1, tapped);
	}

	[Fact]
	public void AMovedHeldOrUiTouchDoesNotTap()
	{
		Place("Lean Touch").AddComponent<LeanTouch>();
		var taps = Place("Stage").AddComponent<TapEvents>();
		int tapped = 0;
		taps.onTap.AddListener(() => tapped++);
		var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas));
		var label = Place("Label", canvas.transform, typeof(RectTransform));
		label.AddComponent<Text>();
		label.transform.position = new Vector3(100f, 100f, 0f);

		try
		{
			// A 100 px move, then a 0.6 s hold, then a touch on the UI label: none of the three
			// may tap.
			LeanTouch.Touch(0, new Vector2(500f, 900f));
			Frames();
			LeanTouch.Touch(0, new Vector2(600f, 900f));
			Frames();
			Lift(0);
			LeanTouch.Touch(0, new Vector2(500f, 900f));
			Player.Run(0.6);
			Lift(0);
			LeanTouch.Touch(0, new Vector2(100f, 100f));
			Frames();
		}
		finally { Lift(0); }

		Assert.Equal(0, tapped);
	}

	// ---- AR: tracking and focus on Vuforia ----

	[Fact]
	public void ATrackedTargetShowsItsChildrenAndALostOneHidesThem()
	{
		// The handler sits on the same object as the trackable and switches the renderers,
		// colliders and canvases below it.
		var target = Place("ImageTarget");
		var trackable = target.AddComponent<TrackableBehaviour>();
		var handler = target.AddComponent<CustomTrackableEventHandler>();
		var model = Place("Model", target.transform);
		var renderer = model.AddComponent<MeshRenderer>();
		var collider = model.AddComponent<BoxCollider>();
		var label = Place("Label", target.transform, typeof(RectTransform), typeof(Canvas));
		// The label's object is inactive, yet its canvas is still switched; all three start off.
		label.SetActive(false);
		var canvas = label.GetComponent<Canvas>();
		renderer.enabled = collider.enabled = canvas.enabled = false;
		var heard = new List<string>();
		handler.onFound.AddListener(() => heard.Add("found"));
		handler.onLost.AddListener(() => heard.Add("lost"));
		// One frame lets the components start before any tracking update arrives.
		Frames();

		trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
		Assert.True(renderer.enabled && collider.enabled && canvas.enabled);
		// NO_POSE counts as lost and turns all three off.
		trackable.OnTrackerUpdate(TrackableBehaviour.Status.NO_POSE);
		Assert.False(renderer.enabled || collider.enabled || canvas.enabled);
		// EXTENDED_TRACKED counts as found.
		trackable.OnTrackerUpdate(TrackableBehaviour.Status.EXTENDED_TRACKED);
		Assert.True(renderer.enabled);
		Assert.Equal(new[] { "found", "lost", "found" }, heard);
	}

	/// <summary>
	/// Sets which focus modes the shared camera device supports and starts it in the first one, so
	/// at least one mode has to be passed.
	/// </summary>
	static CameraDevice Device(params CameraDevice.FocusMode[] supported)
	{
		var device = CameraDevice.Instance;
		device.SupportedFocusModes.Clear();
		device.SupportedFocusModes.AddRange(supported);
		device.SetFocusMode(supported[0]);
		return device;
	}

	[Fact]
	public void CameraFocusAsksForContinuousAutofocusAndFallsBackToTriggered()
	{
		var device = Device(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		Place("ARCamera").AddComponent<VuforiaBehaviour>();
		Place("Focus").AddComponent<CameraFocus>();

		// Without continuous support it settles on triggered; once continuous is supported, it has
		// switched by the next frame.
		Frames();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, device.CurrentFocusMode);
		device.SupportedFocusModes.Add(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		Frames();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, device.CurrentFocusMode);
	}

	[Fact]
	public void MobileAutofocusFallsBackToTriggeredHalfASecondLaterAndRetriesUntilDisabled()
	{
		var device = Device(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		Place("ARCamera").AddComponent<VuforiaBehaviour>();
		var focus = Place("Focus").AddComponent<MobileCameraAutoFocus>();

		// At 0.3 s the mode is unchanged; by 0.7 s it has fallen back to triggered.
		Player.Run(0.3);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, device.CurrentFocusMode);
		Player.Run(0.4);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, device.CurrentFocusMode);
		// Once continuous is supported, a later retry, by 1.3 s, switches to it.
		device.SupportedFocusModes.Add(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		Player.Run(0.6);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, device.CurrentFocusMode);
		// Once disabled it stops retrying: the mode set by hand lasts through a further 1.1 s.
		focus.enabled = false;
		device.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		Player.Run(1.1);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, device.CurrentFocusMode);
	}

	[Fact]
	public void FocusTriggersAtStartThenTurnsContinuousASecondLater()
	{
		// All three modes are supported here.
		var device = Device(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		Place("Focus").AddComponent<focus>();

		// One frame in, it has triggered focus; by 1.2 s it has moved to continuous.
		Frames();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, device.CurrentFocusMode);
		Player.Run(1.2);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, device.CurrentFocusMode);
	}

	// ---- VR cursor, log viewer, depth output ----

	class Hotspot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler
	{
		/// <summary>
		/// Records each pointer event; enter also records the pointer's position.
		/// </summary>
		public readonly List<string> heard = new List<string>();
		public void OnPointerEnter(PointerEventData data) { heard.Add("enter " + data.position); }
		public void OnPointerExit(PointerEventData data) { heard.Add("exit"); }
		public void OnSubmit(BaseEventData data) { heard.Add("submit"); }
	}

	[Fact]
	public void TheVrCursorFollowsTheMouseAndPassesEnterClickAndExitToWhatItTouches()
	{
		var cursor = Place("Cursor").AddComponent<VRCursor>();
		// With a sensitivity of 0.01, mouse x 300 becomes 3 units, and z stays at 2.
		cursor.xSens = cursor.ySens = 0.01f;
		cursor.transform.position = new Vector3(0f, 0f, 2f);
		var hotspot = Place("Hotspot").AddComponent<Hotspot>();
		var collider = hotspot.gameObject.AddComponent<BoxCollider>();

		try
		{
			Input.mousePosition = new Vector3(300f, 500f, 0f);
			Frames();
			Near(new Vector3(3f, 4f, 2f), cursor.transform.position);
			// Trigger messages are sent by hand, because no physics step runs here to raise them.
			cursor.SendMessage("OnTriggerEnter", collider);
			// A click while over the hotspot arrives as a submit.
			Input.MouseDown = true;
			Frames();
			cursor.SendMessage("OnTriggerExit", collider);
			Frames();
		}
		finally { Input.MouseDown = false; }

		// Enter carries the cursor's (3, 4) position, followed by submit and exit.
		Assert.Equal(new[] { "enter (3.0, 4.0)", "submit", "exit" }, hotspot.heard);
	}

	[Fact]
	public void TheReporterGuiHandsTheGuiPassToTheLogViewer()
	{
		// The viewer and its GUI sit on the same object.
		var viewer = Place("Reporter");
		var reporter = viewer.AddComponent<Reporter>();
		viewer.AddComponent<ReporterGUI>();

		// A logged line is expected among the viewer's shown lines after two frames; the viewer is
		// deactivated in finally once the frames have run.
		try
		{
			Debug.Log("shown in the viewer");
			Frames(2);
		}
		finally { viewer.SetActive(false); }

		Assert.Contains("shown in the viewer", reporter.Shown);
	}

	[Fact]
	public void DepthOutputGivesItsCameraADepthTextureAndRendersEachFrame()
	{
		var log = new List<string>();
		// Logs are redirected for the test and the old sink is put back in finally, so any logged
		// exception can be checked afterwards.
		var sink = Debug.Sink;
		Debug.Sink = (type, text) => log.Add(type + " " + text);
		DepthOutput output;
		try
		{
			output = Place("Camera").AddComponent<DepthOutput>();
			Frames(2);
		}
		finally { Debug.Sink = sink; }

		// The component's object has a camera set to render depth, into a created 512 by 512
		// texture, and no exception was logged.
		Assert.Equal(DepthTextureMode.Depth, output.GetComponent<Camera>().depthTextureMode);
		Assert.True(output.Depth.IsCreated());
		Assert.Equal(new[] { 512, 512 }, new[] { output.Depth.width, output.Depth.height });
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
	}

	// ---- the root folder's helpers ----

	[Fact]
	public void RevolutionTurnsInPlaceOrOrbitsItsPoint()
	{
		var spin = Place("Spin").AddComponent<Revolution>();
		// 90° a second; spin has no revolution point, so it turns in place.
		spin.speed = 90f;
		var orbit = Place("Moon").AddComponent<Revolution>();
		orbit.speed = 90f;
		orbit.revolutionPoint = Place("Earth").transform;
		// The moon starts 2 units out from the earth at the origin, and 1 unit up.
		orbit.transform.position = new Vector3(2f, 1f, 0f);

		// The angle comes from the time that actually passed, since the frames need not end at
		// exactly 0.3 s.
		float start = Time.time;
		Player.Run(0.3);
		float angle = (Time.time - start) * 90f;

		Assert.True(spin.transform.rotation == Quaternion.AngleAxis(angle, Vector3.forward));
		// The orbit turns the horizontal offset (2, 0, 0) about up and keeps the height of 1.
		Near(Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(2f, 0f, 0f) + new Vector3(0f, 1f, 0f), orbit.transform.position);
	}

	[Fact]
	public void AdaptiveScreenScalesItsHeightToTheDisplay()
	{
		var go = Place("Flask");
		// x is reset to 0, y is scaled by the display height over 1080, and z is kept: at a height
		// of 2160, y would be 4.
		go.transform.position = new Vector3(4f, 2f, 3f);
		go.AddComponent<AdaptiveScreen>();

		Frames(2);
		Near(new Vector3(0f, 2f * Screen.currentResolution.height / 1080f, 3f), go.transform.position);
	}

	/// <summary>
	/// Builds the hierarchy the controller looks up by name, with the names as the controller uses
	/// them, then runs one frame so it starts.
	/// </summary>
	static kownladgeController Planets()
	{
		var root = Place("Planets");
		var foreground = Place("foreground", root.transform).transform;
		foreach (var n in new[] { "earth", "mars", "mercury", "neptune", "uranus", "junpiter", "venus", "saturn" })
			Place(n + "sprite", foreground);
		Place("intruductionlabel", foreground);
		foreach (var n in new[] { "star", "QButton1", "QButton2", "QButton3", "QButton4", "QButton5" })
			Place(n, root.transform);
		var controller = root.AddComponent<kownladgeController>();
		Frames();
		return controller;
	}

	[Fact]
	public void TheKnowledgeControllerShowsOnlyTheChosenPlanet()
	{
		var controller = Planets();
		// Opening mars and then junpiter must leave only junpiter's sprite and the label active
		// among foreground's children.
		controller.openStarIntruduction("mars");
		controller.openStarIntruduction("junpiter");

		var shown = controller.transform.Find("foreground").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name);
		Assert.Equal(new[] { "junpitersprite", "intruductionlabel" }, shown);
	}
}
