/*
 * Plays levels of the word game through the screen: swiping words over the pan, hints, shuffle,
 * extra words, winning, coming back to a half-done level, and the discounted hint price. Play
 * writes a saved player at the given level and, through Enter, launches it and taps Play into the
 * game scene. Enter alone relaunches a folder that was already written. Swipe turns a word into a
 * drag over the pan's letter objects, and Grid reads the word grid back as one character per cell,
 * which most asserts compare as a string.
 */
using System;
using System.Linq;
using AssemblyCSharp;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Looked up on every use, because each start resets the game's statics.
	/// </summary>
	static UserDataStruct Data => UserData.Instance.GetService ();

	// A returning player past every tutorial (Game.SavePlayer), who taps Play.
	static string Play (int level, Action<UserDataStruct> set = null)
	{
		string folder = Game.SavePlayer (level, set);
		Enter (folder);
		return folder;
	}

	static void Enter (string folder)
	{
		Game.Start (folder, 4);
		Player.Tap ("VerticalButtons/Play");
		Player.Run (3);
	}

	// Swipes a word over the pan's letters, each letter once.
	static void Swipe (string word, float wait = 2)
	{
		var names = new System.Collections.Generic.List<string> ();
		foreach (char c in word)
			names.Add (GameObject.Find ("Pan/CenterPoint").transform.Cast<Transform> ().First (t => t.name[0] == c && !names.Contains ("CenterPoint/" + t.name)).name);
		Player.Drag (names.Select (n => "CenterPoint/" + n).ToArray ());
		Player.Run (wait);
	}

	static string Text (string path) => GameObject.Find (path).GetComponent<Text> ().text;

	// Each cell of the grid: '.' hidden, '+' hinted, the letter when filled.
	static string Grid () => string.Concat (GameObject.Find ("WordRegion").transform.Cast<Transform> ().Where (c => c.name == "Cell(Clone)").Select (c => {
		// A cell's letter is its last active child image with a sprite under Words/. name[6] is
		// the first character after that six-character prefix, so a sprite named Words/T reads as
		// T. An alpha below 1 marks a hinted cell, shown as '+', and a cell with no letter image
		// is '.'.
		Image letter = c.Cast<Transform> ().Select (l => l.GetComponent<Image> ()).LastOrDefault (i => i.gameObject.activeSelf && i.sprite.name.StartsWith ("Words/"));
		return letter == null ? '.' : letter.color.a < 1 ? '+' : letter.sprite.name[6];
	}));

	[Fact]
	public void GameSceneLaysOutTheLevel ()
	{
		Play (13);
		Assert.Equal ("Level 13", Text ("GameSceneUI(Clone)/Level"));
		Assert.Equal ("200", Text ("GetCoin/CoinNum"));
		// Level 13's pan holds H, E, A, R and T in child order.
		Assert.Equal ("HEART", string.Concat (GameObject.Find ("Pan/CenterPoint").transform.Cast<Transform> ().Select (t => t.name[0])));
		// At the start every cell is hidden, one '.' for each non-space character of the level's
		// word map.
		Assert.Equal (new string ('.', GameLogic.Instance.levelData.WordMap.Count (c => c != ' ')), Grid ());
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void AnswersFillCellsPayCoinStarsAndCheerCombos ()
	{
		Play (2);
		Swipe ("TEA");
		Assert.Equal ("....TEA", Grid ());
		// Each of the three letters revealed pays GameConfig.LetterCoin.
		Assert.Equal (200 + 3 * GameConfig.LetterCoin, Data.Coin);
		Swipe ("EAT", 0.8f);
		Assert.Contains ("CheerWord", Player.Screen ());
		// FilledWords keeps the answers in the order they were found.
		Assert.Equal (new[] { "TEA", "EAT" }, Data.FilledWords);
	}

	[Fact]
	public void WrongRepeatedTappedAndStraySwipesAreTold ()
	{
		Play (4);
		Swipe ("EAR");
		Swipe ("EAR", 0.2f);
		// A repeated answer shows TipFoundWord and is not filled again; FilledWords ends holding
		// EAR once.
		Assert.Equal (Constants.TipFoundWord, Text ("TopCanvas(Clone)/Tip/Text"));
		Swipe ("EAR");
		Assert.Equal (0, Data.CurrentHit);
		for (int i = 0; i < 3; i++)
			Swipe ("D", 0.2f);
		// A single tapped letter, repeated three times, brings TipClickOnlyOne but no tip box.
		Assert.Equal (Constants.TipClickOnlyOne, Text ("TopCanvas(Clone)/Tip/Text"));
		Assert.Null (GameObject.Find ("TipRegionBox(Clone)"));
		for (int i = 0; i < 3; i++)
			Swipe ("DA", 0.2f);
		// Three stray two-letter swipes bring up the tip box.
		Assert.NotNull (GameObject.Find ("TipRegionBox(Clone)"));
		Assert.Equal (new[] { "EAR" }, Data.FilledWords);
	}

	[Fact]
	public void TheLastAnswerWinsAndLeadsToTheNextLevel ()
	{
		Play (2);
		foreach (string w in new[] { "EAT", "TEA", "ATE" })
			Swipe (w);
		Assert.Equal ("Level 2 Clear!", Text ("GameWinDlg(Clone)/Title"));
		// Winning moves Data.Level on to 3 and drops the saved progress of the cleared level.
		Assert.Equal (3, Data.Level);
		Assert.False (Data.HasSavedProgress);
		Player.Tap ("GameWinDlg(Clone)/Continue");
		Player.Run (3);
		Assert.Equal ("Level 3", Text ("GameSceneUI(Clone)/Level"));
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void AChapterEndGoesByTheChapterScreenAndTheLastLevelByMoreComing ()
	{
		Play (12);
		foreach (string w in GameLogic.Instance.levelData.Answers)
			Swipe (w);
		// Level 12 ends chapter 1, so Continue leads to the chapter screen.
		Assert.Equal ("Chapter 1 Clear!", Text ("GameWinDlg(Clone)/Title"));
		Player.Tap ("GameWinDlg(Clone)/Continue");
		Player.Run (3);
		Assert.Equal ("ChapterScene", SceneManager.GetActiveScene ().name);

		// The last level ends with MoreComingDlg instead, sets AllLevelPassed and leaves
		// CurrentLevel at the last level.
		Play (GameConfig.TotalLevel);
		foreach (string w in GameLogic.Instance.levelData.Answers)
			Swipe (w);
		Assert.NotNull (GameObject.Find ("MoreComingDlg(Clone)"));
		Player.Tap ("MoreComingDlg(Clone)/OkBtn");
		Player.Run (3);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
		Assert.True (Data.AllLevelPassed);
		Assert.Equal (GameConfig.TotalLevel, Data.CurrentLevel);
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void HintsCostCoinsOrOpenTheShop ()
	{
		Play (2);
		Player.Tap ("Hint");
		Assert.Equal ("+......", Grid ());
		// Each hint costs 100 here, taking the coins from 200 to 100 to 0. The first reveals cell
		// 1 and the second cell 5, each shown as '+'.
		Assert.Equal (100, Data.Coin);
		Player.Tap ("Hint");
		Assert.Equal ("+...+..", Grid ());
		Assert.Equal (0, Data.Coin);
		Player.Tap ("Hint");
		// At 0 coins the third tap opens the shop instead. It reveals nothing and is not counted,
		// so the hint achievement stays at 2.
		Assert.NotNull (GameObject.Find ("ShopDlg(Clone)"));
		Assert.Equal ("+...+..", Grid ());
		Assert.Equal (2, AchievementManager.Instance.GetProgress (Constants.TypeHintUsed));
	}

	[Fact]
	public void ShuffleMovesEveryLetter ()
	{
		Play (13);
		Transform[] letters = GameObject.Find ("Pan/CenterPoint").transform.Cast<Transform> ().ToArray ();
		Vector3[] before = letters.Select (t => t.localPosition).ToArray ();
		Player.Tap ("Shuffle");
		Player.Run (1);
		// Every letter must move more than 0.1 units, and the sorted positions before and after
		// must match as text, so a shuffle only moves letters among the same slots.
		Assert.All (letters.Select ((t, i) => (t.localPosition - before[i]).magnitude), d => Assert.True (d > 0.1f));
		Assert.Equal (before.OrderBy (p => p.x).ThenBy (p => p.y).Select (p => p.ToString ()), letters.Select (t => t.localPosition).OrderBy (p => p.x).ThenBy (p => p.y).Select (p => p.ToString ()));
	}

	[Fact]
	public void ExtraWordsFillThePrizeThatPaysCoins ()
	{
		Play (13);
		// ARE, HER and TEA count as extra words of level 13, not answers. After the short waits, 2
		// more seconds let the prize fill to 3/3.
		foreach (string w in new[] { "ARE", "HER", "TEA" })
			Swipe (w, 0.1f);
		Player.Run (2);
		Assert.Equal (3, Data.LevelExtraWordFound);
		Assert.NotNull (GameObject.Find ("AvailableLight"));
		Player.Tap ("Prize");
		Assert.Equal ("3/3", Text ("PrizeDlg(Clone)/Progress/Text"));
		Player.Tap ("PrizeDlg(Clone)/Claim");
		Player.Run (3);
		// Claiming pays 25, taking 200 to 225; the rewarded count goes to 1, and the next target
		// shown is 0/5.
		Assert.Equal (225, Data.Coin);
		Assert.Equal (1, Data.ExtraWordRewardedLevel);
		Assert.Equal ("0/5", Text ("PrizeDlg(Clone)/Progress/Text"));
	}

	[Fact]
	public void AHalfDoneLevelComesBackAsItWasLeft ()
	{
		string folder = Play (4);
		Swipe ("DEAR");
		Swipe ("EAR");
		Player.Tap ("Hint");
		string grid = Grid ();
		Assert.Equal ("+.....DEARA.R", grid);
		// Quitting and entering the same folder again brings back the grid, hint included, and the
		// filled words.
		Player.Quit ();
		Enter (folder);
		Assert.Equal (grid, Grid ());
		Assert.Equal (new[] { "DEAR", "EAR" }, Data.FilledWords);
		Swipe ("RED");
		Assert.Contains ("CheerWord", Player.Screen ());
		// A CurrentHit of 3 counts DEAR, EAR and RED, so the hit count also survives the quit.
		Assert.Equal (3, Data.CurrentHit);
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void SettingsAndAskAFriend ()
	{
		Play (13);
		int shared = NativeShare.Shared.Count;
		Player.Tap ("AskFriend");
		Player.Run (0.5f);
		Assert.Equal (shared + 1, NativeShare.Shared.Count);
		Player.Tap ("Setting");
		Player.Tap ("GameSettingDlg(Clone)/Sound");
		Player.Tap ("GameSettingDlg(Clone)/Music");
		Assert.False (Data.SoundEnabled || Data.MusicEnabled);
		Player.Tap ("GameSettingDlg(Clone)/Home");
		Player.Run (3);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void ASavedMapThatDoesNotFitTheLevelIsRefused ()
	{
		Play (4, d => {
			d.HasSavedProgress = true;
			d.ProgressLevel = 4;
			// The saved maps are 20 long, while level 4's grid has 13 cells.
			d.HintWordMap = new bool[20];
			d.HintWordMap[0] = true;
			d.HintWordMap[5] = true;	// a blank cell of level 4's grid
			d.FillWordMap = new bool[20];
		});
		// The saved progress is refused as a whole: every cell is hidden, and Player.Errors stays
		// empty.
		Assert.Equal (".............", Grid ());
		Assert.Equal (20, Data.FillWordMap.Length);
		Assert.Empty (Player.Errors);
	}

	[Fact]
	public void AHintThatCompletesACrossingWordScoresItOnce ()
	{
		Play (2);
		Swipe ("EAT");
		Swipe ("TEA");
		Player.Tap ("Hint");
		Player.Run (3);
		// The hint completes ATE, which crosses the two found words. It is scored once, both in
		// FilledWords and as the third WordFound, and it wins the level.
		Assert.Equal (new[] { "EAT", "TEA", "ATE" }, Data.FilledWords);
		Assert.Equal (3, Data.AchievementProgress[Constants.TypeWordFound]);
		Assert.NotNull (GameObject.Find ("GameWinDlg(Clone)"));
	}

	[Fact]
	public void TheHintPriceTakesTheDiscountInWholeCoins ()
	{
		Play (2, d => {
			d.Coin = 67;
			d.HintDiscountAmount = 33;
			d.HintDiscountInitTime = DateTime.Now.Ticks;
			d.HintDiscountDuration = Constants.HintDiscountDuration;
		});
		Player.Tap ("Hint");
		// 67 coins exactly meet the discounted price, the 100 of the other hint tests brought down
		// by 33, so the hint goes through and leaves 0.
		Assert.Equal (0, Data.Coin);
		Assert.Equal ("+......", Grid ());
	}
}
