// Server stand-in (plain, not the game's server): exchanges (SApis.Trade, read by MUTradeData).
// data/events.json "exchanges": shopExchangeId, displayType (voice, music, event, other), actorId (0: none), title,
// description, titleResourceId, exchangeSendItemId (the item paid, 4 = medals), exchangeSendItemCount (its cost),
// saleCount (stock per user, 0 = no limit), startDate, endDate ("" = no end), reward {contentKind, contentId, resourceId,
// name, summary, num}. Per user: "exchangeBuys" {shopExchangeId: count bought}.
// Event stories (data/novels.json "events", read by Handlers/Cast.cs): novel/unlock opens a locked one for its keys.
// The open event (data/lives.json "events", see Handlers/Lives.cs) also has: giftItemId (the item given in a donation event,
// itemType donation), donationRewards [{point: gifts given, itemId, num}], features [{rewardType point|ranking, summary, tops,
// bottoms, outfits}] (the reward costumes shown), rankRewards [{rankFrom, rankTo, color, rewards [{itemId, num}]}]; its items
// are those of itemType event and donation. Per user: "donations" {eventRenditionId: gifts given}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Events
	{
		public const int ExchangeShort = 1301;   // exchange/buy, novel/unlock: too few of the paid item (keys), or the stock is gone

		/// <summary>{displayType, actorId} → {list: [exchange + buyCount, userEexchangeTargetItemCount, sendItemResourceId]}: the open exchanges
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
				row["sendItemResourceId"] = (string)call.State.Item((int)exchange["exchangeSendItemId"])["resourceId"];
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

		/// <summary>{eventRenditionId} → the event's rewards (EventRewardData): feature (the reward costumes with their
		/// status), point (event pt rewards), rank (rewards by rank range), donation {user} (rewards by gifts given) and
		/// allDonationCnt {itemId, cnt} (the gifts all players gave).</summary>
		[Api("play/event/reward")]
		static Answer Reward(Call call)
		{
			int id = call.Int("eventRenditionId");
			var state = call.State;
			var ev = state.Section("lives")["events"].AsArray().FirstOrDefault(e => (int)e["eventRenditionId"] == id);
			if (ev == null) {
				throw new CallError(Codes.BadRequest, "no event " + id);
			}
			var features = new JsonArray();
			foreach (var f in ev["features"].AsArray()) {
				var feature = f.DeepClone().AsObject();
				foreach (string part in new[] { "tops", "bottoms", "outfits" }) {
					int costumeId = (int?)f[part] ?? 0;
					feature[part] = costumeId;
					if (costumeId != 0) {
						var costume = state.CostumeMaster(costumeId);
						feature[part + "Parameters"] = new JsonObject {
							["costumeId"] = costumeId,
							["maxLevel"] = (int)costume["maxLevel"],
							["rhythm"] = (int)costume["rhythm"],
							["technique"] = (int)costume["technique"],
							["physical"] = (int)costume["physical"],
							["charisma"] = (int)costume["charisma"],
							["resourceId"] = (string)costume["resourceId"],
						};
						feature["actorResourceId"] = (int)costume["actorId"];
					}
				}
				features.Add(feature);
			}
			var rank = new JsonArray();
			foreach (var r in ev["rankRewards"].AsArray()) {
				rank.Add(new JsonObject {
					["rankFrom"] = (int)r["rankFrom"],
					["rankTo"] = (int)r["rankTo"],
					["color"] = (string)r["color"],
					["reward"] = new JsonArray(r["rewards"].AsArray().Select(i => (JsonNode)state.RewardInfo((int)i["itemId"], (int)i["num"])).ToArray()),
				});
			}
			string key = id.ToString(CultureInfo.InvariantCulture);
			return Answer.Ok(new JsonObject {
				["feature"] = features,
				["point"] = PointRewards(state, ev["pointRewards"]),
				["rank"] = rank,
				["donation"] = new JsonObject { ["user"] = PointRewards(state, ev["donationRewards"]) },
				["allDonationCnt"] = new JsonObject {
					["itemId"] = (string)state.Item((int)ev["giftItemId"])["resourceId"],
					["cnt"] = Given(state, key),
				},
			});
		}

		/// <summary>{itemType: "event"} → {itemList}: the open event's items (its event items and its gift) with the user's
		/// count; the gift's value1 is the event's id.</summary>
		[Api("item/itemTypeList")]
		static Answer ItemTypeList(Call call)
		{
			if (call.Str("itemType") != "event") {
				throw new CallError(Codes.BadRequest, "itemType " + call.Str("itemType"));
			}
			var ev = Lives.OpenEvent(call.State);
			var list = new JsonArray();
			foreach (var item in call.State.List("items").Where(i => (string)i["itemType"] == "event" || (string)i["itemType"] == "donation")) {
				int itemId = (int)item["itemId"];
				if ((string)item["itemType"] == "donation" && (ev == null || itemId != (int)ev["giftItemId"])) {
					continue;
				}
				var info = call.State.ItemInfo(itemId, Item.Have(call.User, call.State, itemId));
				if ((string)item["itemType"] == "donation") {
					info["value1"] = (int)ev["eventRenditionId"];
				}
				list.Add(info);
			}
			return Answer.Ok(new JsonObject { ["itemList"] = list });
		}

		/// <summary>{eventRenditionId} → {list}: the event's stories with the user's status (as novel/events).</summary>
		[Api("novel/event/list")]
		static Answer NovelEventList(Call call)
		{
			return Answer.Ok(new JsonObject { ["list"] = new JsonArray(Stories(call, call.Int("eventRenditionId")).Select(s => (JsonNode)s).ToArray()) });
		}

		/// <summary>{giveCount} → {num, now, reward}: gives that many gifts to the open donation event; num the gifts left,
		/// now the gifts the user has given, reward the donation rewards now reached (granted). Refused when the user holds fewer.</summary>
		[Api("play/event/donation")]
		static Answer Donation(Call call)
		{
			int count = call.Int("giveCount");
			var ev = Lives.OpenEvent(call.State);
			if (ev == null || (string)ev["eventType"] != "donation" || call.Now > State.ParseDate(ev["endDate"], DateTime.MaxValue) || count < 0) {
				throw new CallError(Codes.BadRequest, "no donation event open, or giveCount " + count);
			}
			var user = call.User;
			int gift = (int)ev["giftItemId"];
			if (!Item.Spend(user, call.State, gift, count)) {
				return Answer.Error(ExchangeShort);
			}
			string key = ((int)ev["eventRenditionId"]).ToString(CultureInfo.InvariantCulture);
			if (user["donations"] == null) {
				user["donations"] = new JsonObject();
			}
			int before = (int?)user["donations"][key] ?? 0;
			int now = before + count;
			user["donations"][key] = now;
			var reached = GrantReached(call.State, user, ev["donationRewards"], before, now);
			call.Changed();
			return Answer.Ok(new JsonObject { ["num"] = Item.Have(user, call.State, gift), ["now"] = now, ["reward"] = reached });
		}

		/// <summary>{range} → {myRank {point, rank}, list [{idx, userId, rank, point, nickename, level, favoriteActor}]}: the
		/// open event's players by event pt, most first, equal points sharing a rank (0: no points).</summary>
		[Api("play/event/ranking")]
		static Answer EventRanking(Call call)
		{
			var ev = Lives.OpenEvent(call.State);
			if (ev == null) {
				throw new CallError(Codes.BadRequest, "no event open");
			}
			int id = (int)ev["eventRenditionId"];
			return Answer.Ok(Ranking.Rows(call, Friend.Players(call.State).Select(p => new KeyValuePair<int, int>((int)p["userId"], Lives.Points(p, id)))));
		}

		/// <summary>The donation part of play/event/info: point {num: gifts held, now: given, next: the next reward's
		/// gifts (0: none left), reward, total: all players' gifts}; null when the event takes no gifts.</summary>
		internal static JsonObject Donation(Call call, JsonNode ev)
		{
			if ((string)ev["eventType"] != "donation") {
				return null;
			}
			string key = ((int)ev["eventRenditionId"]).ToString(CultureInfo.InvariantCulture);
			int now = (int?)call.User["donations"]?[key] ?? 0;
			var next = ev["donationRewards"].AsArray().FirstOrDefault(r => (int)r["point"] > now);
			return new JsonObject { ["point"] = new JsonObject {
				["num"] = Item.Have(call.User, call.State, (int)ev["giftItemId"]),
				["now"] = now,
				["next"] = next != null ? (int)next["point"] : 0,
				["reward"] = next != null ? PointReward(call.State, next) : null,
				["total"] = Given(call.State, key),
			} };
		}

		/// <summary>The eventNovel part of play/event/info: {"1": status of the event's first story, "2": ...}.</summary>
		internal static JsonObject NovelStatus(Call call, int eventRenditionId)
		{
			var status = new JsonObject();
			int n = 1;
			foreach (var story in Stories(call, eventRenditionId)) {
				status[(n++).ToString(CultureInfo.InvariantCulture)] = (string)story["status"];
			}
			return status;
		}

		static List<JsonObject> Stories(Call call, int eventRenditionId)
		{
			var ev = Cast.Events(call.State).FirstOrDefault(e => (int)e["eventRenditionId"] == eventRenditionId);
			return ev == null ? new List<JsonObject>()
				: ev["stories"].AsArray().Select(s => Novel.Info(call.State, call.User, s.AsObject())).ToList();
		}

		static JsonArray PointRewards(State state, JsonNode rewards)
		{
			return new JsonArray(rewards.AsArray().Select(r => (JsonNode)PointReward(state, r)).ToArray());
		}

		/// <summary>A reward at a point (event pt, gifts given) {point, itemId, num}: the item as State.RewardInfo gives it,
		/// with its point.</summary>
		internal static JsonObject PointReward(State state, JsonNode r)
		{
			var reward = state.RewardInfo((int)r["itemId"], (int)r["num"]);
			reward["point"] = (int)r["point"];
			return reward;
		}

		/// <summary>Grants the rewards whose point the user has passed, from before (not included) to after, and lists them.</summary>
		internal static JsonArray GrantReached(State state, JsonObject user, JsonNode rewards, int before, int after)
		{
			var reached = new JsonArray();
			foreach (var r in rewards.AsArray()) {
				if (before < (int)r["point"] && (int)r["point"] <= after) {
					state.Grant(user, (int)r["itemId"], (int)r["num"]);
					reached.Add(PointReward(state, r));
				}
			}
			return reached;
		}

		/// <summary>The gifts all players gave to the event (its id as a key).</summary>
		static int Given(State state, string key)
		{
			return Friend.Players(state).Sum(p => (int?)p["donations"]?[key] ?? 0);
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
