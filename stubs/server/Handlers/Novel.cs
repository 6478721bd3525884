// Server stand-in (plain, not the game's server): character stories (SApis.Novel, read by MUCharacterStoryManager and
// MUADScene). data/novels.json: "stories" (novelNo, actorId, index, scriptId, name, summary, unlockType, unlockValue,
// unlockSubValue, unlockText, reward {itemId, num}); a story with unlockType "favor" is locked while the user's actor
// has less favor than unlockValue. Per user: "novels": {"<novelNo>": "playing" | "finished"}; a story's userStoryId is
// userId * 10000 + novelNo.
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Novel
	{
		const int UserStoryIdBase = 10000;

		/// <summary>The actor's stories as {list: [...]}, each with the user's status (yet, locked, playing, finished).</summary>
		[Api("novel/actor/list")]
		static Answer ActorList(Call call)
		{
			int actorId = call.Int("actorId");
			var user = call.User;
			var list = new JsonArray();
			foreach (var story in call.State.Section("novels")["stories"].AsArray().Where(s => (int)s["actorId"] == actorId)) {
				list.Add(Info(call.State, user, story.AsObject()));
			}
			return Answer.Ok(new JsonObject { ["list"] = list });
		}

		/// <summary>The user starts reading a story: it is playing (a finished one stays finished). A locked story is refused.</summary>
		[Api("novel/start")]
		static Answer Start(Call call)
		{
			var user = call.User;
			var story = Readable(call, user);
			var novels = Novels(user);
			string key = ((int)story["novelNo"]).ToString(CultureInfo.InvariantCulture);
			if ((string)novels[key] != "finished") {
				novels[key] = "playing";
				call.Changed();
			}
			return Answer.Ok(Info(call.State, user, story));
		}

		/// <summary>The user has read a story to its end: it is finished; the first time its reward is given and answered
		/// as "reward", afterwards there is none.</summary>
		[Api("novel/finish")]
		static Answer Finish(Call call)
		{
			var user = call.User;
			var story = Readable(call, user);
			var novels = Novels(user);
			string key = ((int)story["novelNo"]).ToString(CultureInfo.InvariantCulture);
			bool first = (string)novels[key] != "finished";
			novels[key] = "finished";
			call.Changed();

			var info = Info(call.State, user, story);
			info.Remove("reward");
			var reward = story["reward"];
			if (first && reward != null) {
				call.State.Grant(user, (int)reward["itemId"], (int)reward["num"]);
				info["reward"] = call.State.RewardInfo((int)reward["itemId"], (int)reward["num"]);
			}
			return Answer.Ok(info);
		}

		/// <summary>The story that the body's userStoryId names, if this user may read it.</summary>
		static JsonObject Readable(Call call, JsonObject user)
		{
			int userStoryId = call.Int("userStoryId");
			int novelNo = userStoryId - (int)user["userId"] * UserStoryIdBase;
			var story = call.State.Section("novels")["stories"].AsArray().FirstOrDefault(s => (int)s["novelNo"] == novelNo) as JsonObject;
			if (story == null || novelNo <= 0 || novelNo >= UserStoryIdBase) {
				throw new CallError(Codes.BadRequest, "no story " + userStoryId);
			}
			if (Locked(user, story)) {
				throw new CallError(Codes.BadRequest, "story " + userStoryId + " is locked");
			}
			return story;
		}

		static JsonObject Novels(JsonObject user)
		{
			var novels = user["novels"] as JsonObject;
			if (novels == null) {
				user["novels"] = novels = new JsonObject();
			}
			return novels;
		}

		static bool Locked(JsonObject user, JsonNode story)
		{
			if ((string)story["unlockType"] != "favor") {
				return false;
			}
			var actor = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == (int)story["actorId"]);
			return actor == null || (int)actor["favor"] < (int)story["unlockValue"];
		}

		/// <summary>A story as CharacterStoryData.Info reads it.</summary>
		static JsonObject Info(State state, JsonObject user, JsonObject story)
		{
			int novelNo = (int)story["novelNo"];
			string status = (string)Novels(user)[novelNo.ToString(CultureInfo.InvariantCulture)];
			var info = new JsonObject {
				["novelNo"] = novelNo,
				["scriptId"] = (string)story["scriptId"],
				["userStoryId"] = (int)user["userId"] * UserStoryIdBase + novelNo,
				["index"] = (int)story["index"],
				["name"] = (string)story["name"],
				["summary"] = (string)story["summary"],
				["unlockType"] = (string)story["unlockType"],
				["unlockValue"] = (int)story["unlockValue"],
				["unlockSubValue"] = (int?)story["unlockSubValue"] ?? 0,
				["unlockText"] = (string)story["unlockText"] ?? "",
				["status"] = Locked(user, story) ? "locked" : status ?? "yet",
			};
			var reward = story["reward"];
			if (reward != null) {
				info["reward"] = state.RewardInfo((int)reward["itemId"], (int)reward["num"]);
			}
			return info;
		}
	}
}
