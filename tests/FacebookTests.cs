/*
 * Drives the game through its Facebook features from end to end: the login prompt and bonus, cloud
 * saves and their restore, the inbox of gifts, friend invites and the friend list. Each test runs
 * inside WithFacebook, which points FB at a graph file built from Graph and starts a local game
 * server. Whatever the game uploads lands in the saves dictionary, where the tests read it. Enter
 * writes a saved player to a new data folder and launches it logged out, and LogIn taps the menu's
 * Facebook button. Several tests call Enter twice to play a second phone against the same account
 * and server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	/// <summary>
	/// The account every test logs into: user 1001, two friends whose pictures come from the local
	/// game server, three invitable friends, and two app requests, one from each friend. The tests
	/// lean on these counts: the inbox badge reads 2, the invite list holds i1 to i3, and the cloud
	/// save is stored under /saves/1001.
	/// </summary>
	const string Graph = @"{""id"": ""1001"", ""name"": ""Ana"",
 ""friends"": [{""id"": ""2001"", ""name"": ""Bo"", ""picture"": """ + Game.Server + @"p/1""}, {""id"": ""2002"", ""name"": ""Cy"", ""picture"": """ + Game.Server + @"p/2""}],
 ""invitable_friends"": [{""id"": ""i1"", ""name"": ""Di"", ""picture"": ""p""}, {""id"": ""i2"", ""name"": ""Ed"", ""picture"": ""p""}, {""id"": ""i3"", ""name"": ""Flo"", ""picture"": ""p""}],
 ""apprequests"": [{""id"": ""r1"", ""from"": ""2001""}, {""id"": ""r2"", ""from"": ""2002""}]}";

	/// <summary>
	/// Looked up on every use rather than kept, because each Game.Start goes through Game.Reset,
	/// which puts the game's statics back to copies of their first values.
	/// </summary>
	static UserDataStruct Data => UserData.Instance.GetService ();
	static bool Shows (string path) => GameObject.Find (path) != null;
	/// <summary>
	/// Fails the test at once when Player.Tap answers anything but "ok", so a missing button is
	/// reported where it happened.
	/// </summary>
	static void Tap (string path) => Assert.Equal ("ok", Player.Tap (path));

	// The main menu of a player at that level (Game.SavePlayer) on a new phone, logged out of Facebook.
	static string Enter (int level, Action<UserDataStruct> set = null)
	{
		// Ends any session left by an earlier Enter in the same test.
		FB.LogOut ();
		string folder = Game.SavePlayer (level, set);
		Game.Start (folder, 4);
		return folder;
	}

	// A Facebook graph in a file of its own and the game server's saves, kept in memory.
	static void WithFacebook (Action<Dictionary<string, string>> action)
	{
		// Shared with the server thread, which reads and writes it under a lock on this
		// dictionary; its keys are request paths such as /saves/1001.
		Dictionary<string, string> saves = new Dictionary<string, string> ();
		string graph = Path.Combine (Game.NewDataFolder (), "graph.json");
		File.WriteAllText (graph, Graph);
		FB.GraphFile = graph;
		try {
			Game.WithServer (saves, () => action (saves));
		} finally {
			// Cleared in finally so that a failing test does not leave FB reading this graph in
			// the tests that follow.
			FB.GraphFile = null;
		}
	}

	static void LogIn ()
	{
		Tap ("BottomButtons/Facebook");
		Player.Run (1);
	}

	[Fact]
	public void LoginFromThePromptPaysTheFirstLoginBonusOnceAndLogoutGoesThroughTheWarning ()
	{
		WithFacebook (saves => {
			// A LoginCount of 1 makes this launch the second login, one of the logins that bring
			// up the Facebook prompt.
			Enter (1, d => d.LoginCount = 1);
			Tap ("FacebookLoginDlg(Clone)/FacebookBtn");
			Player.Run (1);
			Assert.Contains ("Text \"+100\"", Player.Screen ());
			Assert.False (Shows ("BottomButtons/Facebook"));
			Tap ("LoginNoticeDlg(Clone)/ConfirmBtn");
			Player.Run (3);
			// The saved player's 200 coins plus the 100 shown on the notice.
			Assert.Equal (300, Data.Coin);
			Assert.False (Shows ("LoginNoticeDlg(Clone)"));
			Tap ("Setting");
			Assert.Contains ("Text \"Logout\"", Player.Screen ());
			Tap ("DataSync");
			Tap ("LogoutWarningDlg(Clone)/ConfirmBtn");
			Assert.False (FB.IsLoggedIn);
			Assert.True (Shows ("BottomButtons/Facebook"));
			Assert.Contains ("Text \"Data Sync\"", Player.Screen ());
			// Logging in again from settings must neither show the notice nor pay the bonus a
			// second time, so the coins stay at 300.
			Tap ("MainSettingDlg(Clone)/DataSync");
			Player.Run (1);
			Assert.True (FB.IsLoggedIn);
			Assert.False (Shows ("LoginNoticeDlg(Clone)"));
			Assert.Equal (300, Data.Coin);
			Assert.Empty (Player.Errors);
		});
	}

	[Fact]
	public void SavesGoToTheCloudAndAnotherPhoneBehindRestoresThem ()
	{
		WithFacebook (saves => {
			Enter (5);
			LogIn ();
			Data.Coin = 777;
			UserData.Instance.Save ();
			Player.Run (1);
			Assert.Contains ("\"Coin\":777", saves ["/saves/1001"]);

			// A second phone, behind at level 1, logs into the same account. The recover dialog
			// offers the cloud's level 5 and 777 coins, and confirming takes both and marks the
			// data as recovered.
			Enter (1);
			LogIn ();
			string screen = Player.Screen ();
			Assert.Contains ("Level \"5\"", screen);
			Assert.Contains ("Coin \"777\"", screen);
			Tap ("ForceRecoverDlg(Clone)/ConfirmBtn");
			Assert.Equal (5, Data.Level);
			Assert.Equal (777, Data.Coin);
			Assert.True (Data.RecoveredData);
			Assert.Contains ("CoinNum \"777\"", Player.Screen ());
		});
	}

	[Fact]
	public void TheInboxListsTheGiftsAndCollectingPaysEachAndEmptiesTheBadge ()
	{
		WithFacebook (saves => {
			Enter (1);
			Tap ("BottomButtons/Inbox");
			Assert.True (Shows ("InboxDlg(Clone)/FacebookLoginTips"));
			Tap ("InboxDlg(Clone)/CloseBtn");
			LogIn ();
			Assert.Contains ("MessageNum \"2\"", Player.Screen ());
			Tap ("BottomButtons/Inbox");
			Assert.Contains ("Name \"Bo\"", Player.Screen ());
			Tap ("r1/Collect");
			Player.Run (3);
			// One gift pays 20, taking the coins from 200 to 220 and the badge down to 1.
			// CollectAll then pays the remaining gift, reaching 240, and the badge text goes
			// empty.
			Assert.Equal (220, Data.Coin);
			Assert.Contains ("MessageNum \"1\"", Player.Screen ());
			Tap ("CollectAll");
			Player.Run (3);
			Assert.Equal (240, Data.Coin);
			Assert.Contains ("MessageNum \"\"", Player.Screen ());
			Assert.Contains ("NoMsgInfo \"No gifts yet.\"", Player.Screen ());
		});
	}

	// Closes the daily spin until it offers the invites (at random, one time in two).
	static void OpenInvites ()
	{
		// Up to 40 tries. At one chance in two, all 40 failing has odds of 0.5^40, about 1 in
		// 10^12, and the assert after the loop reports that case.
		for (int i = 0; i < 40 && !Shows ("InviteFriendsDlg(Clone)"); i++) {
			Tap ("MainSceneUI(Clone)/Spin");
			Tap ("DailySpinDlg(Clone)/Close");
		}
		Assert.True (Shows ("InviteFriendsDlg(Clone)"));
	}

	[Fact]
	public void TheSpinOffersInvitesSentToTheSelectedFriendsAndTheFriendListShowsFriends ()
	{
		WithFacebook (saves => {
			Enter (5);
			// At this level the daily spin dialog is open at launch and has to be closed before
			// the Facebook button can be tapped.
			Tap ("DailySpinDlg(Clone)/Close");
			LogIn ();
			OpenInvites ();
			// Every invitable friend starts selected. Tapping i2 clears it, so only i1 and i3 are
			// sent, in list order.
			Assert.Contains ("i3 [tap on]", Player.Screen ());
			Tap ("i2");
			Tap ("BtnSend");
			Assert.Equal (new[] { "i1", "i3" }, InviteFriendsDlg.Instance.selectedFriendsList);
			Assert.Contains ("Your invitation has been sent.", Player.Screen ());
			Tap ("BottomButtons/Friends");
			Assert.Contains ("Name \"Cy\"", Player.Screen ());
		});
	}

	[Fact]
	public void ACloudSaveNotAheadIsNotRestoredButReplaced ()
	{
		WithFacebook (saves => {
			// The cloud holds the level 3 save. The next phone, at level 4, is ahead of it, so no
			// recover dialog appears and its own save replaces the cloud's.
			Enter (3);
			LogIn ();
			Enter (4);
			LogIn ();
			Assert.False (Shows ("ForceRecoverDlg(Clone)"));
			Assert.Contains ("\"Level\":4", saves ["/saves/1001"]);
		});
	}

	[Fact]
	public void ACollectedGiftIsNotPaidAgainAfterARestart ()
	{
		WithFacebook (saves => {
			string folder = Enter (1);
			LogIn ();
			Tap ("BottomButtons/Inbox");
			Tap ("r1/Collect");
			Player.Run (3);
			FB.GraphFile = FB.GraphFile;
			Game.Start (folder, 4);
			LogIn ();
			Tap ("BottomButtons/Inbox");
			// r1 was collected before the relaunch, so only r2 is left and CollectAll takes 220 up
			// to 240, not 260.
			Assert.DoesNotContain ("Name \"Bo\"", Player.Screen ());
			Tap ("CollectAll");
			Player.Run (3);
			Assert.Equal (240, Data.Coin);
		});
	}

	[Fact]
	public void TheLoginIsKeptAcrossLaunchesAndAnotherPhonesSaveIsOfferedAtLaunch ()
	{
		WithFacebook (saves => {
			string first = Enter (3);
			LogIn ();
			// Another phone further on, logged in to the same account: its save goes up.
			string second = Game.SavePlayer (6);
			FB.GraphFile = FB.GraphFile;
			Game.Start (second, 4);
			LogIn ();
			Assert.Contains ("\"Level\":6", saves ["/saves/1001"]);
			// The first phone launched again, without a tap.
			FB.GraphFile = FB.GraphFile;
			Game.Start (first, 4);
			// No Facebook button after this relaunch, so the first phone's login still holds. The
			// launch alone brings the inbox badge and the offer of the level 6 save.
			Assert.False (Shows ("BottomButtons/Facebook"));
			string screen = Player.Screen ();
			Assert.Contains ("MessageNum \"2\"", screen);
			Assert.Contains ("Level \"6\"", screen);
			Tap ("ForceRecoverDlg(Clone)/ConfirmBtn");
			Assert.Equal (6, Data.Level);
		});
	}

	[Fact]
	public void AFriendToggledOffAndOnOrBySelectAllIsInvitedOnceAlsoAfterLoggingInAgain ()
	{
		WithFacebook (saves => {
			Enter (5);
			Tap ("DailySpinDlg(Clone)/Close");
			LogIn ();
			OpenInvites ();
			// Tapping i1 twice turns it off and back on. It must then be in the sent list exactly
			// once, since the sorted list is compared to exactly three ids.
			Tap ("i1");
			Tap ("i1");
			Assert.Contains ("i1 [tap on]", Player.Screen ());
			Tap ("BtnSend");
			Assert.Equal (new[] { "i1", "i2", "i3" }, InviteFriendsDlg.Instance.selectedFriendsList.OrderBy (id => id));
			// All off, one back on, then all on.
			OpenInvites ();
			Tap ("SelectAll");
			Tap ("i1");
			Tap ("SelectAll");
			Assert.Equal (new[] { "i1", "i2", "i3" }, InviteFriendsDlg.Instance.selectedFriendsList.OrderBy (id => id));
			Tap ("InviteFriendsDlg(Clone)/CloseBtn");
			Tap ("Setting");
			Tap ("DataSync");
			Tap ("LogoutWarningDlg(Clone)/ConfirmBtn");
			Tap ("MainSettingDlg(Clone)/CloseBtn");
			LogIn ();
			OpenInvites ();
			// After logging out and back in, the reopened list still holds each invitable id once.
			Assert.Equal (new[] { "i1", "i2", "i3" }, InviteFriendsDlg.Instance.selectedFriendsList.OrderBy (id => id));
		});
	}
}
