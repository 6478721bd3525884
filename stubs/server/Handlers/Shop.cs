// Server stand-in (plain, not the game's server): the shop (SApis.MUServerApisShop, SApis.Product).
// data/shop.json: "staminaMaxLimit" (the ticket cap that extensions may reach) and "goods": shopGoodsId, isSale (the sale
// badge), name, displayType (gem | money | ticket | extension | event), displayOrder, num, saleCount (times a user may buy
// it, 0 = no limit), costType, price, contentKind, contentId (the item of an event good), resourceId, bannerUrl (a file of
// data/files/shop/, served over this server's HTTP), startDate, endDate. Per user: "shopBuys" {shopGoodsId: times bought}.
// Goods are paid for with Tacarat, free Tacarat first. Tacarat itself (gem, sold for real money) is not sold: no store is
// reached and no payment is taken, so buying it, asking its store id, reporting a store error and sending a receipt refuse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Shop
	{
		// the codes MUShopPurchaseDialogWithButtonContent.BuyProduct tells apart
		public const int TacaratShort = 20;      // "タカラットが不足しています"
		public const int NotSold = 2001;         // "商品を購入できませんでした": unknown, closed, or Tacarat (real money)
		public const int StaminaMaxCapped = 2002; // "これ以上チケットの上限を増やすことはできません"
		public const int SoldOut = 2003;         // "商品を購入できませんでした": bought saleCount times
		public const int StaminaFull = 2004;     // "これ以上は回復できません"

		/// <summary>{displayType?} → {list}: the open goods (of that type), by displayOrder, with the user's buyCount and the banner's URL.</summary>
		[Api("shop/normal/lineup")]
		static Answer Lineup(Call call)
		{
			var user = call.User;
			string type = call.Has("displayType") ? call.Str("displayType") : null;
			var list = new JsonArray();
			foreach (var goods in Goods(call.State).Where(g => call.State.IsOpen(g) && (type == null || (string)g["displayType"] == type))
				.OrderBy(g => (int)g["displayOrder"]).ThenBy(g => (int)g["shopGoodsId"])) {
				var entry = goods.DeepClone().AsObject();
				entry["bannerUrl"] = call.Origin + Server.FilesPath.Substring(1) + "shop/" + (string)goods["bannerUrl"];
				entry["buyCount"] = Bought(user, (int)goods["shopGoodsId"]);
				list.Add(entry);
			}
			return Answer.Ok(new JsonObject { ["list"] = list });
		}

		/// <summary>{shopGoodsId, requestDate, timestamp} → the user's money, Tacarat and tickets after the purchase; 20 too
		/// little Tacarat, 2001 not sold, 2002 cap reached, 2003 sold out, 2004 tickets full.</summary>
		[Api("shop/buy")]
		static Answer Buy(Call call)
		{
			var user = call.User;
			int id = call.Int("shopGoodsId");
			call.Str("requestDate");
			var state = call.State;
			var goods = Goods(state).FirstOrDefault(g => (int)g["shopGoodsId"] == id);
			if (goods == null || !state.IsOpen(goods) || (string)goods["displayType"] == "gem") {
				return Answer.Error(NotSold);
			}
			int saleCount = (int)goods["saleCount"];
			if (saleCount > 0 && Bought(user, id) >= saleCount) {
				return Answer.Error(SoldOut);
			}
			if (state.RecoverStamina(user)) {
				call.Changed();
			}
			string type = (string)goods["displayType"];
			int num = (int)goods["num"];
			int stamina = (int)user["stamina"], staminaMax = (int)user["staminaMax"];
			if (type == "ticket" && stamina >= staminaMax) {
				return Answer.Error(StaminaFull);
			}
			if (type == "extension" && staminaMax + num > (int)state.Section("shop")["staminaMaxLimit"]) {
				return Answer.Error(StaminaMaxCapped);
			}
			int price = (int)goods["price"];
			int free = (int)user["freeGem"], paid = (int)user["paidGem"];
			if (free + paid < price) {
				return Answer.Error(TacaratShort);
			}
			int fromFree = Math.Min(free, price);
			user["freeGem"] = free - fromFree;
			user["paidGem"] = paid - (price - fromFree);

			switch (type) {
			case "money":
				user["money"] = (int)user["money"] + num;
				break;
			case "ticket":
				// a recovery adds a full set of tickets (the game's confirmation: after = ticket + ticketMax)
				user["stamina"] = stamina + staminaMax;
				user["staminaLastRecovery"] = State.Date(call.Now);
				break;
			case "extension":
				user["staminaMax"] = staminaMax + num;
				break;
			default:
				state.Grant(user, (int)goods["contentId"], num);
				break;
			}
			var buys = user["shopBuys"].AsObject();
			buys[id.ToString(CultureInfo.InvariantCulture)] = Bought(user, id) + 1;
			call.Changed();

			return Answer.Ok(new JsonObject {
				["money"] = (int)user["money"],
				["freeGem"] = (int)user["freeGem"],
				["paidGem"] = (int)user["paidGem"],
				["stamina"] = (int)user["stamina"],
				["staminaMax"] = (int)user["staminaMax"],
				["staminaLastRecovery"] = (string)user["staminaLastRecovery"],
			});
		}

		/// <summary>{productId, requestDate, shopGoodsId} → 2001: Tacarat is not sold, there is no store to buy it in.</summary>
		[Api("shop/getStoreId")]
		static Answer GetStoreId(Call call)
		{
			_ = call.User;
			string productId = call.Str("productId");
			call.Str("shopGoodsId");
			return Answer.Error(NotSold, new JsonObject { ["message"] = "no store: product " + productId + " is not sold" });
		}

		/// <summary>{logPurchaseId} → 2001: no purchase was ever logged (shop/getStoreId logs none).</summary>
		[Api("shop/storeError")]
		static Answer StoreError(Call call)
		{
			_ = call.User;
			string logPurchaseId = call.Str("logPurchaseId");
			return Answer.Error(NotSold, new JsonObject { ["message"] = "no purchase " + logPurchaseId });
		}

		/// <summary>A store receipt → 2001: no payment is taken, so no receipt is accepted.</summary>
		[Api("shop/buyProduct/android")]
		static Answer BuyProductAndroid(Call call)
		{
			_ = call.User;
			string productId = call.Str("productId");
			return Answer.Error(NotSold, new JsonObject { ["message"] = "receipt for " + productId + " refused: no payment is taken" });
		}

		static IEnumerable<JsonObject> Goods(State state)
		{
			return state.Section("shop")["goods"].AsArray().Select(g => g.AsObject());
		}

		static int Bought(JsonObject user, int shopGoodsId)
		{
			var count = user["shopBuys"][shopGoodsId.ToString(CultureInfo.InvariantCulture)];
			return count != null ? (int)count : 0;
		}
	}
}
