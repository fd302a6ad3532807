/*
 * Drives the paywall dialog in the menu scene. Each test waits for the menu, sets the unlocked
 * level, per-level stars and coins, opens the dialog for level 16 and presses its unlock buttons.
 * The last test checks that paywall progress added to the config survives a quit and restart.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PaywallTests
{
	static paywallScript OpenMenu()
	{
		// 5.5 seconds is enough for the start scene to hand over to the menu, which the assert
		// confirms before the paywall is looked up.
		EngineHost.Run(5.5f);
		Assert.Equal("menuScene", Application.loadedLevelName);
		return GameObject.Find("paywall").GetComponent<paywallScript>();
	}

	[Fact]
	public void CoinsUnlockThePaywallLevel()
	{
		using (new TestGame("startScene"))
		{
			paywallScript paywall = OpenMenu();
			ObscuredPrefs.SetInt("lastunlockedlevel", 15);
			// Stars of 3 and 2 make 5 of the 30 needed. 600 coins cover the 500 price, so only the
			// coin button is enabled, and paying leaves 100 and unlocks level 16.
			ObscuredPrefs.SetInt("starcomplete1", 3);
			ObscuredPrefs.SetInt("starcomplete15", 2);
			maingamescript.setTotalCoins(600);
			paywall.ShowPaywallDialogueForLevel(16);
			Assert.Equal("5/30 STARS", paywall.mStarsCountTxt.text);
			Assert.Equal("500", paywall.mCoinsToUnLockTxt.text);
			Assert.Equal("600", paywall.mTotalCoinsTxt.text);
			Assert.False(paywall.mStarUnlockBtn.interactable);
			Assert.True(paywall.mCoinUnlockBtn.interactable);
			paywall.OnCoinsUnlockBtnClick();
			Assert.Equal(100, maingamescript.getTotalCoins());
			Assert.Equal(16, ObscuredPrefs.GetInt("lastunlockedlevel"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TooFewCoinsUnlockNothingButEnoughStarsDo()
	{
		using (new TestGame("startScene"))
		{
			paywallScript paywall = OpenMenu();
			ObscuredPrefs.SetInt("lastunlockedlevel", 15);
			// Ten levels at 3 stars give 30/30. With 500 coins the coin button is disabled and
			// pressing it changes nothing, while the star button unlocks level 16 without spending
			// coins.
			for (int level = 1; level <= 10; level++) ObscuredPrefs.SetInt("starcomplete" + level, 3);
			maingamescript.setTotalCoins(500);
			paywall.ShowPaywallDialogueForLevel(16);
			Assert.Equal("30/30 STARS", paywall.mStarsCountTxt.text);
			Assert.False(paywall.mCoinUnlockBtn.interactable);
			Assert.True(paywall.mStarUnlockBtn.interactable);
			paywall.OnCoinsUnlockBtnClick();
			Assert.Equal(500, maingamescript.getTotalCoins());
			Assert.Equal(15, ObscuredPrefs.GetInt("lastunlockedlevel"));
			paywall.OnStarsUnlockBtnClick();
			Assert.Equal(500, maingamescript.getTotalCoins());
			Assert.Equal(16, ObscuredPrefs.GetInt("lastunlockedlevel"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void PaywallProgressIsKeptWithTheUserFiles()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(1f);
			// A progress entry with one friend detail is saved on quit and read back through the
			// paywall manager for the first paywall type.
			AutoSingletonManager<GameConfigManager>.Instance.PaywallProgress.Add(new Dictionary<string, object> { { "frnds_details", new List<object> { "f1" } } });
			EngineHost.Quit();
			EngineHost.Start("startScene");
			EngineHost.Run(1f);
			object helps = AutoSingletonManager<PaywallManager>.Instance.GetPaywallValue((PaywallType)0, PaywallParam.kPaywallParamFrndsDetails);
			Assert.Equal(new List<object> { "f1" }, helps);
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
