/*
 * Wraps the Google Mobile Ads plugin behind BaseAdManager. Start hooks the reward and close events
 * of the shared reward video and asks for an interstitial and a video; OnDestroy unhooks them.
 * Each interstitial asks for a new one when it closes, and each closed video asks for another, so
 * a fresh ad starts loading after every show. A loaded banner sets GlobalVariables.BannerActive
 * and adjusts the UI of MainScene or GameScene, whichever is active. The Show methods do nothing
 * while nothing is loaded.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core.UI;

/// <summary>
/// Admob-backed ad manager: a bottom banner, interstitials and reward videos, each loaded again
/// after it is shown.
/// </summary>
public class AdmobManager : BaseAdManager
{
	private const string BannerID = "pelnoro_admob_banner";
	private const string InterstitialID = "pelnoro_admob_interstitial";
	private const string RewardVideoID = "pelnoro_admob_reward_video";

	private BannerView bannerView;
	private InterstitialAd interstitial;

	private static AdmobManager instance;
	public static AdmobManager Instance { get { return instance; } }

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		Debug.Log ("AdInfo: Admob start");
		RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewarded;
		RewardBasedVideoAd.Instance.OnAdClosed += HandleRewardVideoClosed;
		RequestInterstitial ();
		RequestRewardVideo ();
	}

	void OnDestroy ()
	{
		// RewardBasedVideoAd.Instance outlives this object, so without unhooking it would keep
		// calling these handlers.
		RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewarded;
		RewardBasedVideoAd.Instance.OnAdClosed -= HandleRewardVideoClosed;
	}

	void HandleRewarded (object sender, Reward reward)
	{
		GiveVideoReward ();
	}

	void HandleRewardVideoClosed (object sender, EventArgs args)
	{
		RequestRewardVideo ();
	}

	public override void RequestBanner ()
	{
		// Any earlier banner is destroyed first, so at most one BannerView exists.
		DestroyBanner ();
		bannerView = new BannerView (BannerID, AdSize.Banner, AdPosition.Bottom);
		bannerView.OnAdLoaded += (sender, args) => {
			Debug.Log ("AdInfo: Admob banner loaded");
			GlobalVariables.BannerActive = true;
			if (SceneManager.GetActiveScene ().name == "MainScene") {
				MainSceneUIManager.Instance.AdjustUIForBannerAd ();
			} else if (SceneManager.GetActiveScene ().name == "GameScene") {
				GameSceneUIManager.Instance.AdjustUIForBannerAd ();
			}
		};
		bannerView.LoadAd (new AdRequest.Builder ().Build ());
	}

	public override void RequestInterstitial ()
	{
		interstitial = new InterstitialAd (InterstitialID);
		// Each new InterstitialAd hooks its own close event, which requests the next one.
		interstitial.OnAdClosed += (sender, args) => RequestInterstitial ();
		interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

	public override void RequestRewardVideo ()
	{
		RewardBasedVideoAd.Instance.LoadAd (new AdRequest.Builder ().Build (), RewardVideoID);
	}

	public override void ShowBanner ()
	{
		if (bannerView != null) {
			bannerView.Show ();
		}
	}

	public override void HideBanner ()
	{
		if (bannerView != null) {
			bannerView.Hide ();
		}
	}

	public override void DestroyBanner ()
	{
		if (bannerView != null) {
			bannerView.Destroy ();
			// Nulling it turns later ShowBanner and HideBanner calls into no-ops.
			bannerView = null;
		}
	}

	public override void ShowInterstitial ()
	{
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}

	public override void ShowRewardVideo ()
	{
		if (RewardBasedVideoAd.Instance.IsLoaded ()) {
			RewardBasedVideoAd.Instance.Show ();
		}
	}

	/// <summary>
	/// Always true: Admob banners load on request, so Admob is always there to ask.
	/// </summary>
	public override bool IsBannerLoaded ()
	{
		return true;
	}

	public override bool IsInterstitialLoaded ()
	{
		// False before the first request, while interstitial is still null.
		return interstitial != null && interstitial.IsLoaded ();
	}

	public override bool IsRewardVideoLoaded ()
	{
		return RewardBasedVideoAd.Instance.IsLoaded ();
	}
}
