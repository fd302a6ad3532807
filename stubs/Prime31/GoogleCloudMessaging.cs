// Stand-in for Prime31's Google Cloud Messaging plug-in (GoogleCloudMessaging, GoogleCloudMessagingManager):
// there is no GCM here. register answers a registration id next frame; a push the host delivers is raised
// by notificationReceivedEvent next frame (or at checkForNotifications), unless cancelAll dismisses it first.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleCloudMessagingManager
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;

		internal static void NotificationReceived(Dictionary<string, object> data) { if (notificationReceivedEvent != null) notificationReceivedEvent(data); }
		internal static void RegistrationSucceeded(string id) { if (registrationSucceededEvent != null) registrationSucceededEvent(id); }
	}

	public static class GoogleCloudMessaging
	{
		static readonly List<Dictionary<string, object>> s_Pending = new List<Dictionary<string, object>>();

		/// <summary>The device's registration id (null until register is called, and after unRegister).</summary>
		public static string RegistrationId;

		static GoogleCloudMessaging()
		{
			EngineHost.Resetting += () => {
				RegistrationId = null;
				s_Pending.Clear();
			};
		}

		/// <summary>Delivers a push with its data, as GCM would.</summary>
		public static void DeliverPush(Dictionary<string, object> data)
		{
			s_Pending.Add(data);
			EngineHost.NextFrame(checkForNotifications);
		}

		public static void register(string gcmSenderId)
		{
			if (RegistrationId == null) RegistrationId = "APA91b" + Guid.NewGuid().ToString("N");
			string id = RegistrationId;
			EngineHost.NextFrame(() => GoogleCloudMessagingManager.RegistrationSucceeded(id));
		}

		public static void unRegister() { RegistrationId = null; }

		public static void checkForNotifications()
		{
			List<Dictionary<string, object>> pushes = new List<Dictionary<string, object>>(s_Pending);
			s_Pending.Clear();
			foreach (Dictionary<string, object> data in pushes) GoogleCloudMessagingManager.NotificationReceived(data);
		}

		public static void cancelAll() { s_Pending.Clear(); }
	}
}
