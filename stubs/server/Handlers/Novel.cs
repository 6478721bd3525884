// Server stand-in (plain, not the game's server): character stories (SApis.Novel, read by MUCharacterStoryManager and
// MUADScene). data/novels.json: "stories" (novelNo, actorId, index, scriptId, name, summary, unlockType, unlockValue,
// unlockSubValue, unlockText, reward {itemId, num}); a story with unlockType "favor" is locked while the user's actor
// has less favor than unlockValue. The event stories ("events", see Cast.cs) are read through novel/start and finish too. Per user: "novels": {"<novelNo>": "playing" | "finished"}; a story's userStoryId is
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
			foreach (var info in Stories(call.State, user, actorId)) {
				list.Add(info);
			}
			return Answer.Ok(new JsonObject { ["list"] = list });
		}

		/// <summary>The actor's stories as the user sees them.</summary>
		internal static JsonObject[] Stories(State state, JsonObject user, int actorId)
		{
			return state.Section("novels")["stories"].AsArray().Where(s => (int)s["actorId"] == actorId).Select(s => Info(state, user, s.AsObject())).ToArray();
		}

		internal static int UserStoryId(JsonObject user, int novelNo)
		{
			return (int)user["userId"] * UserStoryIdBase + novelNo;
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
			var all = call.State.Section("novels")["stories"].AsArray().Concat(Cast.Events(call.State).SelectMany(e => e["stories"].AsArray()));
			var story = all.FirstOrDefault(s => (int)s["novelNo"] == novelNo) as JsonObject;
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

		/// <summary>A "favor" story is locked while the actor's favor is short; another story with a price (an event story)
		/// until the user has it among "novels".</summary>
		static bool Locked(JsonObject user, JsonNode story)
		{
			if ((string)story["unlockType"] == "favor") {
				var actor = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == (int)story["actorId"]);
				return actor == null || (int)actor["favor"] < (int)story["unlockValue"];
			}
			return (int)story["unlockValue"] > 0 && Novels(user)[((int)story["novelNo"]).ToString(CultureInfo.InvariantCulture)] == null;
		}

		/// <summary>A story as CharacterStoryData.Info (or an event story as MUCastListJWData.StoryData) reads it: its data,
		/// the user's userStoryId and status, the reward as the game shows it.</summary>
		internal static JsonObject Info(State state, JsonObject user, JsonObject story)
		{
			int novelNo = (int)story["novelNo"];
			string status = (string)Novels(user)[novelNo.ToString(CultureInfo.InvariantCulture)];
			var info = story.DeepClone().AsObject();
			info["userStoryId"] = UserStoryId(user, novelNo);
			info["unlockSubValue"] = (int?)story["unlockSubValue"] ?? 0;
			info["unlockText"] = (string)story["unlockText"] ?? "";
			info["status"] = Locked(user, story) ? "locked" : status ?? "yet";
			info.Remove("reward");
			var reward = story["reward"];
			if (reward != null) {
				info["reward"] = state.RewardInfo((int)reward["itemId"], (int)reward["num"]);
			}
			return info;
		}
	}
}
