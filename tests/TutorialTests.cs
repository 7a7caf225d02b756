/*
 * Plays each tutorial through simulated swipes and taps, then checks the tutorial text on screen,
 * the saved TutorialProgress and related counters. PlaysSavedLevel starts a saved player and
 * enters a game. Swipe turns a word into a drag over the pan's letter tiles. Tutorial is the
 * current tutorial object, or null when none is shown. Data is read anew on each use, so it always
 * follows the game that was started last.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// The tutorials: first swipe (level 1), shuffle and free hint (3), coins (6), extra words (12), the daily game and the daily screen.
public class TutorialTests
{
	static UserDataStruct Data => UserData.Instance.GetService ();

	// A returning player saved at that level and tutorial progress (Game.SavePlayer), who taps Play (or the daily challenge) on the main screen.
	static string PlaysSavedLevel (int level, int progress, string folder = null, string button = "VerticalButtons/Play")
	{
		// When a folder is passed, level and progress are not used and the folder's own saved
		// state applies; this is how the quit test resumes.
		folder = folder ?? Game.SavePlayer (level, d => d.TutorialProgress = progress);
		Game.Start (folder);
		Player.Tap (button);
		Player.Run (4);
		return folder;
	}

	// Swipes the word over the pan's letters, a letter once.
	static void Swipe (string word)
	{
		Transform pan = GameLogic.Instance.transform.Find ("Pan/CenterPoint");
		List<string> used = new List<string> ();
		foreach (char c in word) {
			// Takes the first tile whose name begins with the letter and is not used yet, so a
			// repeated letter goes to a second tile; First throws if the pan lacks the letter.
			string name = Enumerable.Range (0, pan.childCount).Select (i => pan.GetChild (i).name).First (n => n[0] == c && !used.Contains (n));
			used.Add (name);
		}
		Player.Drag (used.Select (n => "CenterPoint/" + n).ToArray ());
		Player.Run (2);
	}

	static Transform Tutorial => TutorialManager.Instance.transform.childCount > 0 ? TutorialManager.Instance.transform.GetChild (0) : null;

	[Fact]
	public void Level1TracesWhoRefusesHowFirstAndFinishesOnWhoThenHow ()
	{
		string folder = Game.NewDataFolder ();
		// The 2.5 seconds let the first trace lines appear; they must start at tiles W0 and H1.
		Game.Start (folder, 2.5f);
		Transform pan = GameLogic.Instance.transform.Find ("Pan/CenterPoint");
		LineRenderer line1 = Tutorial.Find ("Line1").GetComponent<LineRenderer> (), line2 = Tutorial.Find ("Line2").GetComponent<LineRenderer> ();
		Assert.Equal (pan.Find ("W0").position.x, line1.GetPosition (0).x, 3);
		Assert.Equal (pan.Find ("H1").position.x, line2.GetPosition (0).x, 3);
		Assert.Contains ("Info1 \"Swipe the letters W-H-O", Player.Screen ());
		// A touch in the pause after a trace, when the hand is hidden: the trace plays again once the finger is up.
		GameObject hand = Tutorial.Find ("Hand").gameObject;
		while (hand.activeSelf)
			Player.Run (0.05f);
		Player.Drag ("CenterPoint/W0");
		Player.Run (1.2f);
		Assert.True (hand.activeSelf);

		// HOW before WHO is refused with no letter placed; after WHO the second message asks for
		// HOW, and HOW closes the tutorial with progress 2 saved.
		Swipe ("HOW");
		Assert.DoesNotContain ("Letter(Clone)", Player.Screen ());
		Swipe ("WHO");
		Assert.Contains ("Info2 \"Great! Now swipe H-O-W.\"", Player.Screen ());
		Swipe ("HOW");
		Assert.Null (Tutorial);
		Game.Start (folder);
		Assert.Equal (2, Data.TutorialProgress);
	}

	[Fact]
	public void Level3ExplainsShuffleThenGivesAFreeHint ()
	{
		PlaysSavedLevel (3, 2);
		string screen = Player.Screen ();
		Assert.Contains ("InfoStep1 \"Shuffle", screen);
		// While the shuffle step shows, neither Hint nor Shuffle can be tapped; GotIt turns Hint
		// into the free hint.
		Assert.DoesNotContain ("Hint [tap]", screen);
		Assert.DoesNotContain ("Shuffle [tap]", screen);
		Player.Tap ("GotIt");
		Assert.Contains ("Hint <Textures/Tutorial/BtnFreeHint> [tap]", Player.Screen ());
		int coins = Data.Coin;
		Player.Tap ("Hint");
		Player.Run (1);
		// The free hint costs no coins, places a letter and moves progress from 2 to 4.
		Assert.Equal (coins, Data.Coin);
		Assert.Null (Tutorial);
		Assert.Equal (4, Data.TutorialProgress);
		Assert.Contains ("Letter(Clone) <Words/", Player.Screen ());
	}

	[Fact]
	public void Level6ShowsTheCoinTipUntilGotIt ()
	{
		PlaysSavedLevel (6, 4);
		Assert.Contains ("Info \"Hints cost coins.", Player.Screen ());
		Player.Tap ("GotIt");
		Player.Run (0.5f);
		Assert.Null (Tutorial);
		// GotIt closes the coin tip and moves progress from 4 to 5.
		Assert.Equal (5, Data.TutorialProgress);
	}

	[Fact]
	public void Level12HoldsTheFirstExtraWordAndCreditsItOnStepTwo ()
	{
		PlaysSavedLevel (12, 5);
		// At progress 5 the tutorial object exists but stays hidden until the first extra word,
		// ARE, is swiped.
		Assert.False (Tutorial.gameObject.activeSelf);
		int found = Data.LevelExtraWordFound;
		Swipe ("ARE");
		Assert.Contains ("InfoStep1 \"This word is not in the puzzle", Player.Screen ());
		// The extra word is held back until Next and then GotIt; after that it is counted and
		// progress becomes 6.
		Assert.Equal (found, Data.LevelExtraWordFound);
		Player.Tap ("Next");
		Player.Tap ("GotIt");
		Player.Run (1);
		Assert.Equal (found + 1, Data.LevelExtraWordFound);
		Assert.Equal (6, Data.TutorialProgress);
		Assert.Contains ("Prize [tap]", Player.Screen ());
	}

	[Fact]
	public void TheFirstDailyGameCountsOnlyTheButterflysWord ()
	{
		PlaysSavedLevel (12, 6, null, "VerticalButtons/DailyChallenge");
		string butterfly = WordRegion.Instance.currButterflyWord;
		Assert.Contains ("Info1 \"Play the word <color=#0086eeff>" + butterfly, Player.Screen ());
		// A correct answer other than the butterfly's word fills nothing while this tutorial runs.
		Swipe (GameLogic.Instance.levelData.Answers.First (w => w != butterfly));
		Assert.Empty (Data.DailyFilledWords);
		Swipe (butterfly);
		Player.Tap ("TutorialDailyGame(Clone)/Info2/GotIt");
		Player.Run (0.5f);
		Assert.True (Data.IfDailyTutorialCompleted);
		Assert.True (TutorialDailyGame.Instance == null);
		Assert.Contains ("Hint [tap]", Player.Screen ());
	}

	[Fact]
	public void TheFirstDailyScreenIsExplainedOnceAndBackWaitsForIt ()
	{
		PlaysSavedLevel (12, 6, null, "VerticalButtons/DailyChallenge");
		Swipe (WordRegion.Instance.currButterflyWord);
		Player.Tap ("Info2/GotIt");
		foreach (string word in GameLogic.Instance.levelData.Answers)
			Swipe (word);
		Player.Run (3);
		Player.Tap ("Continue");
		Player.Run (3);
		// After the daily level is finished and continued, the daily screen tutorial shows; Escape
		// leaves DailyScene only after its GotIt.
		Assert.Contains ("TutorialDailyUI(Clone)", Player.Screen ());
		Player.Key (KeyCode.Escape);
		Player.Run (2);
		Assert.Equal ("DailyScene", SceneManager.GetActiveScene ().name);
		Player.Tap ("TutorialDailyUI(Clone)/GotIt");
		Assert.True (Data.IfDailyUITutorialCompleted);
		Player.Key (KeyCode.Escape);
		Player.Run (2);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void QuittingMidTutorialGivesItBackAndAFinishedOneNeverReturns ()
	{
		string folder = PlaysSavedLevel (3, 2);
		// Quitting after the first GotIt resumes the same folder at step two; quitting after the
		// free hint leaves no tutorial on return.
		Player.Tap ("GotIt");
		Player.Quit ();
		PlaysSavedLevel (3, 2, folder);
		Assert.Contains ("InfoStep2", Player.Screen ());
		Assert.DoesNotContain ("InfoStep1", Player.Screen ());
		Player.Tap ("Hint");
		Player.Quit ();
		PlaysSavedLevel (3, 4, folder);
		Assert.Contains ("Level \"Level 3\"", Player.Screen ());
		Assert.Null (Tutorial);
	}
}
