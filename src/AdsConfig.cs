/// <summary>
/// The game's ad placement ids (global: FacebookAdManager reaches no Conf namespace).
/// </summary>
public static class AdsConfig
{
	public const string FacebookBannerID = "pelnoro_banner";
	public const string FacebookInterstitialID = "pelnoro_interstitial";
	public const string FacebookRewardVideoID = "pelnoro_reward_video";
}
