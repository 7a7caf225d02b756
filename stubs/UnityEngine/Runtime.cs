// Stand-in for UnityEngine's Debug, Application, Time, Screen, Input, SystemInfo, JsonUtility and the inspector attributes (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
	public static class Debug {
		static bool Quiet => Environment.GetEnvironmentVariable("UNITY_QUIET") == "1";
		static string Line(object m) => (m?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' ');
		public static void Log(object message) { if (!Quiet) Console.WriteLine(Line(message)); }
		public static void Log(object message, Object context) => Log(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Line(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) { string l = Line(message); lock (Player.Errors) Player.Errors.Add(l); Console.WriteLine("Error: " + l); }
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception e) => Engine.Report(e);
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		static string persistent;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static string persistentDataPath {
			get { string p = persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(p); return p; }
			set => persistent = value;
		}
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "";
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); OpenedUrls.Add(url); }
		public static void Quit() => Player.quitRequested = true;
	}

	public static class Time {
		internal const float frameTime = 1f / 60;
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime * timeScale : frameTime * timeScale;
		public static float unscaledDeltaTime => frameTime;
		public static float smoothDeltaTime => deltaTime;
		public static float time => (float)Engine.time;
		public static float fixedTime => (float)Engine.fixedTime;
		public static float unscaledTime => (float)Engine.unscaledTime;
		public static float realtimeSinceStartup => (float)Engine.unscaledTime;
		public static float timeSinceLevelLoad => (float)(Engine.time - SceneManagement.SceneManager.loadTime);
		public static int frameCount => Engine.frameCount;
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class Screen {
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static bool fullScreen { get; set; } = true;
		public static float dpi => 420;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End = 279,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	// Keys and one pointer, fed by the Player; "down" and "up" last one frame.
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey => held.Count > 0 || mouseHeld;
		public static bool anyKeyDown => down.Count > 0 || mouseDown;
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		public static bool GetMouseButton(int b) => b == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int b) => b == 0 && mouseDown;
		public static bool GetMouseButtonUp(int b) => b == 0 && mouseUp;

		internal static void Key(KeyCode k, bool pressed) {
			if (pressed && held.Add(k)) down.Add(k);
			if (!pressed && held.Remove(k)) up.Add(k);
		}
		internal static void Pointer(Vector3 p, bool pressed) {
			mousePosition = p;
			if (pressed && !mouseHeld) mouseDown = true;
			if (!pressed && mouseHeld) mouseUp = true;
			mouseHeld = pressed;
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); mouseDown = mouseUp = false; }
		internal static void Clear() { EndFrame(); held.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }
	}

	public static class SystemInfo {
		public static string deviceModel => "Stand-in " + Environment.OSVersion.Platform;
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
	}

	public static class JsonUtility {
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
		public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type);
		public static string ToJson(object obj, bool prettyPrint = false) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
		public static void FromJsonOverwrite(string json, object obj) => JsonConvert.PopulateObject(json, obj);
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal readonly Type[] types;
		public RequireComponent(Type t) { types = new[] { t }; }
		public RequireComponent(Type t, Type t2) { types = new[] { t, t2 }; }
	}
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
}
