/*
 * Implements BaseAdManager over the Unity Ads SDK. Both ad requests only make sure the SDK is
 * initialized with GameID, and readiness is asked of Advertisement for each placement. A reward
 * video pays through GiveVideoReward only when the show ends Finished. The banner members do
 * nothing, log, or report that no banner is loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads-backed ad manager: interstitials ("video") and reward videos ("rewardedVideo"), no
/// banner. Nothing loads until Preload initializes the SDK; it then keeps its placements loaded.
/// </summary>
public class UnityAdsManager : BaseAdManager
{
	private const string GameID = "pelnoro_unity_ads";
	private const string InterstitialPlacement = "video";
	private const string RewardVideoPlacement = "rewardedVideo";

	private static UnityAdsManager instance;
	public static UnityAdsManager Instance { get { return instance; } }

	void Awake ()
	{
		instance = this;
	}

	public void Preload ()
	{
		// The guard keeps repeated requests from initializing again.
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize (GameID);
		}
	}

	public override void RequestBanner ()
	{
	}

	public override void RequestInterstitial ()
	{
		Preload ();
	}

	public override void RequestRewardVideo ()
	{
		Preload ();
	}

	public override void ShowBanner ()
	{
		Debug.Log ("error, unity ads banner not used");
	}

	public override void HideBanner ()
	{
	}

	public override void DestroyBanner ()
	{
	}

	public override void ShowInterstitial ()
	{
		// No options are passed, so the interstitial's result is never observed.
		Advertisement.Show (InterstitialPlacement, null);
	}

	public override void ShowRewardVideo ()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = (result) => {
			Debug.Log ("AdInfo: Unity Ads reward video " + result);
			// A skipped or failed video gives no reward.
			if (result == ShowResult.Finished) {
				GiveVideoReward ();
			}
		};
		Advertisement.Show (RewardVideoPlacement, options);
	}

	public override bool IsBannerLoaded ()
	{
		return false;
	}

	public override bool IsInterstitialLoaded ()
	{
		return Advertisement.IsReady (InterstitialPlacement);
	}

	public override bool IsRewardVideoLoaded ()
	{
		return Advertisement.IsReady (RewardVideoPlacement);
	}
}
