// Stand-in for Vuforia's runtime (a camera device and its tracker): it starts when asked and reports
// init errors only if the host raises one; it tracks nothing of its own.
using System;

namespace Vuforia
{
	public static class VuforiaUnity
	{
		public enum InitError
		{
			INIT_EXTERNAL_DEVICE_NOT_DETECTED = -10,
			INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH = -9,
			INIT_LICENSE_ERROR_INVALID_KEY = -8,
			INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT = -7,
			INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT = -6,
			INIT_LICENSE_ERROR_CANCELED_KEY = -5,
			INIT_LICENSE_ERROR_MISSING_KEY = -4,
			INIT_NO_CAMERA_ACCESS = -3,
			INIT_DEVICE_NOT_SUPPORTED = -2,
			INIT_ERROR = -1
		}
	}

	public class VuforiaRuntime
	{
		static readonly VuforiaRuntime instance = new VuforiaRuntime();
		public static VuforiaRuntime Instance { get { return instance; } }

		public enum InitState { NOT_INITIALIZED, INITIALIZING, INITIALIZED }

		Action<VuforiaUnity.InitError> initErrorCallbacks;

		public InitState InitializationState { get; private set; }

		/// <summary>The device starts at once; no init error is raised.</summary>
		public void InitVuforia() { InitializationState = InitState.INITIALIZED; }

		public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) { initErrorCallbacks += callback; }
	}
}
