using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// One ad network behind ElbeLorAdManager: loads and shows its banner, interstitial and reward video.
/// </summary>
public abstract class BaseAdManager : MonoBehaviour
{
	public abstract void RequestBanner ();
	public abstract void RequestInterstitial ();
	public abstract void RequestRewardVideo ();
	public abstract void ShowBanner ();
	public abstract void HideBanner ();
	public abstract void DestroyBanner ();
	public abstract void ShowInterstitial ();
	public abstract void ShowRewardVideo ();
	public abstract bool IsBannerLoaded ();
	public abstract bool IsInterstitialLoaded ();
	public abstract bool IsRewardVideoLoaded ();

	/// <summary>
	/// A finished reward video pays RewardVideoCoinMin to RewardVideoCoinMax coins; they are saved at
	/// once, then shown and flown to the coin label.
	/// </summary>
	protected void GiveVideoReward ()
	{
		int coins = Random.Range (GameConfig.RewardVideoCoinMin, GameConfig.RewardVideoCoinMax + 1);
		UserData.Instance.GetService ().Coin += coins;
		UserData.Instance.Save ();
		InfoDlg.Instance.Show ("Reward", "You got " + coins + " coins!", true);
		TopCanvasManager.Instance.ShowRewardCoin (InfoDlg.Instance.coinImg.transform.position,
			Functions.Instance.GetCurrentCoinImage ().transform.position, 0, 0, 3);
	}
}
