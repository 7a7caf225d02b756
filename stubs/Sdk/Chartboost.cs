// Stand-in for the Chartboost SDK (ChartboostSDK, not available here): a plain ad network whose
// cache request loads and whose show runs to its end, answering on a later frame as the SDK does.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 67 // the click events: nobody clicks here
namespace ChartboostSDK {
	/// <summary>
	/// A show with a cached ad raises display, dismiss and close back to back in one callback,
	/// whereas the SDK sends dismiss and close only once the player closes the ad; of the SDK's
	/// impression errors only NoAdFound exists here, and it is sent when a show finds nothing
	/// cached.
	/// </summary>
	public enum CBImpressionError { NoAdFound }
	public enum CBClickError { }

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class Chartboost {
		public static event Action<bool> didInitialize;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBClickError> didFailToRecordClick;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action didPauseClickForConfirmation;
		public static event Action<CBLocation> willDisplayVideo;

		static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

		public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }
		public static bool hasRewardedVideo(CBLocation location) { return rewardedVideos.Contains(location); }

		public static void cacheInterstitial(CBLocation location) {
			Debug.Log("Chartboost: caching interstitial at " + location);
			SdkCallbacks.Later(() => {
				interstitials.Add(location);
				if (didCacheInterstitial != null) didCacheInterstitial(location);
			});
		}

		public static void cacheRewardedVideo(CBLocation location) {
			Debug.Log("Chartboost: caching rewarded video at " + location);
			SdkCallbacks.Later(() => {
				rewardedVideos.Add(location);
				if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
			});
		}

		// A shown ad is used up; the SDK caches the next one by itself (its autocache).
		public static void showInterstitial(CBLocation location) {
			Debug.Log("Chartboost: showing interstitial at " + location);
			SdkCallbacks.Later(() => {
				if (!interstitials.Contains(location)) { if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound); return; }
				if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
				interstitials.Remove(location);
				if (didDisplayInterstitial != null) didDisplayInterstitial(location);
				if (didDismissInterstitial != null) didDismissInterstitial(location);
				if (didCloseInterstitial != null) didCloseInterstitial(location);
				cacheInterstitial(location);
			});
		}

		public static void showRewardedVideo(CBLocation location) {
			Debug.Log("Chartboost: showing rewarded video at " + location);
			SdkCallbacks.Later(() => {
				if (!rewardedVideos.Contains(location)) { if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound); return; }
				if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;
				rewardedVideos.Remove(location);
				if (willDisplayVideo != null) willDisplayVideo(location);
				if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
				// The reward is always 0 here; the SDK passes the reward amount set for the
				// location.
				if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 0);
				if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
				if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
				cacheRewardedVideo(location);
			});
		}
	}
}
