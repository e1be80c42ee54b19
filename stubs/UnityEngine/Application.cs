// Stand-in for UnityEngine.Application, Time, Screen and Input: paths under folders the host sets,
// the platform, quitting, frame timing and the screen's state.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Application
	{
		static string data;
		/// <summary>Set by the host: the folder under which the player's data folders lie.</summary>
		public static string DataFolder
		{
			get { return data ?? (data = Path.Combine(Path.GetTempPath(), "unity-player")); }
			set { data = value; }
		}
		/// <summary>Set by the host: the shipped StreamingAssets folder.</summary>
		public static string StreamingAssetsFolder;
		/// <summary>
		/// Platform and Reachability are fields the host sets (Android and LAN by default); Unity
		/// reports the running device's own.
		/// </summary>
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		static string Dir(string name)
		{
			string p = Path.Combine(DataFolder, name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return StreamingAssetsFolder ?? Dir("StreamingAssets"); } }
		public static RuntimePlatform platform { get { return Platform; } }
		public static NetworkReachability internetReachability { get { return Reachability; } }
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// Only logs the URL; Unity opens it on the device.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class Time
	{
		static double start, last;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }

		internal static void Reset(double now)
		{
			start = last = now;
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
		internal static void Advance(double now)
		{
			float dt = Math.Min((float)(now - last), maximumDeltaTime);
			last = now;
			frameCount++;
			realtimeSinceStartup = (float)(now - start);
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; }
		/// <summary>
		/// The refresh rate is always 60 here.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, G = 103, P = 112, R = 114, S = 115, Home = 278, Menu = 319 }

	public static class Input
	{
		/// <summary>Set by the host for one frame: the key the user pressed.</summary>
		public static KeyCode KeyDown;
		public static Vector3 mousePosition { get; set; }
		public static bool MouseDown;
		public static bool GetKeyDown(KeyCode key) { return KeyDown == key && key != KeyCode.None; }
		/// <summary>
		/// Only button 0 can report a press; Unity also reports the other buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && MouseDown; }
	}
}
