/*
 * Seeds Firebase Remote Config with the current GameConfig values as defaults. It then fetches
 * from the server and copies each remote value back into GameConfig as an int. Init must run
 * first, so that SetDefaults happens before FetchData and GetValue has a fallback for every key.
 * FetchComplete runs as a continuation of the fetch task. It checks the task outcome and then the
 * SDK's own record of the last fetch, and activates fetched values only when that record reports
 * success. The key strings in Init and LoadRemoteData must stay identical, or the read falls back
 * to a default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Firebase.RemoteConfig;
using System.Threading.Tasks;
using ElbeLor.Pelnoro.Conf;

public static class RemoteConfigManager
{
	/// <summary>
	/// Sets the default values and starts fetching.
	/// </summary>
	public static void Init()
	{
		Debug.Log ("Remote Config Manager Awake...");

		// Each default is the value GameConfig already holds, so a key the server does not define
		// reads back unchanged. Dictionary.Add throws on a repeated key, so every key may appear
		// only once.
		System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object> ();

		defaults.Add("SuperSaleStartLevel", GameConfig.SuperSaleStartLevel);
		defaults.Add("ExtraWordStartLevel", GameConfig.ExtraWordStartLevel);
		defaults.Add("DailySpinStartLevel", GameConfig.DailySpinStartLevel);
		defaults.Add("DailyChallengeStartLevel", GameConfig.DailyChallengeStartLevel);

		defaults.Add ("StartCoin", GameConfig.StartCoin);
		defaults.Add ("LetterCoin", GameConfig.LetterCoin);
		defaults.Add ("RewardUpdateCoinNum", GameConfig.RewardUpdateCoinNum);
		defaults.Add ("HintPrice", GameConfig.HintPrice);
		defaults.Add ("DailyReward", GameConfig.DailyReward);
		defaults.Add("FacebookLoginReward", GameConfig.FacebookLoginReward);
		defaults.Add("SendGiftReward", GameConfig.SendGiftReward);

		defaults.Add ("RewardVideoCoinMax", GameConfig.RewardVideoCoinMax);
		defaults.Add ("RewardVideoCoinMin", GameConfig.RewardVideoCoinMin);

		defaults.Add ("BannerAdStartLevel", GameConfig.BannerAdStartLevel);
		defaults.Add ("InterstitialAdStartLevel", GameConfig.InterstitialAdStartLevel);
		defaults.Add ("RewardVideoAdStartLevel", GameConfig.RewardVideoAdStartLevel);
		defaults.Add ("RewardVideoLimit", GameConfig.RewardVideoLimit);

		defaults.Add ("ShowConnectFacebookFrequency", GameConfig.ShowConnectFacebookFrequency);
		defaults.Add ("ShowConnectFacebookMax", GameConfig.ShowConnectFacebookMax);

		// Defaults are registered before any fetch, so GetValue has a value for every key even if
		// the fetch fails or never completes.
		FirebaseRemoteConfig.SetDefaults (defaults);
		// Init ends by starting a fetch, so a single call both seeds the defaults and requests
		// server values.
		FetchData ();
	}

	/// <summary>
	/// Fetchs the data.
	/// </summary>
	public static void FetchData()
	{
		Debug.Log ("Fetching data...");

		// A zero cache expiration asks for fresh server values on every call instead of reusing a
		// cached fetch, which makes throttling possible (see the Throttled case below).
		Task fetchTask = FirebaseRemoteConfig.FetchAsync (TimeSpan.Zero);
		// ContinueWith calls FetchComplete once the task ends, whether it succeeded, faulted or
		// was canceled.
		fetchTask.ContinueWith (FetchComplete);
	}

	/// <summary>
	/// Fetchs the complete.
	/// </summary>
	/// <param name="fetchTask">Fetch task.</param>
	private static void FetchComplete(Task fetchTask)
	{
		// IsCompleted is also true for canceled and faulted tasks, so it is tested last; its
		// branch is reached only when the fetch succeeded.
		if (fetchTask.IsCanceled) {
			Debug.Log ("Fetch canceled.");
		} 
		else if (fetchTask.IsFaulted) {
			Debug.Log ("Fetch encountered an error.");
		} 
		else if (fetchTask.IsCompleted) {
			Debug.Log ("Fetch completed successfully!");
			LoadRemoteData();
		}

		// Info is the SDK's record of the last fetch, independent of the task state checked above,
		// so both checks run on every completion.
		var info = FirebaseRemoteConfig.Info;

		switch (info.LastFetchStatus) {
		case LastFetchStatus.Success:
			// Activation makes the fetched values the ones GetValue returns from now on; without
			// it, reads keep returning the previously active or default values.
			FirebaseRemoteConfig.ActivateFetched ();
			Debug.Log(String.Format ("Remote data loaded and ready (last fetch time {0}).", 
				info.FetchTime));
			break;
		case LastFetchStatus.Failure:
			// Only the Error and Throttled reasons are logged; any other failure reason passes
			// silently.
			switch (info.LastFetchFailureReason) {
			case FetchFailureReason.Error:
				Debug.Log ("Fetch failed for unknown reason");
				break;
			case FetchFailureReason.Throttled:
				Debug.Log ("Fetch throttled until " + info.ThrottledEndTime);
				break;
			}
			break;
		case LastFetchStatus.Pending:
			Debug.Log ("Latest Fetch call still pending.");
			break;
		}
	}

	/// <summary>
	/// Loads the remote data.
	/// </summary>
	public static void LoadRemoteData()
	{
		Debug.Log ("Remote Data:");

		Debug.Log ("SuperSaleStartLevel: " + FirebaseRemoteConfig.GetValue("SuperSaleStartLevel").LongValue);
		// LongValue is narrowed with an unchecked int cast, which keeps only the low 32 bits: a
		// remote value of 4294967297 becomes 1.
		GameConfig.SuperSaleStartLevel = (int)FirebaseRemoteConfig.GetValue("SuperSaleStartLevel").LongValue;
		Debug.Log ("ExtraWordStartLevel: " + FirebaseRemoteConfig.GetValue("ExtraWordStartLevel").LongValue);
		GameConfig.ExtraWordStartLevel = (int)FirebaseRemoteConfig.GetValue("ExtraWordStartLevel").LongValue;
		Debug.Log ("DailySpinStartLevel: " + FirebaseRemoteConfig.GetValue("DailySpinStartLevel").LongValue);
		GameConfig.DailySpinStartLevel = (int)FirebaseRemoteConfig.GetValue("DailySpinStartLevel").LongValue;
		Debug.Log ("DailyChallengeStartLevel: " + FirebaseRemoteConfig.GetValue("DailyChallengeStartLevel").LongValue);
		GameConfig.DailyChallengeStartLevel = (int)FirebaseRemoteConfig.GetValue("DailyChallengeStartLevel").LongValue;

		Debug.Log ("StartCoin: " + FirebaseRemoteConfig.GetValue("StartCoin").LongValue);
		GameConfig.StartCoin = (int)FirebaseRemoteConfig.GetValue ("StartCoin").LongValue;
		Debug.Log ("LetterCoin: " + FirebaseRemoteConfig.GetValue("LetterCoin").LongValue);
		GameConfig.LetterCoin = (int)FirebaseRemoteConfig.GetValue ("LetterCoin").LongValue;
		Debug.Log ("RewardUpdateCoinNum: " + FirebaseRemoteConfig.GetValue("RewardUpdateCoinNum").LongValue);
		GameConfig.RewardUpdateCoinNum = (int)FirebaseRemoteConfig.GetValue ("RewardUpdateCoinNum").LongValue;
		Debug.Log ("HintPrice: " + FirebaseRemoteConfig.GetValue("HintPrice").LongValue);
		GameConfig.HintPrice = (int)FirebaseRemoteConfig.GetValue ("HintPrice").LongValue;
		Debug.Log ("DailyReward: " + FirebaseRemoteConfig.GetValue("DailyReward").LongValue);
		GameConfig.DailyReward = (int)FirebaseRemoteConfig.GetValue ("DailyReward").LongValue;
		Debug.Log ("SendGiftReward: " + FirebaseRemoteConfig.GetValue("SendGiftReward").LongValue);
		GameConfig.SendGiftReward = (int)FirebaseRemoteConfig.GetValue ("SendGiftReward").LongValue;
		Debug.Log ("FacebookLoginReward: " + FirebaseRemoteConfig.GetValue("FacebookLoginReward").LongValue);
		GameConfig.FacebookLoginReward = (int)FirebaseRemoteConfig.GetValue ("FacebookLoginReward").LongValue;

		Debug.Log ("RewardVideoCoinMax: " + FirebaseRemoteConfig.GetValue("RewardVideoCoinMax").LongValue);
		GameConfig.RewardVideoCoinMax = (int)FirebaseRemoteConfig.GetValue ("RewardVideoCoinMax").LongValue;
		Debug.Log ("RewardVideoCoinMin: " + FirebaseRemoteConfig.GetValue("RewardVideoCoinMin").LongValue);
		GameConfig.RewardVideoCoinMin = (int)FirebaseRemoteConfig.GetValue ("RewardVideoCoinMin").LongValue;

		Debug.Log ("BannerAdStartLevel: " + FirebaseRemoteConfig.GetValue("BannerAdStartLevel").LongValue);
		GameConfig.BannerAdStartLevel = (int)FirebaseRemoteConfig.GetValue ("BannerAdStartLevel").LongValue;
		Debug.Log ("InterstitialAdStartLevel: " + FirebaseRemoteConfig.GetValue("InterstitialAdStartLevel").LongValue);
		GameConfig.InterstitialAdStartLevel = (int)FirebaseRemoteConfig.GetValue ("InterstitialAdStartLevel").LongValue;
		Debug.Log ("RewardVideoAdStartLevel: " + FirebaseRemoteConfig.GetValue("RewardVideoAdStartLevel").LongValue);
		GameConfig.RewardVideoAdStartLevel = (int)FirebaseRemoteConfig.GetValue ("RewardVideoAdStartLevel").LongValue;
		Debug.Log ("RewardVideoLimit: " + FirebaseRemoteConfig.GetValue("RewardVideoLimit").LongValue);
		GameConfig.RewardVideoLimit = (int)FirebaseRemoteConfig.GetValue ("RewardVideoLimit").LongValue;

		// These two keys are copied into GameConfig without a log line, unlike the keys above.
		GameConfig.ShowConnectFacebookFrequency = (int)FirebaseRemoteConfig.GetValue ("ShowConnectFacebookFrequency").LongValue;
		GameConfig.ShowConnectFacebookMax = (int)FirebaseRemoteConfig.GetValue("ShowConnectFacebookMax").LongValue;

	}
}
