using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class LocalNotificationManager : MonoBehaviour
{
	public enum AndroidLocalNotification {
		eLocalNotificationEnergyFill = 1,
		eLocalNotificationRetentionDay1,
		eLocalNotificationRetentionDay2,
		eLocalNotificationRetentionDay3,
	};

	private static LocalNotificationManager s_globalRef;

	GameObject gameparamsObj;

	string mFullClassName = "com.ZaldaLia.KayKay.AndroidLocalNotification.UnityNotificationManager";
	static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";
	static AndroidJavaObject mNativeLocalNotificationObject;

	void Awake()
	{
		s_globalRef = this;
#if UNITY_ANDROID
		ClearAllLocalNotifications();
#endif
	}

	// Use this for initialization
	void Start()
	{
#if UNITY_ANDROID
		if(mNativeLocalNotificationObject == null)
			mNativeLocalNotificationObject = new AndroidJavaObject(mFullClassName);
#endif
		gameparamsObj = GameObject.FindGameObjectWithTag("gameparams");
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus == true)
		{
			ScheduleLocalNotification();
		}
		else
		{
			ClearAllLocalNotifications();
		}
	}	

	public static LocalNotificationManager SharedInstance()
	{
		if(s_globalRef == null)
		{
			GameObject managerObj = new GameObject("LocalNotificationManager");
			s_globalRef = managerObj.AddComponent<LocalNotificationManager>();
		}
		return s_globalRef;
	}
	
	private void ClearAllLocalNotifications()
	{
		clearAllNotification();
	}
	
	public void ScheduleLocalNotification()
	{
		DebugUtility.Log("scheduling notification");
		ScheduleLocalNotificationForEnergy();
		ScheduleLocalNotificationForRetention();
	}

	public void OnApplicationQuit()
	{
		DebugUtility.Log("scheduling notification");
		ScheduleLocalNotificationForEnergy();
		ScheduleLocalNotificationForRetention();
	}

	public static void ScheduleAndroidLocalNotification(int id, long secondsFromNow, string title, string message)
	{
		LocalNotificationManager.SendNotification(id, secondsFromNow, title, message);
	}

	public static void CancelNotification(int id)
	{
		if(mNativeLocalNotificationObject != null)
			mNativeLocalNotificationObject.CallStatic("CancelNotification", id);
	}
	
	public static void clearAllNotification()
	{
		foreach (int id in Enum.GetValues(typeof(AndroidLocalNotification)))
		{
			LocalNotificationManager.CancelNotification(id);
		}
	}

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor = new Color32(), bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		if(mNativeLocalNotificationObject != null)
			mNativeLocalNotificationObject.CallStatic("SetNotification", id, delay*1000, title, message, message, sound? 1 : 0, vibrate? 1 : 0, lights? 1 : 0, bigIcon, "notify_icon_small", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, 0, mainActivityClassName);
	}

	public static void clearLocalNotificationID()
	{
		if(mNativeLocalNotificationObject != null)
		{
			Debug.Log("Cleared Notification Id : "+ Convert.ToInt16(mNativeLocalNotificationObject.CallStatic<int>("getLocalNotificationID")));
			mNativeLocalNotificationObject.CallStatic("clearLocalNotificationID");
		}
	}

	public static int getLocalNotificationID()
	{
		int localNotificationID = 0;
		if(mNativeLocalNotificationObject != null)
		{
			Debug.Log("Trying to get location id");
			localNotificationID = Convert.ToInt16(mNativeLocalNotificationObject.CallStatic<int>("getLocalNotificationID"));
		}
		
		return localNotificationID;
	}
	
}
