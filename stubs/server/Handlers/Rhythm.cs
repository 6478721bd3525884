// Server stand-in (plain, not the game's server): the rhythm stage's play (SApis.Play.Start / Finish, read by
// Weltavan.ActionPart.MUACPlayData).
// The live's stage (cost, stageId), song missions and events come from data/lives.json (the live preparation's data).
// data/rhythm.json:
//   "rankBorders": {difficulty: {B, A, S}}  the score at which each rank starts;
//   "exp", "money": {difficulty: n}  a live's user exp and Enne, times "rankRate" {C, B, A, S: percent};
//   "favor": {C, B, A, S: n}  the performer's favour gained (a singer who is one of the user's other idols: half, at least 1);
//   "happyBox": {bronze|silver|gold: [{itemId, num}]}  a box's content: the one at (play id + box index) mod count;
//   "drop": {difficulty: {itemId, num, rate}}  dropped once per rank reached above C, rate times;
//   "eventPoint": {perScore, rank {C, B, A, S}}  an event live's points: score / perScore + the rank's; a running "fever"
//     boost makes them its rate (percent, lives.json's boostItems); a costume of the event's specials worn by the performer
//     adds (coefficient - 100)% (special).
// Per user: "play" (the open play: play/start opens it, play/finish closes it), "lastPlayId"; the finish writes
// "stageRecords", "lastPlay" and "eventPoints" (as Lives.cs reads them) and grants exp, favour, Enne and items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Rhythm
	{
		const int TicketShort = 1301;    // play/start: fewer tickets than the stage costs
		const int NoPlay = 1302;         // play/finish: no open play of that id

		static readonly string[] Ranks = { "C", "B", "A", "S" };

		/// <summary>MUPlayStartData {repertoireId, difficulty, singerType, singerOwnerId, singerId, performerId,
		/// eventRenditionId, announceVoiceId} → spends the stage's tickets and opens a play: {playTransactionId, playStatus
		/// "playing", rankBorderList [{rank, value}] C B A S} with the user's data (MUOwnUserData); 1301 when short of tickets.</summary>
		[Api("play/start")]
		static Answer Start(Call call)
		{
			var user = call.User;
			var live = Live(call.State, call.Int("repertoireId"), call.Str("difficulty"));
			int performerId = call.Int("performerId");
			if (user["actors"].AsArray().All(a => (int)a["actorId"] != performerId)) {
				throw new CallError(Codes.BadRequest, "no idol " + performerId);
			}
			call.State.RecoverStamina(user);
			int cost = (int)live.Stage["cost"];
			int stamina = (int)user["stamina"];
			if (stamina < cost) {
				return Answer.Error(TicketShort);
			}
			if (stamina >= (int)user["staminaMax"]) {
				user["staminaLastRecovery"] = State.Date(call.Now);
			}
			user["stamina"] = stamina - cost;
			int id = ((int?)user["lastPlayId"] ?? 0) + 1;
			user["lastPlayId"] = id;
			user["play"] = new JsonObject {
				["playTransactionId"] = id,
				["repertoireId"] = (int)live.Repertoire["repertoireId"],
				["difficulty"] = live.Difficulty,
				["performerId"] = performerId,
				["singerId"] = call.Int("singerId"),
				["eventRenditionId"] = call.Int("eventRenditionId"),
			};
			call.Changed();

			var data = call.State.UserInfo(user);
			data["playTransactionId"] = id;
			data["playStatus"] = "playing";
			var borders = new JsonArray { new JsonObject { ["rank"] = "C", ["value"] = 0 } };
			foreach (var rank in Ranks.Skip(1)) {
				borders.Add(new JsonObject { ["rank"] = rank, ["value"] = Border(call.State, live.Difficulty, rank) });
			}
			data["rankBorderList"] = borders;
			return Answer.Ok(data);
		}

		/// <summary>{playTransactionId, score, rank, combo, obtainMoney, notes, gimmick, happyBox [grade]} → closes the open
		/// play and grants its results: {userRank {oldLevel, oldExp, up [{level, exp, nextExp}]}, favor, money {obtain, reward},
		/// happyBox [item + grade], mission (the song missions, isGet 2 for those got now), event (an event's live: ranking,
		/// point), drop {dropCount, dropRate, reward}}. The rank must be the one the score reaches; 1302 for no open play.</summary>
		[Api("play/finish")]
		static Answer Finish(Call call)
		{
			var state = call.State;
			var user = call.User;
			var play = user["play"] as JsonObject;
			int id = call.Int("playTransactionId");
			if (play == null || (int)play["playTransactionId"] != id) {
				return Answer.Error(NoPlay);
			}
			string difficulty = (string)play["difficulty"];
			var live = Live(state, (int)play["repertoireId"], difficulty);
			int score = call.Int("score"), combo = call.Int("combo"), obtainMoney = call.Int("obtainMoney");
			string rank = call.Str("rank");
			int rankIndex = Array.IndexOf(Ranks, rank);
			if (score < 0 || combo < 0 || obtainMoney < 0 || rankIndex < 0 || rank != RankOf(state, difficulty, score)) {
				throw new CallError(Codes.BadRequest, "score " + score + " rank " + rank + " combo " + combo + " money " + obtainMoney);
			}
			var config = state.Section("rhythm");
			int rate = (int)config["rankRate"][rank];
			user.Remove("play");

			var data = new JsonObject {
				["userRank"] = UserRank(state, user, (int)config["exp"][difficulty] * rate / 100),
				["favor"] = Favor(user, (int)play["performerId"], (int)play["singerId"], (int)config["favor"][rank]),
				["money"] = Money(state, user, Math.Min(obtainMoney, 9999), (int)config["money"][difficulty] * rate / 100),
				["happyBox"] = HappyBoxes(call, user, id),
				["drop"] = Drop(state, user, (JsonObject)config["drop"][difficulty], rankIndex),
			};
			data["mission"] = Missions(state, user, live, score, combo, rank);
			if ((int)play["eventRenditionId"] != 0) {
				data["event"] = EventPoints(call, user, (int)play["eventRenditionId"], (int)play["performerId"], score, rank);
			}
			user["lastPlay"] = user["lastPlay"] ?? new JsonObject();
			user["lastPlay"][(string)live.Repertoire["kind"]] = new JsonObject {
				["repertoireId"] = (int)play["repertoireId"],
				["singerId"] = (int)play["singerId"],
				["performerId"] = (int)play["performerId"],
				["difficulty"] = difficulty,
			};
			call.Changed();
			return Answer.Ok(data);
		}

		// ---- the live ----

		sealed class LiveStage
		{
			public JsonObject Repertoire, Stage;
			public string Difficulty;
		}

		/// <summary>A repertoire's stage of a difficulty (data/lives.json); BadRequest when there is none.</summary>
		static LiveStage Live(State state, int repertoireId, string difficulty)
		{
			var lives = state.Section("lives");
			var repertoire = lives["repertoires"]?.AsArray().FirstOrDefault(r => (int)r["repertoireId"] == repertoireId) as JsonObject;
			var music = repertoire == null ? null : lives["music"].AsArray().FirstOrDefault(m => (int)m["musicId"] == (int)repertoire["musicId"]);
			var stage = music?["stages"].AsArray().FirstOrDefault(s => (string)s["difficulty"] == difficulty) as JsonObject;
			if (stage == null) {
				throw new CallError(Codes.BadRequest, "no stage " + repertoireId + " " + difficulty);
			}
			return new LiveStage { Repertoire = repertoire, Stage = stage, Difficulty = difficulty };
		}

		static int Border(State state, string difficulty, string rank)
		{
			var borders = state.Section("rhythm")["rankBorders"][difficulty];
			if (borders == null) {
				throw new CallError(Codes.BadRequest, "no rank borders for " + difficulty);
			}
			return (int)borders[rank];
		}

		/// <summary>The rank a score reaches: the highest whose border it reaches (C below B's).</summary>
		static string RankOf(State state, string difficulty, int score)
		{
			string rank = "C";
			foreach (var r in Ranks.Skip(1)) {
				if (score >= Border(state, difficulty, r)) {
					rank = r;
				}
			}
			return rank;
		}

		// ---- the results ----

		/// <summary>Adds exp; each rank reached fills the bar to its border (up: {level, exp, nextExp} per rank passed, then
		/// where it ends) and refills the tickets.</summary>
		static JsonObject UserRank(State state, JsonObject user, int exp)
		{
			int oldLevel = (int)user["userRank"], oldExp = (int)user["userExp"];
			int maxRank = state.Config["rankExp"].AsArray().Count + 1;
			int total = oldExp + exp;
			var up = new JsonArray();
			while ((int)user["userRank"] < maxRank && total >= state.NextExp(user)) {
				int border = state.NextExp(user);
				up.Add(new JsonObject { ["level"] = (int)user["userRank"], ["exp"] = border, ["nextExp"] = border });
				user["userRank"] = (int)user["userRank"] + 1;
			}
			user["userExp"] = total;
			up.Add(new JsonObject { ["level"] = (int)user["userRank"], ["exp"] = total, ["nextExp"] = state.NextExp(user) });
			if ((int)user["userRank"] > oldLevel && (int)user["stamina"] < (int)user["staminaMax"]) {
				user["stamina"] = (int)user["staminaMax"];
				user["staminaLastRecovery"] = State.Date(state.Now);
			}
			return new JsonObject { ["oldLevel"] = oldLevel, ["oldExp"] = oldExp, ["up"] = up };
		}

		static JsonObject Favor(JsonObject user, int performerId, int singerId, int gain)
		{
			var data = new JsonObject { ["actorId"] = performerId };
			GainFavor(user, performerId, gain, data, "before", "after");
			var singer = singerId != performerId ? FindActor(user, singerId) : null;
			data["singerActorId"] = singer != null ? singerId : 0;
			if (singer != null) {
				GainFavor(user, singerId, Math.Max(1, gain / 2), data, "singerBefore", "singerAfter");
			}
			return data;
		}

		static JsonObject FindActor(JsonObject user, int actorId)
		{
			return user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId) as JsonObject;
		}

		static void GainFavor(JsonObject user, int actorId, int gain, JsonObject data, string before, string after)
		{
			var actor = FindActor(user, actorId);
			int favor = (int)actor["favor"];
			int next = Math.Min(favor + gain, (int?)actor["maxFavor"] ?? int.MaxValue);
			actor["favor"] = next;
			data[before] = favor;
			data[after] = next;
		}

		static JsonObject Money(State state, JsonObject user, int obtain, int reward)
		{
			state.Grant(user, 1, obtain + reward);
			return new JsonObject { ["obtain"] = obtain, ["reward"] = reward };
		}

		static JsonArray HappyBoxes(Call call, JsonObject user, int playId)
		{
			var list = new JsonArray();
			var grades = call.Body["happyBox"] as JsonArray ?? new JsonArray();
			var contents = call.State.Section("rhythm")["happyBox"];
			for (int i = 0; i < grades.Count; i++) {
				string grade = (string)grades[i];
				var choices = contents[grade]?.AsArray();
				if (choices == null || choices.Count == 0) {
					throw new CallError(Codes.BadRequest, "happyBox " + grade);
				}
				var content = choices[(playId + i) % choices.Count];
				call.State.Grant(user, (int)content["itemId"], (int)content["num"]);
				var box = call.State.RewardInfo((int)content["itemId"], (int)content["num"]);
				box["grade"] = grade;
				list.Add(box);
			}
			return list;
		}

		static JsonObject Drop(State state, JsonObject user, JsonObject drop, int rankIndex)
		{
			int rate = (int)drop["rate"], num = (int)drop["num"], itemId = (int)drop["itemId"];
			if (rankIndex > 0) {
				state.Grant(user, itemId, rankIndex * rate * num);
			}
			return new JsonObject {
				["dropCount"] = rankIndex,
				["dropRate"] = rate,
				["reward"] = new JsonArray { state.RewardInfo(itemId, num) },
			};
		}

		/// <summary>The stage's record takes the play; its song missions (lives.json) are got once the record reaches their value
		/// (isGet 2: by this play, whose rewards are granted now; 1: before).</summary>
		static JsonObject Missions(State state, JsonObject user, LiveStage live, int score, int combo, string rank)
		{
			if (user["stageRecords"] == null) {
				user["stageRecords"] = new JsonObject();
			}
			string key = ((int)live.Stage["stageId"]).ToString(CultureInfo.InvariantCulture);
			var record = user["stageRecords"][key] as JsonObject ?? new JsonObject();
			int oldScore = (int?)record["maxScore"] ?? 0, oldCombo = (int?)record["maxCombo"] ?? 0, oldCount = (int?)record["playCount"] ?? 0;
			string oldRank = (string)record["maxRank"] ?? "";
			var next = new JsonObject {
				["maxScore"] = Math.Max(oldScore, score),
				["maxCombo"] = Math.Max(oldCombo, combo),
				["maxRank"] = Array.IndexOf(Ranks, oldRank) >= Array.IndexOf(Ranks, rank) ? oldRank : rank,
				["playCount"] = oldCount + 1,
			};
			user["stageRecords"][key] = next;

			var missions = state.Section("lives")["missions"]?.AsArray().FirstOrDefault(m =>
				(int)m["repertoireMissionId"] == (int)live.Repertoire["repertoireMissionId"] && (string)m["difficulty"] == live.Difficulty);
			return new JsonObject {
				["score"] = MissionList(state, user, missions?["score"], oldScore, (int)next["maxScore"]),
				["combo"] = MissionList(state, user, missions?["combo"], oldCombo, (int)next["maxCombo"]),
				["count"] = MissionList(state, user, missions?["count"], oldCount, (int)next["playCount"]),
				["maxScore"] = (int)next["maxScore"],
				["maxCombo"] = (int)next["maxCombo"],
				["playCount"] = (int)next["playCount"],
			};
		}

		static JsonArray MissionList(State state, JsonObject user, JsonNode missions, int before, int after)
		{
			var list = new JsonArray();
			foreach (var m in missions?.AsArray() ?? new JsonArray()) {
				int value = (int)m["value"];
				int isGet = before >= value ? 1 : after >= value ? 2 : 0;
				if (isGet == 2) {
					state.Grant(user, (int)m["itemId"], (int)m["num"]);
				}
				list.Add(new JsonObject {
					["isGet"] = isGet,
					["value"] = value,
					["reward"] = state.RewardInfo((int)m["itemId"], (int)m["num"]),
					["rank"] = "",
				});
			}
			return list;
		}

		/// <summary>An event live's points (see the header) added to the user's; the point rewards passed are granted.</summary>
		static JsonObject EventPoints(Call call, JsonObject user, int eventRenditionId, int performerId, int score, string rank)
		{
			var state = call.State;
			var ev = state.Section("lives")["events"]?.AsArray().FirstOrDefault(e => (int)e["eventRenditionId"] == eventRenditionId);
			if (ev == null) {
				throw new CallError(Codes.BadRequest, "no event " + eventRenditionId);
			}
			var config = state.Section("rhythm")["eventPoint"];
			int get = score / (int)config["perScore"] + (int)config["rank"][rank];
			var fever = Lives.Running(call, "fever");
			if (fever != null) {
				get = get * (int)Lives.BoostItem(state, (int)fever["itemId"])["rate"] / 100;
			}
			var worn = FindActor(user, performerId)["costumes"].AsArray().Select(c => (int)c).ToList();
			var special = ev["eventSpecial"].AsArray().FirstOrDefault(s => worn.Contains((int)s["costumeId"]));
			int coefficient = special != null ? (int)special["coefficient"] : 100;
			int extra = get * (coefficient - 100) / 100;

			if (user["eventPoints"] == null) {
				user["eventPoints"] = new JsonObject();
			}
			string key = eventRenditionId.ToString(CultureInfo.InvariantCulture);
			int before = (int?)user["eventPoints"][key] ?? 0;
			int after = before + get + extra;
			user["eventPoints"][key] = after;

			var passed = Events.GrantReached(state, user, ev["pointRewards"], before, after);
			var next = ev["pointRewards"].AsArray().FirstOrDefault(r => (int)r["point"] > after);
			int ranking = (int)ev["isRanking"] != 0
				? 1 + Friend.Players(state).Count(p => Lives.Points(p, eventRenditionId) > after)
				: 0;
			return new JsonObject {
				["ranking"] = ranking,
				["point"] = new JsonObject {
					["get"] = get,
					["special"] = extra,
					["before"] = before,
					["coefficient"] = coefficient / 100.0,
					["next"] = next != null ? (int)next["point"] : 0,
					["reward"] = passed,
					["nextReward"] = next != null ? Events.PointReward(state, next) : null,
				},
			};
		}
	}
}
