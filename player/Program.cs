// The host's part: what the Unity editor's scenes and the phone did. It registers the game's five scenes
// in build order (their root objects, as the scenes held them) and runs the stand-in player on typed commands.
using System;
using System.IO;
using ElbeLor.Pelnoro.Core;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The save folder is set before anything else runs: PELNORO_DATA when set, otherwise .pelnoro
	/// under the user's home folder. CreateDirectory does nothing if the folder already exists. The
	/// typed-command loop on standard input and output is entered only after Player.Start.
	/// </summary>
	public static void Main (string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable ("PELNORO_DATA")
			?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".pelnoro");
		Directory.CreateDirectory (Application.persistentDataPath);
		Application.dataPath = SourceFolder ();
		RegisterScenes ();
		// Index 0 is the first scene registered below, LogoScene.
		Player.Start (0);
		Player.Console (Console.In, Console.Out);
	}

	/// The game's source folder (src/), which GameTools works in, as the editor's Application.dataPath.
	static string SourceFolder ()
	{
		// Walks up from the executable's folder to the first folder that holds src/Pelnoro.csproj;
		// e.g. from /work/player/bin/Debug it returns /work/src when /work/src/Pelnoro.csproj
		// exists. Past the filesystem root Parent is null, the loop ends, and the executable's own
		// folder is returned.
		for (DirectoryInfo dir = new DirectoryInfo (AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
			if (File.Exists (Path.Combine (dir.FullName, "src", "Pelnoro.csproj")))
				return Path.Combine (dir.FullName, "src");
		}
		return AppContext.BaseDirectory;
	}

	/// <summary>
	/// Each lambda builds one scene's root objects, and the AddScene calls follow build order, so
	/// scene indices follow the order of these calls.
	/// </summary>
	public static void RegisterScenes ()
	{
		Player.AddScene ("LogoScene", () => {
			MainCamera ();
			GameObject myGame = new GameObject ("MyGame");
			GameObject ui = new GameObject ("UI");
			ui.transform.SetParent (myGame.transform);
			// At 0.01 scale, 100 UI units span one world unit.
			ui.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
			// Each manager gets its own child of MyGame named after its type; e.g.
			// AppLoveinManager's object is named "AppLoveinManager", which is the name that
			// manager hands the AppLovin plugin as its listener.
			Manager<ElbeLor.Pelnoro.Core.UI.UIManager> (myGame);
			Manager<ElbeLorAdManager> (myGame);
			Manager<AdmobManager> (myGame);
			Manager<AppLoveinManager> (myGame);
			Manager<UnityAdsManager> (myGame);
			Manager<ChartBoostManager> (myGame);
			Manager<FacebookAdManager> (myGame);
			Manager<FacebookUtilities> (myGame);
			Manager<Purchaser> (myGame);
			new GameObject ("LoadingImg").AddComponent<UnityEngine.UI.Image> ();
			new GameObject ("InitGame").AddComponent<InitGame> ();
		});
		Player.AddScene ("MainScene", () => {
			MainCamera ();
			MainSceneManager manager = new GameObject ("MainSceneManager").AddComponent<MainSceneManager> ();
			manager.Logo = new GameObject ("Logo");
			manager.Logo.transform.SetParent (manager.transform);
			manager.Logo.transform.localPosition = new Vector3 (0, 3.5f, 0);
			GameObject smoke = new GameObject ("Smoke");
			smoke.transform.SetParent (manager.Logo.transform);
			smoke.AddComponent<ParticleSystem> ();
			smoke.SetActive (false);
			manager.Smoke = smoke;
		});
		Player.AddScene ("GameScene", () => {
			Camera camera = MainCamera ();
			GameObject gameLogic = new GameObject ("GameLogic");
			gameLogic.transform.position = new Vector3 (0, -3.4f, 0);
			GameObject pan = new GameObject ("Pan");
			// SetParent with false keeps local values, so Pan sits at GameLogic's position (0,
			// -3.4).
			pan.transform.SetParent (gameLogic.transform, false);
			new GameObject ("CenterPoint").transform.SetParent (pan.transform, false);
			// CenterPoint is created first, so it is already a child when Pan's Awake runs inside
			// AddComponent.
			pan.AddComponent<Pan> ();
			GameObject lineDrawer = new GameObject ("LineDrawer");
			lineDrawer.transform.SetParent (gameLogic.transform, false);
			lineDrawer.AddComponent<LineRenderer> ();
			lineDrawer.AddComponent<LineDrawer> ();
			// GameLogic's Start reads Pan.Instance and WordRegion.Instance; Start never runs
			// inside AddComponent, so WordRegion, added below, is in place by then.
			gameLogic.AddComponent<GameLogic> ();
			GameObject canvas = new GameObject ("GameCanvas");
			canvas.AddComponent<Canvas> ();
			canvas.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
			GameObject preview = new GameObject ("TextPreview");
			preview.transform.SetParent (canvas.transform, false);
			// With the canvas at 0.01 scale, -130 here and 230 below are -1.3 and 2.3 world units.
			preview.transform.localPosition = new Vector3 (0, -130, 0);
			preview.AddComponent<UnityEngine.UI.Text> ();
			GameObject board = new GameObject ("WordRegion");
			board.transform.SetParent (canvas.transform, false);
			board.transform.localPosition = new Vector3 (0, 230, 0);
			((RectTransform)board.transform).sizeDelta = new Vector2 (680, 600);
			WordRegion wordRegion = board.AddComponent<WordRegion> ();
			// These fields are set after AddComponent, when WordRegion's Awake has already run, so
			// only its Start or later code sees them.
			wordRegion.camera = camera;
			wordRegion.textPreview = preview.AddComponent<TextPreview> ();
			wordRegion.canvas = board;
			wordRegion.cell = Resources.Load<GameObject> ("Prefabs/Game/Cell");
			wordRegion.letter = Resources.Load<GameObject> ("Prefabs/Game/Letter");
			wordRegion.wordStarEffect = Resources.Load<GameObject> ("Prefabs/Game/WordStar");
		});
		Player.AddScene ("ChapterScene", () => {
			MainCamera ();
			GameObject chapterScene = new GameObject ("ChapterSceneManager");
			// The object is inactive while ChapterSceneManager is added, so its Awake waits until
			// SetActive(true), after chapters is assigned.
			chapterScene.SetActive (false);
			GameObject chapters = new GameObject ("chapters");
			chapters.transform.SetParent (chapterScene.transform);
			chapterScene.AddComponent<ChapterSceneManager> ().chapters = chapters;
			chapterScene.SetActive (true);
		});
		Player.AddScene ("DailyScene", () => {
			MainCamera ();
			new GameObject ("DailySceneManager").AddComponent<DailySceneManager> ();
		});
	}

	static void Manager<T> (GameObject myGame) where T : Component
	{
		GameObject manager = new GameObject (typeof (T).Name);
		manager.transform.SetParent (myGame.transform);
		manager.AddComponent (typeof (T));
	}

	static Camera MainCamera ()
	{
		GameObject obj = new GameObject ("Main Camera");
		// The tag is what Camera.main finds; GameLogic.AdjustScreen resizes this camera through
		// it.
		obj.tag = "MainCamera";
		Camera camera = obj.AddComponent<Camera> ();
		camera.orthographic = true;
		// An orthographic size of 6.4 shows 12.8 world units from bottom to top.
		camera.orthographicSize = 6.4f;
		return camera;
	}
}
