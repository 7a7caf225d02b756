/*
 * Grants a come-back coin reward that is looked up by GlobalVariables.RewardRecallDay. Show fills
 * in the amount and subscribes to the coin-fly-complete event. Pressing OK disables both buttons
 * and starts the coin animation toward the current coin icon. When that animation ends, the dialog
 * hides after 0.6 seconds and opens the next queued dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class WelcomeBackDlg : Dialog
	{
		private static WelcomeBackDlg instance = null;
		public GameObject CoinImg;
		public GameObject bgLight;
		public GameObject btnOk;
		public GameObject btnClose;
		public Text coinNum;
		/// <summary>
		/// A single delegate instance is stored here so that StopListening in Close removes the
		/// same handler that Show added.
		/// </summary>
		private UnityAction coinFly;

		public static WelcomeBackDlg Instance
		{
			get
			{
				return instance;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			instance = this;
			coinFly = new UnityAction (CoinFlyEnd);
			Functions.Instance.LoopRotate (bgLight, 24f);
		}
		
		public void BtnOkClicked ()
		{
			// The buttons stay unclickable while the coins fly, so a second press cannot start
			// another animation.
			ToggleBtnClick (false);
			int rewardCoin = RemindRewardConfig.RewardInfo [GlobalVariables.RewardRecallDay];
			TopCanvasManager.Instance.ShowRewardCoin (CoinImg.transform.position, Functions.Instance.GetCurrentCoinImage ().transform.position, 0.2f, rewardCoin, 3);
		}

		public override void Show ()
		{
			Debug.Log ("show WelcomeBackDlg");
			// If there is no reward entry for this day, the dialog does not show at all and does
			// not subscribe.
			if (!RemindRewardConfig.RewardInfo.ContainsKey(GlobalVariables.RewardRecallDay)) {
				return;
			}
			base.Show ();
			coinNum.text = "+" + RemindRewardConfig.RewardInfo[GlobalVariables.RewardRecallDay].ToString();
			ToggleBtnClick (true);
			EventManager.Instance.StartListening (Constants.CoinFlyComplete, coinFly);
		}

		public override void Close ()
		{
			base.Close ();
			EventManager.Instance.StopListening (Constants.CoinFlyComplete, coinFly);
		}

		private void CoinFlyEnd ()
		{
			// The event can arrive while this dialog is inactive, and only an active dialog reacts
			// to it.
			if (this.gameObject.activeSelf) {
				Timer.Schedule(this, 0.6f, () => {
					Hide ();
					if (GlobalVariables.DialogOpenList.Count > 0) {
						DialogManager.Instance.ShowDialog (GlobalVariables.DialogOpenList.Dequeue ());
					}
				});
			}
		}

		public void ToggleBtnClick (bool isEnable)
		{
			btnOk.GetComponent<Image> ().raycastTarget = isEnable;
			btnClose.GetComponent<Image> ().raycastTarget = isEnable;
		}
	}
}
