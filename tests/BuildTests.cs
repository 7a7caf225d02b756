/*
 * Checks the game's data layer without a scene: the save file's round trip, how level numbers map
 * to chapters, and how a level's answers lie in its grid. Each test starts with Game.Reset on a
 * folder from Game.NewDataFolder. Where player data is needed, Configs.Init and then
 * UserData.Instance.Load follow, in that order.
 */
using System.IO;
using System.Text;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class BuildTests
{
	[Fact]
	public void ANewPlayerIsSavedEncryptedAndReloaded ()
	{
		string folder = Game.NewDataFolder ();
		Game.Reset (folder);
		Configs.Init ();
		UserData.Instance.Load ();
		Assert.True (GlobalVariables.FirstEnter);
		UserDataStruct data = UserData.Instance.GetService ();
		Assert.Equal (1, data.Level);
		Assert.Equal (GameConfig.StartCoin, data.Coin);
		data.Level = 7;
		data.Coin = 345;
		data.FinishedAchievements.Add ("WordFound1");
		UserData.Instance.Save ();

		byte[] file = File.ReadAllBytes (Path.Combine (folder, "GameData.dat"));
		// The save is written encrypted, so a field name of the data must not show up in the
		// file's bytes read as UTF-8 text.
		Assert.DoesNotContain ("FinishedAchievements", Encoding.UTF8.GetString (file));

		// Resetting on the same folder makes the next Load read the file just saved, so the player
		// is no longer on a first entry and keeps level 7, 345 coins and the achievement.
		Game.Reset (folder);
		Configs.Init ();
		UserData.Instance.Load ();
		Assert.False (GlobalVariables.FirstEnter);
		data = UserData.Instance.GetService ();
		Assert.Equal (7, data.Level);
		Assert.Equal (345, data.Coin);
		Assert.Equal (new[] { "WordFound1" }, data.FinishedAchievements);
	}

	[Fact]
	public void ChaptersFollowTheGamesChapterSizes ()
	{
		Game.Reset (Game.NewDataFolder ());
		Configs.Init ();
		UserData.Instance.Load ();
		// first is chapter 0's level count. Level first is still the last level of chapter 1,
		// first + 1 opens chapter 2, and a level past TotalLevel gives -1.
		int first = GameConfig.GetLevelsNum (0);
		Assert.Equal (1, LevelManager.Instance.GetChapter (1));
		Assert.Equal (1, LevelManager.Instance.GetChapter (first));
		Assert.Equal (2, LevelManager.Instance.GetChapter (first + 1));
		Assert.Equal (-1, LevelManager.Instance.GetChapter (GameConfig.TotalLevel + 1));

		// At level first + 3, GetChapterLevel(0) is expected to give 0 and GetChapterLevel(1) to
		// give 3, three levels past chapter 1's end.
		UserData.Instance.GetService ().Level = first + 3;
		Assert.Equal (0, LevelManager.Instance.GetChapterLevel (0));
		Assert.Equal (3, LevelManager.Instance.GetChapterLevel (1));
	}

	[Fact]
	public void CheckWordIndexFindsOnlyWholeRunsOfTheGrid ()
	{
		Game.Reset (Game.NewDataFolder ());
		LevelManager.Instance.ReadLevelData (1);
		foreach (string answer in LevelManager.Instance.levelData.Answers)
			Assert.True (LevelManager.Instance.CheckWordIndex (answer));
		// Strings that are not answers are rejected, so only a whole run of the grid counts as a
		// word.
		Assert.False (LevelManager.Instance.CheckWordIndex ("WH"));
		Assert.False (LevelManager.Instance.CheckWordIndex ("OW"));
	}
}
