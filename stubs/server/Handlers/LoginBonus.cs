// Server stand-in (plain, not the game's server): login bonus endpoints (SApis.LoginBonus, read by MULoginBonusJWData).
// data/loginbonus.json: the bonuses, each open from startDate to endDate, with its "days" (itemId, num) given one a server
// day ("loop": start again after the last day). Per user: "loginBonus": {"lastDay", "days": {bonus id: last day given}}
// and "friendBonus": what friends did for the user since the last aggregateResult (halloCount, getMoney, callSingerCount,
// usePlayBonusList), which the friend endpoints add to.
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class LoginBonus
	{
		/// <summary>On the user's first call of a server day: each open bonus gives its next day's item, as {loginBonus: [...]}; 800 otherwise.</summary>
		[Api("loginbonus/get")]
		static Answer Get(Call call)
		{
			var user = call.User;
			var record = user["loginBonus"];
			string today = call.State.Today;
			if ((string)record["lastDay"] == today) {
				return Answer.Error(Codes.None);
			}
			record["lastDay"] = today;
			user["newInfoFlg"] = true;
			call.Changed();

			var given = new JsonArray();
			foreach (var bonus in call.State.List("loginbonus").Where(b => call.State.IsOpen(b)).OrderBy(b => (int)b["priority"])) {
				string id = ((int)bonus["loginBonusId"]).ToString(CultureInfo.InvariantCulture);
				var days = bonus["days"].AsArray();
				int last = record["days"][id] != null ? (int)record["days"][id] : 0;
				if (last >= days.Count && !(bool)bonus["loop"]) {
					continue;
				}
				int day = last % days.Count + 1;
				record["days"][id] = day;
				var gift = days[day - 1];
				call.State.AddPresent(user, (int)gift["itemId"], (int)gift["num"], "ログインボーナス");

				var list = new JsonArray();
				foreach (var d in days) {
					list.Add(new JsonObject { ["day"] = (int)d["day"], ["info"] = call.State.ItemInfo((int)d["itemId"], (int)d["num"]) });
				}
				given.Add(new JsonObject {
					["loginBonusId"] = (int)bonus["loginBonusId"],
					["priority"] = (int)bonus["priority"],
					["startDate"] = (string)bonus["startDate"],
					["endDate"] = (string)bonus["endDate"],
					["bgimgId"] = (string)bonus["bgimgId"],
					["buttonName"] = (string)bonus["buttonName"],
					["buttonUrl"] = (string)bonus["buttonUrl"],
					["today"] = new JsonObject {
						["effectType"] = (string)bonus["effectType"],
						["day"] = day,
						["speak"] = (string)bonus["speak"],
						["message"] = (string)bonus["message"],
						["actor"] = (string)bonus["actor"],
					},
					["list"] = list,
				});
			}
			if (given.Count == 0) {
				return Answer.Error(Codes.None);
			}
			return Answer.Ok(new JsonObject { ["loginBonus"] = given });
		}

		/// <summary>What friends did for the user since the last call (AggregateResultResponce), then cleared; 801 when nothing.</summary>
		[Api("loginbonus/aggregateResult")]
		static Answer AggregateResult(Call call)
		{
			var user = call.User;
			var pending = user["friendBonus"].AsObject();
			if ((int)pending["halloCount"] == 0 && (int)pending["getMoney"] == 0 && (int)pending["callSingerCount"] == 0
				&& pending["usePlayBonusList"].AsArray().Count == 0) {
				return Answer.Error(Codes.NoAggregate);
			}
			var result = pending.DeepClone();
			user["friendBonus"] = new JsonObject { ["halloCount"] = 0, ["getMoney"] = 0, ["callSingerCount"] = 0, ["usePlayBonusList"] = new JsonArray() };
			call.Changed();
			return Answer.Ok(result);
		}
	}
}
