/*
 * Checks the main menu and its dialogs on saved players launched straight to the menu. It covers
 * which buttons each level shows, the back key and quit dialog, when the Facebook prompt comes, a
 * new month's reset, settings that persist, the chapter screen, a forced update and a fetched
 * remote value. Enter writes a player with Game.SavePlayer, changed by set, then starts the game
 * on that folder. Calling Game.Start again on the same folder is a relaunch that must find what
 * the first run saved. The update test runs against Game.WithServer, and the remote config test
 * passes a file through the FIREBASE_REMOTE_CONFIG variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainMenuTests
{
	/// <summary>
	/// Looked up on every use, because each Game.Start resets the game's statics.
	/// </summary>
	static UserDataStruct Data => UserData.Instance.GetService ();

	// A returning player past the tutorials (Game.SavePlayer), started to the main menu.
	static string Enter (int level, Action<UserDataStruct> set = null, float seconds = 4)
	{
		string folder = Game.SavePlayer (level, set);
		Game.Start (folder, seconds);
		return folder;
	}

	static bool Shows (string path) => GameObject.Find (path) != null;

	[Fact]
	public void TheMainMenuShowsTheButtonsOfThePlayersLevelAndPlayOpensTheGame ()
	{
		Enter (2);
		// A saved player starts with 200 coins. Level 2 still lacks the spin and the daily
		// challenge, and shows the locked button instead.
		Assert.Contains ("CoinNum \"200\"", Player.Screen ());
		Assert.False (Shows ("Spin") || Shows ("VerticalButtons/DailyChallenge"));
		Player.Tap ("DailyChallengeLocked");
		Player.Run (0.5f);
		Assert.Contains ("Play more levels to unlock", Player.Screen ());

		// At level 20 the spin, the daily challenge's red point and the Facebook button are shown,
		// and the daily spin dialog is open over the menu.
		Enter (20);
		Assert.True (Shows ("MainSceneUI(Clone)/Spin") && Shows ("DailyChallenge/RedPoint") && Shows ("BottomButtons/Facebook"));
		Assert.True (Shows ("DailySpinDlg(Clone)"));
		Player.Tap ("DailySpinDlg(Clone)/Close");
		Player.Tap ("VerticalButtons/Play");
		Player.Run (2);
		Assert.Equal ("GameScene", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void TheBackKeyOpensOneQuitDlgThatClosesOrQuitsWithTheDataSaved ()
	{
		string folder = Enter (2);
		Player.Tap ("Setting");
		Player.Run (0.5f);
		// Escape with the settings dialog open must not add a quit dialog on top of it.
		Player.Key (KeyCode.Escape);
		Player.Run (0.5f);
		Assert.False (Shows ("QuitDlg(Clone)"));
		Player.Tap ("MainSettingDlg(Clone)/CloseBtn");
		Player.Run (0.5f);
		Player.Key (KeyCode.Escape);
		Player.Run (0.5f);
		Assert.True (Shows ("QuitDlg(Clone)"));
		Player.Tap ("QuitDlg(Clone)/CancelBtn");
		Player.Run (0.5f);
		Assert.False (Shows ("QuitDlg(Clone)"));
		Player.Key (KeyCode.Escape);
		Player.Run (0.5f);
		// Coins changed in memory just before quitting must be written by the quit, since the
		// restart below reads them back from the same folder.
		Data.Coin = 555;
		Player.Tap ("QuitDlg(Clone)/ConfirmBtn");
		Player.Run (0.5f);
		Assert.True (Player.HasQuit);
		Game.Start (folder);
		Assert.Equal (555, Data.Coin);
	}

	[Fact]
	public void TheFacebookPromptComesAtLoginTwoThenEveryThird ()
	{
		string shown = "";
		for (int login = 1; login <= 5; login++) {
			// The lambda runs inside SavePlayer during this pass, so it sees the current login.
			// LoginCount is the count before this launch, so login 2 starts from 1. Of logins 1 to
			// 5, only 2 and 5 show the prompt, and shown ends as "25".
			Enter (2, d => d.LoginCount = login - 1);
			if (Shows ("FacebookLoginDlg(Clone)"))
				shown += login;
		}
		Assert.Equal ("25", shown);
	}

	[Fact]
	public void ANewMonthResetsTheDaysFlagsAndCalendarButNotTheCoins ()
	{
		Enter (20, d => {
			DateTime before = DateTime.Today.AddMonths (-1);
			d.LastLoginTime = before.Ticks;
			d.LastLoginMonth = before.Month;
			d.LastLoginYear = before.Year;
			d.Spinned = d.IfPlayedDailyToday = d.IfDailyCompleted = true;
			d.MonthlyProgress.Add (3);
			d.Coin = 777;
		});
		// A last login a month back clears the day flags and the monthly progress at launch but
		// keeps the coins, and the spin and the daily challenge point come back.
		Assert.False (Data.Spinned || Data.IfPlayedDailyToday || Data.IfDailyCompleted);
		Assert.Empty (Data.MonthlyProgress);
		Assert.Equal (777, Data.Coin);
		Assert.True (Shows ("MainSceneUI(Clone)/Spin") && Shows ("DailyChallenge/RedPoint"));
	}

	[Fact]
	public void SettingsToggleAndKeepTheirStateRateContactAndHowToPlay ()
	{
		string folder = Enter (2);
		Player.Tap ("Setting");
		Player.Run (0.5f);
		foreach (string b in new[] { "Sound", "Music", "Notification" })
			Player.Tap ("MainSettingDlg(Clone)/" + b);
		Player.Tap ("RateUs");
		Player.Tap ("ContactUs");
		// Application.OpenedUrls records each opened URL in order: rate first, then contact.
		Assert.StartsWith ("market://details?id=", Application.OpenedUrls[0]);
		Assert.StartsWith ("mailto:", Application.OpenedUrls[1]);
		Player.Tap ("HowToPlay");
		Player.Run (0.5f);
		Player.Tap ("HowToPlayExtraDlg(Clone)/Next");
		Player.Run (1);
		Assert.True (Shows ("Pages/Page2") && Shows ("Selectors/2/Active"));

		Game.Start (folder, 4);
		Player.Tap ("Setting");
		Player.Run (0.5f);
		string screen = Player.Screen ();
		foreach (string b in new[] { "Sound", "Music", "Notification" })
			Assert.Contains (b + " <Textures/ButtonIcons/Btn" + b + "Off>", screen);
		// The three switches were turned off before the restart and come back off, both in their
		// icons and in the saved flags.
		Assert.False (Data.SoundEnabled || Data.MusicEnabled || Data.NotificationEnabled);
		// Reminders back on leave the sound effects off.
		Player.Tap ("MainSettingDlg(Clone)/Notification");
		Assert.True (AudioManager.Instance.effectSource.mute);
		Player.Tap ("MainSettingDlg(Clone)/Quit");
		Player.Run (0.5f);
		Assert.True (Shows ("QuitDlg(Clone)"));
	}

	[Fact]
	public void TheChapterScreenShowsTheChapterAndLevelAndGoesBackOrHome ()
	{
		// Spinned keeps the spin dialog away, and the completed daily tutorials let the daily game
		// start without them.
		Enter (20, d => d.Spinned = d.IfDailyTutorialCompleted = d.IfDailyUITutorialCompleted = true);
		// Reached from a daily game first, it shows the daily title, and home.
		Player.Tap ("VerticalButtons/DailyChallenge");
		Player.Run (4);
		Player.Tap ("Theme");
		Player.Run (2);
		// Reached from a daily game, the chapter screen shows the daily title in place of the
		// chapter.
		Assert.Contains ("DailyChallenge \"Daily Challenge\"", Player.Screen ());
		Player.Tap ("ChapterSceneUI(Clone)/Home");
		Player.Run (2);
		Player.Tap ("VerticalButtons/Play");
		Player.Run (3);
		Player.Tap ("Theme");
		Player.Run (2);
		Assert.Equal ("ChapterScene", SceneManager.GetActiveScene ().name);
		Assert.Contains ("Chapter \"Chapter 2\"", Player.Screen ());
		Assert.Contains ("Level \"Level 20\"", Player.Screen ());
		// Escape on the chapter screen goes back to the game, not home.
		Player.Key (KeyCode.Escape);
		Player.Run (2);
		Assert.Equal ("GameScene", SceneManager.GetActiveScene ().name);
		Player.Tap ("Theme");
		Player.Run (2);
		Player.Tap ("ChapterSceneUI(Clone)/Home");
		Player.Run (2);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void ANewerForcedVersionOpensUpdateDlgOnceWithoutClose ()
	{
		// The local game server answers /version.txt with this body. The dialog it brings has an
		// update button and no close button.
		Game.WithServer (new Dictionary<string, string> { ["/version.txt"] = "2#1#Please update" }, () => {
			string folder = Enter (2);
			Assert.True (Shows ("UpdateDlg(Clone)/UpdateBtn") && !Shows ("UpdateDlg(Clone)/CloseBtn"));
			Player.Tap ("UpdateBtn");
			Assert.StartsWith ("market://details?id=", Application.OpenedUrls.Single ());
			// A relaunch on the same folder shows no update dialog again.
			Game.Start (folder, 4);
			Assert.False (Shows ("UpdateDlg(Clone)"));
		});
	}

	[Fact]
	public void AFetchedRemoteValueReachesGameConfigAtTheNextStart ()
	{
		string file = Path.Combine (Game.NewDataFolder (), "remote.json");
		File.WriteAllText (file, "{\"DailyChallengeStartLevel\": 2}");
		Environment.SetEnvironmentVariable ("FIREBASE_REMOTE_CONFIG", file);
		try {
			string folder = Enter (2);
			// The fetched value is not applied on the first start, so the level stays at 5.
			Assert.Equal (5, GameConfig.DailyChallengeStartLevel);
			// The fetch's continuation activates the values on a pool thread.
			System.Threading.SpinWait.SpinUntil (() => File.Exists (Path.Combine (folder, "FirebaseRemoteConfig.json")), 5000);
			// Relaunched once the file exists, or after 5000 ms, the value 2 is in force and level
			// 2 now shows the daily challenge.
			Game.Start (folder, 4);
			Assert.Equal (2, GameConfig.DailyChallengeStartLevel);
			Assert.True (Shows ("VerticalButtons/DailyChallenge"));
		} finally {
			Environment.SetEnvironmentVariable ("FIREBASE_REMOTE_CONFIG", null);
		}
	}

	[Fact]
	public void WordsAndHintsCountAndAClaimedAchievementPaysAndClearsThePoint ()
	{
		// 49 found words plus the EAT dragged below make 50, which the first word achievement
		// shows as 50/50.
		string folder = Enter (2, d => d.AchievementProgress[Constants.TypeWordFound] = 49);
		Player.Tap ("VerticalButtons/Play");
		Player.Run (3);
		Player.Drag ("CenterPoint/E1", "CenterPoint/A2", "CenterPoint/T0");
		Player.Run (2);
		Player.Tap ("Hint");
		Player.Run (2);
		Assert.Equal (50, AchievementManager.Instance.GetProgress (Constants.TypeWordFound));
		Assert.Equal (1, AchievementManager.Instance.GetProgress (Constants.TypeHintUsed));
		// Saved explicitly so that the restart on the same folder reads the counts back.
		UserData.Instance.Save ();

		Game.Start (folder, 4);
		Assert.True (Shows ("Achievement/RedPoint"));
		int coins = Data.Coin;
		Player.Tap ("Achievement");
		Player.Run (0.5f);
		Assert.Contains ("Progress \"50/50\"", Player.Screen ());
		Player.Tap ("WordFound1/Claim");
		Player.Run (3);
		// Claiming pays 20 coins and clears the red point on the menu's achievement button.
		Assert.Equal (coins + 20, Data.Coin);
		// The coins' landing leaves the open dialog's shade on.
		Assert.True (DialogManager.Instance.GetComponent<UnityEngine.UI.Image> ().enabled);
		Assert.False (Shows ("Achievement/RedPoint"));
		Assert.True (Shows ("WordFound1/Done"));
	}
}
