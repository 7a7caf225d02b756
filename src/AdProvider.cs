/// <summary>
/// The ad networks; their names are the keys of ElbeLorAdManager's weights.
/// </summary>
public enum AdProvider
{
	Admob,
	AppLovin,
	Facebook,
	AdColony,
	UnityAds,
	ChartBoost
}
