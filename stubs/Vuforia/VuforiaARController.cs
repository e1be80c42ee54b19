// Stand-in for Vuforia's controller, manager and video background: "started" is reported when the
// camera starts; the AR camera is the object holding VuforiaBehaviour; nothing is tracked or drawn.
using System;
using UnityEngine;

namespace Vuforia
{
	public class VuforiaARController
	{
		static readonly VuforiaARController instance = new VuforiaARController();
		public static VuforiaARController Instance { get { return instance; } }

		Action startedCallbacks;

		public void RegisterVuforiaStartedCallback(Action callback) { startedCallbacks += callback; }
		public void UnregisterVuforiaStartedCallback(Action callback) { startedCallbacks -= callback; }

		internal void Started()
		{
			Debug.Log("[vuforia] started");
			if (startedCallbacks != null) startedCallbacks();
		}
	}

	public class VuforiaManager
	{
		static readonly VuforiaManager instance = new VuforiaManager();
		public static VuforiaManager Instance { get { return instance; } }

		public Transform ARCameraTransform { get { return VuforiaBehaviour.Instance.transform; } }
	}

	public class VideoBackgroundManager
	{
		static readonly VideoBackgroundManager instance = new VideoBackgroundManager();
		public static VideoBackgroundManager Instance { get { return instance; } }

		public bool VideoBackgroundEnabled { get; private set; }

		public void SetVideoBackgroundEnabled(bool enabled) { VideoBackgroundEnabled = enabled; }
	}
}
