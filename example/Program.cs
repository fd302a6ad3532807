// The start: does the Unity player's part and no more. Loads the first scene (startScene, or the scene the
// setting SULTAN_SCENE names), runs the frame loop for a bounded simulated time (SULTAN_RUN_SECONDS,
// default 10), prints the game's log and each scene it reaches, then quits the app.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		string scene = Environment.GetEnvironmentVariable("SULTAN_SCENE") ?? "startScene";
		float seconds = float.Parse(Environment.GetEnvironmentVariable("SULTAN_RUN_SECONDS") ?? "10", CultureInfo.InvariantCulture);
		EngineHost.Echo = true;
		EngineHost.Start(scene);
		Console.WriteLine("== scene " + Application.loadedLevelName + " at 0.00 s");
		while (Time.unscaledTime < seconds)
		{
			string before = Application.loadedLevelName;
			EngineHost.Frame();
			if (Application.loadedLevelName != before)
				Console.WriteLine("== scene " + Application.loadedLevelName + " at " + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		}
		EngineHost.Quit();
		Console.WriteLine("== quit at " + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		return 0;
	}
}
