using UnityEngine;

// The game's log: one place for its debug lines.
public static class DebugUtility
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
