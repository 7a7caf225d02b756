/*
 * Chooses which ad network serves each banner, interstitial and reward video, using weight tables
 * for each format keyed by provider name. Awake registers the singleton, fills default weights and
 * starts a download whose JSON overwrites them. Init must then map AdProvider values to each
 * network's manager, or no lookup finds a network. Each Get*Provider call draws from a copy of its
 * weights, dropping networks that have no manager or nothing loaded. The Show* and Request*
 * methods call the chosen manager only after level, purchase and device checks pass, and the
 * chosen banner network is kept so later show, hide and destroy calls reach it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

public class ElbeLorAdManager : MonoBehaviour
{
    private const bool TEST_VIDEO = false;
    #region init ad weight with default
    /// <summary>
    /// Keys must match AdProvider names exactly, since the lookup passes them to Enum.Parse, and
    /// downloaded data may replace values or add new names.
    /// </summary>
    private Dictionary<string, int> bannerAdWeight;
    /// <summary>
    /// The interstitial and reward video tables follow the same key rules as the banner table.
    /// </summary>
    private Dictionary<string, int> interstitialAdWeight;
    private Dictionary<string, int> rewardVideoAdWeight;
    /// <summary>
    /// Set true once the download returns, whether or not any weight data came back.
    /// </summary>
    private bool adWeightDownloaded;
    #endregion

    public bool rewardVideoLoaded;

    /// <summary>
    /// Filled by Init; a provider absent here is skipped during selection, except Admob on the
    /// "None" fallback path, which is read with the indexer.
    /// </summary>
    private Dictionary<AdProvider, BaseAdManager> bannerProvider = new Dictionary<AdProvider, BaseAdManager>();
    private Dictionary<AdProvider, BaseAdManager> interstitialProvider = new Dictionary<AdProvider, BaseAdManager>();
    private Dictionary<AdProvider, BaseAdManager> rewardVideoProvider = new Dictionary<AdProvider, BaseAdManager>();

    /// <summary>
    /// Network whose banner was last picked by ShowBanner or RequestBanner; HideBanner and
    /// DestroyBanner act only on it, and DestroyBanner leaves the reference set, so a later
    /// ShowBanner reuses it without drawing again.
    /// </summary>
    private BaseAdManager currentBannerProvider;

    private static ElbeLorAdManager instance;
    /// <summary>
    /// Set in Awake, so it is null until this component has woken, and a later instance replaces an
    /// earlier one.
    /// </summary>
    public static ElbeLorAdManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        // Defaults used until the download replaces them; Add throws on a duplicate key, so each
        // name appears once per table.
        bannerAdWeight = new Dictionary<string, int>();
        bannerAdWeight.Add("Admob", 100);

        bannerAdWeight.Add("Facebook", 0);

        interstitialAdWeight = new Dictionary<string, int>();

        interstitialAdWeight.Add("Admob", 5);

        interstitialAdWeight.Add("AppLovin", 0);

        interstitialAdWeight.Add("Facebook", 100);

        interstitialAdWeight.Add("AdColony", 0);

        interstitialAdWeight.Add("UnityAds", 0);

        interstitialAdWeight.Add("ChartBoost", 0);

        rewardVideoAdWeight = new Dictionary<string, int>();

        rewardVideoAdWeight.Add("Admob", 100);

        rewardVideoAdWeight.Add("AppLovin", 5);

        rewardVideoAdWeight.Add("Facebook", 1000);

        rewardVideoAdWeight.Add("AdColony", 0);

        rewardVideoAdWeight.Add("UnityAds", 50);

        rewardVideoAdWeight.Add("ChartBoost", 0);

        // The response arrives in a later frame, so selections made before then use these
        // defaults.
        GetAdWeightData();
    }

    void Start()
    {
    }

    /// <summary>
    /// Stores whatever each manager's Instance returns at call time, so it must run after those
    /// singletons exist; a null stored here is treated like a network with nothing loaded.
    /// </summary>
    public void Init()
    {
        bannerProvider[AdProvider.Admob] = AdmobManager.Instance;
        bannerProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
        bannerProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
        bannerProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
        bannerProvider[AdProvider.Facebook] = FacebookAdManager.Instance;

        interstitialProvider[AdProvider.Admob] = AdmobManager.Instance;
        interstitialProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
        interstitialProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
        interstitialProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
        interstitialProvider[AdProvider.Facebook] = FacebookAdManager.Instance;

        rewardVideoProvider[AdProvider.Admob] = AdmobManager.Instance;
        rewardVideoProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
        rewardVideoProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
        rewardVideoProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
        rewardVideoProvider[AdProvider.Facebook] = FacebookAdManager.Instance;
    }

    public BaseAdManager GetBannerProvider()
    {
        Debug.Log("AdInfo: GetBannerProvider");
        // Works on a copy so removing networks that fail this search leaves the shared table
        // intact for the next call.
        Dictionary<string, int> tempBannerAdWeight = new Dictionary<string, int>(bannerAdWeight);

        // Each pass either returns or removes one key, so the loop ends after at most as many
        // draws as the table has keys, returning null when every network is unloaded.
        while (tempBannerAdWeight.Count > 0)
        {
            // get  provider
            string nextProvider = MathTool.GetRandomKeyFromWeightDict(
                 tempBannerAdWeight);

            // A draw result of "None" stops the search and falls back to Admob alone; the indexer
            // throws if Init has not registered Admob.
            if (nextProvider == "None")
            {
                Debug.Log("AdInfo: Error get banner provider failed, use default");
                // use admob
                BaseAdManager admob = bannerProvider[AdProvider.Admob];

                if (admob.IsBannerLoaded())
                {
                    Debug.Log("AdInfo: default banner provider loaded");
                    return admob;
                }
                else
                {
                    Debug.Log("AdInfo: default banner provider not loaded return null");
                    return null;
                }
            }

            // A weight key that is not an AdProvider name makes Enum.Parse throw. A provider with
            // no manager, such as AdColony, is dropped like one that is not loaded.
            BaseAdManager ret;
            bannerProvider.TryGetValue((AdProvider)Enum.Parse(typeof(AdProvider), nextProvider), out ret);

            if (ret != null && ret.IsBannerLoaded())
            {
                Debug.Log("AdInfo: get banner provider " + nextProvider);
                return ret;
            }
            else
            {
                // Example with the defaults Admob 100 and Facebook 0: if Admob is drawn but not
                // loaded it is removed, leaving only Facebook for the next draw.
                tempBannerAdWeight.Remove(nextProvider);
            }
        }

        return null;
    }

    public BaseAdManager GetInterstitialProvider()
    {
        // Same copy, draw and remove search as the banner lookup, checking IsInterstitialLoaded
        // instead.
        Dictionary<string, int> tempInterstitialAdWeight = new Dictionary<string, int>(interstitialAdWeight);

        while (tempInterstitialAdWeight.Count > 0)
        {
            // get  provider
            string nextProvider = MathTool.GetRandomKeyFromWeightDict(
                tempInterstitialAdWeight);

            Debug.Log("AdInfo: adProvider " + nextProvider);

            if (nextProvider == "None")
            {
                Debug.Log("AdInfo: Error get interstitial provider failed, use default");
                // use admob
                BaseAdManager admob = interstitialProvider[AdProvider.Admob];

                if (admob.IsInterstitialLoaded())
                {
                    Debug.Log("AdInfo: default interstitial provider loaded");
                    return admob;
                }
                else
                {
                    Debug.Log("AdInfo: default interstitial provider not loaded return null");
                    return null;
                }
            }

            BaseAdManager ret;
            interstitialProvider.TryGetValue((AdProvider)Enum.Parse(typeof(AdProvider), nextProvider), out ret);

            if (ret != null && ret.IsInterstitialLoaded())
            {
                Debug.Log("AdInfo: get interstitial provider " + nextProvider);
                return ret;
            }
            else
            {
                // Example with the defaults: if Facebook (100) is drawn with nothing loaded, the
                // next draw is among Admob, AppLovin, AdColony, UnityAds and ChartBoost; AdColony
                // has no manager, so drawing it also just removes it.
                tempInterstitialAdWeight.Remove(nextProvider);
            }
        }

        return null;
    }

    public BaseAdManager GetRewardVideoProvider()
    {
        // Same search for reward videos; with the defaults Facebook carries 1000 against Admob
        // 100, UnityAds 50 and AppLovin 5.
        Dictionary<string, int> tempRewardVideoAdWeight = new Dictionary<string, int>(rewardVideoAdWeight);

        while (tempRewardVideoAdWeight.Count > 0)
        {
            // get  provider
            string nextProvider = MathTool.GetRandomKeyFromWeightDict(
                tempRewardVideoAdWeight);

            if (nextProvider == "None")
            {
                Debug.Log("AdInfo: Error get reward video provider failed, use default");
                // use admob
                BaseAdManager admob = rewardVideoProvider[AdProvider.Admob];

                if (admob.IsRewardVideoLoaded())
                {
                    Debug.Log("AdInfo: default reward video provider loaded");
                    return admob;
                }
                else
                {
                    Debug.Log("AdInfo: default reward video provider not loaded return null");
                    return null;
                }
            }

            BaseAdManager ret;
            rewardVideoProvider.TryGetValue((AdProvider)Enum.Parse(typeof(AdProvider), nextProvider), out ret);

            if (ret != null && ret.IsRewardVideoLoaded())
            {
                Debug.Log("AdInfo: get reward video provider " + nextProvider);
                return ret;
            }
            else
            {
                tempRewardVideoAdWeight.Remove(nextProvider);
            }
        }

        return null;
    }

    public void ShowInterstitial()
    {
        if (IsShowInterstitial())
        {
            // The analytics event is sent before a provider is looked up, so it also counts calls
            // where no network has an ad ready.
            Umeng.Analytics.Event("ShowInterstitial");

            BaseAdManager bam = GetInterstitialProvider();

            if (bam != null)
            {
                Debug.Log("AdInfo: get interstitial provider " + bam);

                GlobalVariables.ResumeFromDesktop = false;

                bam.ShowInterstitial();
            }
            else
            {
                Debug.Log("AdInfo: can not get Interstitial provider");
            }
        }
    }

    public void ShowRewardVideo()
    {
        if (IsShowRewardVideo())
        {
            BaseAdManager bam = GetRewardVideoProvider();

            if (bam != null)
            {
                GlobalVariables.ResumeFromDesktop = false;

                // The count grows before the ad plays, whether or not the user finishes it, and
                // IsShowRewardVideo compares it with GameConfig.RewardVideoLimit.
                UserData.Instance.GetService().RewardVideoWatchCount++;

                // Unlike the interstitial path, this event is sent only when a provider was found.
                Umeng.Analytics.Event("ShowRewardVideo");

                bam.ShowRewardVideo();
            }
            else
            {
                Debug.Log("AdInfo: can not get reward video provider");
            }
        }
    }

    public void ShowBanner()
    {
        if (IsShowBanner())
        {
            // Draws a provider only when none is held; RequestBanner is the path that replaces it.
            if (currentBannerProvider == null)
            {
                currentBannerProvider = GetBannerProvider();

                if (currentBannerProvider != null)
                {
                    currentBannerProvider.ShowBanner();
                }
                else
                {
                    Debug.Log("can not get banner provider");
                }
            }
            else
            {
                Debug.Log("already have banner provider");
                currentBannerProvider.ShowBanner();
            }
        }
    }

    public void RequestBanner()
    {
        Debug.Log("AdInfo: ad manager RequestBanner first enter " +
                GlobalVariables.FirstEnter);
        Debug.Log("AdInfo: ad manager remove ad purchased " +
                UserData.Instance.GetService().RemoveAdPurchased);
        if (IsShowBanner())
        {
            Debug.Log("do show banner");
            // Always picks again; the current provider's banner is destroyed before it is replaced.
            DestroyBanner();
            currentBannerProvider = GetBannerProvider();

            if (currentBannerProvider != null)
            {
                currentBannerProvider.RequestBanner();
            }
            else
            {
                Debug.Log("AdInfo: can not get banner provider");
            }
        }
    }

    public void DestroyBanner()
    {
        if (currentBannerProvider != null)
        {
            currentBannerProvider.DestroyBanner();
        }
    }

    public void HideBanner()
    {
        if (currentBannerProvider != null)
        {

            currentBannerProvider.HideBanner();
        }
    }

    /// <summary>
    /// Needs both no remove-ads purchase and a level at or above
    /// GameConfig.InterstitialAdStartLevel; with a start level of 3, level 2 gets false.
    /// </summary>
    public bool IsShowInterstitial()
    {
        if (UserData.Instance.GetService().RemoveAdPurchased
                || UserData.Instance.GetService().Level < GameConfig.InterstitialAdStartLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ignores the remove-ads purchase; it stops once the watch count reaches the limit, so with a
    /// limit of 5, five shown videos block the sixth.
    /// </summary>
    public bool IsShowRewardVideo()
    {
        if (UserData.Instance.GetService().Level < GameConfig.RewardVideoAdStartLevel
                || UserData.Instance.GetService().RewardVideoWatchCount >= GameConfig.RewardVideoLimit)
        {
            return false;
        }

        return true;
    }

    private bool IsShowBanner()
    {
        // Models are matched with Contains, so any model string holding one of these codes gets no
        // banner, before the purchase and level checks run.
        string deviceInfo = SystemInfo.deviceModel;

        Debug.Log("devide model " + deviceInfo);
        // bad device fullscreen
        if (deviceInfo.Contains("SM-G928T") ||
            deviceInfo.Contains("SM-G9280") ||
            deviceInfo.Contains("SM-G9287") ||
            deviceInfo.Contains("SM-G9287C") ||
            deviceInfo.Contains("SM-G928C") ||
            deviceInfo.Contains("SM-G928R4") ||
            deviceInfo.Contains("SM-G928P") ||
            deviceInfo.Contains("SM-G928G") ||
            deviceInfo.Contains("SM-G928I") ||
            deviceInfo.Contains("SM-G928F") ||
            deviceInfo.Contains("SM-G928K") ||
            deviceInfo.Contains("SM-G928L") ||
            deviceInfo.Contains("SM-G928S") ||
            deviceInfo.Contains("SM-G955U") ||
            deviceInfo.Contains("L39h") ||
            deviceInfo.Contains("C6902") ||
            deviceInfo.Contains("C6903") ||
            deviceInfo.Contains("C6906") ||
            deviceInfo.Contains("C6943"))
        {
            return false;
        }

        if (UserData.Instance.GetService().RemoveAdPurchased
                || UserData.Instance.GetService().Level < GameConfig.BannerAdStartLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only when showing is allowed and at least one registered network has a video ready; it
    /// ignores the weight tables and returns on the first loaded network found.
    /// </summary>
    public bool IsRewardVideoLoaded()
    {
        if (IsShowRewardVideo())
        {
            foreach (KeyValuePair<AdProvider, BaseAdManager> item in rewardVideoProvider)
            {
                if (rewardVideoProvider[item.Key] != null && rewardVideoProvider[item.Key].IsRewardVideoLoaded())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Calls two networks directly, without going through the weight tables.
    /// </summary>
    public void LatePreload()
    {
        UnityAdsManager.Instance.Preload();
        AppLoveinManager.Instance.RequestRewardVideo();
    }


    #region get ad weight data

    /// <summary>
    /// Called from Awake; calling it again starts another download whose results overwrite the
    /// tables again.
    /// </summary>
    public void GetAdWeightData()
    {
        Debug.Log("GetAdWeightData");
        StartCoroutine(RetrieveDataCallback(NetworkConfig.GetAdWeightURL));
    }

    IEnumerator RetrieveDataCallback(string url)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.Send();

        Debug.Log("RetrieveDataCallback");
        // Set as soon as the request returns, before the body is examined.
        adWeightDownloaded = true;

        string jsonText = www.downloadHandler.text;

        Debug.Log("get json text " + jsonText);
        // Only the response text decides the outcome: null or empty text keeps the current
        // weights.
        if (jsonText == null || jsonText == string.Empty)
        {
            Debug.Log(" can not get weight data, use default");
        }
        else
        {
            Debug.Log("ad weight data " + jsonText);

            // Expects an object holding Banner, Interstitial and RewardVideo objects whose
            // properties are provider names with integer values, such as {"Banner":{"Admob":50}}.
            var data = JObject.Parse(jsonText);

            JToken bannerAdWeights = data["Banner"];
            Debug.Log("banner weight data" + data["Banner"].ToString());
            foreach (JProperty item in bannerAdWeights)
            {
                // The indexer overwrites a weight or adds a new name, and names left out keep
                // their values, so {"Banner":{"Admob":50}} leaves Facebook at 0.
                bannerAdWeight[item.Name] = item.Value.ToObject<int>();
            }

            JToken interstitialAdWeights = data["Interstitial"];
            Debug.Log("interstitial weight data" + data["Interstitial"].ToString());
            foreach (JProperty item in interstitialAdWeights)
            {
                interstitialAdWeight[item.Name] = item.Value.ToObject<int>();
            }

            JToken rewardVideoAdWeights = data["RewardVideo"];
            Debug.Log("RewardVideo weight data" + data["RewardVideo"].ToString());
            foreach (JProperty item in rewardVideoAdWeights)
            {
                rewardVideoAdWeight[item.Name] = item.Value.ToObject<int>();
            }
        }

        yield return null;
    }
    #endregion
}
