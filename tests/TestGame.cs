using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh install of the game for one test: its own storage folder, the server setting pointed at this
// machine (the server stand-in when given, else a closed port), the world reset.
public sealed class TestGame : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "sultan-test-" + Guid.NewGuid().ToString("N"));

	public TestGame(string scene = null, string serverUrl = null)
	{
		Environment.SetEnvironmentVariable("SULTAN_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("SULTAN_SERVER_URL", serverUrl ?? "http://127.0.0.1:9/");
		EngineHost.Reset();
		if (scene != null) EngineHost.Start(scene);
	}

	public static T Find<T>(string tag) where T : Component
	{
		return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("SULTAN_DEVICE", null);
		Directory.Delete(DataPath, true);
	}
}
