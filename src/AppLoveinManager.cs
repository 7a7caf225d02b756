/*
 * Drives the AppLovin plugin for interstitials and rewarded videos; there is no banner, so the
 * banner methods do nothing and IsBannerLoaded is false. The plugin's events come back as strings
 * to onAppLovinEventReceived: an approved reward pays coins, and a hidden video or interstitial
 * loads the next one.
 */
using UnityEngine;

/// <summary>
/// AppLovin-backed ad manager: interstitials and rewarded videos, no banner. The plugin reports
/// through onAppLovinEventReceived sent to this object.
/// </summary>
public class AppLoveinManager : BaseAdManager
{
	private static AppLoveinManager instance;
	public static AppLoveinManager Instance { get { return instance; } }

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		Debug.Log ("AdInfo: AppLovin start");
		// The listener is registered by object name, so renaming this object would stop events
		// reaching onAppLovinEventReceived.
		AppLovin.SetUnityAdListener (gameObject.name);
		AppLovin.InitializeSdk ();
		// The rewarded video is loaded by ElbeLorAdManager.LatePreload.
		RequestInterstitial ();
	}

	void onAppLovinEventReceived (string ev)
	{
		Debug.Log ("AdInfo: AppLovin event " + ev);
		// Reward events are matched by substring, the hide events by exact text.
		if (ev.Contains ("REWARDAPPROVEDINFO")) {
			GiveVideoReward ();
		} else if (ev == "HIDDENREWARDED") {
			RequestRewardVideo ();
		} else if (ev == "HIDDENINTER") {
			RequestInterstitial ();
		}
	}

	public override void RequestBanner ()
	{
	}

	public override void RequestInterstitial ()
	{
		AppLovin.PreloadInterstitial ();
	}

	public override void RequestRewardVideo ()
	{
		AppLovin.LoadRewardedInterstitial ();
	}

	public override void ShowBanner ()
	{
		Debug.Log ("error, applovin banner not used");
	}

	public override void HideBanner ()
	{
	}

	public override void DestroyBanner ()
	{
	}

	public override void ShowInterstitial ()
	{
		AppLovin.ShowInterstitial ();
	}

	public override void ShowRewardVideo ()
	{
		AppLovin.ShowRewardedInterstitial ();
	}

	public override bool IsBannerLoaded ()
	{
		return false;
	}

	public override bool IsInterstitialLoaded ()
	{
		return AppLovin.HasPreloadedInterstitial ();
	}

	public override bool IsRewardVideoLoaded ()
	{
		return AppLovin.IsIncentInterstitialReady ();
	}
}
