/*
 * Checks that purchases and offers credit coins or energy only after payment or server approval.
 * Each test starts the local game server and the start scene, then drives a purchase path: A9Apps
 * through SDKUnityCore, Google Play through Prime31.IAP, a server-sent limited-time offer, or a
 * free offer. The test waits with EngineHost.RunUntil until the server records the tracking or
 * redemption call. Coin totals, the TotalFuel pref, and the server's tracked purchases, receipts
 * and redemptions are compared before and after each step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class StoreTests
{
	[Fact]
	public void A9AppsPackIsCreditedAndTrackedOnlyWhenPaid()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			EngineHost.Run(1f);
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			int coins = maingamescript.getTotalCoins();
			int fuel = main.getFuelCount();
			// Without PayNextPurchase the pay request is still sent but nothing is credited.
			main.purchaseProduct(1);
			EngineHost.Run(1f);
			Assert.Equal(new[] { "575b2c0f519845fca8da3921772bd2a4" }, SDKUnityCore.PayRequests);
			Assert.Equal(coins, maingamescript.getTotalCoins());

			SDKUnityCore.PayNextPurchase = true;
			main.purchaseProduct(1);
			SDKUnityCore.PayNextPurchase = true;
			main.purchaseProduct(8);
			// The two paid purchases, products 1 and 8, add 2000 coins and 25 energy between them.
			// Both are tracked, in purchase order.
			Assert.True(EngineHost.RunUntil(() => server.TrackedIAPs.Count == 2, 5f));
			Assert.Equal(coins + 2000, maingamescript.getTotalCoins());
			Assert.Equal(fuel + 25, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal(new[] { "575b2c0f519845fca8da3921772bd2a4", "524a6107991b4ec281126ebc30cdb312" }, server.TrackedIAPs.Select(t => (string)t["product_id"]));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AGooglePlayPurchaseIsCreditedOnlyOnceTheServerVerifiesIt()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			EngineHost.Run(1f);
			int coins = maingamescript.getTotalCoins();
			int fuel = ObscuredPrefs.GetInt("TotalFuel");
			Prime31.IAP.Purchase("com.garvitra.sultancoins3");
			EngineHost.Run(1f);
			// The unpaid purchase reaches no receipt check on the server and changes no coins.
			Assert.Empty(server.Receipts);
			Assert.Equal(coins, maingamescript.getTotalCoins());

			Prime31.IAP.Pays = true;
			Prime31.IAP.Purchase("com.garvitra.sultancoins3");
			Assert.True(EngineHost.RunUntil(() => server.TrackedIAPs.Count == 1, 5f));
			Assert.Equal(coins + 3000, maingamescript.getTotalCoins());
			// Once paid, the receipt is sent with currency INR and, after tracking, 3000 coins are
			// added.
			Assert.Equal("INR", (string)server.Receipts.Single()["currency_code"]);

			// When the server refuses the receipt, the energy purchase logs a failure. Fuel and
			// the tracked count stay unchanged.
			server.RefuseReceipts = true;
			Prime31.IAP.Purchase("com.garvitra.sultanenergy1");
			Assert.True(EngineHost.RunUntil(() => EngineHost.Logs.Contains("Crediting_Purchase For ID FAILED"), 5f));
			Assert.Equal(fuel, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Single(server.TrackedIAPs);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	/// <summary>
	/// Builds one offer as the server returns it: half price, one-time, with a duration that
	/// defaults to 90. A duration of 45 shows a countdown starting "00:44:" and 90 shows "01:29:".
	/// </summary>
	static JsonObject Offer(int id, string productId, int count, int currency, int duration = 90)
	{
		return new JsonObject { ["id"] = id, ["offer_id"] = productId, ["duration"] = duration, ["discount"] = 50, ["coin_count"] = count, ["currency_type"] = currency,
			["offer_title"] = "DEAL " + id, ["offer_desc"] = "Half price", ["is_one_time_offer"] = true };
	}

	static void GoToMenu(int level)
	{
		EngineHost.Run(1f);
		// The level is set before the menu loads because the offer panels check currlevel when
		// deciding to show.
		ObscuredPrefs.SetInt("currlevel", level);
		Application.LoadLevel("menuScene");
		EngineHost.Run(1f);
	}

	/// <summary>
	/// The panel's first child sits at x 0 when shown and at 4825 when hidden, which the waits
	/// below rely on.
	/// </summary>
	static float PanelX(string name)
	{
		return GameObject.Find(name).transform.GetChild(0).localPosition.x;
	}

	[Fact]
	public void ALimitedTimeOfferIsShownWithItsCountdownAndBuysItsPack()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			server.Offers.Add(Offer(6, "com.garvitra.sultanenergy1", 10, 1, 45));
			server.Offers.Add(Offer(7, "com.garvitra.sultancoins3", 3000, 0));
			GoToMenu(5);
			// At level 5, offer 6 is the one shown, with its 45-minute countdown.
			Assert.True(EngineHost.RunUntil(() => PanelX("offerpack") == 0f, 5f));
			offerpackScript pack = GameObject.Find("offerpack").GetComponent<offerpackScript>();
			Assert.Equal("DEAL 6", pack.mTitleTxt.text);
			Assert.StartsWith("00:44:", pack.mRemTimeTxt.text);

			((Dictionary<string, object>)GameConfigManager.Instance.UserOffersConfig["id_6"])["expires_on"] = System.DateTime.Now.AddSeconds(-1).Ticks;
			Application.LoadLevel("menuScene");
			EngineHost.Frame();
			Assert.True(EngineHost.RunUntil(() => PanelX("offerpack") == 0f, 5f));
			pack = GameObject.Find("offerpack").GetComponent<offerpackScript>();
			Assert.Equal("DEAL 7", pack.mTitleTxt.text);
			Assert.Equal("3000", pack.mBuyableProductAmountTxt.text);
			Assert.Equal("Rs. 30", pack.mOfferPriceTxt.text);
			string shown = pack.mRemTimeTxt.text;
			Assert.StartsWith("01:29:", shown);
			System.Threading.Thread.Sleep(1100);
			EngineHost.Frame();
			// After waiting just over a second, the remaining time sorts lower. Both strings use
			// the same fixed width, so ordinal order matches time order.
			Assert.True(string.CompareOrdinal(pack.mRemTimeTxt.text, shown) < 0);

			int coins = maingamescript.getTotalCoins();
			SDKUnityCore.PayNextPurchase = true;
			// Buying the offer pays through the same path as a store pack and adds its 3000 coins.
			pack.onBuyButton();
			Assert.True(EngineHost.RunUntil(() => maingamescript.getTotalCoins() == coins + 3000, 5f));
			Assert.Equal("e25416606ad64a2082c4449472812f9c", SDKUnityCore.PayRequests.Last());
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void TheOfferShowsFromItsLevelOnceALaunchAndNotOnceExpired()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			server.Offers.Add(Offer(8, "com.garvitra.sultanenergy2", 25, 1));
			GoToMenu(4);
			Assert.True(EngineHost.RunUntil(() => GameConfigManager.Instance.UserOffersConfig != null && GameConfigManager.Instance.UserOffersConfig.ContainsKey("id_8"), 5f));
			offerpackScript pack = GameObject.Find("offerpack").GetComponent<offerpackScript>();
			// At level 4 the offer stays hidden even after its config has arrived. At level 5 it
			// shows, and its coins panel is inactive for this energy offer.
			pack.CheckShowOfferPanel();
			EngineHost.Run(1f);
			Assert.Equal(4825f, PanelX("offerpack"));

			ObscuredPrefs.SetInt("currlevel", 5);
			pack.CheckShowOfferPanel();
			EngineHost.Run(1f);
			Assert.Equal(0f, PanelX("offerpack"));
			Assert.False(pack.mCoinsPanelObj.activeSelf);
			pack.HideOfferPackDialog();
			EngineHost.Run(1f);
			// Once shown and hidden, the offer stays hidden on the next check in the same launch.
			pack.CheckShowOfferPanel();
			EngineHost.Run(1f);
			Assert.Equal(4825f, PanelX("offerpack"));

			EngineHost.Pause(true);
			EngineHost.Pause(false);
			// A pause and resume leaves userOfferDisplayedOnLaunch at 0.
			Assert.Equal(0, ObscuredPrefs.GetInt("userOfferDisplayedOnLaunch"));
			Dictionary<string, object> userOffer = (Dictionary<string, object>)GameConfigManager.Instance.UserOffersConfig["id_8"];
			userOffer["expires_on"] = System.DateTime.Now.AddSeconds(-1).Ticks;
			// One frame after expires_on passes, the offer is flagged isExpired, and the next
			// check keeps the panel hidden.
			EngineHost.Frame();
			Assert.Equal(true, userOffer["isExpired"]);
			pack.CheckShowOfferPanel();
			EngineHost.Run(1f);
			Assert.Equal(4825f, PanelX("offerpack"));
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	[Fact]
	public void AFreeOfferIsClaimedOnceAndCreditsCoinsOrEnergy()
	{
		using (SultanServer.GameServer server = TestGame.StartServer())
		using (new TestGame("startScene", server.Url))
		{
			server.FreeOffers.Add(JsonNode.Parse("{\"offer_id\": 11, \"offer_title\": \"WELCOME\", \"offer_desc\": \"Free coins\", \"coin_count\": 500, \"currency_type\": 0}").AsObject());
			server.FreeOffers.Add(JsonNode.Parse("{\"offer_id\": 12, \"offer_title\": \"REFILL\", \"offer_desc\": \"Free energy\", \"coin_count\": 5, \"currency_type\": 1}").AsObject());
			GoToMenu(1);
			maingamescript main = TestGame.Find<maingamescript>("mainobj");
			freeOfferScript free = GameObject.Find("freeoffer").GetComponent<freeOfferScript>();
			int coins = maingamescript.getTotalCoins();
			int fuel = main.getFuelCount();
			Assert.True(EngineHost.RunUntil(() => PanelX("freeoffer") == 0f, 5f));
			Assert.Equal("WELCOME", free.mTitleTxt.text);
			Assert.Equal("500", free.mCountTxt.text);
			free.onClaimButtonClick();
			Assert.True(EngineHost.RunUntil(() => PanelX("freeoffer") == 4825f, 5f));
			Assert.Equal(coins + 500, maingamescript.getTotalCoins());

			// A second claim of the same offer is refused with an "already redeemed" log and adds
			// no coins.
			free.onClaimButtonClick();
			Assert.True(EngineHost.RunUntil(() => EngineHost.Logs.Any(l => l.Contains("already redeemed")), 5f));
			EngineHost.Run(1f);
			Assert.Equal(coins + 500, maingamescript.getTotalCoins());

			// A new check moves on to the energy offer. Claiming it adds 5 to TotalFuel, so the
			// server records redemptions of 11 and then 12.
			free.CheckFreeOffers();
			Assert.True(EngineHost.RunUntil(() => PanelX("freeoffer") == 0f, 5f));
			Assert.Equal("REFILL", free.mTitleTxt.text);
			free.onClaimButtonClick();
			Assert.True(EngineHost.RunUntil(() => PanelX("freeoffer") == 4825f, 5f));
			Assert.Equal(fuel + 5, ObscuredPrefs.GetInt("TotalFuel"));
			Assert.Equal(new[] { 11, 12 }, server.Redemptions.Select(r => r.OfferId));
			Assert.Empty(EngineHost.Exceptions);
		}
	}
}
