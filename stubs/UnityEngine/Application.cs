// Stand-in for the Unity engine's runtime services: Application, Time, Input, Screen, SystemInfo,
// QualitySettings, Debug, PlayerPrefs, Resources, Caching. The device is an Android phone whose figures
// come from the setting SULTAN_DEVICE ("cores=8;memory=4096;graphics=1024;width=1920;height=1080");
// the app's storage folder from SULTAN_DATA_PATH. Time and input are set by the host (EngineHost).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Device reads its figures once and keeps them until Reset, and Screen and SystemInfo read
	/// through it. PlayerPrefs loads its JSON file on first use, or again when the storage folder
	/// changes, and writes it only when Save is called after a change.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Application
	{
		static string s_OpenedUrl;

		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform the player actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		static string s_MadePath;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("SULTAN_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "com.examplestudio.sultan");
				if (path != s_MadePath)
				{
					Directory.CreateDirectory(path);
					s_MadePath = path;
				}
				return path;
			}
		}

		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// A fixed answer here, unlike Unity, which reports the device's actual network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>The last URL the game asked the device to open.</summary>
		public static string openedUrl { get { return s_OpenedUrl; } }

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
		/// <summary>
		/// Only records and logs the URL here; Unity hands it to the device to open.
		/// </summary>
		public static void OpenURL(string url) { s_OpenedUrl = url; Debug.Log("OpenURL " + url); }
		public static void Quit() { EngineHost.Quit(); }
	}

	public static class Time
	{
		static float s_Time, s_Unscaled, s_Delta;
		static int s_Frame;

		public static float timeScale = 1f;
		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_Delta * timeScale; } }
		public static float unscaledDeltaTime { get { return s_Delta; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		/// <summary>
		/// Advances only by the host's frame steps here, unlike Unity, where it follows the real
		/// clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		/// <summary>
		/// The same value as time here, whereas Unity counts it from the last level load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return s_Time; } }
		public static int frameCount { get { return s_Frame; } }

		internal static void Advance(float step)
		{
			s_Frame++;
			s_Delta = step;
			s_Unscaled += step;
			s_Time += step * timeScale;
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = s_Delta = 0f;
			s_Frame = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		static bool s_Held, s_WasHeld, s_Down, s_Up;
		static readonly HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		/// <summary>Host: where the pointer is and whether the button is held from the next frame on.</summary>
		public static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			s_Held = held;
		}

		/// <summary>Host: the key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) { s_KeysNext.Add(key); }

		/// <summary>
		/// Only button 0 is tracked here; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

		internal static void BeginFrame()
		{
			s_Down = s_Held && !s_WasHeld;
			s_Up = !s_Held && s_WasHeld;
			s_WasHeld = s_Held;
			s_Keys.Clear();
			s_Keys.UnionWith(s_KeysNext);
			s_KeysNext.Clear();
		}

		internal static void Reset()
		{
			s_Held = s_WasHeld = s_Down = s_Up = false;
			s_Keys.Clear();
			s_KeysNext.Clear();
			mousePosition = Vector3.zero;
		}
	}

	internal static class Device
	{
		static Dictionary<string, int> s_Figures;

		public static int Get(string name)
		{
			if (s_Figures == null)
			{
				s_Figures = new Dictionary<string, int> { { "cores", 8 }, { "memory", 4096 }, { "graphics", 1024 }, { "width", 1920 }, { "height", 1080 } };
				string setting = Environment.GetEnvironmentVariable("SULTAN_DEVICE") ?? "";
				foreach (string pair in setting.Split(';', ','))
				{
					string[] kv = pair.Split('=');
					if (kv.Length == 2) s_Figures[kv[0].Trim()] = int.Parse(kv[1].Trim(), CultureInfo.InvariantCulture);
				}
			}
			return s_Figures[name];
		}

		public static void Set(string name, int value) { Get(name); s_Figures[name] = value; }
		public static void Reset() { s_Figures = null; }
	}

	public static class Screen
	{
		public static int width { get { return Device.Get("width"); } }
		public static int height { get { return Device.Get("height"); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored here.
			Device.Set("width", width);
			Device.Set("height", height);
		}
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return Device.Get("cores"); } }
		public static int systemMemorySize { get { return Device.Get("memory"); } }
		public static int graphicsMemorySize { get { return Device.Get("graphics"); } }
		public static string deviceName { get { return "Android Phone"; } }
		public static string deviceModel { get { return "Generic Android Phone"; } }
		public static string operatingSystem { get { return "Android OS 6.0 / API-23"; } }
		public static string deviceUniqueIdentifier { get { return "android-" + Environment.MachineName.ToLowerInvariant(); } }
	}

	public static class QualitySettings
	{
		static int s_Level = 5;
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_Level = index; }
		internal static void Reset() { s_Level = 5; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Log("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Log("Error: " + message); }
		public static void LogException(Exception e) { EngineHost.Exceptions.Add(e); EngineHost.Log("Exception: " + e); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	/// <summary>Stand-in for PlayerPrefs: kept in PlayerPrefs.json in the app's storage folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string s_Path;
		static bool s_Dirty;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values == null || s_Path != path)
				{
					s_Path = path;
					s_Values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return s_Values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			s_Dirty = true;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Dirty |= Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); s_Dirty = true; }

		public static void Save()
		{
			if (!s_Dirty || s_Values == null) return;
			File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
			s_Dirty = false;
		}

		internal static void Reload()
		{
			s_Values = null;
			s_Dirty = false;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>Stand-in for Resources: the data files shipped with the game, in Resources/ beside it.</summary>
	public static class Resources
	{
		/// <summary>
		/// Here the first file whose extension matches comes back as a TextAsset, whatever it
		/// holds, unlike Unity, which loads any asset type from the built Resources folders.
		/// </summary>
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
