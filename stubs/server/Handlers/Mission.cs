// Server stand-in (plain, not the game's server): mission endpoints (SApis.Mission).
// data/missions.json: the missions (missionId, missionType normal/daily/weekly/limited, title, summary, max, resourceId,
// jumpFor, optional startDate/endDate, reward {itemId, num}); data/intensive.json: intensive-mission periods (startDate,
// endDate, actor, voice, message, poster, prevPoster, and their "missions" in the same shape).
// Per user: "missions": {missionId: {"count", "received"}} and "intensive": {period id: last server day it was shown}.
using System;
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
