using UnityEngine;
using Prime31;
using System;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {

	bool m_isTokenSent = false;
	string regDeviceID = null;
	
	public enum PushTypes
	{
		eEnergyPush		= 101,
		ePaywallPush	= 102,
		eContestStartPush	= 103
	}

	[System.Runtime.InteropServices.DllImport ("__Internal", EntryPoint = "_registerUserNotificationSettings")]
	private static extern void _registerUserNotificationSettings();
	
	void Awake()
	{
		registerForGCM();
	}
	
	public bool isNotificationsEnabled()
	{
		bool isEnabled =  false;
#if UNITY_IPHONE
		isEnabled = SPNotificationServices.isNotificationsEnabled();
#endif

		return isEnabled;
	}
	
	public void registerUserNotificationSettings()
	{
		_registerUserNotificationSettings();
	}

	void Start() 
	{
		m_isTokenSent = false;
#if UNITY_ANDROID
		Prime31.GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceived;
		Prime31.GoogleCloudMessagingManager.registrationSucceededEvent += delegate(string regId) {
			DebugUtility.Log("registration successful " + regId);
			
			regDeviceID = regId;
		};

        Prime31.GoogleCloudMessaging.cancelAll();

#endif
	}

	void Update() 
	{
		if(m_isTokenSent == false) 
		{
			registerForGCM();
			if(regDeviceID != null)
			{
				DebugUtility.Log("NotificationManager: Got Device Token");

				AutoSingletonManager<PRServerManager>.Instance.APNSDeviceToken(regDeviceID,delegate(ServerResponse response) 
				{
					if(response.m_status == eResponseStatus.Success)
					{
						DebugUtility.Log("NotificationManager: Device Token Send Success");
					}
					else
					{
						DebugUtility.Log("NotificationManager: Device Token Send Failed");
					}
				});
				
					m_isTokenSent = true;
			}	
		}
		

	}

	void registerForGCM()
	{
#if UNITY_ANDROID
		Prime31.GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
#endif
	}

	void checkForNotifications()
	{
		DebugUtility.Log("push notification check running");
#if UNITY_ANDROID
		Prime31.GoogleCloudMessaging.checkForNotifications();
#endif
	}
	
	void unRegisterWithGCM()
	{
#if UNITY_ANDROID
		Prime31.GoogleCloudMessaging.unRegister();
#endif
	}
	
	
	public void notificationReceived( Dictionary<string,object> dict )
	{
		 Debug.Log("push notification received prime31");
		foreach( KeyValuePair<string,object> entry in dict )
		{
			DebugUtility.Log( string.Format( "Key: {0} Value: {1}", entry.Key, entry.Value.ToString() ) );
		}
		
		if(dict.ContainsKey("notifyId") && Convert.ToInt16(dict["notifyId"]) != 0)
		{
			openNotificationRequiredUI();
		}
	}



	void cancelAllNotification()
	{
#if UNITY_ANDROID
		Prime31.GoogleCloudMessaging.cancelAll();
#endif
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus == false)
		{
			checkForNotifications();
		}
	}
	
	void openNotificationRequiredUI()
	{
	}
}
