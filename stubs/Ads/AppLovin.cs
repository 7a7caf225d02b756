// Stand-in for the AppLovin Unity plugin (the AppLovin class); no ad network here: a request loads,
// a show completes. Events go as the plugin sends them: "onAppLovinEventReceived" to the listener object.
using UnityEngine;

public static class AppLovin
{
	static string listener;
	static bool interstitialLoaded, rewardedLoaded;

	public static void InitializeSdk() { }

	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

	public static void PreloadInterstitial()
	{
		interstitialLoaded = true;
		Send("LOADEDINTER");
	}

	public static bool HasPreloadedInterstitial() { return interstitialLoaded; }

	public static void ShowInterstitial()
	{
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
		Send("HIDDENINTER");
	}

	public static void LoadRewardedInterstitial()
	{
		rewardedLoaded = true;
		Send("LOADEDREWARDED");
	}

	public static bool IsIncentInterstitialReady() { return rewardedLoaded; }

	public static void ShowRewardedInterstitial()
	{
		if (!rewardedLoaded) return;
		rewardedLoaded = false;
		Send("REWARDAPPROVEDINFO");
		Send("HIDDENREWARDED");
	}

	static void Send(string ev)
	{
		GameObject target = listener == null ? null : GameObject.Find(listener);
		if (target != null) target.SendMessage("onAppLovinEventReceived", ev);
	}
}
