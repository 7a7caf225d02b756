// The host's part: what the Unity editor's scenes and the phone did. It registers the game's five scenes
// in build order (their root objects, as the scenes held them) and runs the stand-in player on typed commands.
using System;
using System.IO;
using ElbeLor.Pelnoro.Core;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable ("PELNORO_DATA")
			?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".pelnoro");
		Directory.CreateDirectory (Application.persistentDataPath);
		Application.dataPath = SourceFolder ();
		RegisterScenes ();
		Player.Start (0);
		Player.Console (Console.In, Console.Out);
	}

	/// The game's source folder (src/), which GameTools works in, as the editor's Application.dataPath.
	static string SourceFolder ()
	{
		for (DirectoryInfo dir = new DirectoryInfo (AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
			if (File.Exists (Path.Combine (dir.FullName, "src", "Pelnoro.csproj")))
				return Path.Combine (dir.FullName, "src");
		}
		return AppContext.BaseDirectory;
	}

	public static void RegisterScenes ()
	{
		Player.AddScene ("LogoScene", () => {
			MainCamera ();
			GameObject myGame = new GameObject ("MyGame");
			new GameObject ("UI").transform.SetParent (myGame.transform);
			myGame.AddComponent<ElbeLor.Pelnoro.Core.UI.UIManager> ();
			myGame.AddComponent<ElbeLorAdManager> ();
			myGame.AddComponent<AdmobManager> ();
			myGame.AddComponent<AppLoveinManager> ();
			myGame.AddComponent<UnityAdsManager> ();
			myGame.AddComponent<ChartBoostManager> ();
			myGame.AddComponent<FacebookAdManager> ();
			myGame.AddComponent<FacebookUtilities> ();
			myGame.AddComponent<Purchaser> ();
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
			// TODO board
		});
		Player.AddScene ("ChapterScene", () => {
			MainCamera ();
			ChapterSceneManager manager = new GameObject ("ChapterSceneManager").AddComponent<ChapterSceneManager> ();
			manager.chapters = new GameObject ("chapters");
			manager.chapters.transform.SetParent (manager.transform);
		});
		Player.AddScene ("DailyScene", () => {
			MainCamera ();
			new GameObject ("DailySceneManager").AddComponent<DailySceneManager> ();
		});
	}

	static Camera MainCamera ()
	{
		GameObject obj = new GameObject ("Main Camera");
		obj.tag = "MainCamera";
		Camera camera = obj.AddComponent<Camera> ();
		camera.orthographic = true;
		camera.orthographicSize = 6.4f;
		return camera;
	}
}
