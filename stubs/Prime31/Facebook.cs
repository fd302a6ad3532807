// Stand-in for Prime31's Facebook plug-in (FacebookCombo, Facebook, FacebookManager): there is no Facebook here.
// A login opens a session for a local player; the graph answers "me" and "me/friends" from the player and the
// friends the host gives, a page at a time (a further page is written to a file whose file:// URL is
// paging.next: the game fetches it with WWW); the share and app-invite dialogs complete as soon as shown.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> shareDialogSucceededEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void LoginFailed(P31Error error) { if (loginFailedEvent != null) loginFailedEvent(error); }
		internal static void ShareDialogSucceeded(string result) { if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(result); }
	}

	public static class FacebookCombo
	{
		static bool s_Session;
		static readonly List<object> s_Permissions = new List<object>();

		/// <summary>Set by a test: the next login fails (loginFailedEvent) instead of opening a session.</summary>
		public static bool FailNextLogin;
		/// <summary>The share dialogs shown (their parameters).</summary>
		public static readonly List<Dictionary<string, object>> SharesShown = new List<Dictionary<string, object>>();
		/// <summary>The app-invite dialogs shown (their app link URLs).</summary>
		public static readonly List<string> InvitesShown = new List<string>();

		static FacebookCombo() { EngineHost.Resetting += Reset; }

		static void Reset()
		{
			s_Session = false;
			s_Permissions.Clear();
			FailNextLogin = false;
			SharesShown.Clear();
			InvitesShown.Clear();
		}

		public static void init() { }

		public static bool isSessionValid() { return s_Session; }

		public static List<object> getSessionPermissions() { return new List<object>(s_Permissions); }

		public static void loginWithReadPermissions(string[] permissions)
		{
			bool fail = FailNextLogin;
			FailNextLogin = false;
			EngineHost.NextFrame(() => {
				if (fail)
				{
					FacebookManager.LoginFailed(new P31Error("The user denied the login"));
					return;
				}
				s_Session = true;
				s_Permissions.Clear();
				s_Permissions.AddRange(permissions);
				FacebookManager.SessionOpened();
			});
		}

		public static void logout()
		{
			s_Session = false;
			s_Permissions.Clear();
		}

		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
		{
			InvitesShown.Add(appLinkUrl);
			EngineHost.NextFrame(() => FacebookManager.ShareDialogSucceeded("app invite sent"));
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			SharesShown.Add(parameters);
			string postId = Facebook.PlayerId + "_" + SharesShown.Count;
			EngineHost.NextFrame(() => FacebookManager.ShareDialogSucceeded(postId));
		}
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		/// <summary>The local player a login opens a session for.</summary>
		public static string PlayerId, PlayerName;
		/// <summary>The player's friends (id, name), in order; filled from SULTAN_FB_FRIENDS ("id:name,id:name") if set.</summary>
		public static readonly List<KeyValuePair<string, string>> Friends = new List<KeyValuePair<string, string>>();
		/// <summary>How many friends a page of "me/friends" holds.</summary>
		public static int FriendsPageSize;

		static Facebook()
		{
			Reset();
			EngineHost.Resetting += Reset;
		}

		static void Reset()
		{
			PlayerId = "100000000000001";
			PlayerName = "Sultan Player";
			FriendsPageSize = 25;
			Friends.Clear();
			string setting = Environment.GetEnvironmentVariable("SULTAN_FB_FRIENDS");
			if (!string.IsNullOrEmpty(setting))
				foreach (string friend in setting.Split(','))
				{
					string[] parts = friend.Split(new char[] { ':' }, 2);
					Friends.Add(new KeyValuePair<string, string>(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : ""));
				}
		}

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			EngineHost.NextFrame(() => {
				if (!FacebookCombo.isSessionValid()) completionHandler("No open Facebook session", null);
				else completionHandler(null, new FacebookMeResult { id = PlayerId, name = PlayerName });
			});
		}

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			EngineHost.NextFrame(() => {
				if (!FacebookCombo.isSessionValid()) completionHandler("No open Facebook session", null);
				else if (graphPath == "me") completionHandler(null, new Dictionary<string, object> { { "id", PlayerId }, { "name", PlayerName } });
				else if (graphPath == "me/friends") completionHandler(null, FriendsPage(0));
				else completionHandler("Unknown graph path " + graphPath, null);
			});
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			EngineHost.NextFrame(() => completionHandler(new Texture2D(50, 50)));
		}

		static Dictionary<string, object> FriendsPage(int start)
		{
			int size = Math.Max(1, FriendsPageSize);
			List<object> data = new List<object>();
			for (int i = start; i < Friends.Count && i < start + size; i++)
				data.Add(new Dictionary<string, object> { { "id", Friends[i].Key }, { "name", Friends[i].Value } });
			Dictionary<string, object> paging = new Dictionary<string, object>();
			if (start + size < Friends.Count)
			{
				string path = Path.Combine(Application.persistentDataPath, "facebook_friends_" + (start + size) + ".json");
				File.WriteAllText(path, MiniJSON.Json.Serialize(FriendsPage(start + size)));
				paging["next"] = "file://" + path;
			}
			return new Dictionary<string, object> { { "data", data }, { "paging", paging } };
		}
	}

	public class FacebookBaseDTO
	{
	}

	public class FacebookMeResult : FacebookBaseDTO
	{
		public string id;
		public string name;
	}

	public class FacebookResultsPaging : FacebookBaseDTO
	{
		public string next;
	}
}
