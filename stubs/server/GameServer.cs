// Stand-in for the game's backend (PRConstants.kServerBaseAddress): one URL taking a form POST of
// message_type (int) and data (JSON {"common": {...}, "message_data": {...}}), answering
// {"message_type": n, "message_data": {"status": 0|1, ...}}; 1 = refused, with a "message".
// Everything it is given or sent is kept in memory in the public members (tests give and read them
// between requests); requests are answered one at a time on the server's own thread.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace SultanServer
{
	public partial class GameServer : IDisposable
	{
		// A request the server refuses: answered with status 1 and the message.
		class Refusal : Exception
		{
			public Refusal(string message) : base(message) { }
		}

		static readonly JsonSerializerOptions s_Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener m_Listener = new HttpListener();
		readonly Dictionary<int, Func<JsonObject, JsonObject, JsonObject>> m_Handlers;
		Thread m_Thread;
		bool m_Stopped;

		public readonly int Port;
		/// The address to point the game at (SULTAN_SERVER_URL).
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// A server on http://127.0.0.1:port/ (any path); Start() opens it.
		public GameServer(int port)
		{
			Port = port;
			m_Listener.Prefixes.Add(Url);
			// By message type, numbered as the game's ePRRequestMessageType (src/GameEnums.cs).
			m_Handlers = new Dictionary<int, Func<JsonObject, JsonObject, JsonObject>> {
				{ 1, PushToken },											// PushNotification
				{ 4, (c, d) => Register(d) },
				{ 5, (c, d) => IsActivated(d) },
				{ 6, (c, d) => IsRegistered(d) },
				{ 7, (c, d) => Login(d) },
				{ 9, (c, d) => ResetPassword(d) },
				{ 14, (c, d) => ResumeSession(d) },							// the game's SetGameData
				{ 15, (c, d) => ResendOTP(d) },								// the game's GetGameData
				{ 16, (c, d) => AddUserDetails(d) },
				{ 17, (c, d) => SetActivationStatus(d) },
				{ 18, (c, d) => ForgotPassword(d) },
				{ 19, (c, d) => VerifyReceipt(d) },
				{ 20, (c, d) => TrackIAP(d) },
				{ 21, (c, d) => CheckOffers() },
				{ 22, (c, d) => CheckFreeOffers(c) },
				{ 23, RedeemFreeOffer },
				{ 24, (c, d) => RequestSocialItems(d) },
				{ 25, (c, d) => GetMySocialItems(d) },
				{ 26, (c, d) => UpdateSocialItems(d) },
				{ 27, (c, d) => GetLeaderBoard(d) },
				{ 28, (c, d) => SetLeaderboard(d) },
				{ 29, (c, d) => GetFriendsLevelInfo(d) },
				{ 30, (c, d) => CheckIfDataSyncAvailable(d) },
				{ 31, (c, d) => SaveProfileData(d) },
				{ 32, (c, d) => GetProfileData(d) },
				{ 33, (c, d) => GetConfigFingerPrint() },
				{ 34, (c, d) => GetOptimizedGameSettings(d) },
				{ 35, (c, d) => GetContestDetails() },
				{ 36, (c, d) => SaveContestProgress(d) },
				{ 37, (c, d) => GetContestProgress(d) },
				{ 38, (c, d) => GetContestTotalAchieved(d) },
				{ 39, (c, d) => IsExistInContestLeaderBoardList(d) },
				{ 40, (c, d) => AddToContestLeaderBoardList(d) },
			};
		}

		/// Listens and answers requests one at a time on a background thread.
		public void Start()
		{
			m_Listener.Start();
			m_Thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			m_Thread.Start();
		}

		public void Stop()
		{
			if (m_Stopped)
				return;
			m_Stopped = true;
			if (m_Listener.IsListening)
				m_Listener.Stop();
			m_Listener.Close();
			if (m_Thread != null)
				m_Thread.Join();
		}

		public void Dispose()
		{
			Stop();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context = null;
				try
				{
					context = m_Listener.GetContext();
					byte[] reply = Encoding.UTF8.GetBytes(Handle(context.Request));
					context.Response.ContentType = "application/json; charset=utf-8";
					context.Response.ContentLength64 = reply.Length;
					context.Response.OutputStream.Write(reply, 0, reply.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					if (context == null)
						return;		// stopped
					context.Response.Abort();	// the caller went away
				}
			}
		}

		// The reply's JSON text for one request.
		string Handle(HttpListenerRequest request)
		{
			int type = 0;
			JsonObject reply;
			try
			{
				string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(body);
				if (!int.TryParse(form["message_type"], out type))
					throw new Refusal("missing or bad message_type");
				JsonObject data = form["data"] == null ? new JsonObject() : JsonNode.Parse(form["data"]) as JsonObject;
				if (data == null)
					throw new Refusal("data is not a JSON object");
				Func<JsonObject, JsonObject, JsonObject> handler;
				if (!m_Handlers.TryGetValue(type, out handler))
					throw new Refusal("unknown message type " + type);
				reply = handler(data["common"] as JsonObject ?? new JsonObject(), data["message_data"] as JsonObject) ?? new JsonObject();
				reply["status"] = 0;
			}
			catch (Refusal e)
			{
				reply = new JsonObject { ["status"] = 1, ["message"] = e.Message };
			}
			catch (JsonException e)
			{
				reply = new JsonObject { ["status"] = 1, ["message"] = "unparsable data: " + e.Message };
			}
			return new JsonObject { ["message_type"] = type, ["message_data"] = reply }.ToJsonString(s_Output);
		}

		#region Reading the request
		static JsonNode Field(JsonObject data, string key)
		{
			if (data == null)
				throw new Refusal("missing message_data");
			return data[key];
		}

		// A string field, or null when absent or null.
		static string Text(JsonObject data, string key)
		{
			JsonNode node = Field(data, key);
			if (node == null)
				return null;
			if (node.GetValueKind() == JsonValueKind.String)
				return node.GetValue<string>();
			if (node.GetValueKind() == JsonValueKind.Number)
				return node.ToJsonString();
			throw new Refusal("bad " + key);
		}

		// A string field that must be there and not be empty.
		static string Required(JsonObject data, string key)
		{
			string text = Text(data, key);
			if (string.IsNullOrEmpty(text))
				throw new Refusal("missing " + key);
			return text;
		}

		static long Number(JsonObject data, string key)
		{
			return Number(Field(data, key), key);
		}

		static long Number(JsonNode node, string key)
		{
			long number;
			if (node != null && node.GetValueKind() == JsonValueKind.Number && long.TryParse(node.ToJsonString(), out number))
				return number;
			if (node != null && node.GetValueKind() == JsonValueKind.String && long.TryParse(node.GetValue<string>(), out number))
				return number;
			throw new Refusal((node == null ? "missing " : "bad ") + key);
		}

		static bool Flag(JsonObject data, string key)
		{
			bool flag;
			if (!(Field(data, key) is JsonValue value) || !value.TryGetValue(out flag))
				throw new Refusal("missing or bad " + key);
			return flag;
		}

		// An array or object field that must be there.
		static T Part<T>(JsonObject data, string key) where T : JsonNode
		{
			T part = Field(data, key) as T;
			if (part == null)
				throw new Refusal("missing " + key);
			return part;
		}

		// The objects of a list field (items).
		static List<JsonObject> Objects(JsonObject data, string key)
		{
			List<JsonObject> objects = new List<JsonObject>();
			foreach (JsonNode node in Part<JsonArray>(data, key))
				objects.Add(node as JsonObject ?? throw new Refusal("bad " + key));
			return objects;
		}

		// The string ids of a list field (friend_ids).
		static List<string> Ids(JsonObject data, string key)
		{
			List<string> ids = new List<string>();
			foreach (JsonNode id in Part<JsonArray>(data, key))
			{
				if (id == null || id.GetValueKind() != JsonValueKind.String)
					throw new Refusal("bad " + key);
				ids.Add(id.GetValue<string>());
			}
			return ids;
		}
		#endregion
	}
}
