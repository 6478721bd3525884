// Server stand-in (plain, not the game's server): items (SApis.Item.ItemInfo, SApis.MakeCostume.ItemData) and content
// groups (SApis.Item.ContentGroup; data/contentgroups.json: contentGroupId, item [{itemId, num}], costume []).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Item
	{
		/// <summary>{itemIds: "all"} → every item that is not a counter (money, gem, ticket), with the user's count (0 when none);
		/// {itemIds: "1,2"} → those items; as {result: [MUItemData]}. firstHadFlg: the user has had the item (it is among the
		/// user's "items", even at 0).</summary>
		[Api("item/list")]
		static Answer List(Call call)
		{
			string text = call.Str("itemIds");
			var result = new JsonArray();
			IEnumerable<int> ids = text == "all"
				? call.State.List("items").Where(i => !IsCounter((string)i["itemType"])).Select(i => (int)i["itemId"])
				: Ids(text, "itemIds");
			foreach (int id in ids) {
				if (call.State.Item(id) == null) {
					throw new CallError(Codes.BadRequest, "no item " + id);
				}
				var info = call.State.ItemInfo(id, Have(call.User, call.State, id));
				info["firstHadFlg"] = call.User["items"][id.ToString(CultureInfo.InvariantCulture)] != null;
				result.Add(info);
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>{contentgroupIds: "1,2"} → {result: [{contentGroupId, item: [MUItemData with num], costume: []}]}.</summary>
		[Api("contentgroup/list")]
		static Answer ContentGroups(Call call)
		{
			var result = new JsonArray();
			foreach (int id in Ids(call.Str("contentgroupIds"), "contentgroupIds")) {
				var group = ContentGroup(call.State, id);
				var items = new JsonArray();
				foreach (var item in group["item"].AsArray()) {
					items.Add(call.State.ItemInfo((int)item["itemId"], (int)item["num"]));
				}
				result.Add(new JsonObject {
					["contentGroupId"] = id.ToString(CultureInfo.InvariantCulture),
					["item"] = items,
					["costume"] = new JsonArray(),
				});
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		public static JsonObject ContentGroup(State state, int id)
		{
			var group = state.List("contentgroups").Select(g => g as JsonObject).FirstOrDefault(g => (int)g["contentGroupId"] == id);
			if (group == null) {
				throw new CallError(Codes.BadRequest, "no content group " + id);
			}
			return group;
		}

		static bool IsCounter(string itemType) { return itemType == "money" || itemType == "gem" || itemType == "ticket"; }

		/// <summary>How many of an item the user holds (the counters too: money, gem free + paid, ticket = stamina).</summary>
		public static int Have(JsonObject user, State state, int itemId)
		{
			switch ((string)state.Item(itemId)["itemType"]) {
			case "money": return (int)user["money"];
			case "gem": return (int)user["freeGem"] + (int)user["paidGem"];
			case "ticket": return (int)user["stamina"];
			}
			var count = user["items"][itemId.ToString(CultureInfo.InvariantCulture)];
			return count != null ? (int)count : 0;
		}

		/// <summary>Takes num of an item (gem: the free ones first); false when the user holds fewer.</summary>
		public static bool Spend(JsonObject user, State state, int itemId, int num)
		{
			if (Have(user, state, itemId) < num) {
				return false;
			}
			switch ((string)state.Item(itemId)["itemType"]) {
			case "money": user["money"] = (int)user["money"] - num; break;
			case "gem":
				int free = System.Math.Min((int)user["freeGem"], num);
				user["freeGem"] = (int)user["freeGem"] - free;
				user["paidGem"] = (int)user["paidGem"] - (num - free);
				break;
			case "ticket": user["stamina"] = (int)user["stamina"] - num; break;
			default:
				string key = itemId.ToString(CultureInfo.InvariantCulture);
				user["items"][key] = (int)user["items"][key] - num;
				break;
			}
			return true;
		}

		/// <summary>A comma list of ids as the game sends it (no brackets).</summary>
		public static List<int> Ids(string text, string key)
		{
			var ids = new List<int>();
			foreach (var part in text.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) {
				int id;
				if (!int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) {
					throw new CallError(Codes.BadRequest, key + ": " + text);
				}
				ids.Add(id);
			}
			return ids;
		}
	}
}
