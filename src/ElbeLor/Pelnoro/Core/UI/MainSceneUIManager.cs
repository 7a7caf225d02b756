/*
 * Drives the main menu canvas. It parks itself hidden under the "UI" object on load, and ShowUI
 * later reveals it, refreshes the buttons from UserData and FacebookUtilities, and decides which
 * dialogs, ads and entry animations follow. ShowUI queues dialogs in
 * GlobalVariables.DialogOpenList in a fixed order and opens the head of that queue after a delay.
 * It falls back to a Facebook prompt only when the queue is empty. UpdateUI is called directly and
 * is also registered in Start for the Facebook-status and user-data events; OnDestroy removes that
 * same delegate.
 */
using System;
using System.Collections;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


namespace ElbeLor.Pelnoro.Core.UI
{
    public class MainSceneUIManager : MonoBehaviour
    {
        /// <summary>
        /// ShowUI slides this in from off-screen when no banner is showing; AdjustUIForBannerAd and
        /// ResetUIForBannerAd set its height from the screen's aspect ratio.
        /// </summary>
        public GameObject BottomButtons;
        public GameObject VerticalButtons;
        public GameObject BtnPlay;
        public GameObject BtnFacebook;
        public GameObject BtnDaily;
        public GameObject BtnDailyLocked;
        public GameObject BtnFriend;
        public GameObject BtnSuperSale;
        public GameObject BtnInbox;
        public GameObject BtnAchievement;
        public GameObject TestLevelBtn;
        public GameObject DailyRedPoint;
        /// <summary>
        /// UpdateSuperSale rewrites this countdown once a second while the sale button is shown.
        /// </summary>
        public Text remainTm;
        /// <summary>
        /// Filled together with calenDay by Functions.Instance.GetCalenderTextUpdate in ShowUI.
        /// </summary>
        public Text calenMonth;
        public Text calenDay;

        [HideInInspector]
        UnityAction eventListener;

        /// <summary>
        /// Assigned in Awake, so it refers to whichever instance awoke last, even though that
        /// object deactivates itself straight after.
        /// </summary>
        private static MainSceneUIManager instance;
        public static MainSceneUIManager Instance{
            get{return instance;}
        }
        
        void Awake(){
            instance = this;
            // Requires a GameObject named "UI" in the scene, because the .transform access runs on
            // whatever GameObject.Find returns.
            this.gameObject.transform.SetParent(GameObject.Find("UI").transform);
            // After reparenting, scale and position are reset so the canvas sits at unit scale
            // near its new parent's origin.
            this.gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
            this.gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 1f);
            // Starts hidden. Unity runs Start only once the object is active, so Start and its
            // event subscriptions wait for the first ShowUI.
            this.gameObject.SetActive(false);
        }
        
        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        // Use this for initialization
        void Start()
        {
            iTween.Init(BtnPlay);
            iTween.Init(VerticalButtons);
            iTween.Init(BottomButtons);

            if (TestConfig.Instance.TestLevel)
            {
                TestLevelBtn.SetActive(true);
            }
            else
            {
                TestLevelBtn.SetActive(false);
            }

            // Kept in a field so that OnDestroy passes the same delegate instance to
            // StopListening.
            eventListener = UpdateUI;
            EventManager.Instance.StartListening(Constants.FacebookStatusChanged, eventListener);
            EventManager.Instance.StartListening(Constants.UserDataChanged, eventListener);
        }

