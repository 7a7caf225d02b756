/*
 * Wraps the Chartboost SDK behind the BaseAdManager interface and exposes the last-awakened
 * component through a static Instance. Awake publishes the instance. Start subscribes this
 * object's handlers to the SDK's static events, then asks the SDK to cache one interstitial and
 * one rewarded video. Every show and availability call uses CBLocation.Default. Clicks are
 * reported to AppsFlyer, and a completed rewarded video grants the reward through the base class's
 * GiveVideoReward.
 */
using ChartboostSDK;
using System.Collections.Generic;
using UnityEngine;

public class ChartBoostManager : BaseAdManager
{
    /// <summary>
    /// Null until Awake runs; if several copies are awake, the last one's Awake wins.
    /// </summary>
    private static ChartBoostManager instance;

    public static ChartBoostManager Instance { get { return instance; } }
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Chartboost ads start");
        // Handlers are attached before the cache calls, so the cache and failure events those
        // calls raise reach this object.
        SetupDelegates();
        Chartboost.cacheInterstitial(CBLocation.Default);
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }
    /// <summary>
    /// Only adds handlers with +=; calling this a second time would attach each handler again, and
    /// every event would then run twice.
    /// </summary>
    private void SetupDelegates()
    {
        Chartboost.didInitialize += didInitialize;
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToRecordClick += didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }

    public void didInitialize(bool status)
    {
    }

    public void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
    }

    public void didDismissInterstitial(CBLocation location)
    {
    }

    public void didCloseInterstitial(CBLocation location)
    {
    }

    /// <summary>
    /// Sends a one-entry dictionary tagging the channel as ChartBoost, so clicks can be told apart
    /// from the FAN clicks sent under the same event name.
    /// </summary>
    public void didClickInterstitial(CBLocation location)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("channel", "ChartBoost");
        AppsFlyer.trackRichEvent("af_hippo_interstitial_click", dic);
    }

    public void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }

    public void didDisplayInterstitial(CBLocation location)
    {
    }

    public void didFailToRecordClick(CBLocation location, CBClickError error)
    {
    }

    public void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
    }

    public void didDismissRewardedVideo(CBLocation location)
    {
    }

    public void didCloseRewardedVideo(CBLocation location)
    {
    }

    public void didClickRewardedVideo(CBLocation location)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("channel", "ChartBoost");
        AppsFlyer.trackRichEvent("af_hippo_reward_video_click", dic);
    }

    public void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    /// <summary>
    /// The reward amount the SDK passes is ignored; the same GiveVideoReward runs for any value.
    /// </summary>
    public void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log("Chartboost didCompleteRewardedVideo: " + location);
        GiveVideoReward();
    }

    public void didDisplayRewardedVideo(CBLocation location)
    {
    }

    public void didPauseClickForConfirmation()
    {
    }

    void willDisplayVideo(CBLocation location)
    {
    }

    /// <summary>
    /// Left empty because Start already caches both ad types once; calling the request methods
    /// starts no new load.
    /// </summary>
    public override void RequestBanner()
    {

    }

    public override void RequestInterstitial()
    {

    }

    public override void RequestRewardVideo()
    {

    }

    public override void ShowBanner()
    {
        // Only logs, and IsBannerLoaded below returns false, so a caller that checks availability
        // first never reaches this.
        Debug.Log("error, chartboost do not support banner");
    }

    public override void HideBanner()
    {
    }

    public override void DestroyBanner()
    {
    }

    public override void ShowInterstitial()
    {
        Chartboost.showInterstitial(CBLocation.Default);
    }

    public override void ShowRewardVideo()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// The location argument is ignored; display is allowed only when an interstitial is cached at
    /// Default.
    /// </summary>
    public bool shouldDisplayInterstitial(CBLocation location)
    {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Same rule as shouldDisplayInterstitial, applied to rewarded videos.
    /// </summary>
    public bool shouldDisplayRewardedVideo(CBLocation location)
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Same check as shouldDisplayInterstitial, here exposed to BaseAdManager callers.
    /// </summary>
    public override bool IsInterstitialLoaded()
    {
        if (Chartboost.hasInterstitial(CBLocation.Default))
        {
            return true;
        }
        return false;
    }

    public override bool IsRewardVideoLoaded()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            return true;
        }
        return false;
    }

    public override bool IsBannerLoaded()
    {
        // Returns false in every case, since no banner is ever loaded through Chartboost.
        return false;
    }
}
