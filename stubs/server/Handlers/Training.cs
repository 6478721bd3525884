// Server stand-in (plain, not the game's server): training (SApis.MUServerApisTraining, read by MUTrainingScene as
// MUTrainingJWData). data/training.json: "groups" (trainingGroupId, trainingGroupName, trainingMaxCount (0: no limit),
// resourceId, trainingList[] {trainingId, trainingName, trainingDescription, restrictedFavor, useMoney, effectType,
// effectFinishType, rhythmExp, techniqueExp, physicalExp, charismaExp, coachId, coachCostumeList {tops, bottoms, set}}),
// "status" (an idol's status grows: at exp >= nextExp the level rises by one, param by paramUp, the next level's
// nextExp from the table; at maxLevel exp stops at nextExp, the status is full), "storyUnlocks" ({novelNo, status, level}:
// the story (data/novels.json, unlockType "special") is unlocked when the idol's status reaches that level).
// Per user: "training": {"actorId": the idol trained last, "day": the server day of "counts", "counts": {"<groupId>": n}};
// the counts start afresh each server day.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Training
	{
		public const int CountExceeded = 8001;      // the group's trainingMaxCount is reached today
		public const int NotAllowed = 8002;         // favor or Enne short, or every status it raises is full

		static readonly string[] s_statuses = { "rhythm", "technique", "physical", "charisma" };

		/// <summary>The idol to train when the scene opens without one: the one trained last, else the favorite.</summary>
		[Api("training/actor/get")]
		static Answer Get(Call call)
		{
			var user = call.User;
			var training = user["training"] as JsonObject;
			int actorId = training != null && training["actorId"] != null ? (int)training["actorId"] : (int)user["favoriteActorId"];
			return Answer.Ok(new JsonObject { ["actorId"] = actorId });
		}

		/// <summary>{actorId} → {groupTrainingList}: the groups with the user's count of today.</summary>
		[Api("training/actor/list")]
		static Answer List(Call call)
		{
			var user = call.User;
			Actor(user, call.Int("actorId"));
			return Answer.Ok(new JsonObject { ["groupTrainingList"] = Groups(call.State, user) });
		}

		/// <summary>{trainingId, actorId} → the training is run: Enne −useMoney, the group's count +1, each status it raises
		/// grows by its exp; answered {groupTrainingList, exeResult {<status>: {<status>: {beforeParam, afterParam, level, exp,
		/// maxExp}} for each status raised, money, isUnlockStory[] {actorNovelId, name}}}. 8001 when the group's count is at
		/// its max (with the list); 8002 when favor or Enne is short or every status it raises is full.</summary>
		[Api("training/actor/exe")]
		static Answer Exe(Call call)
		{
			var user = call.User;
			var state = call.State;
			int trainingId = call.Int("trainingId");
			var actor = Actor(user, call.Int("actorId"));
			var group = state.Section("training")["groups"].AsArray().FirstOrDefault(g => g["trainingList"].AsArray().Any(t => (int)t["trainingId"] == trainingId));
			if (group == null) {
				throw new CallError(Codes.BadRequest, "no training " + trainingId);
			}
			var training = group["trainingList"].AsArray().First(t => (int)t["trainingId"] == trainingId);
			var counts = Counts(state, user);
			string groupKey = ((int)group["trainingGroupId"]).ToString(CultureInfo.InvariantCulture);
			int count = counts[groupKey] != null ? (int)counts[groupKey] : 0;
			int max = (int)group["trainingMaxCount"];
			if (max > 0 && count >= max) {
				return Answer.Error(CountExceeded, new JsonObject { ["groupTrainingList"] = Groups(state, user) });
			}
			var raised = s_statuses.Where(s => (int)training[s + "Exp"] > 0).ToArray();
			if ((int)actor["favor"] < (int)training["restrictedFavor"] || (int)user["money"] < (int)training["useMoney"]
				|| raised.All(s => Full(actor[s].AsObject()))) {
				return Answer.Error(NotAllowed);
			}

			var locked = StoryUnlocks(state, user, actor).Where(s => !Unlocked(user, s)).ToList();
			user["money"] = (int)user["money"] - (int)training["useMoney"];
			counts[groupKey] = count + 1;
			user["training"]["actorId"] = (int)actor["actorId"];
			var result = new JsonObject();
			foreach (var name in raised) {
				var status = actor[name].AsObject();
				int before = (int)status["param"];
				Grow(state, status, (int)training[name + "Exp"]);
				result[name] = new JsonObject {
					[name] = new JsonObject {
						["beforeParam"] = before,
						["afterParam"] = (int)status["param"],
						["level"] = (int)status["level"],
						["exp"] = (int)status["exp"],
						["maxExp"] = (int)status["nextExp"],
					},
				};
			}
			result["money"] = (int)user["money"];
			var unlocked = new JsonArray();
			foreach (var unlock in locked.Where(s => (int)actor[(string)s["status"]]["level"] >= (int)s["level"])) {
				int novelNo = (int)unlock["novelNo"];
				Novels(user)[novelNo.ToString(CultureInfo.InvariantCulture)] = "yet";
				var story = state.Section("novels")["stories"].AsArray().First(n => (int)n["novelNo"] == novelNo);
				unlocked.Add(new JsonObject { ["actorNovelId"] = novelNo, ["name"] = (string)story["name"] });
			}
			result["isUnlockStory"] = unlocked;
			call.Changed();
			return Answer.Ok(new JsonObject { ["groupTrainingList"] = Groups(state, user), ["exeResult"] = result });
		}

		static JsonObject Actor(JsonObject user, int actorId)
		{
			var actor = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId) as JsonObject;
			if (actor == null) {
				throw new CallError(Codes.BadRequest, "the user has no actor " + actorId);
			}
			return actor;
		}

		static JsonArray Groups(State state, JsonObject user)
		{
			var counts = Counts(state, user);
			var groups = new JsonArray();
			foreach (var g in state.Section("training")["groups"].AsArray()) {
				var group = g.DeepClone().AsObject();
				var n = counts[((int)g["trainingGroupId"]).ToString(CultureInfo.InvariantCulture)];
				group["trainingCount"] = n != null ? (int)n : 0;
				groups.Add(group);
			}
			return groups;
		}

		/// <summary>The user's counts of today (a new server day starts them afresh).</summary>
		static JsonObject Counts(State state, JsonObject user)
		{
			var training = user["training"] as JsonObject;
			if (training == null) {
				user["training"] = training = new JsonObject();
			}
			if ((string)training["day"] != state.Today) {
				training["day"] = state.Today;
				training["counts"] = new JsonObject();
			}
			return training["counts"].AsObject();
		}

		static bool Full(JsonObject status)
		{
			return (int)status["exp"] == (int)status["nextExp"];
		}

		/// <summary>exp added: a level (and paramUp) each time exp reaches nextExp; at maxLevel exp stops at nextExp.</summary>
		static void Grow(State state, JsonObject status, int exp)
		{
			var rule = state.Section("training")["status"];
			var table = rule["nextExp"].AsArray();
			int maxLevel = (int)rule["maxLevel"];
			int level = (int)status["level"], param = (int)status["param"], next = (int)status["nextExp"];
			exp += (int)status["exp"];
			while (exp >= next && level < maxLevel) {
				exp -= next;
				level++;
				param += (int)rule["paramUp"];
				next = (int)table[Math.Min(level, table.Count) - 1];
			}
			if (level >= maxLevel) {
				exp = Math.Min(exp, next);
			}
			status["level"] = level;
			status["param"] = param;
			status["exp"] = exp;
			status["nextExp"] = next;
		}

		static JsonNode[] StoryUnlocks(State state, JsonObject user, JsonObject actor)
		{
			var stories = state.Section("novels")["stories"].AsArray().Where(s => (int)s["actorId"] == (int)actor["actorId"]).Select(s => (int)s["novelNo"]).ToHashSet();
			return state.Section("training")["storyUnlocks"].AsArray().Where(u => stories.Contains((int)u["novelNo"])).ToArray();
		}

		static bool Unlocked(JsonObject user, JsonNode unlock)
		{
			return Novels(user)[((int)unlock["novelNo"]).ToString(CultureInfo.InvariantCulture)] != null;
		}

		static JsonObject Novels(JsonObject user)
		{
			var novels = user["novels"] as JsonObject;
			if (novels == null) {
				user["novels"] = novels = new JsonObject();
			}
			return novels;
		}
	}
}
