// Stand-in for Prime31's Twitter plug-in (TwitterAndroid, TwitterCombo, TwitterManager): there is no Twitter
// here. The login dialog logs the local player in; a status update posted while logged in is kept and
// answers requestDidFinishEvent next frame with the posted tweet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class TwitterManager
	{
		public static event Action<object> requestDidFinishEvent;

		internal static void RequestDidFinish(object result) { if (requestDidFinishEvent != null) requestDidFinishEvent(result); }
	}

	public static class TwitterAndroid
	{
		public static void init(string consumerKey, string consumerSecret, string callbackUrl) { }
	}

	public static class TwitterCombo
	{
		static bool s_LoggedIn;

		/// <summary>The status updates posted, in order.</summary>
		public static readonly List<string> Posts = new List<string>();

		static TwitterCombo() { EngineHost.Resetting += Reset; }

		static void Reset()
		{
			s_LoggedIn = false;
			Posts.Clear();
		}

		public static bool isLoggedIn() { return s_LoggedIn; }

		public static void showLoginDialog()
		{
			EngineHost.NextFrame(() => s_LoggedIn = true);
		}

		public static void postStatusUpdate(string status)
		{
			if (!s_LoggedIn) return;
			Posts.Add(status);
			Dictionary<string, object> tweet = new Dictionary<string, object> { { "id_str", Posts.Count.ToString() }, { "text", status } };
			EngineHost.NextFrame(() => TwitterManager.RequestDidFinish(tweet));
		}
	}
}
