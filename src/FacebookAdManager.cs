/*
 * Loads and shows Facebook Audience Network banner, interstitial and rewarded-video ads through
 * the BaseAdManager interface. Awake publishes the static instance and starts an interstitial
 * load. Start starts a rewarded-video load; the banner loads only when RequestBanner is called.
 * Each Request method disposes the previous ad object, builds a new one, wires its callbacks and
 * loads it. Those callbacks set the loaded flags and retry counters, and the close and complete
 * callbacks start the next load. Failed loads are retried after a delay through Timer.Schedule,
 * and the banner falls back to AdmobManager.
 */
using AudienceNetwork;
using AudienceNetwork.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core.UI;

public class FacebookAdManager : BaseAdManager
{
    private AdView adView;
    private InterstitialAd interstitialAd;
    /// <summary>
    /// Set on load; cleared on a failed load and as soon as the ad is shown.
    /// </summary>
    private bool isInterstitialLoaded;
    private RewardedVideoAd rewardedVideoAd;
    /// <summary>
    /// Set on load and cleared only when a video completes; a failed load or a Show call leaves it
    /// unchanged.
    /// </summary>
    private bool rewardVideoLoaded;

    /// <summary>
    /// Each counter is reset to 0 only by a successful load of its ad type.
    /// </summary>
    private int _interstitialRetryTime;
    private int _rewardVideoRetryTime;
    private int _bannerRetryTime;

    private static FacebookAdManager instance;

    public static FacebookAdManager Instance { get { return instance; } }


    void Awake()
    {
        instance = this;
        // The interstitial load starts here and the rewarded-video load in Start, so the
        // interstitial request goes out first.
        RequestInterstitial();
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("AdInfo: Facebook Audience Network start");

        RequestRewardVideo();
    }

    public override void RequestBanner()
    {
        // Disposes the old view so that repeated requests keep only one live AdView.
        if (adView != null)
        {
            adView.Dispose();
        }
        adView = new AdView(AdsConfig.FacebookBannerID, AdSize.BANNER_HEIGHT_50);
        adView.Register(gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        adView.AdViewDidLoad = (delegate ()
        {
            Debug.Log("AdInfo: FAN banner loaded.");
            GlobalVariables.BannerActive = true;
            _bannerRetryTime = 0;

            // Converts the screen height to the SDK's units and subtracts the 50-unit banner
            // height to put the banner at the bottom; a converted height of 640 places it at 590.
            double bannerY = AudienceNetwork.Utility.AdUtility.convert(Screen.height) - 50;

            adView.Show(bannerY);

            // Only these two scenes make room for the banner; in any other scene the UI is left
            // untouched.
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                MainSceneUIManager.Instance.AdjustUIForBannerAd();
            }
            else if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameSceneUIManager.Instance.AdjustUIForBannerAd();
            }
        });

        adView.AdViewDidFailWithError = (delegate (string error)
        {
            Debug.Log("AdInfo: FAN banner failed to load with error: " + error);

            // The delay is 5·2^n seconds, so the first three failures retry after 5, 10 and 20
            // seconds. The fourth failure (counter 3) asks AdmobManager for a banner instead. The
            // counter keeps rising afterward, so later failures go to Admob as well.
            if (_bannerRetryTime < 3)
            {
                Timer.Schedule(this, 5 * (float)Math.Pow(2, _bannerRetryTime), () =>
                {
                    RequestBanner();
                });
            }
            else
            {
                AdmobManager.Instance.RequestBanner();
            }

            _bannerRetryTime++;
        });

        adView.AdViewWillLogImpression = (delegate ()
        {
            Debug.Log("AdInfo: FAN banner logged impression.");
        });

        adView.AdViewDidClick = (delegate ()
        {
            Debug.Log("AdInfo: FAN banner clicked.");
            // A banner click clears this global flag as well as reporting the click.
            GlobalVariables.ResumeFromDesktop = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("channel", "FAN");
            AppsFlyer.trackRichEvent("af_hippo_banner_click", dic);
        });