        /// <summary>
        /// Returns true only when this call opened SuperSaleDlg. ShowUI uses the result to skip the
        /// interstitial ad.
        /// </summary>
        public bool ShowSuperSale()
        {
            // The comparison is strict. At exactly SuperSaleStartLevel nothing runs, and the
            // button keeps the hidden state that ShowUI gave it.
            if (UserData.Instance.GetService().Level >
                GameConfig.SuperSaleStartLevel)
            {
                SuperSaleManager.UpdateSuperSale();
                bool isShowSuperSale = SuperSaleManager.IsShowSuperSale();
                if (isShowSuperSale)
                {
                    BtnSuperSale.SetActive(true);
                    // Refreshes the button and the countdown by method name, first after 0.2 s and
                    // then every second, until UpdateSuperSale sees the sale end.
                    InvokeRepeating("UpdateSuperSale", 0.2f, 1f);


                    // The dialog auto-opens only once the daily spin is used, or when the menu was
                    // reached from a scene other than LogoScene. It also needs SuperSaleDisplayed
                    // to still be false.
                    if (UserData.Instance.GetService().Spinned
                        || GlobalVariables.fromScene != "LogoScene") 
                    {
                        if (!GlobalVariables.SuperSaleDisplayed)
                        {
                            DialogManager.Instance.ShowDialog("SuperSaleDlg");
                            return true;
                        }
                    }
                }
                else
                {
                    BtnSuperSale.SetActive(false);
                }
            }

            return false;
        }

        void UpdateSuperSale()
        {
            if (SuperSaleManager.IsShowSuperSale())
            {
                BtnSuperSale.SetActive(true);                
            }
            else
            {
                BtnSuperSale.SetActive(false);
                // CancelInvoke with no arguments stops every pending Invoke on this component,
                // including this repeating one.
                CancelInvoke();
            }

            // SaleStartTimeStamp is read as DateTime ticks, and the sale ends
            // SuperSaleConfig.SuperSaleTime seconds after it.
            DateTime saleStartDateTime = new DateTime (UserData.Instance.GetService ().SaleStartTimeStamp);
			long remainingTicks = saleStartDateTime.AddSeconds(SuperSaleConfig.SuperSaleTime).Ticks - DateTime.Now.Ticks;
            if (remainingTicks > 0)
            {
				// The remaining ticks are read through a DateTime. For example, 5400 seconds left
				// gives Hour 1, Minute 30, Second 0 and the text "01:30:00". Once nothing remains,
				// the label keeps its last value.
				DateTime diff = new DateTime(remainingTicks);
                remainTm.text = string.Format("{0:D2}", diff.Hour) + ":" + string.Format("{0:D2}", diff.Minute) + ":" +
                               string.Format("{0:D2}", diff.Second);
            }
               
        }

