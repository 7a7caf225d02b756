/*
 * Shows how many extra words the player has found against the number ExtraWordConfig requires for
 * the next prize, and lets the prize be claimed once that number is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
	/// <summary>
	/// Extra-word progress towards the next prize; once LevelExtraWordFound reaches the required
	/// number the prize can be claimed for coins.
	/// </summary>
	public class PrizeDlg : Dialog
	{
		private const int RewardCoin = 25;

		public Text progressText;
		public Image progressFill;
		public GameObject btnClaim;

		public override void Show()
		{
			base.Show();
			UpdateProgress();
		}

		void UpdateProgress()
		{
			UserDataStruct data = UserData.Instance.GetService();
			int required = ExtraWordConfig.GetRequiredWord(data.ExtraWordRewardedLevel);
			// The display caps found at required: with 7 found of 5, the text reads 5/5, the bar
			// is full and claim is enabled.
			progressText.text = Mathf.Min(data.LevelExtraWordFound, required) + "/" + required;
			progressFill.fillAmount = Mathf.Min(1f, 1f * data.LevelExtraWordFound / required);
			btnClaim.GetComponent<Button>().interactable = data.LevelExtraWordFound >= required;
		}

		public void BtnClaimClicked()
		{
			UserDataStruct data = UserData.Instance.GetService();
			int required = ExtraWordConfig.GetRequiredWord(data.ExtraWordRewardedLevel);
			// Found words beyond the requirement count towards the next prize.
			data.LevelExtraWordFound -= required;
			data.ExtraWordRewardedLevel++;
			// ExtraWordLevel is raised so it never lags behind ExtraWordRewardedLevel.
			if (data.ExtraWordLevel < data.ExtraWordRewardedLevel)
			{
				data.ExtraWordLevel = data.ExtraWordRewardedLevel;
			}
			GameSceneUIManager.Instance.StopPrizeAnim();
			GameSceneUIManager.Instance.prizeShowing = false;
			GameSceneUIManager.Instance.prizeBtn.transform.localScale = Vector3.one;
			TopCanvasManager.Instance.ShowRewardCoin(btnClaim.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0f, RewardCoin, 3);
			UserData.Instance.Save();
			// Refreshing shows the next prize: if the carried-over count falls short of the new
			// requirement, claim turns off again.
			UpdateProgress();
		}

		public void BtnCloseClicked()
		{
			Close();
		}
	}
}
