// Server stand-in (plain, not the game's server): the present box (SApis.MUServerApisPresent, read by MUPresentJWData).
// Per user: "presents": [{presentId, itemId (or costumeId), num, message, createdAt, receiveLimit (null: none), received}];
// the box shows those not received and not expired, newest first. An item is held up to its "limitNum", a costume once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Present
	{
		public const int AtLimit = 500;        // present/recieve of one present: the user holds its item up to the limit
		public const int NoneReceived = 501;   // present/recieve of "all": nothing could be received
		public const int BoxMax = 100;         // the box shows (and the game pages through) at most 100 presents

		/// <summary>{range: "from-to"} (1-based, inclusive) → {result: [{userBoxId, contentKind, contentId, resourceId, num,
		/// recievedDate, expireDate ("" when none), name, note}]}: that part of the box.</summary>
		[Api("present/list")]
		static Answer List(Call call)
		{
			int from, to;
			call.Range("range", out from, out to);
			if (to < from) {
				throw new CallError(Codes.BadRequest, "range: " + call.Str("range"));
			}
			var result = new JsonArray();
			foreach (var present in Box(call.State, call.User).Skip(from - 1).Take(Math.Min(to, BoxMax) - from + 1)) {
				result.Add(Row(call.State, present));
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>{presentIds: [id]} → that present is received; 500 when its item is at the user's limit.
		/// {presentIds: ["all"]} → every present of the box that fits (the others stay, yetFlg 1); 501 when none fits.
		/// Answer: {result: {recievedList: [{userBoxId}], recieveInfoList: {info: {itemList: [MUItemData with num],
		/// costumeList: [MUCostumeMasterData]}}, yetFlg, present (presents left)}}.</summary>
		[Api("present/recieve")]
		static Answer Recieve(Call call)
		{
			var user = call.User;
			var state = call.State;
			var ids = call.Body["presentIds"] as JsonArray;
			if (ids == null || ids.Count == 0) {
				throw new CallError(Codes.BadRequest, "presentIds");
			}
			bool all = ids.Count == 1 && ids[0].GetValueKind() == System.Text.Json.JsonValueKind.String && (string)ids[0] == "all";
			List<JsonObject> chosen;
			if (all) {
				chosen = Box(state, user).ToList();
			}
			else {
				chosen = new List<JsonObject>();
				foreach (var id in ids) {
					int presentId;
					if (!int.TryParse(id.ToJsonString().Trim('"'), NumberStyles.Integer, CultureInfo.InvariantCulture, out presentId)) {
						throw new CallError(Codes.BadRequest, "presentIds: " + id.ToJsonString());
					}
					var present = Box(state, user).FirstOrDefault(p => (int)p["presentId"] == presentId);
					if (present == null) {
						throw new CallError(Codes.BadRequest, "no present " + presentId + " in the box");
					}
					chosen.Add(present);
				}
			}

			var received = new JsonArray();
			var items = new JsonArray();
			var costumes = new JsonArray();
			bool left = false;
			foreach (var present in chosen) {
				if (!Fits(state, user, present)) {
					left = true;
					continue;
				}
				if (present["costumeId"] != null) {
					int costumeId = (int)present["costumeId"];
					state.GrantCostume(user, costumeId);
					costumes.Add(state.CostumeMaster(costumeId).DeepClone());
				}
				else {
					int itemId = (int)present["itemId"], num = (int)present["num"];
					state.Grant(user, itemId, num);
					items.Add(state.ItemInfo(itemId, num));
				}
				present["received"] = true;
				received.Add(new JsonObject { ["userBoxId"] = (int)present["presentId"] });
			}
			if (received.Count == 0) {
				return Answer.Error(all ? NoneReceived : AtLimit);
			}
			call.Changed();
			return Answer.Ok(new JsonObject {
				["result"] = new JsonObject {
					["recievedList"] = received,
					["recieveInfoList"] = new JsonObject { ["info"] = new JsonObject { ["itemList"] = items, ["costumeList"] = costumes } },
					["yetFlg"] = left ? 1 : 0,
					["present"] = Box(state, user).Count(),
				},
			});
		}

		/// <summary>The presents not received and not expired, newest first.</summary>
		public static IEnumerable<JsonObject> Box(State state, JsonObject user)
		{
			return user["presents"].AsArray().Select(p => p.AsObject())
				.Where(p => !(bool)p["received"] && State.ParseDate(p["receiveLimit"], DateTime.MaxValue) > state.Now)
				.OrderByDescending(p => State.ParseDate(p["createdAt"], DateTime.MinValue)).ThenByDescending(p => (int)p["presentId"]);
		}

		/// <summary>Whether the user can take the present: an item within its limit, a costume not held yet.</summary>
		static bool Fits(State state, JsonObject user, JsonObject present)
		{
			if (present["costumeId"] != null) {
				return Closet.UserCostume(user, (int)present["costumeId"]) == null;
			}
			int itemId = (int)present["itemId"];
			int limit = (int?)state.Item(itemId)["limitNum"] ?? 0;
			return limit <= 0 || Item.Have(user, state, itemId) + (int)present["num"] <= limit;
		}

		static JsonObject Row(State state, JsonObject present)
		{
			string kind, resourceId, name;
			int contentId;
			if (present["costumeId"] != null) {
				contentId = (int)present["costumeId"];
				var costume = state.CostumeMaster(contentId);
				kind = "costume";
				// the costume's icon, as MUPresentReceiveDialogContent names it: "ch" and the appearance id in 9 digits
				resourceId = "ch" + long.Parse(((string)costume["resourceId"]).Substring(2), CultureInfo.InvariantCulture).ToString("D9", CultureInfo.InvariantCulture);
				name = (string)costume["name"];
			}
			else {
				contentId = (int)present["itemId"];
				var reward = state.RewardInfo(contentId, (int)present["num"]);
				kind = (string)reward["contentKind"];
				resourceId = (string)reward["resourceId"];
				name = (string)reward["name"];
			}
			return new JsonObject {
				["userBoxId"] = (int)present["presentId"],
				["contentKind"] = kind,
				["contentId"] = contentId,
				["resourceId"] = resourceId,
				["num"] = (int)present["num"],
				["recievedDate"] = (string)present["createdAt"],
				["expireDate"] = (string)present["receiveLimit"] ?? "",
				["name"] = name,
				["note"] = (string)present["message"],
			};
		}
	}
}
