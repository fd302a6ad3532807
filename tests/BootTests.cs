/*
 * Boots a fresh install. By 4.9 seconds the start scene has written the default coins, fuel,
 * product list and screen settings, and within the next 0.2 seconds the menu scene loads. The test
 * then quits and restarts to show that the coin total survives through prefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstStartSetsUpThePlayerAndShowsTheMenuAfterFiveSeconds()
	{
		using (new TestGame("startScene"))
		{
			EngineHost.Run(4.9f);
			Assert.Equal("startScene", Application.loadedLevelName);
			Assert.Equal(20, maingamescript.getTotalCoins());
			Assert.Equal(10, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal(14, ObscuredPrefs.GetInt("Products"));
			Assert.Equal("750 Gold", ObscuredPrefs.GetString("ProductTitle0"));
			Assert.Equal(0, ObscuredPrefs.GetInt("SETTINGLOWEND"));
			Assert.Equal(1920, ObscuredPrefs.GetInt("SCREENWIDTH"));
			EngineHost.Run(0.2f);
			Assert.Equal("menuScene", Application.loadedLevelName);
			Assert.NotNull(GameObject.FindGameObjectWithTag("mainobj"));

			// The coins are set after boot, so reading 55 after the restart proves they were saved
			// rather than reset to the default 20.
			maingamescript.setTotalCoins(55);
			EngineHost.Quit();
			EngineHost.Start("startScene");
			EngineHost.Run(1f);
			Assert.Equal(55, maingamescript.getTotalCoins());
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
