/*
 * Wraps native Android ad calls behind one scene-independent component. Create builds it once, and
 * each show or hide method calls a static Java method of that name on the UnityPlayer class. A
 * reward request stores its callback in rewardVideoComplete, and OnRewardVideoAdsCompleted later
 * consumes it.
 */
using System;
using UnityEngine;

public class AdsCenter : MonoBehaviour
{
    private Action rewardVideoComplete;

    public static AdsCenter instance;
    void Awake()
    {
        // AddComponent in Create runs Awake first, so instance is already set before Create's own
        // assignment.
        instance = this;
    }

    public static void Create()
    {
        // A repeat call returns early, leaving the existing component in place.
        if (null != instance)
        {
            return;
        }

        GameObject go = new GameObject("AdsCenter");
        // Keeps the object, and any pending callback, alive across scene loads.
        GameObject.DontDestroyOnLoad(go);
        instance = go.AddComponent<AdsCenter>();
    }

    public void ShowSplashAds()
    {
		Debug.Log("####################ShowSplashAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("showSplashAds");
        }
    }

    public void ShowBannerAds()
    {
		Debug.Log("####################ShowBannerAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("showBannerAds");
        }
    }

    public void HideBannerAds()
    {
		Debug.Log("####################HideBannerAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("hideBannerAds");
        }
    }

    public void ShowVideoAds()
    {
		Debug.Log("####################ShowVideoAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("showVideoAds");
        }
    }

    public void HideVideoAds()
    {
		Debug.Log("####################HideVideoAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("hideVideoAds");
        }
    }

    public void ShowRewardVideoAds(Action onComplete)
    {
        // Replaces any callback still pending from an earlier request.
        rewardVideoComplete = onComplete;

		Debug.Log("####################ShowRewardVideoAds");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jc.CallStatic("showRewardVideoAds");
        }
    }

    public void OnRewardVideoAdsCompleted(string args)
    {
		Debug.Log("####################OnRewardVideoAdsCompleted");
        // Any value other than exactly "true" leaves the callback stored for a later call.
        if (args != "true")
        {
            return;
        }

        if (null != rewardVideoComplete)
        {
            rewardVideoComplete();
            // Clearing it makes a repeated "true" do nothing.
            rewardVideoComplete = null;
        }
    }

}
