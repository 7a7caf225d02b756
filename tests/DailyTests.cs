/*
 * Drives the daily features from end to end through Player: the daily challenge, the daily scene's
 * star stages, the daily spin, the welcome-back reward and reminder notifications. Most tests save
 * a returning player with Returning and start the game on that folder. They then tap controls by
 * path and call Player.Run before reading Player.Screen or the saved data. Randomness is fixed
 * with UnityEngine.Random.InitState, either from a plain seed or from one picked by SeedFor so the
 * spin lands in a chosen slice. Some checks read WordRegion's private fields by reflection through
 * Field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using LocalNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DailyTests
{
	// A returning player past the tutorials (level 13) and the daily ones, who has spun today, then changed by set.
	static string Returning (Action<UserDataStruct> set)
	{
		string folder = Game.SavePlayer (13, d => {
			d.TutorialProgress = 7;
			d.IfDailyTutorialCompleted = d.IfDailyUITutorialCompleted = d.Spinned = true;
			d.GetUpdatedUsersAchievement = true;	// started on this version before: no save at start
			// set runs last, so a test's own changes override the defaults set above it.
			set (d);
		});
		Game.Start (folder, 4);
		return folder;
	}

	static UserDataStruct Data => UserData.Instance.GetService ();

	// Swipes a word over the pan's letters, each letter once.
	static void Swipe (string word)
	{
		// Letters are matched by the first character of a child's name. used moves a repeated
		// letter on to a different child each time: in a word with two Es, the second E skips the
		// child the first one took.
		List<string> used = new List<string> ();
		foreach (char c in word) {
			foreach (Transform t in GameObject.Find ("Pan/CenterPoint").transform) {
				if (t.name[0] == c && !used.Contains (t.name)) {
					used.Add (t.name);
					break;
				}
			}
		}
		Player.Drag (used.ConvertAll (n => "CenterPoint/" + n).ToArray ());
		Player.Run (2);
	}

	static void StartDaily (int seed = 1)
	{
		// Seeding before the tap makes a given seed repeat the same random choices for the daily.
		UnityEngine.Random.InitState (seed);
		Player.Tap ("VerticalButtons/DailyChallenge");
		Player.Run (4);
	}

	static void PlayDailyToDailyScene ()
	{
		// Swiping every answer wins the daily, and Continue on the win dialog then leads to
		// DailyScene, as the first test checks.
		StartDaily ();
		foreach (string word in GameLogic.Instance.levelData.Answers)
			Swipe (word);
		Player.Run (3);
		Player.Tap ("DailyWinDlg(Clone)/Continue");
		Player.Run (4);
	}

	/// <summary>
	/// Reads a private instance field by name. A wrong name makes GetField give null, so the call
	/// throws NullReferenceException.
	/// </summary>
	static T Field<T> (object o, string name) => (T)o.GetType ().GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (o);

	[Fact]
	public void TheDailyChallengeIsPlayedBySwipesFromTheMainMenu ()
	{
		// Yesterday's daily was won with four butterflies; today's starts afresh.
		Returning (d => { d.IfDailyCompleted = d.DailyHasSavedProgress = true; d.ButterflyNum = 4; d.LastLoginTime = DateTime.Today.AddDays (-1).Ticks; });
		StartDaily ();
		string screen = Player.Screen ();
		Assert.Contains ("Level \"Daily Challenge\"", screen);
		Assert.Contains ("ButterflyNum \"0\"", screen);
		// answerInfo maps each answer to its cells. The butterfly word's first cell starts hinted,
		// and the butterfly sits over its second cell, compared on x to three decimal places.
		List<Cell> cells = Field<Dictionary<string, List<Cell>>> (WordRegion.Instance, "answerInfo")[WordRegion.Instance.currButterflyWord];
		Assert.True (cells[0].hinted && !cells[1].hinted);
		Assert.Equal (cells[1].letter.transform.position.x, GameObject.Find ("Butterfly(Clone)").transform.position.x, 3);
		int[] stages = GameSceneUIManager.Instance.requiredBeans;
		// requiredBeans holds the butterfly count needed for each of the three stages.
		Assert.Equal (3, stages.Length);
		foreach (string word in GameLogic.Instance.levelData.Answers)
			Swipe (word);
		int butterflies = Data.ButterflyNum;
		Assert.True (butterflies >= 1);
		// Each reached stage shows one Finished label, so splitting the screen on it gives one
		// piece more than there are labels. For example, with stages {1, 3, 5} and 3 butterflies,
		// two stages are reached and there are three pieces.
		Assert.Equal (Array.FindAll (stages, s => butterflies >= s).Length, Player.Screen ().Split ("Finished").Length - 1);
		Player.Run (3);
		Assert.Contains ("DailyWinDlg(Clone)", Player.Screen ());
		// The win marks today's day of the month in MonthlyProgress, and BeanNum becomes the index
		// of the highest reached stage plus one.
		Assert.Contains (DateTime.Today.Day, Data.MonthlyProgress);
		Assert.Equal (Array.FindLastIndex (stages, s => butterflies >= s) + 1, Data.BeanNum);
		int coins = Data.Coin;
		Player.Tap ("DailyWinDlg(Clone)/Continue");
		Player.Run (4);
		Assert.Equal ("DailyScene", SceneManager.GetActiveScene ().name);
		// Continuing to DailyScene pays 25 coins.
		Assert.Equal (coins + 25, Data.Coin);
		Player.Tap ("DailySceneUI(Clone)/Home");
		Player.Run (3);
		Player.Tap ("VerticalButtons/DailyChallenge");
		Player.Run (1);
		// Opening the daily again after a win shows the completed dialog instead of a new puzzle.
		Assert.Contains ("DailyCompleteDlg(Clone)", Player.Screen ());
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void NoPuzzleForTodayOpensTheUpdateDialog ()
	{
		// Today's puzzle file is named by date, as yyyyMMdd.json. Moving it aside leaves no puzzle
		// for today, and the finally block moves it back even if an assertion fails.
		string file = Path.Combine (AppContext.BaseDirectory, "Resources/Challenges", DateTime.Today.ToString ("yyyyMMdd"));
		Returning (d => { });
		File.Move (file + ".json", file + "-away");
		try {
			StartDaily ();
			Assert.Contains ("UpdateDlg(Clone)", Player.Screen ());
			Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
		} finally {
			File.Move (file + "-away", file + ".json");
		}
	}

	[Fact]
	public void TheDailySceneShowsTheStagesAndAFullStageClaimsItsCoins ()
	{
		Returning (d => d.BeanNum = 4);
		PlayDailyToDailyScene ();
		int beans = Data.BeanNum, coins = Data.Coin;
		string screen = Player.Screen ();
		// After today's win the code shows play-normal; the date stays on the hidden daily button.
		Assert.Contains ("PlayNormal [tap]", screen);
		Assert.Equal (DateTime.Today.Day.ToString (), DailySceneUIManager.Instance.day.text);
		// The first stage costs 5 stars and the next one 10, so with beans stars the first shows
		// 5/5 and the second shows the rest, beans - 5, over 10.
		Assert.Contains ("\"5/5\"", screen);
		Assert.Contains ("\"" + (beans - 5) + "/10\"", screen);
		Assert.Contains ("reward_3_locked", screen);
		// Claiming the full stage pays 30 coins and spends its 5 stars.
		Player.Tap ("DailyBonusItem(Clone)/Claim");
		Player.Run (3);
		Assert.Equal (coins + 30, Data.Coin);
		Assert.Equal (beans - 5, Data.BeanNum);
		Assert.True (Data.DailyBonusClaimed[0]);
	}

	[Fact]
	public void ClaimedStagesSpendTheirStarsOnce ()
	{
		// 20 saved stars plus the win cover the 5-star and 10-star stages. Two claims then pay 30
		// + 60 = 90 coins and spend 15 stars.
		Returning (d => d.BeanNum = 20);
		PlayDailyToDailyScene ();
		int beans = Data.BeanNum, coins = Data.Coin;
		Player.Tap ("DailyBonusItem(Clone)/Claim");
		Player.Run (3);
		Player.Tap ("DailyBonusItem(Clone)/Claim");
		Player.Run (3);
		// CoinFlyComplete is fired by hand before the screen is read. The screen then shows the
		// next stage as beans - 15 over 15.
		EventManager.Instance.TriggerEvent (Constants.CoinFlyComplete);
		Player.Run (1);
		Assert.Equal (coins + 90, Data.Coin);
		Assert.Equal (beans - 15, Data.BeanNum);
		Assert.Contains ("\"" + (beans - 15) + "/15\"", Player.Screen ());
	}

	[Fact]
	public void AButterflyWordFinishedByACrossingWordSendsOneButterfly ()
	{
		// Hints open the butterfly's word up to its last cell; a crossing word then finishes it.
		for (int seed = 1; seed < 20; seed++) {
			Returning (d => d.Coin = 5000);
			StartDaily (seed);
			var info = Field<Dictionary<string, List<Cell>>> (WordRegion.Instance, "answerInfo");
			string word = WordRegion.Instance.currButterflyWord;
			// Hints are tapped until only one cell of the butterfly word is neither hinted nor
			// filled. The 5000 coins pay for them.
			while (info[word].FindAll (c => !c.hinted && !c.filled).Count > 1) {
				Player.Tap ("Hint");
				Player.Run (1);
			}
			Cell last = info[word].Find (c => !c.hinted && !c.filled);
			string crossing = Array.Find (GameLogic.Instance.levelData.Answers, w => w != word && info[w].Contains (last));
			// When that last cell lies in no other answer, this seed can't test the case and the
			// loop tries the next one.
			if (crossing == null)
				continue;
			// The butterfly now sits on that last open cell. Swiping the crossing word fills it,
			// which must complete the butterfly word and add exactly one butterfly.
			Assert.Same (last, Field<Cell> (WordRegion.Instance, "currButterflyCell"));
			int butterflies = Data.ButterflyNum;
			Swipe (crossing);
			Assert.Contains (word, Field<List<string>> (WordRegion.Instance, "filledWords"));
			Assert.Equal (butterflies + 1, Data.ButterflyNum);
			return;
		}
		Assert.Fail ("no seed gives a butterfly word with a crossed last cell");
	}

	// The stand-in's Random is System.Random on the seed: a seed whose first roll of 1..total is roll.
	static int SeedFor (int roll, int total)
	{
		int seed = 0;
		// Counts up from 0. The loop ends only if some seed's first Next(1, total + 1) equals
		// roll, so roll must lie in 1..total.
		while (new System.Random (seed).Next (1, total + 1) != roll)
			seed++;
		return seed;
	}

	static void Spin (int roll, int total)
	{
		// This relies on the spin's first draw being that roll.
		UnityEngine.Random.InitState (SeedFor (roll, total));
		Player.Tap ("DailySpinDlg(Clone)/Spin");
		Player.Run (8);
	}

	/// <summary>
	/// Each case gives the level, the wanted roll, the weight total and the slice the roll must
	/// land in. At level 50 with total 120, roll 30 lands in slice 0 and 31 in slice 1, so slice 0
	/// ends at 30. The maximum, 120, lands in slice 7.
	/// </summary>
	[Theory]
	[InlineData (13, 31, 90, 2)]
	[InlineData (50, 30, 120, 0)]
	[InlineData (50, 31, 120, 1)]
	[InlineData (50, 120, 120, 7)]
	public void TheSpinsRollFallsInItsSlicesWeightRange (int level, int roll, int total, int index)
	{
		Returning (d => { d.Level = level; d.Spinned = false; });
		Spin (roll, total);
		// The result text is the slice's num followed by " coins." for type 1 and by "% off" for
		// any other type.
		Assert.Contains (DailySpinConfig.Rewards[index]["num"] + (DailySpinConfig.Rewards[index]["type"] == 1 ? " coins." : "% off"), Player.Screen ());
	}

	[Fact]
	public void TheDailySpinGivesCoinsOnceADay ()
	{
		string folder = Returning (d => d.Spinned = false);
		int coins = Data.Coin;
		// Returning saves level 13, where the total is 90 and roll 31 lands in slice 2, as the
		// first theory case shows. Claiming it pays 50 coins.
		Spin (31, 90);
		Player.Tap ("DailySpinDlg(Clone)/Claim");
		Player.Run (3);
		Assert.Equal (coins + 50, Data.Coin);
		Assert.DoesNotContain ("DailySpinDlg(Clone)", Player.Screen ());
		// Restarting on the same folder shows that Spinned was saved, so the dialog is not offered
		// again that day.
		Game.Start (folder, 4);
		Assert.True (Data.Spinned);
		Assert.DoesNotContain ("DailySpinDlg(Clone)", Player.Screen ());
	}

	[Fact]
	public void AHintDiscountFromTheSpinMakesTheHintCheaperWithACountdown ()
	{
		Returning (d => { d.Level = 50; d.Spinned = false; });
		// At level 50, roll 70 of 120 gives a 30 hint discount. The hint then shows price 70 and a
		// countdown whose text starts with 59:5, and a hint costs 70 coins.
		Spin (70, 120);
		Player.Tap ("DailySpinDlg(Clone)/Claim");
		Player.Run (1);
		Assert.Equal (30, Data.HintDiscountAmount);
		Player.Tap ("VerticalButtons/Play");
		Player.Run (4);
		string screen = Player.Screen ();
		Assert.Contains ("Price \"70\"", screen);
		Assert.Contains ("DiscountTime \"59:5", screen);
		int coins = Data.Coin;
		Player.Tap ("Hint");
		Player.Run (1);
		Assert.Equal (coins - 70, Data.Coin);
	}

	[Fact]
	public void APlayerBackAfterThreeDaysIsWelcomedWithFiftyCoinsOnce ()
	{
		// Quit and login three days back bring the 50-coin welcome. After Ok the spin dialog still
		// follows, even though Spinned was saved as true.
		string folder = Returning (d => { d.LastQuitTime = DateTime.Now.AddDays (-3).Ticks; d.LastLoginTime = DateTime.Today.AddDays (-3).Ticks; });
		Assert.Contains ("CoinNum \"+50\"", Player.Screen ());
		int coins = Data.Coin;
		Player.Tap ("WelcomeBackDlg(Clone)/Ok");
		Player.Run (3);
		Assert.Equal (coins + 50, Data.Coin);
		Assert.Contains ("DailySpinDlg(Clone)", Player.Screen ());
		Game.Start (folder, 4);
		Assert.DoesNotContain ("WelcomeBackDlg(Clone)", Player.Screen ());
	}

	/// <summary>
	/// As the cases show, a leave day maps down to the largest reward day of 1, 3 and 7 not above
	/// it, and 0 maps to 0: 2 gives 1 and 400 gives 7.
	/// </summary>
	[Theory]
	[InlineData (0, 0)]
	[InlineData (1, 1)]
	[InlineData (2, 1)]
	[InlineData (3, 3)]
	[InlineData (7, 7)]
	[InlineData (400, 7)]
	public void TheRewardDayIsTheLongestRewardedDayReached (int leaveDay, int rewardDay)
	{
		Game.Start (Game.NewDataFolder (), 0.1f);
		Assert.Equal (rewardDay, NotificationManager.GetNotificationRewardDay (leaveDay));
	}

	[Fact]
	public void RemindersAreScheduledOnPauseClearedOnResumeAndOffInTheSettings ()
	{
		Returning (d => { });
		Player.Pause (true);
		// Pausing schedules reminders at 1, 3 and 7 days ahead, rounded to whole days from now,
		// and the second reminder names 50 coins.
		Assert.Equal (new[] { 1, 3, 7 }, LocalNotificationService.Scheduled.ConvertAll (n => (int)Math.Round ((n.FireTime - DateTime.Now).TotalDays)));
		Assert.Contains ("50 coins", LocalNotificationService.Scheduled[1].Body);
		Player.Pause (false);
		// Resuming cancels every scheduled reminder.
		Assert.Empty (LocalNotificationService.Scheduled);
		Player.Tap ("MainSceneUI(Clone)/Setting");
		Player.Run (1);
		// Tapping Notification turns reminders off, so the next pause schedules none.
		Player.Tap ("MainSettingDlg(Clone)/Notification");
		Player.Pause (true);
		Assert.False (Data.NotificationEnabled);
		Assert.Empty (LocalNotificationService.Scheduled);
		Player.Pause (false);
	}
}
