/*
 * Runs two developer tools inside the simulated player. The GameTools converter's console log and
 * output files are compared with the shipped tables. The level checks are switched on through the
 * static TestConfig. Logged captures what an action writes to the console, and TestConfig.Instance
 * is replaced in finally blocks so its settings do not carry into other tests.
 */
using System;
using System.IO;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using Xunit;

/// The developer tools: GameTools' config converter and the level checker with its automatic hints.
public class ToolsTests
{
	[Fact]
	public void ConvertButtonWritesTheTablesTheGameReads ()
	{
		string src = AppContext.BaseDirectory;
		// Climbs up from the test binaries until a folder holding src/Pelnoro.csproj is found; the
		// converter's inputs are copied from there.
		while (!File.Exists (Path.Combine (src, "src", "Pelnoro.csproj")))
			src = Path.GetDirectoryName (src.TrimEnd ('/'));
		string data = Game.NewDataFolder (), saved = Application.dataPath;
		foreach (string file in new[] { "GameTools/Python/load_info.py", "GameTools/Excel/GameConfigs.xlsx" }) {
			Directory.CreateDirectory (Path.GetDirectoryName (Path.Combine (data, file)));
			File.Copy (Path.Combine (src, "src", file), Path.Combine (data, file));
		}
		try {
			// The converter writes under Application.dataPath, so that path is pointed at the
			// scratch folder and restored in finally.
			Application.dataPath = data;
			string log = Logged (() => new GameObject ("GameTools").AddComponent<GameTools> ().BtnConvertClicked ());
			string[] tables = Directory.GetFiles (Path.Combine (Resources.Root, "GameConfigs"));
			// Each of the seven shipped tables must be logged as written and be byte-identical to
			// its converted copy.
			Assert.Equal (7, tables.Length);
			foreach (string table in tables) {
				string written = Path.Combine (data, "Resources", "GameConfigs", Path.GetFileName (table));
				Assert.Contains ("wrote " + written, log);
				Assert.Equal (File.ReadAllBytes (table), File.ReadAllBytes (written));
			}
		} finally {
			Application.dataPath = saved;
		}
	}

	[Fact]
	public void TestLevelButtonChecksEveryLevelWithoutAProblem ()
	{
		string folder = Game.NewDataFolder ();
		Game.Start (folder);
		try {
			// The game is restarted with TestLevel set; the log must reach the last level and
			// contain no ###### marker.
			StartWith (folder, () => TestConfig.Instance.TestLevel = true);
			string log = Logged (() => Assert.Equal ("ok", Player.Tap ("MainSceneUI(Clone)/CheckLevels")));
			Assert.Contains ("level " + GameConfig.TotalLevel, log);
			Assert.DoesNotContain ("######", log);
		} finally {
			TestConfig.Instance = new TestConfig ();
		}
	}

	[Fact]
	public void CheckLevelHintsPlayTheLevelOut ()
	{
		try {
			StartWith (Game.NewDataFolder (), () => TestConfig.Instance.CheckLevel = true);
			Player.Run (10);
			Assert.Equal (2, UserData.Instance.GetService ().Level);
		} finally {
			TestConfig.Instance = new TestConfig ();
		}
	}

	/// Game.Start with a development setting of TestConfig made before the first scene.
	static void StartWith (string folder, Action setting)
	{
		Game.Reset (folder);
		setting ();
		// The setting is applied after Reset and before the first scene starts, so that scene
		// already sees it.
		Program.RegisterScenes ();
		Player.Start (0);
		Player.Run (3);
	}

	static string Logged (Action action)
	{
		TextWriter saved = Console.Out;
		string quiet = Environment.GetEnvironmentVariable ("UNITY_QUIET");
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		// UNITY_QUIET is unset while the action runs; both it and the console writer are restored
		// even if the action throws.
		Environment.SetEnvironmentVariable ("UNITY_QUIET", null);
		try {
			action ();
		} finally {
			Console.SetOut (saved);
			Environment.SetEnvironmentVariable ("UNITY_QUIET", quiet);
		}
		return log.ToString ();
	}
}
