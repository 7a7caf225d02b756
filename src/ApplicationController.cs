using ElbeLor.Pelnoro.Core;

/// <summary>
/// The scenes' pause and quit: the player's data is saved and the reminders registered while the
/// game is away, and cleared on return. A return from the desktop shows an interstitial; a return
/// from an ad or the store page (ResumeFromDesktop set false before leaving) does not.
/// </summary>
public static class ApplicationController
{
	public static void ProcessApplicationPause(bool isPause)
	{
		if (isPause)
		{
			Leave();
		}
		else
		{
			bool fromDesktop = GlobalVariables.ResumeFromDesktop;
			GlobalVariables.ResumeFromDesktop = true;
			NotificationManager.ClearNotifications();
			if (fromDesktop)
			{
				ElbeLorAdManager.Instance.ShowInterstitial();
			}
		}
	}

	public static void ProcessApplicationQuit()
	{
		Leave();
	}

	static void Leave()
	{
		UserData.Instance.Save();
		if (UserData.Instance.GetService().NotificationEnabled)
		{
			NotificationManager.ClearNotifications();
			NotificationManager.RegisterNotifications();
		}
	}
}
