/*
 * Runs the game against a local GameServer. The tests cover downloading configs at launch, the
 * answer that forces an upgrade, and uploading the player's progress. A TestGame made without a
 * scene lets a test set the server's configs before EngineHost.Start launches the game.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ConfigAndProfileTests
{
	[Fact]
	public void AFreshInstallDownloadsAppliesAndSavesTheConfigsAndTheNextLaunchTakesAChangedOne()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (TestGame game = new TestGame(null, server.Url))
		{
			server.Configs["game_settings"] = "{\"ad_disable_amount\": 250}";
			server.Configs["location_config"] = "[{\"location\": 2}]";
			EngineHost.Start("startScene");
			EngineHost.Run(2f);
			Assert.Equal(250, GameConfigManager.Instance.getAdDisableAmount());
			Assert.Single(GameConfigManager.Instance.LocationDetails);
			// The file holds the compact re-serialised JSON rather than the server's text with its
			// space.
			Assert.Equal("{\"ad_disable_amount\":250}", File.ReadAllText(Path.Combine(game.DataPath, "game_settings.json")));
			JsonNode saved = JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "configFingerPrint.json")));
			// configFingerPrint.json keeps one fingerprint per config name, matching the server's
			// Fingerprint of that config's text.
			Assert.Equal(SultanServer.GameServer.Fingerprint(server.Configs["game_settings"]), (string)saved["game_settings"]);
			string location = Path.Combine(game.DataPath, "location_config.json");
			// The location config is backdated and left unchanged on the server. An unchanged
			// write time after the relaunch shows that only the changed game_settings was
			// rewritten.
			DateTime old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			File.SetLastWriteTimeUtc(location, old);

			server.Configs["game_settings"] = "{\"ad_disable_amount\": 400}";
			EngineHost.Start("startScene");
			EngineHost.Run(2f);
			Assert.Equal(400, GameConfigManager.Instance.getAdDisableAmount());
			Assert.Equal("{\"ad_disable_amount\":400}", File.ReadAllText(Path.Combine(game.DataPath, "game_settings.json")));
			Assert.Equal(old, File.GetLastWriteTimeUtc(location));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AForceUpgradeAnswerIsStoredAndNoConfigIsFetched()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (TestGame game = new TestGame(null, server.Url))
		{
			server.Configs["game_settings"] = "{\"ad_disable_amount\": 250}";
			// A launch that gets this answer stores it in version_upgrade.json and fetches no
			// configs, so the ad-disable amount keeps its default.
			server.ForceUpgrade = new JsonObject { ["version"] = "2.0", ["url"] = "market://details?id=com.examplestudio.sultan" };
			EngineHost.Start("startScene");
			EngineHost.Run(2f);
			Assert.Equal("2.0", (string)JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "version_upgrade.json")))["version"]);
			Assert.False(File.Exists(Path.Combine(game.DataPath, "game_settings.json")));
			Assert.NotEqual(250, GameConfigManager.Instance.getAdDisableAmount());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheProgressIsSavedToTheServerCompressedOnlyWithAFacebookSession()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			EngineHost.Run(1f);
			ObscuredPrefs.SetInt("lastunlockedlevel", 7);
			// Pausing and resuming triggers a save, but with no Facebook session nothing reaches
			// the server.
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			EngineHost.Run(1f);
			Assert.Empty(server.Profiles);

			// After login, FB_ID holds the player id. The next pause uploads a compressed profile
			// whose progress_data is itself a JSON string of prefs, including lastunlockedlevel
			// set before the login.
			TestGame.Find<maingamescript>("mainobj").loginFacebook();
			EngineHost.Run(1f);
			Assert.Equal(Prime31.Facebook.PlayerId, ObscuredPrefs.GetString("FB_ID"));
			ObscuredPrefs.SetInt("starcomplete60", 3);
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			EngineHost.Run(1f);
			string progress = (string)JsonNode.Parse(SultanServer.GameServer.Decompress(server.Profiles[Prime31.Facebook.PlayerId]))["progress_data"];
			Assert.Equal(7, (int)JsonNode.Parse(progress)["lastunlockedlevel"]);
			Assert.Equal(3, (int)JsonNode.Parse(progress)["starcomplete60"]);
			Assert.Single(server.Profiles);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
