using System;
using System.Net;
using System.Text;
using System.Threading;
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
		HttpListener server = new HttpListener ();
		server.Prefixes.Add ("http://127.0.0.1:8651/");
		server.Start ();
		new Thread (() => {
			try {
				while (true) {
					HttpListenerContext context = server.GetContext ();
					byte[] body = Encoding.UTF8.GetBytes (context.Request.Url.AbsolutePath == "/version.txt" ? answer : "");
					context.Response.OutputStream.Write (body, 0, body.Length);
					context.Response.Close ();
				}
			} catch (Exception) {
			}
		}) { IsBackground = true }.Start ();
		Environment.SetEnvironmentVariable ("PELNORO_SERVER", "http://127.0.0.1:8651/");
		try {
			Game.Start (Game.NewDataFolder ());
			Assert.Equal (show, GlobalVariables.ShowUpdate);
			Assert.Equal (force, GlobalVariables.ForceUpdate);
			Assert.Equal (show ? 5 : 0, UserData.Instance.GetService ().FoundNewVersion);
		} finally {
			Environment.SetEnvironmentVariable ("PELNORO_SERVER", null);
			server.Stop ();
		}
	}
}
