// Stand-in for the game's backend, data part: the configs it serves (fingerprints, then each config
// gzip+Base64, as the game's GZip plug-in reads them) and the players' saved progress.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SultanServer
{
	public partial class GameServer
	{
		/// Config name (the game's file name without .json) -> its JSON text.
		public readonly Dictionary<string, string> Configs = new Dictionary<string, string>();
		/// When set, the fingerprint message answers {"force_upgrade": ForceUpgrade} instead.
		public JsonObject ForceUpgrade;
		/// Player id and/or Facebook id -> the last profile_data saved (gzip+Base64 of {"progress_data": json}).
		public readonly Dictionary<string, string> Profiles = new Dictionary<string, string>();

		/// A config's fingerprint: a hash of its text.
		public static string Fingerprint(string text)
		{
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		public static string Compress(string text)
		{
			MemoryStream output = new MemoryStream();
			using (GZipStream gz = new GZipStream(output, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				gz.Write(bytes, 0, bytes.Length);
			}
			return Convert.ToBase64String(output.ToArray());
		}

		public static string Decompress(string base64)
		{
			using (GZipStream gz = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
			using (StreamReader reader = new StreamReader(gz, Encoding.UTF8))
				return reader.ReadToEnd();
		}

		JsonObject GetConfigFingerPrint()
		{
			if (ForceUpgrade != null)
				return new JsonObject { ["force_upgrade"] = ForceUpgrade.DeepClone() };
			JsonObject fingerprints = new JsonObject();
			foreach (KeyValuePair<string, string> config in Configs)
				fingerprints[config.Key] = Fingerprint(config.Value);
			return new JsonObject { ["fingerprint"] = fingerprints };
		}

		JsonObject GetOptimizedGameSettings(JsonObject data)
		{
			JsonObject configs = new JsonObject();
			foreach (string name in Ids(data, "config_names"))
			{
				string text;
				if (!Configs.TryGetValue(name, out text))
					throw new Refusal("no config " + name);
				configs[name] = Compress(text);
			}
			return new JsonObject { ["game_config"] = configs };
		}

		// The highest level unlocked in a saved profile.
		static int MaxLevel(string profileData)
		{
			try
			{
				string progress = JsonNode.Parse(Decompress(profileData))["progress_data"].GetValue<string>();
				return JsonNode.Parse(progress)["lastunlockedlevel"].GetValue<int>();
			}
			catch (Exception e) when (e is FormatException || e is InvalidDataException || e is JsonException || e is InvalidOperationException || e is NullReferenceException)
			{
				throw new Refusal("profile_data is not gzip+Base64 progress data");
			}
		}

		JsonObject SaveProfileData(JsonObject data)
		{
			string profile = Required(data, "profile_data");
			string playerId = Text(data, "player_id"), fbId = Text(data, "fb_id");
			if (string.IsNullOrEmpty(playerId) && string.IsNullOrEmpty(fbId))
				throw new Refusal("missing player_id and fb_id");
			MaxLevel(profile);
			if (!string.IsNullOrEmpty(playerId))
				Profiles[playerId] = profile;
			if (!string.IsNullOrEmpty(fbId))
				Profiles[fbId] = profile;
			return null;
		}

		JsonObject GetProfileData(JsonObject data)
		{
			string profile;
			string id = Required(data, "player_id");
			if (!Profiles.TryGetValue(id, out profile))
				throw new Refusal("no profile for " + id);
			return new JsonObject { ["profile_data"] = profile };
		}

		JsonObject CheckIfDataSyncAvailable(JsonObject data)
		{
			string profile;
			return new JsonObject { ["max_level"] = Profiles.TryGetValue(Required(data, "player_id"), out profile) ? MaxLevel(profile) : 0 };
		}
	}
}
