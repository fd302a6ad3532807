// Stand-in for the game's Android local-notification plug-in
// (Java class com.ZaldaLia.KayKay.AndroidLocalNotification.UnityNotificationManager): there is no device
// to show them, so it keeps the notifications set and not yet cancelled, by id.
using System.Collections.Generic;

namespace com.ZaldaLia.KayKay.AndroidLocalNotification
{
	public static class UnityNotificationManager
	{
		public class Notification
		{
			public int id;
			public long delayMs;
			public string title, message, ticker, bigIcon, smallIcon, activity;
			public int sound, vibrate, lights, color, executeMode;
		}

		static UnityNotificationManager() { UnityEngine.EngineHost.Resetting += () => { Scheduled.Clear(); LaunchedFromId = 0; }; }

		/// <summary>The notifications set and not cancelled, by id.</summary>
		public static readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();
		/// <summary>The id of the notification the app was opened from (0: none).</summary>
		public static int LaunchedFromId;

		public static void SetNotification(int id, long delayMs, string title, string message, string ticker, int sound, int vibrate, int lights, string bigIcon, string smallIcon, int color, int executeMode, string activity)
		{
			Scheduled[id] = new Notification {
				id = id, delayMs = delayMs, title = title, message = message, ticker = ticker, sound = sound, vibrate = vibrate,
				lights = lights, bigIcon = bigIcon, smallIcon = smallIcon, color = color, executeMode = executeMode, activity = activity
			};
		}

		public static void CancelNotification(int id) { Scheduled.Remove(id); }
		public static int getLocalNotificationID() { return LaunchedFromId; }
		public static void clearLocalNotificationID() { LaunchedFromId = 0; }
	}
}
