// Stand-in for Facebook's Audience Network SDK (AudienceNetwork, not available here): a plain ad
// network whose load succeeds and whose show runs to its end, answering on a later frame.
using System;
using UnityEngine;

namespace AudienceNetwork {
	public delegate void FBAdViewBridgeCallback();
	public delegate void FBAdViewBridgeErrorCallback(string error);
	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
	public delegate void FBRewardedVideoAdBridgeCallback();
	public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

	public enum AdSize { BANNER_HEIGHT_50 }

	// The ad objects: created, registered to a GameObject, loaded, shown, disposed.
	public abstract class Ad : IDisposable {
		protected readonly string placementId;
		protected bool disposed;
		protected Ad(string placementId) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void Dispose() { disposed = true; }
		public static implicit operator bool(Ad ad) { return ad != null && !ad.disposed; }
		// Runs on a later frame, and not at all once the ad is disposed.
		protected void Later(Action action) { SdkCallbacks.Later(() => { if (!disposed) action(); }); }
	}

	public class AdView : Ad {
		public FBAdViewBridgeCallback AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public FBAdViewBridgeErrorCallback AdViewDidFailWithError;
		public AdView(string placementId, AdSize size) : base(placementId) { }
		public void LoadAd() {
			Debug.Log("AudienceNetwork: loading banner " + placementId);
			Later(() => AdViewDidLoad?.Invoke());
		}
		public bool Show(double y) {
			Debug.Log("AudienceNetwork: banner shown at y " + y);
			Later(() => AdViewWillLogImpression?.Invoke());
			return true;
		}
	}

	public class InterstitialAd : Ad {
		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose;
		public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;
		bool loaded;
		public InterstitialAd(string placementId) : base(placementId) { }
		public void LoadAd() {
			Debug.Log("AudienceNetwork: loading interstitial " + placementId);
			Later(() => { loaded = true; InterstitialAdDidLoad?.Invoke(); });
		}
		public bool Show() {
			if (!loaded) return false;
			loaded = false;
			Debug.Log("AudienceNetwork: showing interstitial " + placementId);
			Later(() => { InterstitialAdWillLogImpression?.Invoke(); InterstitialAdDidClose?.Invoke(); });
			return true;
		}
	}

	public class RewardedVideoAd : Ad {
		public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick, RewardedVideoAdComplete, RewardedVideoAdDidClose;
		public FBRewardedVideoAdBridgeErrorCallback RewardedVideoAdDidFailWithError;
		bool loaded;
		public RewardedVideoAd(string placementId) : base(placementId) { }
		public void LoadAd() {
			Debug.Log("AudienceNetwork: loading rewarded video " + placementId);
			Later(() => { loaded = true; RewardedVideoAdDidLoad?.Invoke(); });
		}
		// The close comes after the completion even when the completion disposed this ad.
		public bool Show() {
			if (!loaded) return false;
			loaded = false;
			Debug.Log("AudienceNetwork: showing rewarded video " + placementId);
			FBRewardedVideoAdBridgeCallback close = RewardedVideoAdDidClose;
			Later(() => { RewardedVideoAdWillLogImpression?.Invoke(); RewardedVideoAdComplete?.Invoke(); close?.Invoke(); });
			return true;
		}
	}
}

namespace AudienceNetwork.Utility {
	public static class AdUtility {
		// Screen pixels to density-independent points; the stand-in phone (1080 x 1920) is xxhdpi, density 3.
		public static double convert(double deviceSize) { return deviceSize / 3.0; }
	}
}
