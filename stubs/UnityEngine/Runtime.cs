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
		/// <summary>
		/// Unlike Unity, also adds the message, flattened to one line, to Player.Errors.
		/// </summary>
		public static void LogError(object message) { string l = Line(message); lock (Player.Errors) Player.Errors.Add(l); Console.WriteLine("Error: " + l); }
	}

	public static class Application {
		static string persistent;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static string persistentDataPath {
			get { string p = persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(p); return p; }
			set => persistent = value;
		}
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Prints and records the URL, where Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); OpenedUrls.Add(url); }
		/// <summary>
		/// Only sets a flag, where Unity's Quit ends the player.
		/// </summary>
		public static void Quit() => Player.quitRequested = true;
	}

	public static class Time {
		internal const float frameTime = 1f / 60;
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// A fixed 1/60 s per frame times timeScale, where Unity measures the real time between
		/// frames.
		/// </summary>
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime * timeScale : frameTime * timeScale;
	}

	public static class Screen {
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum KeyCode {
		Escape = 27, Home = 278, Menu = 319
	}

	// Keys and one pointer, fed by the Player; "down" and "up" last one frame.
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetMouseButton(int b) => b == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int b) => b == 0 && mouseDown;
		public static bool GetMouseButtonUp(int b) => b == 0 && mouseUp;

		internal static void Key(KeyCode k, bool pressed) {
			if (pressed && held.Add(k)) down.Add(k);
			if (!pressed) held.Remove(k);
		}
		internal static void Pointer(Vector3 p, bool pressed) {
			mousePosition = p;
			if (pressed && !mouseHeld) mouseDown = true;
			if (!pressed && mouseHeld) mouseUp = true;
			mouseHeld = pressed;
		}
		internal static void EndFrame() { down.Clear(); mouseDown = mouseUp = false; }
		internal static void Clear() { EndFrame(); held.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }
	}

	public static class SystemInfo {
		public static string deviceModel => "Stand-in " + Environment.OSVersion.Platform;
	}

	public static class JsonUtility {
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