        public void UpdateCamera()
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
            GetComponent<Canvas>().sortingLayerName = "UI";
            GetComponent<Canvas>().sortingOrder = UIConfig.BaseUISortingOrder;
        }

        void UpdateFacebookBtns()
        {
            Debug.Log("UpdateBtns");
            // The connect button shows whenever FacebookUtilities is absent or reports no login.
            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                BtnFacebook.SetActive(false);
            }
            else
            {
                BtnFacebook.SetActive(true);
            }
        }

        public void ShowUI()
        {
            Debug.Log("Mainscene ShowUI");
            // Activating the object here also lets Start run on the first showing.
            this.gameObject.SetActive(true);
            // Hidden first; ShowSuperSale further down shows it again if a sale is running.
            BtnSuperSale.SetActive(false);
            UpdateUI();

            CheckAchievement();
            CheckMessages();
            // A newer version found by InitGame's check is announced once, ahead of the rest.
            if (GlobalVariables.ShowUpdate)
            {
                GlobalVariables.ShowUpdate = false;
                GlobalVariables.DialogOpenList.Enqueue("UpdateDlg");
            }
            int leaveDay = TimeManager.GetLeaveDay();
            Debug.Log("leve day " + leaveDay);
            GlobalVariables.RewardRecallDay = NotificationManager.GetNotificationRewardDay(leaveDay);
            Debug.Log("GlobalVariables.RewardRecallDay " + GlobalVariables.RewardRecallDay);
            // A positive recall day queues WelcomeBackDlg. RewardRecallReceived then blocks it on
            // later ShowUI calls.
            if (GlobalVariables.RewardRecallDay > 0 && !GlobalVariables.RewardRecallReceived)
            {
                GlobalVariables.RewardRecallReceived = true;
                GlobalVariables.DialogOpenList.Enqueue("WelcomeBackDlg");
            }

            // Uses the same test that ShowHideSpin applies to the spin button.
            if (!UserData.Instance.GetService().Spinned && UserData.Instance.GetService().Level > GameConfig.DailySpinStartLevel)
            {
                GlobalVariables.DialogOpenList.Enqueue("DailySpinDlg");
            }

            foreach (string name in GlobalVariables.DialogOpenList)
            {
                Debug.Log("Show Dialog " + name);
            }


            Debug.Log("UserData.Instance.GetService().LoginCount " + UserData.Instance.GetService().LoginCount);
            Debug.Log("GameConfig.ShowConnectFacebookFrequency " + GameConfig.ShowConnectFacebookFrequency);
            // Only the head of the queue is dequeued and shown here, 0.6 s later. Any other queued
            // names stay in DialogOpenList.
            if (GlobalVariables.DialogOpenList.Count > 0) {
				Timer.Schedule (this, 0.6f, () => {
					DialogManager.Instance.ShowDialog(GlobalVariables.DialogOpenList.Dequeue());
				});
			} else if (FacebookUtilities.Instance != null && ! FacebookUtilities.Instance.CheckFacebookLogin() &&
                     UserData.Instance.GetService().FacebookNoticeCount < GameConfig.ShowConnectFacebookMax
                     && (UserData.Instance.GetService().LoginCount - 2) % GameConfig.ShowConnectFacebookFrequency == 0
                     && GlobalVariables.fromScene == "LogoScene")
            {

				// The count rises when the prompt is scheduled. With a frequency of 3, LoginCount
				// values 2, 5 and 8 leave remainder 0 and qualify. LoginCount 1 gives -1 % 3 = -1
				// in C#, so it does not. The other conditions also apply: the player is not logged
				// in, fewer than ShowConnectFacebookMax prompts have been counted, and the menu
				// was reached from LogoScene.
				UserData.Instance.GetService().FacebookNoticeCount++;
				Timer.Schedule(this, 0.6f, () =>
				{
					DialogManager.Instance.ShowDialog("FacebookLoginDlg");
				});                
            }

            // Runs after the queue so its result can gate the interstitial. SuperSaleDlg opens at
            // once, while any dialog scheduled above waits 0.6 s.
            bool superSaleDlgDisplayed = ShowSuperSale();
            Debug.Log("superSaleDlgDisplayed " + superSaleDlgDisplayed);

            // Banner and ad preload are requested only when MainScene is entered from LogoScene.
            // Every other arrival plays the fade-in instead.
            if (SceneManager.GetActiveScene().name == "MainScene" && GlobalVariables.fromScene == "LogoScene")
            {
                ElbeLorAdManager.Instance.RequestBanner();
                ElbeLorAdManager.Instance.LatePreload();
                if (!superSaleDlgDisplayed)
                {
                    // The 0.8 s delay puts the interstitial after the 0.6 s dialog timers above.
                    Timer.Schedule(this, 0.8f, () =>
                    {
                        ElbeLorAdManager.Instance.ShowInterstitial();
                    });                    
                }
            }
            else
            {
                Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
            }

            // Pulses the Play button with a 0.15 punch over 2 s, looping, after a 5 s delay.
            Hashtable args = new Hashtable();
			args.Add("amount", new Vector3(0.15f, 0.15f, 0.15f));
			args.Add("time", 2f);
			args.Add("easeType", iTween.EaseType.easeOutBack);
			args.Add("loopType", iTween.LoopType.loop);
			args.Add("delay", 5f);
			iTween.PunchScale(BtnPlay, args);
			
			// The buttons start at zero scale and grow to full size in 0.5 s. iTween then calls
			// DisableTransMask on this object by name.
			VerticalButtons.transform.localScale = Vector3.zero;
			
			Hashtable args1 = new Hashtable();
			args1.Add("scale", new Vector3(1f,1f,1f));
			args1.Add("time", 0.5f);
			args1.Add("easeType", iTween.EaseType.easeOutBack);
			args1.Add("oncompletetarget", gameObject);
			args1.Add("oncomplete", "DisableTransMask");
			iTween.ScaleTo(VerticalButtons, args1);

            // Restores clicks on the two buttons that PlayBtnClicked makes unclickable.
            gameObject.transform.Find("VerticalButtons").Find("Play").GetComponent<Image>().raycastTarget = true;
            gameObject.transform.Find("VerticalButtons").Find("DailyChallenge").GetComponent<Image>().raycastTarget = true;
            Functions.Instance.GetCalenderTextUpdate(calenMonth, calenDay);
            // With a banner, the buttons are placed at once. Otherwise their current position is
            // saved, they jump to world (0, -10, 0) and ease back over 0.4 s, and then
            // BottomAnimDone places them.
            if (GlobalVariables.BannerActive)
            {
                Debug.Log("banner active");
                AdjustUIForBannerAd();
            }
            else
            {
                Debug.Log("banner not active");
                Vector3 position = BottomButtons.transform.position;
                BottomButtons.transform.position = new Vector3(0, -10, 0);
                BottomButtons.SetActive(true);
                Hashtable args2 = new Hashtable();
                args2.Add("position", position);
                args2.Add("time", 0.4f);
                args2.Add("easeType", iTween.EaseType.easeOutBack);
                args2.Add("oncompletetarget", gameObject);
                args2.Add("oncomplete", "BottomAnimDone");
                iTween.MoveTo(BottomButtons, args2);
            }

            Debug.Log("ShowUI end");
        }

        public void BottomAnimDone()
        {
            Debug.Log("BottomAnimDone");
            // BannerActive is read again when the animation ends, so the final position follows
            // the banner state at that moment.
            if (GlobalVariables.BannerActive)
            {
                AdjustUIForBannerAd();
            }
            else
            {
                ResetUIForBannerAd();
            }
        }

        public void DisableTransMask()
        {
            Debug.Log("DisableTransMask");
            TransMaskDlg.Instance.Disable();
        }

        public void UpdateUI()
        {
            Debug.Log("UpdateUI");
            // ShowUI calls this directly and EventManager calls it on Facebook-status and
            // user-data events, so each call rereads the coin count and the button states.
            if (coin.text != null)
            {
                coin.text = UserData.Instance.GetService().Coin.ToString();
            }
            UpdateBtns();
        }

        void UpdateBtns()
        {
            Debug.Log("UpdateBtns");
            UpdateFacebookBtns();
            UpdateDailyChallengeBtn();
            ShowHideSpin();
        }

        void UpdateDailyChallengeBtn()
        {
            // Unlocks at exactly DailyChallengeStartLevel, while the sale and spin checks need a
            // level above their start level.
            if (UserData.Instance.GetService().Level < GameConfig.DailyChallengeStartLevel)
            {
                BtnDaily.SetActive(false);
                BtnDailyLocked.SetActive(true);
            }
            else
            {
                BtnDaily.SetActive(true);
                BtnDailyLocked.SetActive(false);

                // The red dot marks a daily challenge not yet played today.
                if (UserData.Instance.GetService().IfPlayedDailyToday)
                {
                    DailyRedPoint.SetActive(false);
                }
                else
                {
                    DailyRedPoint.SetActive(true);
                }
            }
        }

        public void HideUI(){
            this.gameObject.SetActive(false);
        }
        
        public void PlayBtnClicked()
        {
            // GameType is set at once, but fromScene is set only inside the delayed callback, just
            // before GameScene loads.
            GlobalVariables.GameType = Constants.NormalGame;
            Debug.Log("play button clicked");
			Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();            
            Timer.Schedule(this, 0.6f, () =>
			{
				GlobalVariables.fromScene = "MainScene";
				SceneManager.LoadScene("GameScene");
			});
            // Disabled so that more taps on Play or Daily Challenge do nothing during the 0.6 s
            // fade; ShowUI turns them back on.
            gameObject.transform.Find("VerticalButtons").Find("Play").GetComponent<Image>().raycastTarget = false;
            gameObject.transform.Find("VerticalButtons").Find("DailyChallenge").GetComponent<Image>().raycastTarget = false;
            AudioManager.Instance.StopAllBackgroundMusic();
            AudioManager.Instance.PlayAudioEffect("game_start");
        }

        public void BtnDailyChallengeClicked()
        {
            Functions.Instance.UmengAnalysis("DailyChalangeBtnClick");
            // && binds tighter than ||, so the date test is Year < today's year, or (Month <=
            // today's month and Year <= today's year). MonthlyProgress holds days of the month
            // already played.
            if (!UserData.Instance.GetService().IfDailyCompleted &&
                (UserData.Instance.GetService().LastLoginYear < DateTime.Today.Year ||
                 UserData.Instance.GetService().LastLoginMonth <= DateTime.Today.Month &&
                 UserData.Instance.GetService().LastLoginYear <= DateTime.Today.Year) &&
                !UserData.Instance.GetService().MonthlyProgress.Contains(DateTime.Today.Day))
            {
                string challengeLevelFileName = LevelManager.Instance.GetChallengeLevelFileName();
                LevelData levelData = LevelManager.Instance.ReadDailyData(challengeLevelFileName);
                // Without level data for the challenge file, it shows UpdateDlg and leaves
                // GameType and the scene unchanged.
                if(levelData == null)
                {
                    DialogManager.Instance.ShowDialog("UpdateDlg");
                    return;
                }
                GlobalVariables.GameType = Constants.DailyChallenge;
                Debug.Log("play button clicked");
				
				Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();            
                Timer.Schedule(this, 0.6f, () =>
				{
					GlobalVariables.fromScene = "DailyScene";
					SceneManager.LoadScene("GameScene");
				});
			}
            else if (UserData.Instance.GetService().IfDailyCompleted || (
                         UserData.Instance.GetService().LastLoginMonth > DateTime.Today.Month &&
                         UserData.Instance.GetService().LastLoginYear == DateTime.Today.Year) ||
                     ((UserData.Instance.GetService().LastLoginYear > DateTime.Today.Year) ||
                      UserData.Instance.GetService().MonthlyProgress.Contains(DateTime.Today.Day)))
            {
                // Shown when the challenge is completed or today's day is already in
                // MonthlyProgress. It is also shown when the last login falls in a later month of
                // this year or in a later year.
                DialogManager.Instance.ShowDialog("DailyCompleteDlg");
            }
        }

        public void BtnDailyLockedClicked()
        {
            TopCanvasManager.Instance.ShowTip(Constants.TipDailyChallengeLocked);
        }

        public void BtnInboxClicked()
        {
            Debug.Log("BtnInboxClicked");
            DialogManager.Instance.ShowDialog("InboxDlg");
        }

        public void BtnSettingClicked()
        {
            Debug.Log("BtnSettingClicked");
            DialogManager.Instance.ShowDialog("MainSettingDlg");
        }

        public void BtnShopClicked()
        {
            Debug.Log("BtnShopClicked");
            DialogManager.Instance.ShowDialog("ShopDlg");
        }

        public void BtnAchievementClicked()
        {
            DialogManager.Instance.ShowDialog("AchievementDlg");
        }

        public void BtnFacebookClicked()
        {
            Debug.Log("FacebookButtonClicked.");
            FacebookUtilities.Instance.LoginWithFacebook();
        }

        public void BtnFriendsClicked()
        {
            DialogManager.Instance.ShowDialog("FriendListDlg");
        }

        /// <summary>
        /// 0.5625 is 9/16. A 1080x1920 screen matches exactly and gets -480. A 1536x2048 screen
        /// (0.75) gets -552 + 72 × 1.1875 = -466.5. Narrower screens stay at -552. The exact-match
        /// value equals the wide-screen formula at 0.5625, so only narrower screens jump.
        /// </summary>
        public void AdjustUIForBannerAd()
        {
            Debug.Log("Adjust UI for MainScene");
            float x = BottomButtons.transform.localPosition.x;
            float z = BottomButtons.transform.localPosition.z;
            float y;
            
            if (1.0f * Screen.width / Screen.height > 0.5625f)
            {
                y = -552.0f + 72.0f * (1.0f + 1.0f * Screen.width / Screen.height - 0.5625f);
            }
            else if (1.0f * Screen.width / Screen.height < 0.5625f)
            {
                y = -552.0f;
            }
            else
            {
                y = -480.0f;
            }
            
            BottomButtons.transform.localPosition = new Vector3(x, y, z);           
        }

        /// <summary>
        /// Follows the same aspect rule as AdjustUIForBannerAd with every y 88 units lower: -640
        /// when narrow, -568 at exactly 9/16, and -554.5 at 0.75.
        /// </summary>
        public void ResetUIForBannerAd()
        {
            float x = BottomButtons.transform.localPosition.x;
            float z = BottomButtons.transform.localPosition.z;
            float y = 0;

            if (1.0f * Screen.width / Screen.height > 0.5625f)
            {
                y = -640f + 72.0f * (1.0f + 1.0f * Screen.width / Screen.height - 0.5625f);
            }
            else if (1.0f * Screen.width / Screen.height < 0.5625f)
            {
                y = -640f;
            }
            else
            {
                y = -568f;
            }

            BottomButtons.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, y, z);
        }

        public void ShowHideSpin()
        {
            Debug.Log("ShowHideSpin");

            // Shown only while the spin is unused and the level is above DailySpinStartLevel, the
            // same rule ShowUI uses to queue DailySpinDlg.
            if (UserData.Instance.GetService().Spinned == false 
                && UserData.Instance.GetService().Level > GameConfig.DailySpinStartLevel
                && spin != null && spin.gameObject != null)
            {
                spin.gameObject.SetActive(true);
            }
            else
            {
                spin.gameObject.SetActive(false);
            }
        }

        public Button spin;
        public Image coinImage;
        public Text coin;
        
        public void BtnSpinClicked()
        {
            DialogManager.Instance.ShowDialog("DailySpinDlg");
        }

        public void BtnCheckLevelClicked()
        {
            LevelManager.Instance.CheckLevels();
        }

        public void BtnSuperSaleClicked()
        {
            DialogManager.Instance.ShowDialog("SuperSaleDlg");
        }

        /// <summary>
        /// Writes the given number directly, without reading UserData.
        /// </summary>
        public void SetCoin(int num)
        {
            this.coin.text = num.ToString();
        }

        public void CheckAchievement()
        {
            // Any count above zero lights the achievement red dot.
            int complete = AchievementManager.Instance.CheckAchievement();
            if (complete > 0)
            {
                BtnAchievement.transform.Find("RedPoint").gameObject.SetActive(true);
            }
            else
            {
                BtnAchievement.transform.Find("RedPoint").gameObject.SetActive(false);
            }
        }

        public void CheckMessages()
        {
            // When not logged in, the inbox badge keeps whatever it showed before.
            if (FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                var numberOfMessages = FacebookUtilities.Instance.messages.Count;
                if (numberOfMessages > 0)
                {
                    BtnInbox.transform.Find("RedPoint").gameObject.SetActive(true);
                    // The badge shows the message count; zero messages hide the dot and blank the
                    // number.
                    BtnInbox.transform.Find("MessageNum").GetComponent<Text>().text = numberOfMessages.ToString();
                }
                else
                {
                    BtnInbox.transform.Find("RedPoint").gameObject.SetActive(false);
                    BtnInbox.transform.Find("MessageNum").GetComponent<Text>().text = string.Empty;
                }
            }
        }
        public void OnDestroy()
        {
            // Removes, for both events, the delegate instance that Start stored.
            EventManager.Instance.StopListening(Constants.FacebookStatusChanged, eventListener);
            EventManager.Instance.StopListening(Constants.UserDataChanged, eventListener);
        }
    }
}