        adView.LoadAd();
    }

    public override void RequestInterstitial()
    {
        Debug.Log("AdInfo: FAN RequestInterstitial");

        if (this.interstitialAd != null)
        {
            this.interstitialAd.Dispose();
        }
        this.interstitialAd = new InterstitialAd(AdsConfig.FacebookInterstitialID);
        // Register OnLoad delegate
        this.interstitialAd.Register(this.gameObject);

        this.interstitialAd.InterstitialAdDidLoad = delegate ()
        {
            Debug.Log("AdInfo: FAN Interstitial ad loaded.");
            _interstitialRetryTime = 0;
            this.isInterstitialLoaded = true;
        };
        this.interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("AdInfo: FAN Interstitial ad failed to load with error: " + error);
            this.isInterstitialLoaded = false;

            // Only a failure with the counter at 0 schedules a retry, and the counter becomes 1,
            // so the delay is 5·2^1 = 10 seconds. A second failure in a row schedules nothing,
            // because only a successful load resets the counter.
            if (_interstitialRetryTime == 0)
            {
                _interstitialRetryTime++;
                Timer.Schedule(this, 5 * (float)Math.Pow(2, _interstitialRetryTime), () =>
                {
                    RequestInterstitial();
                });
            }
        };
        this.interstitialAd.InterstitialAdWillLogImpression = delegate ()
        {
            Debug.Log("AdInfo: FAN Interstitial ad logged impression.");
        };
        this.interstitialAd.InterstitialAdDidClick = delegate ()
        {
            Debug.Log("AdInfo: FAN Interstitial ad clicked.");

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("channel", "FAN");
            AppsFlyer.trackRichEvent("af_hippo_interstitial_click", dic);
        };
        this.interstitialAd.InterstitialAdDidClose = delegate ()
        {
            Debug.Log("AdInfo: FAN Interstitial ad closed.");

            // Starts loading the next interstitial as soon as this one closes. The loaded flag was
            // already cleared in ShowInterstitial.
            RequestInterstitial();
        };

        // Initiate the request to load the ad.
        this.interstitialAd.LoadAd();
    }

    public override void RequestRewardVideo()
    {
        Debug.Log("AdInfo: FAN RequestRewardVideo");

        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }

        rewardedVideoAd = new RewardedVideoAd(AdsConfig.FacebookRewardVideoID);
        // Register OnLoad delegate
        rewardedVideoAd.Register(gameObject);

        rewardedVideoAd.RewardedVideoAdDidLoad = delegate ()
        {
            Debug.Log("AdInfo: FAN RewardedVideo ad loaded.");
            _rewardVideoRetryTime = 0;
            rewardVideoLoaded = true;
        };
        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
        {
            Debug.Log("AdInfo: FAN RewardedVideo ad failed to load with error: " + error);

            // Same single 10-second retry as the interstitial. rewardVideoLoaded is not cleared
            // here, so it keeps whatever value it had.
            if (_rewardVideoRetryTime == 0)
            {
                _rewardVideoRetryTime++;
                Timer.Schedule(this, 5 * (float)Math.Pow(2, _rewardVideoRetryTime), () =>
                {
                    RequestRewardVideo();
                });
            }
        };
        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate ()
        {
            Debug.Log("AdInfo: FAN RewardedVideo ad logged impression.");
        };
        rewardedVideoAd.RewardedVideoAdDidClick = delegate ()
        {
            Debug.Log("AdInfo: FAN RewardedVideo ad clicked.");

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("channel", "FAN");
            AppsFlyer.trackRichEvent("af_hippo_reward_video_click", dic);
        };
        rewardedVideoAd.RewardedVideoAdComplete = delegate ()
        {
            Debug.Log("AdInfo: FAN RewardedVideo ad complete.");
            // Grants the reward first, then clears the flag and loads the next video, so
            // IsRewardVideoLoaded reads false until that load finishes.
            GiveVideoReward();
            rewardVideoLoaded = false;
            RequestRewardVideo();
        };

        // Initiate the request to load the ad.
        rewardedVideoAd.LoadAd();
    }

    public override void ShowBanner()
    {
        // Only logs; the banner is displayed by the load callback in RequestBanner.
        Debug.Log("show facebook banner");
    }

    public override void HideBanner()
    {
    }

    public override void DestroyBanner()
    {
        // Precondition: RequestBanner must have run, because adView is assigned only there. The
        // disposed view stays referenced until the next RequestBanner.
        adView.Dispose();
    }

    public override void ShowInterstitial()
    {
        Debug.Log("AdInfo: show fan interstitial");
        // The flag is cleared right after Show, so a second call before the next load only logs.
        if (this.isInterstitialLoaded)
        {
            this.interstitialAd.Show();
            this.isInterstitialLoaded = false;
        }
        else
        {
            Debug.Log("FAN Ad not loaded. Click load to request an ad.");
        }
    }

    public override void ShowRewardVideo()
    {
        // Unlike ShowInterstitial, no loaded flag is checked here. It depends on the ad object
        // that Start creates.
        rewardedVideoAd.Show();
    }

    public override bool IsInterstitialLoaded()
    {
        return isInterstitialLoaded;
    }

    public override bool IsRewardVideoLoaded()
    {
        return rewardVideoLoaded;
    }

    public override bool IsBannerLoaded()
    {
        // Returns true in every case, whatever the banner's actual load state.
        return true;
    }

    void OnDestroy()
    {
        // Dispose of ads
        if (adView)
        {
            // The view is disposed with the scene object, because the view was registered to this
            // gameObject.
            adView.Dispose();
        }

        Debug.Log("FAN AdViewTest was destroyed!");
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }
    }
}
