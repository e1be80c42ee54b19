// Stand-in for Vuforia's trackables: TrackerManager and its StateManager, which list the
// TrackableBehaviours of the loaded scenes, TrackableBehaviour with its status and event handlers,
// VuforiaBehaviour's start and update events, and CameraDevice's focus modes. The device tracks
// nothing of its own: the host (or a test) reports a target's status through
// TrackableBehaviour.OnTrackerUpdate, and says which focus modes the camera supports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

		[SerializeField] protected string mTrackableName = "";
		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public string TrackableName { get { return mTrackableName; } }
		public Status CurrentStatus { get; private set; }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			handlers.Add(handler);
		}
		public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			return handlers.Remove(handler);
		}

		/// <summary>The tracker's report of this target: a changed status reaches every handler.</summary>
		public void OnTrackerUpdate(Status newStatus)
		{
			Status previous = CurrentStatus;
			if (previous == newStatus) return;
			CurrentStatus = newStatus;
			foreach (var handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class StateManager
	{
		public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
		{
			return UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>();
		}
	}

	public class TrackerManager
	{
		static readonly TrackerManager instance = new TrackerManager();
		readonly StateManager stateManager = new StateManager();
		public static TrackerManager Instance { get { return instance; } }
		public StateManager GetStateManager() { return stateManager; }
	}

	/// <summary>The AR camera: a focus mode is set when the camera supports it (all three unless told otherwise).</summary>
	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

		static readonly CameraDevice instance = new CameraDevice();
		public static CameraDevice Instance { get { return instance; } }

		public readonly List<FocusMode> SupportedFocusModes = new List<FocusMode>((FocusMode[])Enum.GetValues(typeof(FocusMode)));
		public FocusMode CurrentFocusMode { get; private set; }

		/// <summary>Starts the camera, which reports Vuforia started to its callbacks.</summary>
		public bool Start()
		{
			VuforiaARController.Instance.Started();
			return true;
		}

		public bool SetFocusMode(FocusMode mode)
		{
			if (!SupportedFocusModes.Contains(mode)) return false;
			CurrentFocusMode = mode;
			return true;
		}
	}

	/// <summary>The AR camera's behaviour: StartEvent when it starts, UpdateEvent every frame after.</summary>
	public class VuforiaBehaviour : MonoBehaviour
	{
		public static VuforiaBehaviour Instance { get { return UnityEngine.Object.FindObjectOfType<VuforiaBehaviour>(); } }

		public event Action StartEvent;
		public event Action UpdateEvent;

		void Start() { if (StartEvent != null) StartEvent(); }
		void Update() { if (UpdateEvent != null) UpdateEvent(); }
	}
}
