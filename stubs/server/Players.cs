// Stand-in for the game's backend, registration part (PRServerManager's messages): players by phone or
// e-mail, the OTPs it "sends" (no SMS or e-mail here: the code is printed on the server's console, never put
// in a reply), activation and password reset against the code the player enters, details, passwords,
// session tokens; and the devices' push tokens.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SultanServer
{
	public class Player
	{
		public string Id;							// phone or e-mail
		public string Otp;							// the last code sent, null before any
		public bool Activated, ResettingPassword;	// ResettingPassword: a forgot-password code was sent
		public string Password;						// null until the details are given
		public string UserName, DateOfBirth;
		public int Gender;

		public bool Registered { get { return Password != null; } }
	}

	public partial class GameServer
	{
		public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
		/// Session token -> player id.
		public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
		/// Device id (common.device_id) -> push (GCM) token.
		public readonly Dictionary<string, string> PushTokens = new Dictionary<string, string>();

		Player Find(string id)
		{
			Player player;
			if (!Players.TryGetValue(id, out player))
				throw new Refusal("no player " + id);
			return player;
		}

		static JsonObject SendOtp(Player player)
		{
			player.Otp = Random.Shared.Next(100000, 1000000).ToString();
			Console.WriteLine("code sent to " + player.Id + ": " + player.Otp);
			return null;
		}

		static void CheckOtp(Player player, JsonObject data)
		{
			if (player.Otp == null || player.Otp != Text(data, "otp"))
				throw new Refusal("wrong code for " + player.Id);
		}

		JsonObject NewSession(Player player)
		{
			string token = Guid.NewGuid().ToString("N");
			Sessions[token] = player.Id;
			return new JsonObject { ["session_token"] = token };
		}

		JsonObject PushToken(JsonObject common, JsonObject data)
		{
			PushTokens[Text(common, "device_id") ?? ""] = Required(data, "push_devicetoken");
			return null;
		}

		JsonObject Register(JsonObject data)
		{
			string id = Required(data, "id");
			Player player;
			if (!Players.TryGetValue(id, out player))
				Players[id] = player = new Player { Id = id };
			else if (player.Activated)
				throw new Refusal(id + " is already activated");
			return SendOtp(player);
		}

		JsonObject IsActivated(JsonObject data)
		{
			if (!Find(Required(data, "email_or_phone")).Activated)
				throw new Refusal("not activated");
			return null;
		}

		JsonObject IsRegistered(JsonObject data)
		{
			if (!Find(Required(data, "email_or_phone")).Registered)
				throw new Refusal("not registered");
			return null;
		}

		JsonObject SetActivationStatus(JsonObject data)
		{
			Player player = Find(Required(data, "phone"));
			CheckOtp(player, data);
			player.Activated = true;
			return null;
		}

		JsonObject ResendOTP(JsonObject data)
		{
			return SendOtp(Find(Required(data, "phone")));
		}

		JsonObject AddUserDetails(JsonObject data)
		{
			Player player = Find(Required(data, "id"));
			if (!player.Activated)
				throw new Refusal("not activated");
			if (player.Registered)
				throw new Refusal("already registered: log in");
			string password = Required(data, "password");
			player.UserName = Required(data, "user_name");
			player.Gender = (int)Number(data, "gender");
			player.DateOfBirth = Text(data, "dob");
			player.Password = password;
			return NewSession(player);
		}

		JsonObject Login(JsonObject data)
		{
			Player player;
			if (!Players.TryGetValue(Required(data, "email_or_phone"), out player) || !player.Registered || player.Password != Text(data, "password"))
				throw new Refusal("wrong id or password");
			return NewSession(player);
		}

		JsonObject ForgotPassword(JsonObject data)
		{
			Player player = Find(Required(data, "email_or_phone"));
			if (!player.Registered)
				throw new Refusal("not registered");
			player.ResettingPassword = true;
			return SendOtp(player);
		}

		JsonObject ResetPassword(JsonObject data)
		{
			Player player = Find(Required(data, "email_or_phone"));
			if (!player.ResettingPassword)
				throw new Refusal("no recovery code was sent to " + player.Id);
			CheckOtp(player, data);
			player.Password = Required(data, "password");
			player.ResettingPassword = false;
			return NewSession(player);
		}

		JsonObject ResumeSession(JsonObject data)
		{
			Player player = Find(Required(data, "email_or_phone"));
			if (!player.Registered)
				throw new Refusal("not registered");
			return NewSession(player);
		}
	}
}
