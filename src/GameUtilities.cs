using System.IO;
using System.Text;
using UnityEngine;

// The game's file and text helpers: user files in the app's storage, falling back to the bundled defaults.
public class GameUtilities
{
	private static GameUtilities s_instance;

	public static GameUtilities SharedInstance()
	{
		if(s_instance == null)
			s_instance = new GameUtilities();
		return s_instance;
	}

	// A bare name reads persistentDataPath/<name>, a full path reads that file; missing, the bundled default
	// of the same name; neither, null.
	public byte[] LoadFromFile(string fileName)
	{
		string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(Application.persistentDataPath, fileName);
		if(File.Exists(path))
			return File.ReadAllBytes(path);

		TextAsset bundled = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(fileName));
		if(bundled != null)
			return bundled.bytes;

		DebugUtility.Log("LoadFromFile: no file " + fileName);
		return null;
	}

	public void SaveToFile(string fileName, byte[] data)
	{
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), data);
	}

	public string GetUTF8EncodedString(byte[] data)
	{
		if(data == null)
			return null;
		return Encoding.UTF8.GetString(data);
	}

	public byte[] GetUTF8EncodedBytes(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	public string GetDeviceIdentifier()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static bool isGameObjectNull<T>(T obj)
	{
		return obj == null || (obj is UnityEngine.Object && (obj as UnityEngine.Object) == null);
	}
}
