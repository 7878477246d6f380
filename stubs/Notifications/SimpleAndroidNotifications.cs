// Stand-in for the Simple Android Notifications plugin (Assets.SimpleAndroidNotifications):
// a notification scheduled is recorded and logged (title, message, delay); CancelAll clears the
// ones pending.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon
	{
		Coin,
		Clock
	}

	public enum NotificationExecuteMode
	{
		Inexact
	}

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public int[] Vibration;
		public bool Light;
		public int LightOnMs;
		public int LightOffMs;
		public Color LightColor;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
		public NotificationExecuteMode ExecuteMode;
		public string CallbackData;
	}

	public static class NotificationIdHandler
	{
		static int lastId;

		public static int GetNotificationId()
		{
			return ++lastId;
		}
	}

	public static class NotificationManager
	{
		// Test-facing records: the notifications waiting now, and every one ever scheduled.
		public static readonly List<NotificationParams> Pending = new List<NotificationParams>();
		public static readonly List<NotificationParams> Sent = new List<NotificationParams>();

		public static void SendCustom(NotificationParams notificationParams)
		{
			Pending.Add(notificationParams);
			Sent.Add(notificationParams);
			Debug.Log("Notification stand-in: \"" + notificationParams.Title + "\" / \"" + notificationParams.Message
				+ "\" in " + notificationParams.Delay);
		}

		public static void CancelAll()
		{
			Pending.Clear();
		}
	}
}
