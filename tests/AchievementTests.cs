/*
 * Runs the achievement logic inside a live game scene. One test wins a fight and checks that the
 * first-win achievement is saved, unlocked with PlayGameServices and shown once in a popup that
 * closes by itself. The other sets prefs that meet other goals and lets the menu list pick them
 * up. It then claims a reward and checks the coins, the claim flag and which rows stay visible.
 * Both tests sign in first, because unlocks and step counts are read back from PlayGameServices.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests
{
	[Fact]
	public void WinningAFightUnlocksTheAchievementAndShowsThePopupOnce()
	{
		using (new TestGame("startScene"))
		{
			PlayGameServices.SignIn();
			TestGame.StartFight(3);
			// Taps until the Wins pref turns nonzero, capped at 400 taps so a fight that never
			// ends fails the asserts below instead of hanging.
			for (int i = 0; i < 400 && ObscuredPrefs.GetInt("Wins") == 0; i++) TestGame.Tap();
			achievementScript achv = TestGame.Find<achievementScript>("achv");
			Assert.True(EngineHost.RunUntil(() => achv.can_achv.gameObject.activeSelf, 10f));
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHV1"));
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHVSHOWN1"));
			// The expected text depends on ACHV11: when the same win also set it, the popup shows
			// that achievement's text.
			Assert.Equal(ObscuredPrefs.GetInt("ACHV11") == 1 ? "Got 3 stars in 1 Match!" : "Win First Fight!", achv.achvText.text);
			Assert.Contains("CgkIn-fEjPYfEAIQAA", PlayGameServices.Unlocked);
			EngineHost.Run(3.5f);
			Assert.False(achv.can_achv.gameObject.activeSelf);
			// Running the check again after the popup has closed must not reopen it, so an
			// achievement already shown is not shown twice.
			achv.checkAchievements();
			EngineHost.Frame();
			Assert.False(achv.can_achv.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheMenuListUnlocksFromPrefsAndClaimPaysTheReward()
	{
		using (new TestGame("startScene"))
		{
			PlayGameServices.SignIn();
			EngineHost.Run(1f);
			ObscuredPrefs.SetInt("ACHV2", 1);
			ObscuredPrefs.SetInt("UPGINDEX", 1);
			ObscuredPrefs.SetInt("currlevel", 10);
			// With the earlier second this passes the five-second boot, so the menu's list is
			// built from the prefs just set.
			EngineHost.Run(4.5f);
			achievementScript list = GameObject.Find("achievements").GetComponent<achievementScript>();
			Transform panel = list.achievementPanel.transform;
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHV17"));
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHV21"));
			Assert.Contains("CgkIn-fEjPYfEAIQEA", PlayGameServices.Unlocked);
			Assert.Contains("CgkIn-fEjPYfEAIQFA", PlayGameServices.Unlocked);
			Assert.Equal(10, PlayGameServices.Steps["CgkIn-fEjPYfEAIQFA"]);
			Assert.Equal("Kushti Master I", panel.GetChild(1).GetChild(1).GetComponent<Text>().text);
			Assert.Equal("CLAIM!", panel.GetChild(1).GetChild(4).GetChild(0).GetComponent<Text>().text);
			Assert.Equal(2, list.CheckUnClaimedAchievments());

			int coins = maingamescript.getTotalCoins();
			list.handleAchievementClaim(2);
			Assert.Equal(coins + 10, maingamescript.getTotalCoins());
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHV_CLAIM2"));
			Assert.False(panel.GetChild(1).GetChild(4).gameObject.activeSelf);
			Assert.True(panel.GetChild(1).GetChild(6).gameObject.activeSelf);
			Assert.False(panel.GetChild(1).gameObject.activeSelf);
			Assert.True(panel.GetChild(2).gameObject.activeSelf);
			Assert.Equal(7, list.CheckUnClaimedAchievments());

			// Every level from 1 to 60 gets three stars, so the map check is expected to post 60
			// steps, one per level; the step count is read only after a second check and a frame.
			for (int level = 1; level <= 60; level++) ObscuredPrefs.SetInt("starcomplete" + level, 3);
			list.checkAchievementsForMap();
			Assert.Equal(1, ObscuredPrefs.GetInt("ACHV32"));
			list.checkAchievementsForMap();
			EngineHost.Frame();
			Assert.Equal(60, PlayGameServices.Steps["CgkIn-fEjPYfEAIQHw"]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
