/*
 * Checks what Game.Start does at launch. A new data folder goes straight into level 1, a folder
 * saved before opens the main menu with its saved values, and the server's version answer sets the
 * update flags.
 */
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void ANewPlayerStartsInTheGameAtLevelOne ()
	{
		Game.Start (Game.NewDataFolder ());
		Assert.Equal ("GameScene", SceneManager.GetActiveScene ().name);
		Assert.Equal ("WHO", GameLogic.Instance.levelData.BaseLetters);
		Assert.Contains ("Level 1", Player.Screen ());
		Assert.True (GameObject.Find ("MyGame/UI/Dialogs(Clone)") != null);
	}

	[Fact]
	public void AReturningPlayerGetsTheMainMenuWithTheSavedData ()
	{
		string folder = Game.NewDataFolder ();
		Game.Start (folder);
		// Saving and restarting from the same folder makes this the second login, so the menu
		// shows 321 and LoginCount is 2.
		UserData.Instance.GetService ().Coin = 321;
		UserData.Instance.Save ();

		Game.Start (folder);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
		string screen = Player.Screen ();
		Assert.Contains ("Play [tap]", screen);
		Assert.Contains ("\"321\"", screen);
		Assert.Equal (2, UserData.Instance.GetService ().LoginCount);
	}

	[Theory]
	[InlineData ("5#1#Please update", true, true)]
	[InlineData ("", false, false)]
	[InlineData ("null", false, false)]
	public void TheVersionCheckSetsTheUpdateFlagsFromTheServersAnswer (string answer, bool show, bool force)
	{
		Game.WithServer (new Dictionary<string, string> { ["/version.txt"] = answer }, () => {
			Game.Start (Game.NewDataFolder ());
			Assert.Equal (show, GlobalVariables.ShowUpdate);
			Assert.Equal (force, GlobalVariables.ForceUpdate);
			Assert.Equal (show ? 5 : 0, UserData.Instance.GetService ().FoundNewVersion);
		});
	}
}
