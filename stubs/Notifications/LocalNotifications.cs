// Stand-in for the phone's local notifications (the operating system's notification service is not available here).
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
				Scheduled.Add(notification);
			}
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
		}
	}
}
