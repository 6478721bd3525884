// Server stand-in (plain, not the game's server): tutorial endpoints (SApis.Tutorial, read by MUGameManager.Tutorial).
// data/tutorial.json: "steps" (each "scene" is "Scene:scenario:title", or "FirstBatchDownload" / "OpeningMovie", with the
// "needUpdateList" the game refreshes before playing it) and "clearReward" (items given once when the tutorial ends).
// Per user: "tutorial": {"step": index of the step now, "cleared": bool}.
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Tutorial
	{
		/// <summary>The user's step as {result: SectionData}; nowScene "" once cleared.</summary>
		[Api("tutorial/check")]
		static Answer Check(Call call)
		{
			return Answer.Ok(Section(call.State, call.User, new JsonArray()));
		}

		/// <summary>The user goes on to the next step; past the last one the tutorial is cleared and its reward given.</summary>
		[Api("tutorial/updateProgress")]
		static Answer UpdateProgress(Call call)
		{
			var user = call.User;
			var progress = user["tutorial"];
			if ((bool)progress["cleared"]) {
				return Answer.Ok(Section(call.State, user, new JsonArray()));
			}
			int step = (int)progress["step"] + 1;
			progress["step"] = step;
			call.Changed();
			var reward = step >= Steps(call.State).Count ? Clear(call.State, user) : new JsonArray();
			return Answer.Ok(Section(call.State, user, reward));
		}

		/// <summary>The tutorial is skipped: cleared, its reward given (once).</summary>
		[Api("tutorial/setClear")]
		static Answer SetClear(Call call)
		{
			var user = call.User;
			var reward = (bool)user["tutorial"]["cleared"] ? new JsonArray() : Clear(call.State, user);
			call.Changed();
			return Answer.Ok(Section(call.State, user, reward));
		}

		static JsonArray Steps(State state)
		{
			return state.Section("tutorial")["steps"].AsArray();
		}

		static JsonArray Clear(State state, JsonObject user)
		{
			user["tutorial"]["cleared"] = true;
			var given = new JsonArray();
			foreach (var reward in state.Section("tutorial")["clearReward"].AsArray()) {
				state.Grant(user, (int)reward["itemId"], (int)reward["num"]);
				given.Add(state.RewardInfo((int)reward["itemId"], (int)reward["num"]));
			}
			return given;
		}

		static JsonObject Section(State state, JsonObject user, JsonArray clearReward)
		{
			var steps = Steps(state);
			bool cleared = (bool)user["tutorial"]["cleared"];
			int step = (int)user["tutorial"]["step"];
			var now = !cleared && step < steps.Count ? steps[step] : null;
			var next = !cleared && step + 1 < steps.Count ? steps[step + 1] : null;
			return new JsonObject {
				["result"] = new JsonObject {
					["cleared"] = cleared,
					["nowScene"] = now != null ? (string)now["scene"] : "",
					["nextScene"] = next != null ? (string)next["scene"] : "",
					["needUpdateList"] = now != null ? now["needUpdateList"].DeepClone() : new JsonArray(),
					["clearReward"] = clearReward,
				},
			};
		}
	}
}
