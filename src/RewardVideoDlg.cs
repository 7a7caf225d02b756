using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// Offered when the shop closes: watch a reward video for coins, or close.
/// </summary>
public class RewardVideoDlg : Dialog
{
	public Text rewardText;

	public override void Show ()
	{
		base.Show ();
		rewardText.text = GameConfig.RewardVideoCoinMin + "-" + GameConfig.RewardVideoCoinMax;
	}

	public void BtnWatchClicked ()
	{
		Close ();
		ElbeLorAdManager.Instance.ShowRewardVideo ();
	}

	public void BtnCloseClicked ()
	{
		Close ();
	}
}
