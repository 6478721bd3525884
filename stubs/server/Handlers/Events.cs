// Server stand-in (plain, not the game's server): exchanges (SApis.Trade, read by MUTradeData).
// data/events.json "exchanges": shopExchangeId, displayType (voice, music, event, other), actorId (0: none), title,
// description, titleResourceId, exchangeSendItemId (the item paid, 4 = medals), exchangeSendItemCount (its cost),
// saleCount (stock per user, 0 = no limit), startDate, endDate ("" = no end), reward {contentKind, contentId, resourceId,
// name, summary, num}. Per user: "exchangeBuys" {shopExchangeId: count bought}.
// Event stories (data/novels.json "events", read by Handlers/Cast.cs): novel/unlock opens a locked one for its keys.
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Events
	{
		public const int ExchangeShort = 1301;   // exchange/buy, novel/unlock: too few of the paid item (keys), or the stock is gone

		/// <summary>{displayType, actorId} → {list: [exchange + buyCount, userEexchangeTargetItemCount]}: the open exchanges
		/// of that type (of that idol, when actorId is not 0), with the user's buys and held count of the paid item.</summary>
		[Api("exchange/list")]
		static Answer ExchangeList(Call call)
		{
			string type = call.Str("displayType");
			int actorId = call.Int("actorId");
			var user = call.User;
			var list = new JsonArray();
			foreach (JsonObject exchange in call.State.Section("events")["exchanges"].AsArray()) {
				if ((string)exchange["displayType"] != type || (actorId != 0 && (int)exchange["actorId"] != actorId) || !Open(call, exchange)) {
					continue;
				}
				var row = (JsonObject)exchange.DeepClone();
				row["buyCount"] = Bought(user, (int)exchange["shopExchangeId"]);
				row["userEexchangeTargetItemCount"] = Item.Have(user, call.State, (int)exchange["exchangeSendItemId"]);
				list.Add(row);
			}
			return Answer.Ok(new JsonObject { ["list"] = list });
		}

		/// <summary>{shopExchangeId, count} → {}: takes cost × count of the paid item and gives the reward count times
		/// (an item reward into the user's items); refused when the user holds too few or the stock has fewer left.</summary>
		[Api("exchange/buy")]
		static Answer ExchangeBuy(Call call)
		{
			int id = call.Int("shopExchangeId");
			int count = call.Int("count");
			var exchange = call.State.Section("events")["exchanges"].AsArray().Select(e => e as JsonObject)
				.FirstOrDefault(e => (int)e["shopExchangeId"] == id);
			if (exchange == null || !Open(call, exchange) || count <= 0) {
				throw new CallError(Codes.BadRequest, "exchange " + id + " x" + count);
			}
			var user = call.User;
			int bought = Bought(user, id);
			int stock = (int)exchange["saleCount"];
			if (stock > 0 && bought + count > stock) {
				return Answer.Error(ExchangeShort);
			}
			if (!Item.Spend(user, call.State, (int)exchange["exchangeSendItemId"], (int)exchange["exchangeSendItemCount"] * count)) {
				return Answer.Error(ExchangeShort);
			}
			var reward = exchange["reward"];
			if ((string)reward["contentKind"] == "item") {
				call.State.Grant(user, (int)reward["contentId"], (int)reward["num"] * count);
			}
			if (user["exchangeBuys"] == null) {
				user["exchangeBuys"] = new JsonObject();
			}
			user["exchangeBuys"][id.ToString(CultureInfo.InvariantCulture)] = bought + count;
			call.Changed();
			return Answer.Ok(new JsonObject());
		}

		/// <summary>{novelId} → {}: a locked event story whose previous story (unlockNovelId) is open is opened for
		/// unlockValue story keys (itemType novelkey); refused when it is not locked, the previous one is, or keys are short.</summary>
		[Api("novel/unlock")]
		static Answer NovelUnlock(Call call)
		{
			int novelId = call.Int("novelId");
			var user = call.User;
			var stories = Cast.Events(call.State).SelectMany(e => e["stories"].AsArray()).Select(s => s.AsObject()).ToList();
			var story = stories.FirstOrDefault(s => (int)s["novelNo"] == novelId);
			if (story == null || (string)Novel.Info(call.State, user, story)["status"] != "locked") {
				throw new CallError(Codes.BadRequest, "story " + novelId + " is not locked");
			}
			var previous = stories.FirstOrDefault(s => (int)s["novelNo"] == (int)story["unlockNovelId"]);
			if (previous != null && (string)Novel.Info(call.State, user, previous)["status"] == "locked") {
				throw new CallError(Codes.BadRequest, "story " + novelId + ": the story before is locked");
			}
			var key = call.State.List("items").First(i => (string)i["itemType"] == "novelkey");
			if (!Item.Spend(user, call.State, (int)key["itemId"], (int)story["unlockValue"])) {
				return Answer.Error(ExchangeShort);
			}
			if (user["novels"] == null) {
				user["novels"] = new JsonObject();
			}
			user["novels"][novelId.ToString(CultureInfo.InvariantCulture)] = "yet";
			call.Changed();
			return Answer.Ok(new JsonObject());
		}

		static bool Open(Call call, JsonObject exchange)
		{
			string start = (string)exchange["startDate"], end = (string)exchange["endDate"];
			return string.CompareOrdinal(start, call.Now.ToString(State.DateFormat, CultureInfo.InvariantCulture)) <= 0
				&& (end == "" || string.CompareOrdinal(call.Now.ToString(State.DateFormat, CultureInfo.InvariantCulture), end) <= 0);
		}

		static int Bought(JsonObject user, int id)
		{
			var count = user["exchangeBuys"]?[id.ToString(CultureInfo.InvariantCulture)];
			return count != null ? (int)count : 0;
		}
	}
}
