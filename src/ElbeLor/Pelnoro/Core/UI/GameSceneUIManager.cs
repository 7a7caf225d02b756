/*
 * Drives the heads-up interface of the game scene: coin and level labels, the hint button with its
 * timed discount, the prize, reward-video and super-sale buttons, and the daily-challenge progress
 * bar. ShowUI activates the panel and refreshes it. On its first activation, Start begins
 * one-second polls of the reward-video and hint-discount state. Prices and timers are read from
 * the UserData service on each refresh rather than cached. In any game type other than NormalGame,
 * ShowUI subscribes UpdateProgressBar to the ButterflyFlyComplete event, and OnDisable removes it,
 * so the bar follows collected butterflies while the panel is shown.
 */
using System;
using System.Collections;
using Analytics;
using AssemblyCSharp;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class GameSceneUIManager : MonoBehaviour
	{
		public Text levelLabel;
		public Text coinLabel;
		public GameObject coinPanel;
		public GameObject prizeBtn;
		public GameObject rewardVideoBtn;
		public GameObject superSaleBtn;
        public GameObject hintBtn;
		public GameObject topCoinImg;
		public GameObject availableLight;
		public GameObject settingBtnBg;
		public Text chapterThemeText;
		public Text discountedPrice;
		public Text discountTime;
		public Text remainText;
		/// <summary>
		/// Cleared in ShowUI along with showingHintBtnEffect.
		/// </summary>
		float idleTime;
		private bool showingHintBtnEffect;


		public Text levelText;
		public NativeShare nativeShare;


		public GameObject dailyProgressBar;
        public Image fillImg;
		public Text TextButterflyNum;
		/// <summary>
		/// Butterfly counts needed for each of the three bar stages; InitProgressBar replaces this
		/// and the next two arrays, so it must run before UpdateProgressBar.
		/// </summary>
		public int[] requiredBeans;
        public GameObject[] stageObjects;
        public Text[] butterFlyTexts;

		/// <summary>
		/// One delegate instance is kept so that StopListening in OnDisable removes the same
		/// listener that ShowUI added.
		/// </summary>
		UnityEngine.Events.UnityAction eventListener;

		/// <summary>
		/// Assigned in Awake, so the most recently awakened manager is the one returned.
		/// </summary>
		private static GameSceneUIManager instance;

		public static GameSceneUIManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Filled once in Awake, so buttons added to the hierarchy later are not affected by the
		/// toggle methods.
		/// </summary>
		Button[] gameSceneButtons;

		[HideInInspector]
		public bool prizeShowing = false;

		float bottomBtnOriginY;


		void Awake()
		{
			instance = this;
			eventListener = new UnityEngine.Events.UnityAction (UpdateProgressBar);
			// Re-parents under the scene object named "UI" and resets scale and position so the
			// panel sits at the canvas origin.
			transform.SetParent(GameObject.Find("UI").transform);
			GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
			// Collected while the object is still active, before the SetActive(false) that follows
			// hides the panel until ShowUI.
			gameSceneButtons = gameObject.GetComponentsInChildren<Button>();
			gameObject.SetActive(false);
			superSaleBtn.SetActive(false);
			prizeShowing = false;
			levelLabel.text = "Level " + UserData.Instance.GetService().CurrentLevel.ToString();

			UpdateCoin();

            bottomBtnOriginY = prizeBtn.transform.GetComponent<RectTransform>().localPosition.y;
		}


		void OnEnable () {
			GlobalVariables.IsShowRewardVideoBtn = true;
			ShowRewardVideoBtn ();
		}

		void OnDisable()
		{
			if (GlobalVariables.GameType == Constants.NormalGame)
			{
			}
			else
			{
				// Pairs with StartListening in ShowUI, which subscribes only for non-normal game
				// types.
				EventManager.Instance.StopListening(Constants.ButterflyFlyComplete, eventListener);
			}
		}

		public void UpdateCamera()
		{
			gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
			gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
			gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.BaseUISortingOrder;
		}

		// Method to invoke GUI updates

		void Start()
		{
			UpdateUI();
			// Both polls are named by string, so renaming UpdateVideo or UpdateHint silently stops
			// them; the first call comes 0.2 s after Start, then one every second.
			InvokeRepeating("UpdateVideo", 0.2f, 1f);
			InvokeRepeating("UpdateHint", 0.2f, 1f);
		}

		public void AskFriend()
		{
			// The native share sheet opens 0.15 s after the request.
			Timer.Schedule (this, 0.15f, () => 
				{
					nativeShare.Share();
				});
		}

		public void UpdateHint()
		{
			// A stored start time later than now clears the discount; with the start time then
			// zero, the calculation below gives a negative remainder and takes the else branch as
			// well.
			if (UserData.Instance.GetService().HintDiscountInitTime > DateTime.Now.Ticks)
			{
				UserData.Instance.GetService().HintDiscountAmount = 0;
				UserData.Instance.GetService().HintDiscountDuration = 0;
				UserData.Instance.GetService().HintDiscountInitTime = 0;
				discountTime.gameObject.SetActive(false);
				discountedPrice.text = GameConfig.HintPrice.ToString();
			}

			var dt = new DateTime(UserData.Instance.GetService().HintDiscountInitTime);
			// Remaining ticks are the start plus the duration minus now; for example, 300 s
			// granted and 200 s elapsed leaves 100 s.
			var remainTS =  dt.AddSeconds(UserData.Instance.GetService().HintDiscountDuration).Ticks - DateTime.Now.Ticks;
			if(remainTS > 0)
			{
				discountTime.gameObject.SetActive(true);
				var ct = new DateTime(remainTS);
				// The remainder is turned into a DateTime from year one so that its Minute and
				// Second fields give MM:SS; 100 s shows "01:40".
				discountTime.text =  string.Format("{0:D2}", ct.Minute) + ":" + string.Format("{0:D2}", ct.Second);
			}
			else
			{
				discountTime.gameObject.SetActive(false);
				UserData.Instance.GetService().HintDiscountAmount = 0;
				UserData.Instance.GetService().HintDiscountDuration = 0;
				UserData.Instance.GetService().HintDiscountInitTime = 0;

				discountedPrice.text = GameConfig.HintPrice.ToString();
			}
		}

		public void ShowSuperSale()
		{
			superSaleBtn.SetActive(false);
			// The sale is considered only above GameConfig.SuperSaleStartLevel, and the button is
			// hidden first, so a lower level leaves it hidden.
			if (UserData.Instance.GetService().Level > GameConfig.SuperSaleStartLevel)
			{
				SuperSaleManager.UpdateSuperSale();
				if (SuperSaleManager.IsShowSuperSale())
				{
					// The dialog opens automatically only while SuperSaleDisplayed is false; this
					// method never sets that flag.
					if (! GlobalVariables.SuperSaleDisplayed)
					{
						DialogManager.Instance.ShowDialog("SuperSaleDlg");
					}
					superSaleBtn.SetActive(true);
					// UpdateSuperSale refreshes the countdown each second and cancels itself once
					// the sale ends.
					InvokeRepeating("UpdateSuperSale", 0.2f, 1f);
				}
				else
				{
					superSaleBtn.SetActive(false);
				}
			}
		}

		void UpdateUI()
		{
			UpdateCoin();
			UpdateHintPrice();
		}

		public void UpdateHintPrice()
		{
			// Float price after a percentage discount: a 20 percent discount on a price of 30
			// shows "24".
			discountedPrice.text = ((100 - UserData.Instance.GetService().HintDiscountAmount) / 100.0f * GameConfig.HintPrice).ToString();
		}

		public void UpdateCoin()
		{
			coinLabel.text = UserData.Instance.GetService().Coin.ToString();
		}

		public void UpdateDiscountTime()
		{
			// HintDiscountTime is in seconds and is shown as M:SS, so 125 shows "2:05".
			int sec = UserData.Instance.GetService().HintDiscountTime % 60;
			if (sec < 10)
			{
				discountTime.text = UserData.Instance.GetService().HintDiscountTime / 60 + ":0" + sec;
			}
			else
			{
				discountTime.text = UserData.Instance.GetService().HintDiscountTime / 60 + ":" + sec;
			}
		}

		public void ShowOrHideCountDown()
		{
			// A zero discount time means no discount: full price and no timer.
			if (UserData.Instance.GetService().HintDiscountTime == 0)
			{
				discountedPrice.text = GameConfig.HintPrice.ToString();
				discountTime.gameObject.SetActive(false);
			}
			else
			{
				discountedPrice.text = ((100 - UserData.Instance.GetService().HintDiscountAmount) / 100.0f * GameConfig.HintPrice).ToString();
				discountTime.gameObject.SetActive(true);
			}
		}

		public void ShowUI()
		{
			Debug.Log("GameScene ShowUI");
			// Activating first lets OnEnable, and on the first activation Start, run before the
			// refresh below.
			gameObject.SetActive(true);
			UpdateUI();

			// Moves the bottom buttons to fit the banner when one is shown, otherwise back to the
			// default height.
			if (GlobalVariables.BannerActive)
			{
				Debug.Log("Ajust GameScene UI for Banner");
				AdjustUIForBannerAd();
			}
			else
			{
				Debug.Log("reset GameScene UI for Banner");
				ResetUIForBannerAd();
			}
			  
			idleTime = 0f;
			showingHintBtnEffect = false;


			if (GlobalVariables.GameType == Constants.NormalGame)
			{
                dailyProgressBar.SetActive(false);
			}
			else
			{
				dailyProgressBar.SetActive(true);
				EventManager.Instance.StartListening(Constants.ButterflyFlyComplete, eventListener);
			}
		}

		public void HideUI()
		{
			gameObject.SetActive(false);
		}

		public void ShowRewardVideoBtn ()
		{
			// Unlike UpdateVideo, this check does not require the reward-video tutorial to be
			// finished, and the next poll applies UpdateVideo's stricter rule.
			if (ElbeLorAdManager.Instance.IsRewardVideoLoaded () && GlobalVariables.IsShowRewardVideoBtn)
			{
				Debug.Log("reward video available");
				rewardVideoBtn.SetActive(true);
			}
			else
			{
				rewardVideoBtn.SetActive(false);
			}
		}

		/// <summary>
		/// UI buttons methods
		/// </summary>
		public void DisplayPrizeAnim()
		{
			// The flag keeps repeated calls from stacking tweens on the same objects.
			if (prizeShowing == false) {

				Hashtable args = new Hashtable();
				// The button pulses between normal size and 105 percent, 0.8 s each way.
				args.Add("scale", new Vector3(1.05f, 1.05f, 1.0f));
				args.Add("time", 0.8f);
				args.Add("easeType", iTween.EaseType.easeInOutQuad);
				args.Add("loopType", iTween.LoopType.pingPong);

				iTween.ScaleTo(prizeBtn, args);

				availableLight.SetActive (true);
				Hashtable args1 = new Hashtable();
                // RotateBy takes revolutions, so the light makes one full turn around z every 12
                // seconds, looping.
                args1.Add("z", -1);
				args1.Add("time", 12);
				args1.Add("easeType", iTween.EaseType.linear);
				args1.Add("loopType", "loop");
				iTween.RotateBy (availableLight, args1);

				prizeShowing = true;
			}
		}


		/// <summary>
		/// prizeShowing stays true, so DisplayPrizeAnim does nothing again until something clears
		/// that public flag.
		/// </summary>
		public void StopPrizeAnim()
		{
			iTween.Stop (prizeBtn);
			iTween.Stop (availableLight);
			availableLight.SetActive (false);
		}

		public void SetChapter()
		{
		}

		public void SetLevel(int level)
		{
			levelLabel.text = "Level " + level.ToString();
		}

		public void SetCoin(int coin)
		{
			coinLabel.text = coin.ToString();
		}

		public void SettingBtnClicked()
		{
			DialogManager.Instance.ShowDialog("GameSettingDlg");
		}

		public void BuyCoinBtnClicked()
		{
			DialogManager.Instance.ShowDialog("ShopDlg");
		}

		public void PrizeBtnClicked()
		{
			DialogManager.Instance.ShowDialog("PrizeDlg");
		}

		public void ShuffleBtnClicked()
		{
			Pan.Instance.Shuffle();
		}

		public void SuperSaleBtnClicked()
		{
			DialogManager.Instance.ShowDialog("SuperSaleDlg");
		}

		public void AskFriendClicked()
		{
			AskFriend();
		}

		public void RewardVideoBtnClicked()
		{
			ElbeLorAdManager.Instance.ShowRewardVideo();
		}

		public void ThemeBtnClicked()
		{
			GameObject trans =  GameObject.FindGameObjectWithTag("Transition");
			trans.GetComponent<Transition>().PlayFadeOutAnim();

			// The scene loads 0.6 s after the fade-out starts; fromScene is set first so the
			// chapter scene can tell where it came from.
			Timer.Schedule(this, 0.6f, () =>
				{
					GlobalVariables.fromScene = "GameScene";
					SceneManager.LoadScene ("ChapterScene");
				});
		}

        public void HintBtnClicked()
        {
            // The first-hint tutorial gives a hint for free and also clears any discount. It
            // returns early, so the achievement counter of bought hints is skipped.
            if (TutorialManager.Instance != null && TutorialManager.Instance.CheckCurrentTutorial(Tutorial.Phase.FirstHint))
            {
                WordRegion.Instance.ShowHint();
                UserData.Instance.GetService().HintDiscountAmount = 0;
                ShowFreeHint(false);
                TutorialManager.Instance.FinishTutorial();
                return;
            }
            else
            {
                // 提示炸弹使用折扣,记录using hint with discount
                int discount = UserData.Instance.GetService().HintDiscountAmount;
                // The cost uses integer arithmetic and rounds down: a price of 25 with a 30
                // percent discount costs 25 * 70 / 100 = 17 coins.
                if (UserData.Instance.GetService().Coin >= GameConfig.HintPrice * (100 - discount) / 100)
                {
                    UserData.Instance.GetService().Coin -= GameConfig.HintPrice * (100 - discount) / 100;
                    UserData.Instance.GetService().HintUsedCount++;

					Umeng.GA.Use ("hint", 1, GameConfig.HintPrice * (100 - discount) / 100);

                    // Instance is this same manager, so the label shows the new balance straight
                    // away.
                    Instance.coinLabel.text = UserData.Instance.GetService().Coin.ToString();
                    WordRegion.Instance.ShowHint();
                    AchievementManager.Instance.AchievementProgressForward(Constants.TypeHintUsed, 1);
                }
                else
                {
                    Debug.Log("not enough coin");
                    // Too few coins opens the shop instead of giving a hint.
                    DialogManager.Instance.ShowDialog("ShopDlg");
                }
            }
        }

		//
		// UI adjustment related methods
		// 
		public void AdjustUIForBannerAd()
		{
			Debug.Log("Adjust UI for GameScene.");
			float x = prizeBtn.transform.GetComponent<RectTransform>().localPosition.x;
			float z = prizeBtn.transform.GetComponent<RectTransform>().localPosition.z;
			float posY = -540.0f;
			// Compares the width-to-height ratio with 0.5625, the 9:16 shape. Wider screens raise
			// the buttons: at 0.75, posY = -548 + 72 * 1.1875 = -462.5. Exactly 0.5625 gives -476,
			// the same value the first formula reaches there.
			if (1.0f * Screen.width / Screen.height > 0.5625f)
			{
				posY = -548 + 72f * (1 + 1.0f * Screen.width / Screen.height - 0.5625f);
			}
			else if (1.0f * Screen.width / Screen.height < 0.5625f)
			{
				posY = -548.0f;
			}
			else //0.5625f
			{
				posY = -548 + 72f;

			}
            // The prize button and its light sit 4 units above the reward-video button and share
            // the prize button's x and z.
            prizeBtn.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY+ 4f, z);
            availableLight.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY + 4f, z);
			x = rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition.x;
			z = rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition.z;
			rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY, z);
		}

		public void ResetUIForBannerAd()
		{

			float x = prizeBtn.transform.GetComponent<RectTransform>().localPosition.x;
			float z = prizeBtn.transform.GetComponent<RectTransform>().localPosition.z;
			float posY = -540.0f;
			// The non-banner height of -540 is used for all three objects, and the light takes the
			// prize button's x and z.
			prizeBtn.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY, z);
			availableLight.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY, z);
			x = rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition.x;
			z = rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition.z;
			rewardVideoBtn.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, posY, z);
		}

		///
		///Private methods to update UI
		///
		void UpdateVideo()
		{

			// Polled every second from Start, so the button follows ad availability within a
			// second.
			if (ElbeLorAdManager.Instance.IsRewardVideoLoaded () && UserData.Instance.GetService().RewardVideoTutorialFinished && GlobalVariables.IsShowRewardVideoBtn)
			{
				rewardVideoBtn.SetActive(true);
			}
			else
			{
				rewardVideoBtn.SetActive(false);
			}
		}

		void UpdateSuperSale()
		{
			if (SuperSaleManager.IsShowSuperSale())
			{
				superSaleBtn.SetActive(true);
			}
			else
			{
				superSaleBtn.SetActive(false);
				// Polling stops once the sale is over; the remaining-time text below is still
				// updated on this last call.
				CancelInvoke("UpdateSuperSale");
			}

			var dt = new DateTime(UserData.Instance.GetService().SaleStartTimeStamp);
			// The remaining sale time is shown as HH:MM:SS, built from a DateTime made of the
			// remaining ticks; 5400 s shows "01:30:00".
			var remainTS =  dt.AddSeconds(SuperSaleConfig.SuperSaleTime).Ticks - DateTime.Now.Ticks;

			if(remainTS > 0)
			{
				var ct = new DateTime(remainTS);
				remainText.text =  string.Format("{0:D2}", ct.Hour) + ":" + string.Format("{0:D2}", ct.Minute) + ":" + string.Format("{0:D2}", ct.Second);
			}
		}

		 
		///
		/// Daily challenge related stuff.
		/// 

		public void InitProgressBar()
		{
			int collectedButterflyNum = UserData.Instance.GetService().ButterflyNum;
			int collectedBeanNum = UserData.Instance.GetService().BeanNum;

			requiredBeans = new int[3];
			stageObjects = new GameObject[3];
			butterFlyTexts = new Text[3];

			TextButterflyNum.text = string.Empty;
			for (int i = 0; i < stageObjects.Length; i++)
			{
				// Expects children Stage1 to Stage3 under the progress bar, each with a Text
				// child.
				stageObjects[i] = dailyProgressBar.transform.Find("Stage" + (i + 1)).gameObject;
				butterFlyTexts[i] = stageObjects[i].transform.Find("Text").GetComponent<Text>();
                int stageBeanNum = GameLogic.Instance.levelData.Answers.Length;
                // Stages need 30, 50 and 70 percent of the level's answers, rounded down: 10
                // answers give 3, 5 and 7, and 7 answers give 2, 3 and 4.
                int requiredBean = Mathf.FloorToInt(stageBeanNum * (0.3f + 0.2f * i));
				requiredBeans[i] = requiredBean;
	
				butterFlyTexts[i].text = requiredBean.ToString();
                // Each stage marker is placed along a 462-unit bar by its share of the answers; 3
                // of 10 puts it at x = 138.6.
                Vector3 finalPos = new Vector3(1.0f * requiredBean / stageBeanNum * 462, stageObjects[i].transform.localPosition.y);
                stageObjects[i].transform.localPosition = finalPos;
				
			}
			UpdateProgressBar();
		}

		public void UpdateProgressBar()
		{
			bool displayBuneEffect = false;

			int collectedButterflyNum = UserData.Instance.GetService().ButterflyNum;
            int stageBeanNum = GameLogic.Instance.levelData.Answers.Length;

			TextButterflyNum.text = collectedButterflyNum.ToString();

			// Each stage that has been reached shows its Finished mark; a stage hit exactly on
			// this update also gets a punch-scale effect.
			for (int i = stageObjects.Length - 1; i >= 0; i--)
			{
				GameObject finishedGo = dailyProgressBar.transform.Find("Stage"+ (i + 1)).Find("Finished").gameObject;
				if (collectedButterflyNum >= requiredBeans[i])
				{
					finishedGo.SetActive(true);
				}
				if (collectedButterflyNum == requiredBeans[i])
				{
					PunchScale(finishedGo);
				}
			}

			// Reaching a stage exactly selects the butterfly sound instead of the fill sound.
			for (int i = 0; i < requiredBeans.Length; i++)
			{
				if (collectedButterflyNum == requiredBeans[i])
				{
					displayBuneEffect = true;
				}
			}
            // Sound plays only when the bar is about to grow, for example from 0.4 to 0.5 when 5
            // of 10 are collected.
            if (fillImg.fillAmount < 1.0f * collectedButterflyNum / stageBeanNum)
			{
				PlayBarAudio(displayBuneEffect);
			}

			// Coroutines cannot start on an inactive object, so a hidden panel sets the fill
			// directly.
			if (gameObject.activeSelf)
			{
                StartCoroutine(_updateBar(fillImg, fillImg.fillAmount, 1.0f * collectedButterflyNum / stageBeanNum));
			}
			else
			{
				//nofill anim
                fillImg.fillAmount = 1.0f * collectedButterflyNum / stageBeanNum;
			}
		}

		void PunchScale(GameObject go)
		{
			Hashtable args = new Hashtable();
			args.Add("amount", new Vector3(0.24f, 0.24f, 0));
			args.Add("time", 1.6f);
			iTween.PunchScale(go, args);
		}

		void PlayBarAudio(bool playBeanSound)
		{
			if (playBeanSound){
				AudioManager.Instance.PlayAudioEffect("daily_butterfly_played");
			}else{
				AudioManager.Instance.PlayAudioEffect("daily_star_fill");
			}
		}

        IEnumerator _updateBar(Image fillImg, float currFill, float targetFill)
		{
			float t = 0;
            // t grows by five fixed steps' worth of time per physics step, so the lerp finishes in
            // about 0.2 s of game time. A target no more than 0.01 above the starting fill, or
            // below it, leaves the fill unchanged.
            while (targetFill - currFill > 0.01f && t < 1f)
			{
                fillImg.fillAmount = Mathf.Lerp(currFill, targetFill, t);
					
				t += 5 * Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();

			}
            // Snaps to the exact target after the loop, which stops before t reaches 1.
            if (targetFill - currFill > 0.01f)
            {
                fillImg.fillAmount = targetFill;
            }
		}

		
		/// <summary>
		/// 开关所有的button的监听事件，用来控制动画播放阶段的sceneUI的交互.
		/// </summary>
		/// <param name="isEnable"></param>
		public void ToggleAllBtnClickEvents(bool isEnable)
		{
			for (int i = 0; i < gameSceneButtons.Length; i++)
			{
				// Turning off raycastTarget stops the button's Image from receiving clicks,
				// without changing the Button's interactable state.
				gameSceneButtons[i].GetComponent<Image>().raycastTarget = isEnable;
			}
		}


		/// <summary>
		/// 开关选定name的button的监听事件，用来控制游戏进度
		/// </summary>
		/// <param name="name"></param>
		/// <param name="isEnable"></param>
		public void ToggleSelectBtnClickEvents(string name, bool isEnable)
		{
			for (int i = 0; i < gameSceneButtons.Length; i++)
			{
				// Matches by GameObject name, so every cached button with that name is affected.
				if (gameSceneButtons[i].gameObject.name == name)
				{
					gameSceneButtons[i].GetComponent<Image>().raycastTarget = isEnable;
				}
			}
		}


		public void ShowFreeHint(bool isShow)
		{
			if (isShow)
			{

				// The free-hint sprite replaces the normal one, SetNativeSize resizes the button
				// to it, and the button's children are hidden while the hint is free.
				hintBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Tutorial/BtnFreeHint");
				hintBtn.GetComponent<Image>().SetNativeSize();
				for (int i = 0; i < hintBtn.transform.childCount; i++)
				{
					hintBtn.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			else
			{
				hintBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/GameScene/BtnHint");
				hintBtn.GetComponent<Image>().SetNativeSize();
				for (int i = 0; i < hintBtn.transform.childCount; i++)
				{
					hintBtn.transform.GetChild(i).gameObject.SetActive(true);
				}
			}

		}
			

        public void ShowButtons()
        {
            // Only direct children of the panel are scaled back to full size over 0.5 s; the
            // "Hint" button is reactivated first because HideButtons deactivates it.
            foreach(Transform child in transform)
            {
                GameObject probe = child.gameObject;
                if( probe.name == "Hint")
                {
                    probe.SetActive(true);
                }
                iTween.ScaleTo(probe, new Vector3(1.0f, 1.0f, 1.0f), 0.5f);
            }
        }

        public void HideButtons()
        {
            foreach(Transform child in transform)
            {
                GameObject probe = child.gameObject;
                if( probe.name == "Hint")
                {
                    // Deactivation waits 0.5 s so the shrink tween can finish first.
                    Timer.Schedule(this, 0.5f, () =>
                        {
                        probe.SetActive(false);
                        });
                }
                // The "GetCoin" button stays visible while coins are flying, after a chapter win,
                // or in a daily challenge.
                if ((GlobalVariables.CoinFlying  
					 || GlobalVariables.Wintype == "Chapter" 
					 || GlobalVariables.GameType == Constants.DailyChallenge) 
					&& probe.name == "GetCoin")
				{
					continue;

				}
                
					iTween.ScaleTo(probe, Vector3.zero, 0.5f);
				
            }
        }
	}
}
