// Server stand-in (plain, not the game's server): mission endpoints (SApis.Mission): the mission list, claiming rewards
// (into the present box), the intensive-mission announcement.
// data/missions.json: the missions (missionId, missionType normal/daily/weekly/limited, title, summary, max, resourceId,
// jumpFor: the scene where it is worked on, optional countedBy "login": counted by the day's first login, optional
// startDate/endDate, reward {itemId, num}); data/intensive.json: intensive-mission periods (startDate,
// endDate, actor, voice, message, poster, prevPoster, and their "missions" in the same shape).
// Per user: "missions": {missionId: {"count", "received", "day" (of the last login counted)}} and "intensive": {period id: last server day it was shown}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Mission
	{
		/// <summary>The open intensive-mission period, once a server day (MUIntensiveMissionData): its missions with the user's
		/// progress, the reward of each newly completed one given now (receivedNow); 800 when none is open or it was shown
		/// today, 1011 when it has no missions.</summary>
		[Api("mission/intensive")]
		static Answer Intensive(Call call)
		{
			var user = call.User;
			var state = call.State;
			var period = state.List("intensive").FirstOrDefault(p => state.IsOpen(p));
			if (period == null) {
				return Answer.Error(Codes.None);
			}
			if (period["missions"].AsArray().Count == 0) {
				return Answer.Error(Codes.IntensiveEmpty);
			}
			string id = ((int)period["intensiveId"]).ToString(CultureInfo.InvariantCulture);
			string shown = (string)user["intensive"][id];
			if (shown == state.Today) {
				return Answer.Error(Codes.None);
			}
			user["intensive"][id] = state.Today;
			call.Changed();

			var currentList = new JsonArray();
			foreach (var mission in period["missions"].AsArray()) {
				currentList.Add(Info(state, user, mission, period, true));
			}
			var prevList = new JsonArray();
			var previous = state.List("intensive")
				.Where(p => State.ParseDate(p["endDate"], DateTime.MaxValue) <= state.Now)
				.OrderBy(p => State.ParseDate(p["endDate"], DateTime.MaxValue)).LastOrDefault();
			if (shown == null && previous != null) {
				foreach (var mission in previous["missions"].AsArray()) {
					prevList.Add(Info(state, user, mission, previous, false));
				}
			}
			var data = new JsonObject {
				["actor"] = (string)period["actor"],
				["voice"] = (string)period["voice"],
				["message"] = (string)period["message"],
				["poster"] = (string)period["poster"],
				["prevPoster"] = (string)period["prevPoster"],
				["firstFlg"] = shown == null,
				["eventEndDate"] = (string)period["endDate"],
				["prevList"] = prevList,
				["currentList"] = currentList,
			};
			var next = NextIntensive(state);
			if (next != null) {
				data["nextMissionDate"] = (string)next["startDate"];
			}
			return Answer.Ok(data);
		}

		public const int AcceptFailed = 3001;   // mission/accept(All): a mission not achieved or already claimed, or the box is full
		static readonly string[] s_types = { "normal", "daily", "weekly", "limited" };

		/// <summary>{displayType: "all" or a type} → {completion, missionList: {type: [MissionData]}} (every type for "all"): the
		/// open missions not yet claimed, with the user's progress (achievedCount 1 when achieved).</summary>
		[Api("mission/list")]
		static Answer List(Call call)
		{
			string type = call.Str("displayType");
			if (type != "all" && !s_types.Contains(type)) {
				throw new CallError(Codes.BadRequest, "displayType: " + type);
			}
			var lists = new JsonObject();
			foreach (var t in s_types.Where(t => type == "all" || t == type)) {
				var list = new JsonArray();
				foreach (var mission in Open(call.State, call.User).Where(m => (string)m["missionType"] == t)) {
					list.Add(Info(call.State, call.User, mission, null, false));
				}
				lists[t] = list;
			}
			return Answer.Ok(new JsonObject { ["completion"] = "mission_completion", ["missionList"] = lists });
		}

		/// <summary>{missionIds: [id]} → 0: each mission (achieved, not claimed) is claimed, its reward put in the present
		/// box; 3001 (nothing claimed) when one is not achieved or already claimed, or the box has no room for the rewards.</summary>
		[Api("mission/accept")]
		static Answer Accept(Call call)
		{
			var ids = call.Body["missionIds"] as JsonArray;
			if (ids == null || ids.Count == 0) {
				throw new CallError(Codes.BadRequest, "missionIds");
			}
			var open = Open(call.State, call.User).ToList();
			var missions = new List<JsonNode>();
			foreach (var id in ids) {
				int missionId;
				if (!int.TryParse(id.ToJsonString().Trim('"'), NumberStyles.Integer, CultureInfo.InvariantCulture, out missionId)) {
					throw new CallError(Codes.BadRequest, "missionIds: " + id.ToJsonString());
				}
				var mission = open.FirstOrDefault(m => (int)m["missionId"] == missionId);
				if (mission == null || !Achieved(call.User, mission)) {
					return Answer.Error(AcceptFailed);
				}
				missions.Add(mission);
			}
			var claimed = Claim(call, missions);
			return claimed == null ? Answer.Error(AcceptFailed) : Answer.Ok(new JsonObject { ["count"] = claimed.Count, ["list"] = claimed });
		}

		/// <summary>→ {count, list: [{missionId, reward}]}: every open achieved mission not claimed is claimed (an empty list
		/// when none); 3001 (nothing claimed) when the present box has no room for the rewards.</summary>
		[Api("mission/acceptAll")]
		static Answer AcceptAll(Call call)
		{
			var claimed = Claim(call, Open(call.State, call.User).Where(m => Achieved(call.User, m)).ToList());
			return claimed == null ? Answer.Error(AcceptFailed) : Answer.Ok(new JsonObject { ["count"] = claimed.Count, ["list"] = claimed });
		}

		/// <summary>The open missions of data/missions.json that the user has not claimed.</summary>
		static IEnumerable<JsonNode> Open(State state, JsonObject user)
		{
			return state.List("missions").Where(m => state.IsOpen(m) && !(bool)Progress(user, m)["received"]);
		}

		static bool Achieved(JsonObject user, JsonNode mission)
		{
			return (int)Progress(user, mission)["count"] >= (int)mission["max"] && !(bool)Progress(user, mission)["received"];
		}

		/// <summary>Marks the missions claimed and puts their rewards in the present box; null when the box lacks room.</summary>
		static JsonArray Claim(Call call, List<JsonNode> missions)
		{
			var user = call.User;
			if (Present.Box(call.State, user).Count() + missions.Count > Present.BoxMax) {
				return null;
			}
			var list = new JsonArray();
			foreach (var mission in missions) {
				int itemId = (int)mission["reward"]["itemId"], num = (int)mission["reward"]["num"];
				call.State.AddPresent(user, itemId, num, "ミッション報酬「" + (string)mission["title"] + "」");
				Progress(user, mission)["received"] = true;
				list.Add(new JsonObject { ["missionId"] = (int)mission["missionId"], ["reward"] = call.State.RewardInfo(itemId, num) });
			}
			call.Changed();
			return list;
		}

		/// <summary>The day's first login counts one for each open mission counted by login; a daily one starts afresh.</summary>
		public static void CountLogin(State state, JsonObject user)
		{
			foreach (var mission in state.List("missions").Where(m => state.IsOpen(m) && (string)m["countedBy"] == "login")) {
				var progress = Progress(user, mission);
				if ((string)progress["day"] == state.Today) {
					continue;
				}
				if ((string)mission["missionType"] == "daily") {
					progress["count"] = 0;
					progress["received"] = false;
				}
				progress["count"] = (int)progress["count"] + 1;
				progress["day"] = state.Today;
			}
		}

		/// <summary>The first intensive-mission period that starts after now, or null.</summary>
		public static JsonNode NextIntensive(State state)
		{
			return state.List("intensive")
				.Where(p => State.ParseDate(p["startDate"], DateTime.MinValue) > state.Now)
				.OrderBy(p => State.ParseDate(p["startDate"], DateTime.MinValue)).FirstOrDefault();
		}

		/// <summary>The user's progress of a mission ({"count", "received"}).</summary>
		public static JsonObject Progress(JsonObject user, JsonNode mission)
		{
			string id = ((int)mission["missionId"]).ToString(CultureInfo.InvariantCulture);
			var missions = user["missions"].AsObject();
			if (missions[id] == null) {
				missions[id] = new JsonObject { ["count"] = 0, ["received"] = false };
			}
			return missions[id].AsObject();
		}

		/// <summary>A mission as MUMissionJWData.MissionData reads it (plus receivedNow); with give, a completed mission's
		/// reward not yet received is given now.</summary>
		public static JsonObject Info(State state, JsonObject user, JsonNode mission, JsonNode period, bool give)
		{
			var progress = Progress(user, mission);
			int count = (int)progress["count"], max = (int)mission["max"];
			bool receivedNow = false;
			if (give && count >= max && !(bool)progress["received"]) {
				state.Grant(user, (int)mission["reward"]["itemId"], (int)mission["reward"]["num"]);
				progress["received"] = true;
				receivedNow = true;
			}
			var dates = period ?? mission;
			return new JsonObject {
				["missionId"] = (int)mission["missionId"],
				["count"] = Math.Min(count, max),
				["max"] = max,
				["achievedCount"] = count >= max ? 1 : 0,
				["resourceId"] = (string)mission["resourceId"],
				["title"] = (string)mission["title"],
				["summary"] = (string)mission["summary"],
				["startDate"] = (string)dates["startDate"] ?? "",
				["endDate"] = (string)dates["endDate"] ?? "",
				["expireDate"] = (string)dates["endDate"] ?? "",
				["reward"] = state.RewardInfo((int)mission["reward"]["itemId"], (int)mission["reward"]["num"]),
				["missionType"] = (string)mission["missionType"],
				["jumpFor"] = (string)mission["jumpFor"],
				["receivedNow"] = receivedNow,
			};
		}
	}
}
