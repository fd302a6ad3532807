using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh install of the game for one test: its own storage folder, the server setting pointed at this
// machine (the server stand-in when given, else a closed port), the world reset.
public sealed class TestGame : IDisposable
{
	/// <summary>
	/// Each instance gets its own folder, so saved prefs and files never carry over between tests.
	/// </summary>
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "sultan-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// The environment variables and EngineHost are process-wide, which is why tests run serially.
	/// </summary>
	public TestGame(string scene = null, string serverUrl = null)
	{
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("SULTAN_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("SULTAN_SERVER_URL", serverUrl ?? "http://127.0.0.1:9/");
		// The reset comes before the start so nothing from an earlier test survives.
		EngineHost.Reset();
		if (scene != null) EngineHost.Start(scene);
	}

	/// <summary>The game server stand-in, on a free loopback port.</summary>
	public static SultanServer.GameServer StartServer()
	{
		// Port 0 lets the OS pick a free port. The probe is closed so the server can bind it,
		// though another process could take the port in between.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		SultanServer.GameServer server = new SultanServer.GameServer(port);
		server.Start();
		return server;
	}

	/// <summary>From a started game, goes to the fight of the level (as the map does) and waits for it to begin.</summary>
	public static void StartFight(int level)
	{
		EngineHost.Run(1f);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("currlevel", level);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("lastunlockedlevel", level);
		Application.LoadLevel("mainScene");
		// Nine seconds let the fight scene load and begin.
		EngineHost.Run(9f);
	}

	/// <summary>
	/// The screen centre at 1920 × 1080.
	/// </summary>
	public static readonly Vector3 Centre = new Vector3(960, 540, 0);

	public static void Tap()
	{
		Input.SetMouse(Centre, true);
		// One frame with the button down, so the press is seen before the release.
		EngineHost.Frame();
		Input.SetMouse(Centre, false);
		EngineHost.Run(0.5f);
	}

	public static void Swipe()
	{
		Input.SetMouse(Centre, true);
		EngineHost.Frame();
		// Moves 200 px right while held, spread over separate frames.
		Input.SetMouse(Centre + new Vector3(200, 0, 0), true);
		EngineHost.Frame();
		Input.SetMouse(Centre + new Vector3(200, 0, 0), false);
		EngineHost.Run(0.5f);
	}

	public static void Hold(float seconds)
	{
		Input.SetMouse(Centre, true);
		EngineHost.Run(seconds);
		Input.SetMouse(Centre, false);
		EngineHost.Frame();
	}

	public static T Find<T>(string tag) where T : Component
	{
		return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		// Cleared so a device setting from one test does not reach the next.
		Environment.SetEnvironmentVariable("SULTAN_DEVICE", null);
		// Deleted after the reset, so the engine no longer writes here.
		Directory.Delete(DataPath, true);
	}
}
