/*
 * Runs the daily roulette. Awake builds one slice per configured reward, a Spin click draws a
 * weighted reward and turns the wheel to it, and once the wheel stops the other slices fade while
 * the drawn one moves forward. The same button is then renamed Claim, and a second click pays out.
 * A coin reward waits for CoinFlyComplete before ShowCoinCallBack closes and rebuilds the dialog,
 * while a hint discount is stored and the dialog closes at once. rewardIndex carries the drawn
 * reward from the spin to the fade, the texts and the claim.
 */
#pragma warning disable 0649

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Conf;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class DailySpinDlg : Dialog
	{
		#region variables

		public GameObject roulette;
		public GameObject rouletteBg;
		public GameObject button;
		public GameObject pointer;
		public GameObject bgLight;
		public GameObject mask;
		public GameObject close;
		public GameObject congrats;
		public GameObject info;
		public Text[] rewardNum;

		UnityAction eventListener;

		int rewardIndex;

		static DailySpinDlg instance;
		#endregion

		#region properties

		#endregion

		#region public methods

		public static DailySpinDlg Instance { get { return instance; } }

		#endregion

		#region life cycle

		protected override void Awake()
		{
			rewardIndex = 0;
			base.Awake();

			instance = this;

			eventListener = ShowCoinCallBack;
			// The listener is added here rather than in Show, so it lasts as long as the object
			// and OnDestroy removes it.
			EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);

			Functions.Instance.LoopRotate(bgLight, 24.0f);

			InitRewards();
		}

		private void InitRewards()
		{
			for (int i = 0; i < DailySpinConfig.Rewards.Length; ++i)
			{
				int index = DailySpinConfig.Rewards[i]["index"];
				// Each slice is named index + 1 so that _ShowReward and the claim branch can find
				// the drawn slice by name.
				GameObject rewardSlice = Instantiate(Resources.Load("Prefabs/UI/Widgets/RouletteRewardItem")) as GameObject;
				rewardSlice.transform.SetParent(roulette.transform, false);
				rewardSlice.transform.localPosition = DailySpinConfig.RoulettePos[index];
				Quaternion rotation = new Quaternion();
				// A slice is turned by minus its angle and Spin turns the wheel by plus that
				// angle, so the drawn slice ends on a whole turn: for angle 90, 270 + (90 - 1800)
				// = -1440, four full turns back.
				rotation.eulerAngles = new Vector3(0, 0, 360 - DailySpinConfig.RouletteRads[index]);
				rewardSlice.transform.localRotation = rotation;

				rewardSlice.name = (index + 1).ToString();

				GameObject coin = rewardSlice.transform.Find("Coin").gameObject;
				GameObject hint = rewardSlice.transform.Find("Hint").gameObject;

				if (DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardCoin)
				{
					coin.gameObject.SetActive(true);
					hint.gameObject.SetActive(false);
					Text rewardCoinText = (coin.transform.Find("CoinRewardNum").GetComponent<Text>());
					rewardCoinText.text = "x" + DailySpinConfig.Rewards[i]["num"];
				}
				else
				{
					coin.gameObject.SetActive(false);
					hint.gameObject.SetActive(true);
					Text discountNum = (hint.transform.Find("HintImage").Find("DiscountNum").GetComponent<Text>());
					// Shows the discounted hint price, with num as the percentage off: num 20 and
					// a HintPrice of 50 give 80 / 100 × 50 = 40.
					discountNum.text = ((100 - DailySpinConfig.Rewards[i]["num"]) / 100f * GameConfig.HintPrice).ToString();
				}
			}
		}

		public void BtnClicked()
		{
			if (button.name == "Spin")
			{
				int sum = 0;
				int weight = 0;
				float rad = 0;

				AudioManager.Instance.PlayAudioEffect("daily_bonus");

				Dictionary<string, int>[] selectedRewards;

				// Below level 50 only coin rewards can be drawn.
				if (UserData.Instance.GetService().Level < 50)
				{
					var selectedRewardList = new List<Dictionary<string, int>>();

					for (int i = 0; i < DailySpinConfig.Rewards.Length; ++i)
					{
						if (DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardCoin)
							selectedRewardList.Add(DailySpinConfig.Rewards[i]);
					}

					selectedRewards = selectedRewardList.ToArray();
				}
				else
				{
					if (UserData.Instance.GetService().HintDiscountAmount != 0)
					{
						Debug.Log("Current discount is: " + UserData.Instance.GetService().HintDiscountAmount);
						var selectedRewardList = new List<Dictionary<string, int>>();

						for (int i = 0; i < DailySpinConfig.Rewards.Length; ++i)
						{
							// && binds tighter than ||, so this keeps every coin reward plus only
							// the discount rewards equal to the discount already running.
							if (DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardHintDiscount &&
							   DailySpinConfig.Rewards[i]["num"] == UserData.Instance.GetService().HintDiscountAmount ||
							   DailySpinConfig.Rewards[i]["type"] == DailySpinConfig.SpinRewardCoin)
								selectedRewardList.Add(DailySpinConfig.Rewards[i]);
						}

						selectedRewards = selectedRewardList.ToArray();
					}
					else
						selectedRewards = DailySpinConfig.Rewards;

				}


				for (int i = 0; i < selectedRewards.Length; ++i)
				{
					weight += selectedRewards[i]["weight"];
				}

				// Random.Range with ints excludes its maximum, so the seed runs from 1 to weight
				// inclusive.
				var seed = UnityEngine.Random.Range(1, weight + 1);

				// Each reward owns the seed range (preSum, sum]. With weights 10, 30, 60 and seed
				// 35, the first covers 1–10 and the second 11–40, so the second is drawn. If the
				// list is empty nothing matches, rad stays 0 and rewardIndex keeps its previous
				// value.
				for (int i = 0; i < selectedRewards.Length; ++i)
				{
					int preSum = sum;
					sum = sum + selectedRewards[i]["weight"];
					if (seed > preSum && seed <= sum)
					{

						// rewardIndex is the reward's configured index, but the later steps read
						// DailySpinConfig.Rewards[rewardIndex], so each entry's index must equal
						// its position in Rewards.
						rewardIndex = selectedRewards[i]["index"];
						rad = DailySpinConfig.RouletteRads[rewardIndex];
						Debug.Log("The reward type is: " + selectedRewards[i]["type"] + " ,reward amount is:" + selectedRewards[i]["num"] + " ,reward weight is: " + selectedRewards[i]["weight"]);
						sum = 0;
						break;
					}
				}

				Spin(rad);

			}
			else
			{
				// The buttons are disabled first so the claim cannot run twice while coins fly or
				// the dialog closes.
				ToggleButtonClick(false);
				if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin)
				{
					// The slice is looked up under the roulette's parent because _ShowReward moved
					// the drawn slice there.
					TopCanvasManager.Instance.ShowRewardCoin(roulette.transform.parent.Find((rewardIndex + 1).ToString()).Find("Coin").Find("CoinImage").position, // source
															 Functions.Instance.GetCurrentCoinImage().transform.position, // target
															 0,
															 DailySpinConfig.Rewards[rewardIndex]["num"],
															 3);
					UserData.Instance.GetService().Spinned = true;
					UserData.Instance.Save();
					MainSceneUIManager.Instance.ShowHideSpin();
				}
				else
				{
					// The discount start is stamped with the current ticks, and HintDiscountTime
					// and HintDiscountDuration are both increased by the constant rather than set.
					UserData.Instance.GetService().HintDiscountInitTime = System.DateTime.Now.Ticks;
					UserData.Instance.GetService().HintDiscountTime += Constants.HintDiscountDuration;
					UserData.Instance.GetService().HintDiscountDuration += Constants.HintDiscountDuration;
					UserData.Instance.GetService().HintDiscountAmount = DailySpinConfig.Rewards[rewardIndex]["num"];
					UserData.Instance.GetService().Spinned = true;
					UserData.Instance.Save();
					MainSceneUIManager.Instance.ShowHideSpin();
					// A discount needs no coin flight, so the dialog closes here instead of in
					// ShowCoinCallBack.
					Close();
					ShowInviteFriendDlg();
				}
			}
		}

		void ShowInviteFriendDlg()
		{
			// Range(1, 3) yields 1 or 2, so the invite dialog is offered on about one call in two,
			// and only when the player is logged in to Facebook, in MainScene and with invitable
			// friends.
			int randomValue = UnityEngine.Random.Range(1, 3);

			if (FacebookUtilities.Instance != null &&
				FacebookUtilities.Instance.CheckFacebookLogin() &&
				randomValue == 1)
			{
				if (SceneManager.GetActiveScene().name == "MainScene" && FacebookUtilities.Instance.invitableFriendsData.Count > 0)
				{
					DialogManager.Instance.ShowDialog("InviteFriendsDlg");
				}
			}
		}
		void ShowReward()
		{
			StartCoroutine(_ShowReward());
			if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin)
				AudioManager.Instance.PlayAudioEffect("daily_coinreward");
			else
				AudioManager.Instance.PlayAudioEffect("daily_discount");
		}

		IEnumerator _ShowReward()
		{
			float time = 0.0f;
			Color32 orangeColor = roulette.GetComponent<Image>().color;
			Image[] roulettSlice = roulette.GetComponentsInChildren<Image>();
			Text[] roulettSliceText = roulette.GetComponentsInChildren<Text>();

			// time grows by twice the fixed step each physics tick and Color.Lerp clamps at 1, so
			// the loop ends when alpha reaches 0, after 1 / (2 × fixedDeltaTime) ticks. At a 0.02
			// step that is 25 ticks, or half a second.
			while (roulette.GetComponent<Image>().color.a > 0.0f)
			{
				roulette.GetComponent<Image>().color = Color.Lerp(orangeColor, new Color32(255, 255, 255, 0), time);
				rouletteBg.GetComponent<Image>().color = Color.Lerp(orangeColor, new Color32(255, 255, 255, 0), time);
				pointer.GetComponent<Image>().color = Color.Lerp(orangeColor, new Color32(255, 255, 255, 0), time);

				for (int i = 0; i < roulettSlice.Length; ++i)
				{
					// Images sit two levels below their slice, so the grandparent's name tells the
					// drawn slice apart from the rest.
					if (roulettSlice[i].gameObject.transform.parent.parent.name != (rewardIndex + 1).ToString())
					{
						roulettSlice[i].color = Color.Lerp(orangeColor, new Color32(255, 255, 255, 0), time);
					}
					else
					{
						roulettSlice[i].gameObject.transform.parent.GetChild(1).gameObject.SetActive(false);
						// Moving the drawn slice under the roulette's parent, with its world
						// position kept, lifts it out of the fading wheel. Making it the last
						// sibling draws it on top, and the tweens then turn it upright and move it
						// up.
						roulettSlice[i].gameObject.transform.parent.parent.SetParent(roulette.transform.parent, true);
						roulettSlice[i].gameObject.transform.parent.parent.SetAsLastSibling();

						iTween.RotateTo(roulettSlice[i].gameObject, new Vector3(0, 0, 0), 0.2f);
						iTween.MoveTo(roulettSlice[i].gameObject, new Vector3(0, 0.7f, 0), 0.7f);
						iTween.ScaleTo(roulettSlice[i].gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.7f);


					}
				}

				for (int i = 0; i < roulettSliceText.Length; ++i)
				{
					// A coin amount sits two levels below its slice and a discount amount three, so
					// the slice object is the grandparent or the great-grandparent.
					if (roulettSliceText[i].transform.parent.parent.gameObject.name != (rewardIndex + 1).ToString() &&
						roulettSliceText[i].transform.parent.parent.parent.gameObject.name != (rewardIndex + 1).ToString())
						roulettSliceText[i].color = Color.Lerp(orangeColor, new Color32(255, 255, 255, 0), time);
				}
				time += 2.0f * Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			bgLight.SetActive(true);
			congrats.SetActive(true);
			if (DailySpinConfig.Rewards[rewardIndex]["type"] == DailySpinConfig.SpinRewardCoin)
				info.GetComponent<Text>().text = "You have earned " + DailySpinConfig.Rewards[rewardIndex]["num"] + " coins.";
			else
				info.GetComponent<Text>().text = "You can use hint by " + DailySpinConfig.Rewards[rewardIndex]["num"] + "% off for an hour.";

			info.SetActive(true);
			ChangeBtnName();
			AudioManager.Instance.PlayAudioEffect("show_reward");
		}

		void Spin(float rad)
		{

			Hashtable ht = new Hashtable();
			ht.Add("time", 5.0f);
			ht.Add("easeType", iTween.EaseType.easeOutQuad);
			// The wheel turns five full turns back plus rad, easing out over five seconds. On
			// completion iTween calls FadeOut on this object, which waits 0.8 s before ShowReward.
			ht.Add("rotation", new Vector3(0, 0, rad - (5 * 360)));
			ht.Add("oncomplete", "FadeOut");
			ht.Add("oncompleteparams", "end");
			ht.Add("oncompletetarget", gameObject);
			ToggleButtonClick(false);
			iTween.RotateTo(roulette, ht);

		}
		void FadeOut()
		{
			Invoke("ShowReward", 0.8f);
		}

		void ChangeBtnName()
		{
			// BtnClicked tests button.name, so renaming it to Claim sends the next click to the
			// payout branch, and the close button now claims too.
			button.name = "Claim";
			button.GetComponentInChildren<Text>().text = "Claim";
			close.GetComponent<Button>().onClick.AddListener(() => BtnClicked());
			ToggleButtonClick(true);
		}

		void ShowCoinCallBack()
		{
			// Only this dialog's own claim, which sets Spinned as its coins start flying, ends it.
			if (gameObject.activeSelf && UserData.Instance.GetService().Spinned)
			{
				ShowInviteFriendDlg();
				Functions.Instance.RecreateDailySpinDlg();
				Close();
			}
		}

		public void CloseBtnClicked()
		{
			Functions.Instance.RecreateDailySpinDlg();
			Close();
			ToggleButtonClick(false);
			ShowInviteFriendDlg();
		}

		void ToggleButtonClick(bool isEnable)
		{
			close.GetComponent<Button>().interactable = isEnable;
			button.GetComponent<Button>().interactable = isEnable;
		}

		private void OnEnable()
		{
			// Each activation re-enables both buttons, undoing ToggleButtonClick(false) from the
			// last spin or claim.
			ToggleButtonClick(true);
		}

		void Update()
		{

		}

		#endregion

		#region private methods


		#endregion

		#region callbacks

		void OnDestroy()
		{
			EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
		}
		#endregion

	}
}
