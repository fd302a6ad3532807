// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: PlayerPrefs with the key and the value obscured
// (XOR with a fixed key, then Base64); each value keeps its type, so reading it as another type gives the default.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat
{
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		const string CryptoKey = "sultan-prefs";
		const char IntType = 'i', FloatType = 'f', StringType = 's', LongType = 'l';

		static string Obscure(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)CryptoKey[i % CryptoKey.Length];
			return Convert.ToBase64String(bytes);
		}

		static string Reveal(string obscured)
		{
			byte[] bytes;
			try { bytes = Convert.FromBase64String(obscured); }
			catch (FormatException) { return null; }
			for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)CryptoKey[i % CryptoKey.Length];
			return Encoding.UTF8.GetString(bytes);
		}

		static void Set(string key, char type, string value)
		{
			PlayerPrefs.SetString(Obscure(key), Obscure(type + value));
		}

		// The stored text of a value of the given type, or null when the key is missing or holds another type.
		static string Get(string key, char type)
		{
			string obscuredKey = Obscure(key);
			if (!PlayerPrefs.HasKey(obscuredKey)) return null;
			string value = Reveal(PlayerPrefs.GetString(obscuredKey, ""));
			return value != null && value.Length > 0 && value[0] == type ? value.Substring(1) : null;
		}

		public static void SetInt(string key, int value) { Set(key, IntType, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(Get(key, IntType), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value) { Set(key, FloatType, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key)
		{
			float value;
			return float.TryParse(Get(key, FloatType), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}

		public static void SetLong(string key, long value) { Set(key, LongType, value.ToString(CultureInfo.InvariantCulture)); }

		public static long GetLong(string key)
		{
			long value;
			return long.TryParse(Get(key, LongType), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0L;
		}

		public static void SetString(string key, string value) { Set(key, StringType, value ?? ""); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, StringType) ?? defaultValue; }

		public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(Obscure(key)); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(Obscure(key)); }
	}
}
