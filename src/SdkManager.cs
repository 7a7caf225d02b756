using Facebook.Unity;

/// <summary>
/// Starts the outside services at launch: remote config (defaults, then a fetch), and Facebook
/// with its app-event analytics.
/// </summary>
public static class SdkManager
{
	public static void InitSDK()
	{
		RemoteConfigManager.Init();
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			FB.Init(OnFacebookInit);
		}
	}

	static void OnFacebookInit()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
	}
}
