/*
 * Tests the rewarded-video and interstitial ad flows: reviving a lost fight with a video, the
 * daily quotas on revivals and rewards, claiming video rewards, and how often interstitials follow
 * a level. SavedAdDay writes the ad manager's saved daily counters before the game starts, so a
 * test can begin within the current day or a day later. InterstitialCount reads the level-complete
 * counter back from user_ad.json. Ads are made unavailable through the NoAdLoaded flags, and
 * VideosShown and InterstitialsShown count what was shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
	/// <summary>
	/// The last view time is stored as DateTime.ToBinary text. A time ten minutes back keeps the
	/// counters in today's quota, while a day back lets them lapse, as the revival test below
	/// shows. Save runs before Start so that the scene reads these values.
	/// </summary>
	static void SavedAdDay(DateTime viewed, int coins, int energy, int revivals)
	{
		ObscuredPrefs.SetString("mLastViewTime", viewed.ToBinary().ToString());
		ObscuredPrefs.SetInt("mTotalCoins", coins);
		ObscuredPrefs.SetInt("mTotalEnergy", energy);
		ObscuredPrefs.SetInt("mTotalRevivals", revivals);
		ObscuredPrefs.SetInt("mHasViewedAnyVideoForTheDay", 1);
		PlayerPrefs.Save();
		EngineHost.Start("startScene");
	}

	static long InterstitialCount()
	{
		// Walks user_inter_ads, then user_in_ad_dis, then in_eLevelComplete down to count;
		// Convert.ToInt64 accepts whichever numeric type the parser produced.
		var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user_ad.json")));
		var inter = (Dictionary<string, object>)((Dictionary<string, object>)saved["user_inter_ads"])["user_in_ad_dis"];
		return Convert.ToInt64(((Dictionary<string, object>)inter["in_eLevelComplete"])["count"]);
	}

	[Fact]
	public void LostFightIsRevivedByAVideo()
	{
		using (new TestGame("startScene"))
		{
			TestGame.StartFight(3);
			logicScript logic = TestGame.Find<logicScript>("logic");
			spriteAnimScript player = TestGame.Find<spriteAnimScript>("Player");
			// With no input, the fight is left to end; RunUntil allows up to 300 seconds.
			Assert.True(EngineHost.RunUntil(() => logic.getGameOverStatus(), 300));
			EngineHost.Run(2.5f);
			Assert.True(TestGame.Find<hudScript>("hud").revivalObj.activeSelf);
			Assert.True(logic.enrergyBtn.interactable);

			logic.handleRevival();
			EngineHost.Run(0.1f);
			Assert.Equal(1, SupersonicAdManager.VideosShown);
			Assert.False(logic.getGameOverStatus());
			// The revival restores 20% of total health, compared to three decimal places.
			Assert.Equal(player.getTotalHealth() * 0.2f, player.getHealth(), 3);
			Assert.True(logic.getWaitForRevivalStatus());
			Assert.True(logic.can_revivalTimer.gameObject.activeSelf);
			Assert.False(logic.enrergyBtn.interactable);
			// The energy button now shows a countdown just under two minutes.
			Assert.StartsWith("More in 01:5", logic.enrergyRemTimeTxt.text);

			// After four seconds the revival wait is over, and health dropping again shows that
			// the fight has resumed.
			EngineHost.Run(4f);
			Assert.False(logic.getWaitForRevivalStatus());
			Assert.False(logic.can_revivalTimer.gameObject.activeSelf);
			float revived = player.getHealth();
			Assert.True(EngineHost.RunUntil(() => player.getHealth() < revived, 30));
			// Pausing saves the ad counters, so the one revival can be read from prefs.
			EngineHost.Pause(true);
			Assert.Equal(1, ObscuredPrefs.GetInt("mTotalRevivals"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void RevivalOfferClosesPastTheDailyQuotaOrWithoutAVideo()
	{
		using (new TestGame())
		{
			// Five revivals viewed ten minutes ago fill the day's quota, so the revival button
			// starts disabled.
			SavedAdDay(DateTime.UtcNow.AddMinutes(-10), 0, 0, 5);
			TestGame.StartFight(3);
			Assert.False(TestGame.Find<logicScript>("logic").enrergyBtn.interactable);
			// midnight passes while the game runs (the clock read as the day before's last view)
			typeof(AdManager).GetField("mLastViewTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(AdManager.Instance, DateTime.UtcNow.AddDays(-1));
			// One frame is enough for the game to notice the new day and enable the button again.
			EngineHost.Frame();
			Assert.True(TestGame.Find<logicScript>("logic").enrergyBtn.interactable);
			Assert.Empty(EngineHost.Exceptions);
		}
		using (new TestGame())
		{
			SavedAdDay(DateTime.UtcNow.AddDays(-1), 0, 0, 5);
			TestGame.StartFight(3);
			logicScript logic = TestGame.Find<logicScript>("logic");
			Assert.True(logic.enrergyBtn.interactable);
			// With no video loaded the button turns off on the next frame. handleRevival then
			// shows nothing and starts no revival wait.
			SupersonicAdManager.NoAdLoaded = true;
			EngineHost.Frame();
			Assert.False(logic.enrergyBtn.interactable);
			logic.handleRevival();
			EngineHost.Run(0.5f);
			Assert.Equal(0, SupersonicAdManager.VideosShown);
			Assert.False(logic.getWaitForRevivalStatus());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void VideoRewardIsShownAndClaimed()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(6f);
			rewardsScript rewards = UnityEngine.Object.FindObjectOfType<rewardsScript>();
			int coins = maingamescript.getTotalCoins();
			int fuel = ObscuredPrefs.GetInt("TotalFuel");
			// Seeds the random generator so the roll is repeatable; the coin reward is still only
			// checked to lie between 5 and 10.
			UnityEngine.Random.InitState(1);
			GameObject.Find("rewardbtn").GetComponent<MainGameRewardBtnScript>().OnRewardBtnClick();
			EngineHost.Run(1f);
			Assert.Equal(1, SupersonicAdManager.VideosShown);
			int coinReward = int.Parse(rewards.mRewardCoinsTxt.text.TrimStart('+'));
			Assert.InRange(coinReward, 5, 10);
			rewards.OnClaimBtnClick();
			Assert.Equal(coins + coinReward, ObscuredPrefs.GetInt("TOTALCOINS"));

			// The energy-store location gives one energy, and the callback reports the claim as
			// true.
			RewardInfo info = AdManager.Instance.getRewardInfoForLocation(GameLocations.eEnergyStore);
			Assert.Equal(RewardType.eEnergy, info.mRewardType);
			bool? claimed = null;
			rewards.ShowRewardDialog(info, c => claimed = c);
			Assert.Equal("+1", rewards.mRewardEnergyTxt.text);
			rewards.OnClaimBtnClick();
			Assert.True(claimed);
			Assert.Equal(fuel + 1, ObscuredPrefs.GetInt("TotalFuel"));

			// Pausing saves the day's totals, which hold the coins and the energy given by videos
			// today.
			EngineHost.Pause(true);
			Assert.Equal(coinReward, ObscuredPrefs.GetInt("mTotalCoins"));
			Assert.Equal(1, ObscuredPrefs.GetInt("mTotalEnergy"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void VideoRewardsStopAtTheDailyCaps()
	{
		using (new TestGame())
		{
			// With 98 coins and 10 energy already given today, the energy store falls back to a
			// coin reward of 2, and the next frame reports the day's quota as over. The coin store
			// then has no reward left, and claiming it reports false and pays nothing.
			SavedAdDay(DateTime.UtcNow.AddMinutes(-10), 98, 10, 0);
			EngineHost.Run(6f);
			AdAvialalityStatus status = AdAvialalityStatus.eShowFreeAd;
			AdManager.OnRewardedVideoStatusChanged = (s, t) => status = s;
			rewardsScript rewards = UnityEngine.Object.FindObjectOfType<rewardsScript>();
			int coins = maingamescript.getTotalCoins();

			RewardInfo info = AdManager.Instance.getRewardInfoForLocation(GameLocations.eEnergyStore);
			Assert.Equal(RewardType.eCoin, info.mRewardType);
			Assert.Equal(2, info.mRewardAmount);
			EngineHost.Frame();
			Assert.Equal(AdAvialalityStatus.eQuataForTheDayIsOver, status);

			info = AdManager.Instance.getRewardInfoForLocation(GameLocations.eCoinStore);
			Assert.Equal(RewardType.eNone, info.mRewardType);
			bool? claimed = null;
			rewards.ShowRewardDialog(info, c => claimed = c);
			rewards.OnClaimBtnClick();
			Assert.False(claimed);
			Assert.Equal(coins, maingamescript.getTotalCoins());
			// Clears the static callback so that later tests don't write into this test's local.
			AdManager.OnRewardedVideoStatusChanged = null;
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void InterstitialFollowsTheFightAndIsCounted()
	{
		using (new TestGame("startScene"))
		{
			TestGame.StartFight(3);
			logicScript logic = TestGame.Find<logicScript>("logic");
			Assert.True(EngineHost.RunUntil(() => logic.getGameOverStatus(), 300));
			EngineHost.Run(3f);
			logic.handleNextButton();
			EngineHost.Run(1f);
			Assert.Equal(1, AdmobManager.InterstitialsShown);
			// The ad is shown, yet the saved level-complete count stays at 0 on this path.
			Assert.Equal(0, InterstitialCount());
			Assert.Equal("mapScene", Application.loadedLevelName);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void InterstitialsShowEveryNthTimeAndNeverOnNoAdLevels()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			var shown = new List<bool>();
			// Each call asks for a level-complete interstitial for the given level. Its callback
			// records whether the ad showed and updates the per-user counter.
			Action<int> levelComplete = level => AdManager.Instance.displayInterstetialAdAtLocation(GameLocations.eLevelComplete, level, ok => {
				shown.Add(ok);
				AdManager.Instance.UpdateInterstitialAdUser(GameLocations.eLevelComplete);
			});
			for (int i = 0; i < 6; i++) { levelComplete(3); EngineHost.Frame(); }
			// Six completions of level 3 give the pattern show, show, skip, skip, show, skip, and
			// the saved counter ends at 5.
			Assert.Equal(new[] { true, true, false, false, true, false }, shown);
			Assert.Equal(5, InterstitialCount());

			shown.Clear();
			// Level 1 shows no ad, and neither does level 3 once NoAdLoaded is set.
			// InterstitialsShown therefore stays at the three shown above.
			levelComplete(1);
			EngineHost.Frame();
			AdmobManager.NoAdLoaded = true;
			levelComplete(3);
			EngineHost.Frame();
			Assert.Equal(new[] { false, false }, shown);
			Assert.Equal(3, AdmobManager.InterstitialsShown);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void RewardButtonIsInteractableOnlyWithAVideo()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(6f);
			GameObject btn = GameObject.Find("rewardbtn");
			// Toggling the object off and on makes the button re-check on enable. It is forced off
			// first, so the later true result comes from that check.
			btn.GetComponent<Button>().interactable = false;
			btn.SetActive(false);
			btn.SetActive(true);
			Assert.True(btn.GetComponent<Button>().interactable);
			AdmobManager.NoAdLoaded = true;
			btn.SetActive(false);
			btn.SetActive(true);
			Assert.False(btn.GetComponent<Button>().interactable);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
