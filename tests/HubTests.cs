/*
 * Checks the systems around the fights: energy refill timing, coin totals and menu flags, sound
 * settings, the app pause flag, the local config and user files, UI tween timing, the payment demo
 * screen and low-end device settings. Each test starts a TestGame, drives it by running game time,
 * calling game methods or writing ObscuredPrefs and files, and then reads back prefs, component
 * state or files. Restarts inside one test go through EngineHost.Quit and EngineHost.Start, so
 * whatever was saved on quit is what the next start loads. A device profile is given through an
 * environment variable set before the TestGame is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class HubTests
{
	[Fact]
	public void EnergyRefillsOneAtATimeUpToTheMaximum()
	{
		using (new TestGame("startScene"))
		{
			// With a refill time of 30, a last fuel time 75 minutes back earns two units. The
			// stored time moves forward 60 minutes, which keeps the 15 leftover minutes toward the
			// next unit.
			TestGame.Find<GameParamsScript>("gameparams").staminaRefillTime = 30;
			EngineHost.Run(1f);
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			// Consuming 5 of 10 and adding 1 leaves 6, and Last_TotalFuel holds 5, the value from
			// before the add.
			main.consumeFuel(5);
			main.addFuelCount(1);
			Assert.Equal(6, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal(5, ObscuredPrefs.GetInt("Last_TotalFuel"));

			DateTime last = DateTime.UtcNow.AddMinutes(-75);
			ObscuredPrefs.SetString("LastFuelTime", last.ToBinary().ToString());
			EngineHost.Run(0.5f);
			Assert.Equal(8, main.getFuelCount());
			Assert.Equal(8, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal(last.AddMinutes(60).ToBinary().ToString(), ObscuredPrefs.GetString("LastFuelTime"));

			// Ten hours back covers far more than the 2 missing units, so fuel caps at 10 and the
			// stored time becomes "0".
			ObscuredPrefs.SetString("LastFuelTime", DateTime.UtcNow.AddHours(-10).ToBinary().ToString());
			EngineHost.Run(0.5f);
			Assert.Equal(10, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal("0", ObscuredPrefs.GetString("LastFuelTime"));

			// Spending one unit from full starts a new refill clock at the current UTC time,
			// stored as a binary DateTime string.
			main.consumeFuel(1);
			EngineHost.Frame();
			Assert.Equal(9, ObscuredPrefs.GetInt("TotalFuel"));
			long started = Convert.ToInt64(ObscuredPrefs.GetString("LastFuelTime"));
			Assert.InRange(DateTime.UtcNow - DateTime.FromBinary(started), TimeSpan.Zero, TimeSpan.FromMinutes(1));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void CoinsAreKeptAndTheMenuIsToldToUpdate()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			// setTotalCoins stores the value, keeps the previous total of 20 under Last_TOTALCOINS
			// and raises updateMenu. Adding 50 and deducting 30 from 100 gives 120.
			maingamescript.updateMenu = false;
			maingamescript.setTotalCoins(100);
			Assert.Equal(100, maingamescript.getTotalCoins());
			Assert.Equal(20, ObscuredPrefs.GetInt("Last_TOTALCOINS"));
			Assert.True(maingamescript.updateMenu);
			main.addToTotalCoins(50);
			main.deductFromTotalCoins(30);
			Assert.Equal(120, maingamescript.getTotalCoins());

			// Five seconds on, the start scene has moved to the menu. With the settings menu open,
			// setting coins raises updateHUDinMenu instead of updateMenu.
			EngineHost.Run(5f);
			Assert.Equal("menuScene", Application.loadedLevelName);
			maingamescript.updateMenu = maingamescript.updateHUDinMenu = false;
			maingamescript.SettingsMenuOpen = true;
			// SettingsMenuOpen is static, so it is reset in finally to keep it from carrying into
			// later tests.
			try
			{
				maingamescript.setTotalCoins(7);
				Assert.True(maingamescript.updateHUDinMenu);
				Assert.False(maingamescript.updateMenu);
			}
			finally { maingamescript.SettingsMenuOpen = false; }
			Assert.Equal(7, maingamescript.getTotalCoins());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	/// <summary>
	/// Sums plays over the four fight audio sources, so any effect or voice line changes the total.
	/// </summary>
	static int EffectsPlayed(soundScript sound)
	{
		return sound.audio_player.playCount + sound.audio_opponent.playCount + sound.vo_player.playCount + sound.vo_opponent.playCount;
	}

	[Fact]
	public void MusicAndSoundSettingsFlipAndGateTheFightSounds()
	{
		using (new TestGame("startScene"))
		{
			TestGame.StartFight(3);
			logicScript logic = TestGame.Find<logicScript>("logic");
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			soundScript sound = TestGame.Find<soundScript>("soundobj");

			// handleMusic toggles the setting. The first call stores 0, clears the setting, shows
			// the inactive sprite and stops the music; the second call reverses each of these.
			logic.handleMusic();
			Assert.Equal(0, ObscuredPrefs.GetInt("SETTINGMUSIC"));
			Assert.False(main.settings_music);
			Assert.Same(logic.musicInActiveSprite, logic.musicButton.image.sprite);
			Assert.False(sound.audio_music.isPlaying);
			logic.handleMusic();
			Assert.Equal(1, ObscuredPrefs.GetInt("SETTINGMUSIC"));
			Assert.True(main.settings_music);
			Assert.Same(logic.musicActiveSprite, logic.musicButton.image.sprite);
			Assert.True(sound.audio_music.isPlaying);

			logic.handleSFX();
			Assert.Equal(0, ObscuredPrefs.GetInt("SETTINGSFX"));
			Assert.False(main.settings_sfx);
			Assert.Same(logic.sfxInActiveSprite, logic.sfxButton.image.sprite);
			// With SFX off, six taps must leave the summed count unchanged. After SFX is turned
			// back on, the same taps must raise it.
			int played = EffectsPlayed(sound);
			for (int i = 0; i < 6; i++) TestGame.Tap();
			Assert.Equal(played, EffectsPlayed(sound));

			logic.handleSFX();
			Assert.True(main.settings_sfx);
			Assert.Same(logic.sfxActiveSprite, logic.sfxButton.image.sprite);
			for (int i = 0; i < 6; i++) TestGame.Tap();
			Assert.True(EffectsPlayed(sound) > played);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheAppPauseFlagFollowsThePause()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			// The main object's pause status follows EngineHost.Pause in both directions.
			EngineHost.Pause(true);
			Assert.True(main.getApplicationPauseStatus());
			EngineHost.Pause(false);
			Assert.False(main.getApplicationPauseStatus());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	/// <summary>
	/// Pulls the stored interstitial count for the level-complete location out of the nested user
	/// ad dictionary. The casts fail if that layout changes.
	/// </summary>
	static long InterstitialsSeen(GameConfigManager config)
	{
		Dictionary<string, object> seen = (Dictionary<string, object>)config.UserInterstitialAdDisplay["user_in_ad_dis"];
		return Convert.ToInt64(((Dictionary<string, object>)seen["in_eLevelComplete"])["count"]);
	}

	[Fact]
	public void LocalConfigLoadsDefaultsAndKeepsUserFilesAcrossStarts()
	{
		using (TestGame game = new TestGame("startScene"))
		{
			// The install time is recorded during the first second, so it falls between the ticks
			// taken before and after.
			long before = DateTime.Now.Ticks;
			EngineHost.Run(1f);
			GameConfigManager config = AutoSingletonManager<GameConfigManager>.Instance;
			Assert.True(config.AdConfig.ContainsKey("native_ads"));
			long installed = config.GetAppInstallTime();
			Assert.InRange(installed, before, DateTime.Now.Ticks);
			// The first revival factor is 0.20; later ones fall between 0.1 and 0.19, with a small
			// tolerance.
			Assert.Equal(0.20f, config.GetRevivalFactor(), 3);
			for (int i = 0; i < 20; i++) Assert.InRange(config.GetRevivalFactor(), 0.0999f, 0.1901f);

			// Three level-complete interstitial updates are counted, and user_ad.json is written
			// to the data path.
			for (int i = 0; i < 3; i++) AdManager.Instance.UpdateInterstitialAdUser(GameLocations.eLevelComplete);
			Assert.True(File.Exists(Path.Combine(game.DataPath, "user_ad.json")));
			config.saveCompletedLevel(4, 300);
			ObscuredPrefs.SetInt("starcomplete4", 3);
			// Pausing writes user_config.json, so the paused key set just before appears in it.
			// Quitting saves again with the quit key.
			config.UserConfigDetails["paused"] = 1;
			EngineHost.Pause(true);
			Assert.Contains("paused", File.ReadAllText(Path.Combine(game.DataPath, "user_config.json")));
			config.UserConfigDetails["quit"] = 2;
			EngineHost.Quit();

			// The edited ad config is written as ad_networks_new.json before the restart, and the
			// next start reads refresh_time 7 as the video interval.
			config.AdConfig["refresh_time"] = 7;
			File.WriteAllText(Path.Combine(game.DataPath, "ad_networks_new.json"), MiniJSON.Json.Serialize(config.AdConfig));
			EngineHost.Start("startScene");
			EngineHost.Run(1f);
			config = AutoSingletonManager<GameConfigManager>.Instance;
			Assert.Equal(7, config.getVideoInterval());
			Assert.Equal(300, config.getScoreFromConfig(4));
			Assert.Equal(3, config.getStarsCount(4));
			Assert.Equal(2L, Convert.ToInt64(config.UserConfigDetails["quit"]));
			// The count reloaded after the restart is 2 for the three updates made before it, and
			// one more update brings it to 3.
			Assert.Equal(2L, InterstitialsSeen(config));
			AdManager.Instance.UpdateInterstitialAdUser(GameLocations.eLevelComplete);
			Assert.Equal(3L, InterstitialsSeen(config));
			// The install time and the revival factor range survive the restart.
			Assert.Equal(installed, config.GetAppInstallTime());
			Assert.InRange(config.GetRevivalFactor(), 0.0999f, 0.1901f);

			// The feed runs from one day before now to one day after, for the listed location and
			// level 4, with interval 2. Every second request returns the message and the others
			// return an empty string.
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			config.TweetFeedsDetails = (Dictionary<string, object>)MiniJSON.Json.Deserialize("{\"feeds\": [{\"from_date\": " + (now - 86400) + ", \"to_date\": " + (now + 86400) + ", \"locations\": [5], \"levels\": [4], \"interval\": 2, \"messages\": [\"Won!\"]}]}");
			string[] feeds = new string[4];
			for (int i = 0; i < 4; i++) feeds[i] = config.getTweetFeedForLocation(GameLocations.eLevelComplete, 4);
			Assert.Equal(new[] { "Won!", "", "Won!", "" }, feeds);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void UiAnimationsMoveScaleFadeAndSpinTheirObjects()
	{
		using (new TestGame("startScene"))
		{
			// Splash child 0 fades and child 1 spins. Half a second in, the alpha is about 0.5,
			// the spinner is at 25 degrees and the loading icon at 210. By 1.1 seconds the fade
			// object is hidden.
			GameObject fade = GameObject.Find("splash").transform.GetChild(0).gameObject;
			Transform spin = GameObject.Find("splash").transform.GetChild(1);
			Transform loading = UnityEngine.Object.FindObjectOfType<PlayerRegistrationScript>().m_loadingMain.transform;
			EngineHost.Run(0.5f);
			Assert.Equal(0.5f, fade.GetComponent<Image>().color.a, 1);
			Assert.Equal(25f, spin.eulerAngles.z, 0);
			Assert.Equal(210f, loading.eulerAngles.z, 0);
			EngineHost.Run(0.6f);
			Assert.False(fade.activeSelf);

			Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menuScene", 5f));
			EngineHost.Frame();
			// The menu panel's first child pulses in scale: about 1.195 at 1.7 seconds, then back
			// to 1 after 0.9 more.
			Transform play = TestGame.Find<menuScript>("menuObj").menuPanel.transform.GetChild(0);
			EngineHost.Run(1.7f);
			Assert.Equal(1.195f, play.localScale.x, 2);
			EngineHost.Run(0.9f);
			Assert.Equal(1f, play.localScale.x, 2);

			ObscuredPrefs.SetInt("currlevel", 1);
			Application.LoadLevel("mainScene");
			EngineHost.Frame();
			tutorialScript tutorial = TestGame.Find<tutorialScript>("tutorial");
			// The tutorial tap hint scales to 0.8 at 1.1 seconds and is back at 1 at 1.7. After
			// the taps that reach state 5, the swipe hint appears and 1.6 seconds later sits at
			// (350, 100, 0).
			Assert.True(EngineHost.RunUntil(() => tutorial.getTutorial1State() == 3, 30f));
			Assert.True(tutorial.tapObj.activeSelf);
			EngineHost.Run(1.1f);
			Assert.Equal(0.8f, tutorial.tapObj.transform.localScale.x, 2);
			EngineHost.Run(0.6f);
			Assert.Equal(1f, tutorial.tapObj.transform.localScale.x, 2);
			for (int i = 0; i < 30 && tutorial.getTutorial1State() < 5; i++) TestGame.Tap();
			Assert.True(EngineHost.RunUntil(() => tutorial.swipeObj.activeSelf, 10f));
			EngineHost.Run(1.6f);
			Assert.Equal(new Vector3(350, 100, 0), tutorial.swipeObj.transform.localPosition);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void PaymentDemoScreenInitsPaysAndListsTheProducts()
	{
		// Uses a TestGame with no scene and adds the demo component by hand. One frame initialises
		// the SDK and draws the controls recorded in GUILayout.drawn.
		using (new TestGame())
		{
			GameObject demo = new GameObject("demo");
			demo.AddComponent<SDKGameDemo>();
			EngineHost.Frame();
			Assert.True(SDKUnityCore.Initialized);
			Assert.Contains("Button: Init", GUILayout.drawn);
			Assert.Contains("Label: Products Store", GUILayout.drawn);
			Assert.Contains("Button: 2000 Gold", GUILayout.drawn);
			Assert.Contains("Button: 350 Energy", GUILayout.drawn);

			// Pay sends a request with no product id, recorded as null, and the gold button sends
			// its product id. Destroying the object ends the SDK.
			GUILayout.Press("Pay");
			EngineHost.Frame();
			GUILayout.Press("2000 Gold");
			EngineHost.Frame();
			Assert.Equal(new List<string> { null, "575b2c0f519845fca8da3921772bd2a4" }, SDKUnityCore.PayRequests);

			UnityEngine.Object.Destroy(demo);
			EngineHost.Frame();
			Assert.True(SDKUnityCore.Ended);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void LowEndDeviceTurnsDownQualityAndTheFightsEffects()
	{
		// The device profile reports 2 cores, which marks the device low end. Quality drops to
		// level 0 and rendering to vertex lit, and in a fight bloom is off and neither light casts
		// shadows.
		Environment.SetEnvironmentVariable("SULTAN_DEVICE", "cores=2");
		using (new TestGame("startScene"))
		{
			EngineHost.Frame();
			Assert.Equal(1, ObscuredPrefs.GetInt("SETTINGLOWEND"));
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.Equal(RenderingPath.VertexLit, Camera.main.renderingPath);

			TestGame.StartFight(3);
			logicScript logic = TestGame.Find<logicScript>("logic");
			Assert.False(Camera.main.GetComponent<BloomOptimized>().enabled);
			Assert.Equal(LightShadows.None, logic.direcLight.shadows);
			Assert.Equal(LightShadows.None, logic.hurtLight.shadows);
			Assert.Equal(RenderingPath.VertexLit, Camera.main.renderingPath);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void LowMemoryOnABigScreenLowersTheResolution()
	{
		// 512 memory on a 1920 by 1080 screen marks the device low end and lowers the resolution
		// to 1344 by 756, which is 0.7 of each side.
		Environment.SetEnvironmentVariable("SULTAN_DEVICE", "memory=512;width=1920;height=1080");
		using (new TestGame("startScene"))
		{
			EngineHost.Frame();
			Assert.Equal(1, ObscuredPrefs.GetInt("SETTINGLOWEND"));
			Assert.Equal(1344, Screen.width);
			Assert.Equal(756, Screen.height);
		}
	}
}
