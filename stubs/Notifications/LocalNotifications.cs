// Stand-in for the phone's local notifications (the operating system's notification service is not available here):
// what is scheduled or cleared is written to the log and recorded in Scheduled.
using System;
using System.Collections.Generic;

namespace LocalNotifications
{
	public class LocalNotification
	{
		public string Title;
		public string Body;
		public DateTime FireTime;
	}

	/// <summary>
	/// Records what is scheduled; the stand-in phone grants permission when asked.
	/// </summary>
	public static class LocalNotificationService
	{
		public static bool Authorized;
		public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

		public static void RequestAuthorization()
		{
			Authorized = true;
		}

		public static void Schedule(LocalNotification notification)
		{
			if (Authorized)
			{
				UnityEngine.Debug.Log("LocalNotification at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm") + ": " + notification.Title + ": " + notification.Body);
				Scheduled.Add(notification);
			}
		}

		public static void CancelAll()
		{
			UnityEngine.Debug.Log("LocalNotifications cleared");
			Scheduled.Clear();
		}
	}
}
