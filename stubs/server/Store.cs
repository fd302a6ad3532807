// Stand-in for the game's backend, store part: purchase receipts it verifies, purchases tracked, the
// limited-time offers and the free offers it is given, and which device redeemed which free offer.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SultanServer
{
	public class Redemption
	{
		public string DeviceId;
		public int OfferId;
	}

	public partial class GameServer
	{
		/// The VerifyReceipt requests accepted (receipt, product_id, currency_code, signature).
		public readonly List<JsonObject> Receipts = new List<JsonObject>();
		/// When true, VerifyReceipt refuses every receipt.
		public bool RefuseReceipts;
		/// The TrackIAP requests (time_since_install, product_id, level, retry_count).
		public readonly List<JsonObject> TrackedIAPs = new List<JsonObject>();
		/// Limited-time offers: id, offer_id, duration (minutes), discount, coin_count, currency_type, offer_title, offer_desc, is_one_time_offer.
		public readonly List<JsonObject> Offers = new List<JsonObject>();
		/// Free offers: offer_id (int), offer_title, offer_desc, coin_count, currency_type.
		public readonly List<JsonObject> FreeOffers = new List<JsonObject>();
		public readonly List<Redemption> Redemptions = new List<Redemption>();

		JsonObject VerifyReceipt(JsonObject data)
		{
			Required(data, "receipt");
			string product = Required(data, "product_id");
			if (RefuseReceipts)
				throw new Refusal("receipt refused");
			Receipts.Add(data.DeepClone().AsObject());
			return new JsonObject { ["product_id"] = product };
		}

		JsonObject TrackIAP(JsonObject data)
		{
			Required(data, "product_id");
			TrackedIAPs.Add(data.DeepClone().AsObject());
			return null;
		}

		// "offers": {"limited_time": [...]} or null when there are none.
		JsonObject CheckOffers()
		{
			if (Offers.Count == 0)
				return new JsonObject { ["offers"] = null };
			return new JsonObject { ["offers"] = new JsonObject { ["limited_time"] = new JsonArray(Offers.Select(o => o.DeepClone()).ToArray()) } };
		}

		bool Redeemed(string device, int offerId)
		{
			return Redemptions.Any(r => r.DeviceId == device && r.OfferId == offerId);
		}

		// "offers": the free offers this device has not redeemed; none left is a refusal.
		JsonObject CheckFreeOffers(JsonObject common)
		{
			string device = Text(common, "device_id") ?? "";
			JsonNode[] open = FreeOffers.Where(o => !Redeemed(device, (int)Number(o, "offer_id"))).Select(o => o.DeepClone()).ToArray();
			if (open.Length == 0)
				throw new Refusal("no free offer");
			return new JsonObject { ["offers"] = new JsonArray(open) };
		}

		JsonObject RedeemFreeOffer(JsonObject common, JsonObject data)
		{
			string device = Text(common, "device_id") ?? "";
			int offerId = (int)Number(data, "offer_id");
			JsonObject offer = FreeOffers.FirstOrDefault(o => Number(o, "offer_id") == offerId);
			if (offer == null)
				throw new Refusal("no free offer " + offerId);
			if (Redeemed(device, offerId))
				throw new Refusal("free offer " + offerId + " already redeemed");
			Redemptions.Add(new Redemption { DeviceId = device, OfferId = offerId });
			return new JsonObject { ["offer_id"] = offerId };
		}
	}
}
