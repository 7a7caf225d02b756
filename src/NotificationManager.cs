using System;
using LocalNotifications;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// The reminders sent while the player is away: one for each day of RemindRewardConfig, saying
/// what coins that day's return earns.
/// </summary>
public static class NotificationManager
{
	public static void RegisterForNotification()
	{
		LocalNotificationService.RequestAuthorization();
	}

	public static void UnregisterAllNotifications()
	{
		LocalNotificationService.CancelAll();
	}

	public static void ClearNotifications()
	{
		LocalNotificationService.CancelAll();
	}

	public static void RegisterNotifications()
	{
		foreach (var reward in RemindRewardConfig.RewardInfo)
		{
			LocalNotification notification = new LocalNotification();
			notification.Title = "Pelnoro";
			notification.Body = "Come back and collect " + reward.Value + " coins!";
			notification.FireTime = DateTime.Now.AddDays(reward.Key);
			LocalNotificationService.Schedule(notification);
		}
	}

	/// <summary>
	/// The longest reward day that leaveDay days away reaches, 0 for none.
	/// </summary>
	public static int GetNotificationRewardDay(int leaveDay)
	{
		int day = 0;
		foreach (var reward in RemindRewardConfig.RewardInfo)
		{
			if (reward.Key <= leaveDay && reward.Key > day)
			{
				day = reward.Key;
			}
		}
		return day;
	}
}
