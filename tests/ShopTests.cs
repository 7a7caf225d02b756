/*
 * Drives the shop, ads and sale features through simulated taps, then checks screen text, saved
 * data and layout. Each test starts a game from a saved player folder, either through Returning or
 * through Game.SavePlayer and Game.Start. It then alternates Player.Tap with Player.Run so that
 * frames pass before Player.Screen is read. FakeStore.Pays is a static switch that makes purchases
 * succeed. The ad tests sample the provider pickers many times to see which providers a set of
 * weights can yield.
 */
using System;
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests
{
	// A returning player at that level (Game.SavePlayer), started to the main menu.
	static UserDataStruct Returning (int level, Action<UserDataStruct> set = null)
	{
		Game.Start (Game.SavePlayer (level, set));
		return UserData.Instance.GetService ();
	}

	static bool Active (string name) { return DialogManager.Instance.dialogInstances [name].activeSelf; }

	[Fact]
	public void TheShopListsItsItemsAndAnUnpaidBuyIsRefused ()
	{
		UserDataStruct data = Returning (1);
		Player.Tap ("MainSceneUI(Clone)/Shop");
		Player.Run (1);
		string screen = Player.Screen ();
		Assert.Contains ("CoinNum \"10000\"", screen);
		Assert.Contains ("Price \"$29.99\"", screen);
		Assert.Contains ("Offer3 [tap]", screen);
		Assert.Contains ("ItemNoAds [tap]", screen);
		// Expected height is 20 + 632 + 76 + 900 + 210 = 1838; the paid test expects 1530, which
		// is one 158 row and one 150 row fewer.
		Assert.Equal (20 + 4 * 158 + 76 + 6 * 150 + 210, ShopDlg.Instance.ScrollTransform.sizeDelta.y);
		Player.Tap ("Item0");
		Player.Run (1);
		// Without FakeStore.Pays the purchase fails: the mask is hidden again, a failure message
		// shows and the 200 coins are unchanged.
		Assert.False (MaskDlg.Instance.gameObject.activeSelf);
		Assert.Contains ("Purchase Failed", Player.Screen ());
		Assert.Equal (200, data.Coin);
	}

	[Fact]
	public void APaidBuyGivesAndSavesCoinsNoAdsAndTheOffer ()
	{
		string folder = Game.SavePlayer (1);
		Game.Start (folder);
		UserDataStruct data = UserData.Instance.GetService ();
		// Pays is static and shared with every other test, so the finally turns it off even if a
		// tap throws.
		FakeStore.Pays = true;
		try {
			Player.Tap ("MainSceneUI(Clone)/Shop");
			Player.Run (1);
			Player.Tap ("Item1");
			Player.Run (1);
			Player.Tap ("Offer0");
			Player.Run (1);
		} finally {
			FakeStore.Pays = false;
		}
		// The bought one-time offer and the no-ads item drop out of the list.
		Assert.DoesNotContain ("Offer0", Player.Screen ());
		Assert.DoesNotContain ("ItemNoAds", Player.Screen ());
		Assert.Equal (20 + 3 * 158 + 76 + 5 * 150 + 210, ShopDlg.Instance.ScrollTransform.sizeDelta.y);
		// Restarting from the same folder proves the purchases were saved: 200 plus 600 plus 1000
		// coins, no-ads and offer 0.
		Game.Start (folder);
		data = UserData.Instance.GetService ();
		Assert.Equal (200 + 600 + 1000, data.Coin);
		Assert.True (data.RemoveAdPurchased && data.PurchasedOneTimeOffer [0]);
	}

	[Fact]
	public void ClosingTheShopOffersAVideoOnlyWhenNothingWasBought ()
	{
		UserDataStruct data = Returning (2);
		Player.Tap ("MainSceneUI(Clone)/Shop");
		Player.Tap ("ShopDlg(Clone)/Background/CloseBtn");
		Player.Run (1);
		// Closing without buying offers the reward video; watching it leaves the coins between 210
		// and 230.
		Assert.True (Active ("RewardVideoDlg"));
		Player.Tap ("WatchBtn");
		Player.Run (1);
		Assert.InRange (data.Coin, 210, 230);
		Player.Tap ("MainSceneUI(Clone)/Shop");
		// After tapping Item0, closing the shop opens neither dialog.
		Player.Tap ("Item0");
		Player.Run (1);
		Player.Tap ("ShopDlg(Clone)/Background/CloseBtn");
		Player.Run (1);
		Assert.False (Active ("RewardVideoDlg") || Active ("ShopDlg"));
	}

	/// <summary>
	/// Calls the picker 300 times and keeps the distinct class names, so the set shows which
	/// providers the weights let through.
	/// </summary>
	static HashSet<string> Picks (Func<BaseAdManager> pick)
	{
		HashSet<string> names = new HashSet<string> ();
		for (int i = 0; i < 300; i++)
			names.Add (pick ().GetType ().Name);
		return names;
	}

	[Fact]
	public void TheServersWeightsReplaceTheDefaultsAndAllZeroFallsBackToAdmob ()
	{
		// The served weights give Banner only to Facebook and Interstitial only to UnityAds; every
		// RewardVideo weight is zero, and Admob is expected for it.
		Game.WithServer (new Dictionary<string, string> { ["/adweights.json"] = "{\"Banner\":{\"Admob\":0,\"Facebook\":100},\"Interstitial\":{\"UnityAds\":100,\"Admob\":0,\"Facebook\":0}," +
			"\"RewardVideo\":{\"Admob\":0,\"AppLovin\":0,\"Facebook\":0,\"UnityAds\":0}}" }, () => {
			Returning (20);
			ElbeLorAdManager ads = ElbeLorAdManager.Instance;
			Assert.Equal (new[] { "FacebookAdManager" }, Picks (ads.GetBannerProvider));
			Assert.Equal (new[] { "UnityAdsManager" }, Picks (ads.GetInterstitialProvider));
			Assert.Equal (new[] { "AdmobManager" }, Picks (ads.GetRewardVideoProvider));
		});
	}

	[Fact]
	public void AProviderWithWeightZeroIsNeverPicked ()
	{
		Returning (20);
		// With the default weights the banner always comes from Admob, while interstitials come
		// from Admob or Facebook and nothing else.
		Assert.Equal (new[] { "AdmobManager" }, Picks (ElbeLorAdManager.Instance.GetBannerProvider));
		HashSet<string> picks = Picks (ElbeLorAdManager.Instance.GetInterstitialProvider);
		Assert.Contains ("FacebookAdManager", picks);
		Assert.Subset (new HashSet<string> { "AdmobManager", "FacebookAdManager" }, picks);
	}

	/// <summary>
	/// Level 1 has no ads, level 3 adds banner and video, level 20 adds interstitials, and no-ads
	/// at 20 leaves only the reward video.
	/// </summary>
	[Theory]
	[InlineData (1, false, false, false, false)]
	[InlineData (3, false, true, false, true)]
	[InlineData (20, false, true, true, true)]
	[InlineData (20, true, false, false, true)]
	public void AdsWaitForTheirStartLevelsAndNoAdsStopsBannerAndInterstitial (int level, bool noAds, bool banner, bool interstitial, bool video)
	{
		Returning (level, d => d.RemoveAdPurchased = noAds);
		Assert.Equal (banner, GlobalVariables.BannerActive);
		// The bottom buttons sit at -480 with a banner and at -568 without.
		Assert.Equal (banner ? -480 : -568, MainSceneUIManager.Instance.BottomButtons.transform.localPosition.y);
		// An active interstitial is observed as ResumeFromDesktop being false.
		Assert.Equal (interstitial, !GlobalVariables.ResumeFromDesktop);
		Assert.Equal (video, ElbeLorAdManager.Instance.IsRewardVideoLoaded ());
	}

	[Fact]
	public void TheGamesVideoButtonGivesCoinsUpToTheDailyLimit ()
	{
		UserDataStruct data = Returning (20);
		Player.Tap ("Play");
		Player.Run (4);
		Assert.Equal (-476, GameSceneUIManager.Instance.rewardVideoBtn.transform.localPosition.y);
		// Each of five watches adds 10 to 30 coins and raises the watch count by one; after the
		// fifth the button is hidden.
		for (int i = 1; i <= 5; i++) {
			int coin = data.Coin;
			Assert.Equal ("ok", Player.Tap ("GameSceneUI(Clone)/RewardVideo"));
			Player.Run (1.5f);
			Assert.InRange (data.Coin - coin, 10, 30);
			Assert.Equal (i, data.RewardVideoWatchCount);
		}
		Assert.False (GameSceneUIManager.Instance.rewardVideoBtn.activeSelf);
	}

	[Fact]
	public void TheAndroidBridgeRunsTheRewardOnceWhenAnsweredTrue ()
	{
		// A new player run for one second, then a video request answered with the string true; the
		// reward callback must run exactly once.
		Game.Start (Game.NewDataFolder (), 1);
		AdsCenter.Create ();
		int rewards = 0;
		AdsCenter.instance.ShowRewardVideoAds (() => rewards++);
		Player.Run (1);
		AdsCenter.instance.OnRewardVideoAdsCompleted ("true");
		Assert.Equal (1, rewards);
	}

	[Fact]
	public void ASaleAboveItsStartLevelCountsDownAndItsDialogOpensOncePerRun ()
	{
		// At level 6 no sale button shows; at level 7 with the cooldown stamp cleared a sale
		// starts, and its countdown reads just under two hours.
		Returning (6, d => d.SaleCDStartTimeStamp = 0);
		Assert.False (MainSceneUIManager.Instance.BtnSuperSale.activeSelf);
		Returning (7, d => d.SaleCDStartTimeStamp = 0);
		Assert.Matches ("^01:59:5[0-9]$", MainSceneUIManager.Instance.remainTm.text);
		Assert.False (Active ("SuperSaleDlg"));
		// The sale dialog opens in the game, not on the main menu; after returning Home only the
		// button remains.
		Player.Tap ("Play");
		Player.Run (3);
		Assert.Matches ("^01:59:5[0-9]$", GameSceneUIManager.Instance.remainText.text);
		Assert.Matches ("RemainTime \"01:59:5[0-9]\"\n *BuyBtn", Player.Screen ());
		Player.Tap ("SuperSaleDlg(Clone)/BuyBtn");
		Player.Run (1);
		Assert.Contains ("Purchase Failed", Player.Screen ());
		Player.Tap ("SuperSaleDlg(Clone)/CloseBtn");
		Player.Tap ("GameSceneUI(Clone)/Setting");
		Player.Tap ("Home");
		Player.Run (3);
		Assert.Equal ("MainScene", SceneManager.GetActiveScene ().name);
		Assert.True (MainSceneUIManager.Instance.BtnSuperSale.activeSelf);
		Assert.False (Active ("SuperSaleDlg"));
	}

	[Theory]
	[InlineData (7190, 0, true)]
	[InlineData (7210, 0, false)]
	[InlineData (0, 43190, false)]
	[InlineData (0, 43210, true)]
	public void TheSaleAndItsCooldownEndAtTheirTimes (int saleSecondsAgo, int cooldownSecondsAgo, bool sale)
	{
		// DateTime ticks are 100 ns, so a second is 10,000,000 ticks, and zero seconds leaves a
		// stamp at 0. The rows put the sale's end between 7190 and 7210 seconds and the cooldown's
		// end between 43190 and 43210. An ended sale clears its stamp and sets the cooldown stamp;
		// an ended cooldown starts a new sale.
		long now = DateTime.Now.Ticks;
		UserDataStruct data = Returning (7, d => {
			d.SaleStartTimeStamp = saleSecondsAgo == 0 ? 0 : now - saleSecondsAgo * 10000000L;
			d.SaleCDStartTimeStamp = cooldownSecondsAgo == 0 ? 0 : now - cooldownSecondsAgo * 10000000L;
		});
		Assert.Equal (sale, MainSceneUIManager.Instance.BtnSuperSale.activeSelf);
		Assert.Equal (sale, data.SaleStartTimeStamp != 0);
		Assert.Equal (!sale, data.SaleCDStartTimeStamp != 0);
	}
}
