// Stand-in for the Unity player and the phone it runs on: scenes in build order, frames on demand, taps, drags, keys, and the screen read as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Player {
		internal static bool quitRequested, quitDone;
		// Every error and exception logged since the last Reset.
		public static readonly List<string> Errors = new List<string>();
		public static bool HasQuit => quitDone;

		public static void AddScene(string name, Action build) {
			int i = SceneManager.scenes.FindIndex(s => s.name == name);
			if (i >= 0) SceneManager.scenes[i] = (name, build); else SceneManager.scenes.Add((name, build));
		}

		public static void Start(int scene) {
			SceneManager.Switch(scene);
			Engine.Frame();
		}

		public static void Run(float seconds) {
			int n = (int)Math.Round(seconds * 60);
			for (int i = 0; i < n; i++) Engine.Frame();
		}
		static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

		static GameObject Find(string path) {
			path = path.Trim().Trim('/');
			return Engine.AllObjects(true).FirstOrDefault(g => { string p = Engine.PathOf(g); return p == path || p.EndsWith("/" + path); });
		}

		static bool CanTap(Selectable s) {
			if (s == null || !s.isActiveAndEnabled || !s.interactable) return false;
			Image img = s.GetComponent<Image>();
			if (img != null && (!img.raycastTarget || !img.enabled)) return false;
			for (Transform t = s.transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
			}
			return true;
		}

		// Where an object is on the screen: through the main camera, or its world position when there is none.
		public static Vector3 ScreenPoint(GameObject go) {
			Camera cam = Camera.main;
			Vector3 p = go.transform.position;
			return cam != null ? cam.WorldToScreenPoint(p) : new Vector3(p.x, p.y, 0);
		}

		public static string Tap(string path) {
			GameObject go = Find(path);
			if (go == null) return "no active object matches " + path;
			Selectable s = (Selectable)go.GetComponent<Button>() ?? go.GetComponent<Toggle>();
			if (s == null) return path + " is not a button or toggle";
			if (!CanTap(s)) return path + " cannot be tapped now";
			Vector3 p = ScreenPoint(go);
			Input.Pointer(p, true);
			Engine.Frame();
			Input.Pointer(p, false);
			if (CanTap(s)) {
				try {
					if (s is Button b) b.onClick.Invoke();
					else if (s is Toggle t) t.isOn = !t.isOn;
				} catch (Exception e) { Engine.Report(e); }
			}
			Frames(5);
			return "ok";
		}

		public static string Drag(params string[] paths) {
			List<Vector3> points = new List<Vector3>();
			foreach (string path in paths) {
				GameObject go = Find(path);
				if (go == null) return "no active object matches " + path;
				points.Add(ScreenPoint(go));
			}
			if (points.Count == 0) return "drag needs at least one path";
			Input.Pointer(points[0], true);
			Engine.Frame();
			for (int i = 1; i < points.Count; i++)
				for (int f = 1; f <= 3; f++) {
					Input.Pointer(Vector3.Lerp(points[i - 1], points[i], f / 3f), true);
					Engine.Frame();
				}
			Input.Pointer(points[points.Count - 1], false);
			Frames(6);
			return "ok";
		}

		public static string Key(KeyCode key) {
			Input.Key(key, true);
			Engine.Frame();
			Input.Key(key, false);
			Frames(5);
			return "ok";
		}

		public static string Pause(bool paused) {
			Engine.Broadcast("OnApplicationPause", paused);
			Engine.Broadcast("OnApplicationFocus", !paused);
			return "ok";
		}

		public static string Quit() {
			if (!quitDone) { quitDone = quitRequested = true; Engine.Broadcast("OnApplicationQuit"); }
			return "ok";
		}

		public static string Screen() {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject r in Engine.roots.ToList()) Describe(r, 0, sb);
			return sb.ToString();
		}
		static void Describe(GameObject g, int depth, StringBuilder sb) {
			if (!g.activeInHierarchy) return;
			sb.Append(new string(' ', depth * 2)).Append(g.name);
			Text text = g.GetComponent<Text>();
			if (text != null && text.enabled) sb.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
			Image img = g.GetComponent<Image>();
			if (img != null && img.enabled) {
				if (img.sprite != null) sb.Append(" <").Append(img.sprite.name).Append('>');
				if (img.fillAmount != 1) sb.Append(" fill ").Append(img.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			}
			Toggle tog = g.GetComponent<Toggle>();
			if (tog != null) sb.Append(CanTap(tog) ? " [tap " : " [").Append(tog.isOn ? "on]" : "off]");
			else if (CanTap(g.GetComponent<Button>())) sb.Append(" [tap]");
			sb.Append('\n');
			foreach (Transform c in g.transform.children.ToList()) Describe(c.gameObject, depth + 1, sb);
		}

		// Ends the world so that a test can start again in the same process.
		public static void Reset() {
			foreach (GameObject g in Engine.roots.ToList()) Engine.DestroyNow(g);
			Engine.Clear();
			SceneManager.Clear();
			Resources.Clear();
			Input.Clear();
			UnityEngine.Screen.SetResolution(1080, 1920, true);
			Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
			Application.OpenedUrls.Clear();
			Errors.Clear();
			quitRequested = quitDone = false;
		}

		const string Help = "commands: tap PATH | drag PATH PATH ... | key KEYNAME | wait SECONDS | screen | pause | resume | quit";

		public static void Console(TextReader input, TextWriter output) {
			string line;
			while (!quitRequested && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line == "") continue;
				int sp = line.IndexOf(' ');
				string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
				string result;
				try { result = Command(cmd.ToLowerInvariant(), arg); } catch (Exception e) { result = "error: " + e.Message; }
				output.WriteLine(result);
				output.Flush();
			}
			if (quitRequested) Quit();
		}

		static string Command(string cmd, string arg) {
			switch (cmd) {
				case "tap": return arg == "" ? "usage: tap PATH" : Tap(arg);
				case "drag": return Drag(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
				case "key": return Enum.TryParse(arg, true, out KeyCode k) ? Key(k) : "unknown key " + arg;
				case "wait":
					if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) return "usage: wait SECONDS";
					Run(s); return "ok";
				case "screen": return Screen().TrimEnd('\n');
				case "pause": return Pause(true);
				case "resume": return Pause(false);
				case "quit": return Quit();
				default: return Help;
			}
		}
	}
}
