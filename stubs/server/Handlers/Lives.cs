// Server stand-in (plain, not the game's server): live preparation (SApis.Play: list, rehearsal/list, singerList, mission,
// event/info, event/list) and the event boost items (SApis.Play.Event: item/useList, item/itemInUse, item/itemUse).
// data/lives.json:
//   "music": songs {musicId, title, lyric, compose, offVocalClip, jacketId, stages [{stageId, difficulty, cost,
//            resources [{stageResourceId, singerId, resourceId}]}]};
//   "repertoires": {repertoireId, kind regular/rehearsal/event, musicId, repertoireMissionId, eventRenditionId (events),
//            costumeType, singerList, performerList, announceVoiceId, optional startDate/endDate};
//   "missions": song missions {repertoireMissionId, difficulty, score/combo/count [{value, itemId, num}]};
//   "events": {eventRenditionId, name, eventType (marathon, donation), gachaId, isRanking, startDate, endDate, closeDate, rule
//            (its rules' slide images), images,
//            pointRewards [{point, itemId, num}], eventSpecial [{costumeId, coefficient, spText}]};
//   "npcSingers": the event's singers {singerId, singerOwnerId, singerOwnerRank, singerOwnerName, costumes, skill};
//   "singerSkills": an idol's skill as a singer {actorId, name, summary, trigger, range, efficacy};
//   "boostItems": the items that start an effect {itemId, effectType, minutes, rate (percent of the event pt while it runs)}
//            (the items themselves in data/items.json).
// Per user (written by the live's finish, read here): "stageRecords" {stageId: {maxScore, maxCombo, maxRank, playCount}},
// "lastPlay" {regular|rehearsal|event: {repertoireId, singerId, performerId, difficulty}}, "eventPoints" {eventRenditionId:
// points}; and, written here, "itemsInUse" {effectType: {itemId, effectStart, effectEnd}}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Lives
	{
		const int NoEvent = 1011;        // play/event/info: no event is open (the game's own literal)
		const int EventClosed = 1012;    // play/event/list: the event's lives are over (the game's own literal)
		const int NoItemInUse = 1014;    // item/itemInUse: no boost is running (the game's own literal)
		const int ItemShort = 1015;      // item/itemUse: the user holds none of the item

		/// <summary>The regular lives open now with the user's records, and the last regular live played.</summary>
		[Api("play/list")]
		static Answer List(Call call)
		{
			return Answer.Ok(RepertoireList(call, "regular", r => call.State.IsOpen(r)));
		}

		/// <summary>The rehearsal lives (no singer: their stages' resources for singer 0 only).</summary>
		[Api("play/rehearsal/list")]
		static Answer RehearsalList(Call call)
		{
			return Answer.Ok(RepertoireList(call, "rehearsal", r => call.State.IsOpen(r)));
		}

		/// <summary>The open event's lives and its costumes that raise the event points; 1012 when its lives are over.</summary>
		[Api("play/event/list")]
		static Answer EventList(Call call)
		{
			var ev = OpenEvent(call.State);
			if (ev == null || call.Now > State.ParseDate(ev["endDate"], DateTime.MaxValue)) {
				return Answer.Error(EventClosed);
			}
			int id = (int)ev["eventRenditionId"];
			var data = RepertoireList(call, "event", r => (int?)r["eventRenditionId"] == id);
			var special = new JsonArray();
			foreach (var sp in ev["eventSpecial"].AsArray()) {
				var costume = call.State.CostumeMaster((int)sp["costumeId"]);
				special.Add(new JsonObject {
					["costumeId"] = (int)sp["costumeId"],
					["coefficient"] = (int)sp["coefficient"],
					["resourceId"] = (string)costume["resourceId"],
					["name"] = (string)costume["name"],
					["spText"] = (string)sp["spText"],
				});
			}
			data["eventSpecial"] = special;
			return Answer.Ok(data);
		}

		/// <summary>The event open now (from its start to its close, the results' end) with the user's points; 1011 when none.</summary>
		[Api("play/event/info")]
		static Answer EventInfo(Call call)
		{
			var ev = OpenEvent(call.State);
			if (ev == null) {
				return Answer.Error(NoEvent);
			}
			int id = (int)ev["eventRenditionId"];
			int points = Points(call.User, id);
			var rewards = ev["pointRewards"].AsArray();
			var next = rewards.FirstOrDefault(r => (int)r["point"] > points);
			var special = new JsonArray();
			foreach (var sp in ev["eventSpecial"].AsArray()) {
				var costume = call.State.CostumeMaster((int)sp["costumeId"]);
				special.Add(new JsonObject {
					["costumeId"] = (int)sp["costumeId"],
					["rhythm"] = (int)costume["rhythm"],
					["technique"] = (int)costume["technique"],
					["physical"] = (int)costume["physical"],
					["perform"] = (int)costume["charisma"],
					["resourceId"] = (string)costume["resourceId"],
					["name"] = (string)costume["name"],
					["spText"] = (string)sp["spText"],
				});
			}
			return Answer.Ok(new JsonObject {
				["eventRenditionId"] = id,
				["isRanking"] = (int)ev["isRanking"],
				["ranking"] = 0,
				["name"] = (string)ev["name"],
				["gachaId"] = (int)ev["gachaId"],
				["startDate"] = (string)ev["startDate"],
				["endDate"] = (string)ev["endDate"],
				["closeDate"] = (string)ev["closeDate"],
				["rule"] = ev["rule"].DeepClone(),
				["eventType"] = (string)ev["eventType"],
				["images"] = ev["images"].DeepClone(),
				["point"] = new JsonObject {
					["now"] = points,
					["next"] = next != null ? (int)next["point"] : 0,
					["reward"] = next != null ? call.State.RewardInfo((int)next["itemId"], (int)next["num"]) : null,
				},
				["eventSpecial"] = special,
				["donation"] = Events.Donation(call, ev),
				["eventNovel"] = Events.NovelStatus(call, id),
			});
		}

		/// <summary>{actorId}: an event singer's id → that singer (NPC); 0 (no singer) → the user alone; an idol → the user's own
		/// idol, then the followed users' and the other users' (friend, other), each with the idol's worn costumes and its singer skill.</summary>
		[Api("play/singerList")]
		static Answer SingerList(Call call)
		{
			int actorId = call.Int("actorId");
			var state = call.State;
			var list = new JsonArray();
			var npc = state.Section("lives")["npcSingers"].AsArray().FirstOrDefault(n => (string)n["singerId"] == actorId.ToString(CultureInfo.InvariantCulture));
			if (npc != null) {
				var singer = npc.DeepClone().AsObject();
				singer["singerType"] = "npc";
				list.Add(singer);
				return Answer.Ok(new JsonObject { ["list"] = list });
			}
			var me = call.User;
			if (actorId == 0) {
				// no singer (a rehearsal): the user alone, no costumes, no skill
				list.Add(Singer(me, 0, "myself", null));
				return Answer.Ok(new JsonObject { ["list"] = list });
			}
			var skill = state.Section("lives")["singerSkills"].AsArray().FirstOrDefault(s => (int)s["actorId"] == actorId);
			if (skill == null) {
				throw new CallError(Codes.BadRequest, "no singer " + actorId);
			}
			var following = me["following"] != null ? me["following"].AsArray().Select(f => (int)f).ToList() : new List<int>();
			list.Add(Singer(me, actorId, "myself", skill));
			foreach (var user in state.Users.Select(u => u.Value.AsObject()).Where(u => following.Contains((int)u["userId"]) && u["actors"] != null)) {
				list.Add(Singer(user, actorId, "friend", skill));
			}
			foreach (var user in state.Users.Select(u => u.Value.AsObject()).Where(u => u != me && !following.Contains((int)u["userId"]) && u["actors"] != null)) {
				list.Add(Singer(user, actorId, "other", skill));
			}
			return Answer.Ok(new JsonObject { ["list"] = list });
		}

		/// <summary>{repertoireMissionId, difficulty} → the song missions of that difficulty, each got when the user's record of
		/// the song's stage reaches its value (score: best score, combo: best combo, count: plays), with those records.</summary>
		[Api("play/mission")]
		static Answer Mission(Call call)
		{
			int missionId = call.Int("repertoireMissionId");
			string difficulty = call.Str("difficulty");
			var lives = call.State.Section("lives");
			var missions = lives["missions"].AsArray().FirstOrDefault(m => (int)m["repertoireMissionId"] == missionId && (string)m["difficulty"] == difficulty);
			if (missions == null) {
				throw new CallError(Codes.BadRequest, "no song missions " + missionId + " " + difficulty);
			}
			var repertoire = lives["repertoires"].AsArray().First(r => (int)r["repertoireMissionId"] == missionId);
			var stage = Music(call.State, (int)repertoire["musicId"])["stages"].AsArray().FirstOrDefault(s => (string)s["difficulty"] == difficulty);
			var record = stage != null ? Record(call.User, (int)stage["stageId"]) : new JsonObject();
			int maxScore = (int?)record["maxScore"] ?? 0, maxCombo = (int?)record["maxCombo"] ?? 0, playCount = (int?)record["playCount"] ?? 0;
			return Answer.Ok(new JsonObject {
				["repertoireMissionId"] = missionId,
				["difficulty"] = difficulty,
				["list"] = new JsonObject {
					["score"] = MissionList(call.State, missions["score"], maxScore),
					["combo"] = MissionList(call.State, missions["combo"], maxCombo),
					["count"] = MissionList(call.State, missions["count"], playCount),
				},
				["maxScore"] = maxScore,
				["maxCombo"] = maxCombo,
				["playCount"] = playCount,
			});
		}

		/// <summary>{effectType} → {itemList: the boost items of that effect with the user's counts}.</summary>
		[Api("item/useList")]
		static Answer UseList(Call call)
		{
			string effect = call.Str("effectType");
			var list = new JsonArray();
			foreach (var boost in BoostItems(call.State).Where(b => (string)b["effectType"] == effect)) {
				int itemId = (int)boost["itemId"];
				list.Add(call.State.ItemInfo(itemId, Item.Have(call.User, call.State, itemId)));
			}
			return Answer.Ok(new JsonObject { ["itemList"] = list });
		}

		/// <summary>{effectType} → the boost running now {item_id, remaining_time, effect_start, effect_end, item_info}; 1014 when none.</summary>
		[Api("item/itemInUse")]
		static Answer ItemInUse(Call call)
		{
			var inUse = Running(call, call.Str("effectType"));
			if (inUse == null) {
				return Answer.Error(NoItemInUse);
			}
			int itemId = (int)inUse["itemId"];
			var end = State.ParseDate(inUse["effectEnd"], call.Now);
			var left = end - call.Now;
			return Answer.Ok(new JsonObject {
				["item_id"] = itemId,
				["remaining_time"] = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds),
				["effect_start"] = (string)inUse["effectStart"],
				["effect_end"] = (string)inUse["effectEnd"],
				["item_info"] = call.State.ItemInfo(itemId, Item.Have(call.User, call.State, itemId)),
			});
		}

		/// <summary>{itemId}: spends one of a boost item and starts its effect now for its minutes (a running boost of the same
		/// effect is replaced); 1015 when the user holds none.</summary>
		[Api("item/itemUse")]
		static Answer ItemUse(Call call)
		{
			int itemId = call.Int("itemId");
			var boost = BoostItem(call.State, itemId);
			if (boost == null) {
				throw new CallError(Codes.BadRequest, "item " + itemId + " starts no effect");
			}
			var user = call.User;
			if (!Item.Spend(user, call.State, itemId, 1)) {
				return Answer.Error(ItemShort);
			}
			if (user["itemsInUse"] == null) {
				user["itemsInUse"] = new JsonObject();
			}
			user["itemsInUse"][(string)boost["effectType"]] = new JsonObject {
				["itemId"] = itemId,
				["effectStart"] = State.Date(call.Now),
				["effectEnd"] = State.Date(call.Now.AddMinutes((int)boost["minutes"])),
			};
			call.Changed();
			return Answer.Ok(new JsonObject {
				["itemId"] = itemId,
				["have"] = Item.Have(user, call.State, itemId),
			});
		}

		// ---- helpers ----

		static JsonObject RepertoireList(Call call, string kind, Func<JsonNode, bool> open)
		{
			var state = call.State;
			var list = new JsonArray();
			foreach (var r in state.Section("lives")["repertoires"].AsArray().Where(r => (string)r["kind"] == kind && open(r))) {
				list.Add(Repertoire(state, call.User, r));
			}
			var last = call.User["lastPlay"]?[kind];
			return new JsonObject {
				["list"] = list,
				["lastPlayData"] = last != null ? last.DeepClone() : new JsonObject {
					["repertoireId"] = 0, ["singerId"] = 0, ["performerId"] = 0, ["difficulty"] = "easy",
				},
			};
		}

		/// <summary>A repertoire as MUSelectPerformanceJWData.RepertoireData reads it: its song with the stages of its
		/// difficulties, each with the user's records and the resources of its singers.</summary>
		static JsonObject Repertoire(State state, JsonObject user, JsonNode r)
		{
			var music = Music(state, (int)r["musicId"]);
			var stages = new JsonArray();
			foreach (var s in music["stages"].AsArray()) {
				int stageId = (int)s["stageId"];
				var record = Record(user, stageId);
				var resources = new JsonArray();
				// a rehearsal has no singer: only its stages for singer 0
				foreach (var res in s["resources"].AsArray().Where(res => (string)r["kind"] != "rehearsal" || (int)res["singerId"] == 0)) {
					resources.Add(new JsonObject {
						["stageResourceId"] = (int)res["stageResourceId"],
						["stageId"] = stageId,
						["singerId"] = (int)res["singerId"],
						["resourceId"] = (string)res["resourceId"],
					});
				}
				stages.Add(new JsonObject {
					["stageId"] = stageId,
					["musicId"] = (int)music["musicId"],
					["maxScore"] = (int?)record["maxScore"] ?? 0,
					["maxCombo"] = (int?)record["maxCombo"] ?? 0,
					["maxRank"] = (string)record["maxRank"] ?? "",
					["difficulty"] = (string)s["difficulty"],
					["cost"] = (int)s["cost"],
					["stageResource"] = resources,
				});
			}
			return new JsonObject {
				["repertoireId"] = (int)r["repertoireId"],
				["musicId"] = (int)music["musicId"],
				["repertoireMissionId"] = (int)r["repertoireMissionId"],
				["eventRenditionId"] = (int?)r["eventRenditionId"] ?? 0,
				["costumeType"] = (string)r["costumeType"],
				["difficultyList"] = string.Join(";", music["stages"].AsArray().Select(s => (string)s["difficulty"])),
				["singerList"] = (string)r["singerList"],
				["performerList"] = (string)r["performerList"],
				["startDate"] = (string)r["startDate"] ?? "",
				["endDate"] = (string)r["endDate"] ?? "",
				["announceVoiceId"] = (string)r["announceVoiceId"],
				["music"] = new JsonObject {
					["musicId"] = (int)music["musicId"],
					["title"] = (string)music["title"],
					["lyric"] = (string)music["lyric"],
					["compose"] = (string)music["compose"],
					["offVocalClip"] = (string)music["offVocalClip"],
					["jacketId"] = (string)music["jacketId"],
					["stageList"] = stages,
				},
			};
		}

		static JsonObject Singer(JsonObject owner, int actorId, string type, JsonNode skill)
		{
			var actor = owner["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId);
			var costumes = new JsonArray();
			if (actor != null) {
				// an empty place (0: the bottoms of a set costume) is no costume
				foreach (var c in actor["costumes"].AsArray().Where(c => (int)c != 0)) {
					costumes.Add((int)c);
				}
			}
			var s = skill != null ? skill.DeepClone().AsObject() : null;
			s?.Remove("actorId");
			return new JsonObject {
				["singerOwnerId"] = (int)owner["userId"],
				["singerOwnerRank"] = (int)owner["userRank"],
				["singerOwnerName"] = (string)owner["name"],
				["costumes"] = costumes,
				["singerType"] = type,
				["skill"] = s,
				["singerId"] = actorId,
			};
		}

		static JsonArray MissionList(State state, JsonNode missions, int record)
		{
			var list = new JsonArray();
			foreach (var m in missions.AsArray()) {
				list.Add(new JsonObject {
					["isGet"] = record >= (int)m["value"] ? 1 : 0,
					["value"] = (int)m["value"],
					["reward"] = state.RewardInfo((int)m["itemId"], (int)m["num"]),
					["rank"] = "",
				});
			}
			return list;
		}

		static JsonNode Music(State state, int musicId)
		{
			return state.Section("lives")["music"].AsArray().First(m => (int)m["musicId"] == musicId);
		}

		static JsonObject Record(JsonObject user, int stageId)
		{
			return user["stageRecords"]?[stageId.ToString(CultureInfo.InvariantCulture)] as JsonObject ?? new JsonObject();
		}

		internal static JsonNode OpenEvent(State state)
		{
			return state.Section("lives")["events"].AsArray().FirstOrDefault(e =>
				State.ParseDate(e["startDate"], DateTime.MinValue) <= state.Now && state.Now <= State.ParseDate(e["closeDate"], DateTime.MaxValue));
		}

		internal static int Points(JsonObject user, int eventRenditionId)
		{
			return (int?)user["eventPoints"]?[eventRenditionId.ToString(CultureInfo.InvariantCulture)] ?? 0;
		}

		static IEnumerable<JsonNode> BoostItems(State state)
		{
			return state.Section("lives")["boostItems"].AsArray();
		}

		/// <summary>The boost item of that id (null when the item starts no effect).</summary>
		internal static JsonNode BoostItem(State state, int itemId)
		{
			return BoostItems(state).FirstOrDefault(b => (int)b["itemId"] == itemId);
		}

		/// <summary>The boost of that effect running now (null when none, or it has ended).</summary>
		internal static JsonNode Running(Call call, string effectType)
		{
			var inUse = call.User["itemsInUse"]?[effectType];
			if (inUse == null || State.ParseDate(inUse["effectEnd"], DateTime.MinValue) <= call.Now) {
				return null;
			}
			return inUse;
		}
	}
}
