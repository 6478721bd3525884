// Server stand-in (plain, not the game's server): the cast list (SApis.CastList, read by MUCastScene as
// MUCastListJWData.ActorProfile and EventStoryData). data/actors.json: each actor's profile (actorId, idx, actorType,
// resourceId, name, nameKana, nameSpell, charaVoice, birthday, bloodType, horoscope, height, birthplace, belong, animal,
// favorite, ability, age); an actor is unlocked for a user who has it among "actors". data/novels.json "events": the
// event stories (eventRenditionId, stories with novelNo, index, scriptId, name, summary, unlockType, unlockTarget,
// unlockValue, unlockNovelId, unlockText); one with an unlockValue is locked until the user has it (the user's "novels").
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Cast
	{
		/// <summary>The actors with the user's favor, whether unlocked, and how many of their stories are unread (status yet);
		/// "novel/events" is 1 when there are event stories to ask for.</summary>
		[Api("actor/list")]
		static Answer ActorList(Call call)
		{
			var user = call.User;
			var list = new JsonArray();
			foreach (var actor in call.State.List("actors")) {
				var info = actor.DeepClone().AsObject();
				int actorId = (int)actor["actorId"];
				var owned = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId);
				info["unlocked"] = owned != null ? 1 : 0;
				info["favor"] = owned != null ? (int)owned["favor"] : 0;
				info["unread"] = Novel.Stories(call.State, user, actorId).Count(s => (string)s["status"] == "yet");
				list.Add(info);
			}
			return Answer.Ok(new JsonObject {
				["novel/events"] = Events(call.State).Count > 0 ? 1 : 0,
				["list"] = list,
			});
		}

		/// <summary>The event stories with the user's status, and how many are unread.</summary>
		[Api("novel/events")]
		static Answer NovelEvents(Call call)
		{
			var user = call.User;
			var eventList = new JsonArray();
			int unread = 0;
			foreach (var ev in Events(call.State)) {
				var novelList = new JsonArray();
				foreach (var story in ev["stories"].AsArray()) {
					var info = Novel.Info(call.State, user, story.AsObject());
					unread += (string)info["status"] == "yet" ? 1 : 0;
					novelList.Add(info);
				}
				eventList.Add(new JsonObject { ["eventRenditionId"] = (int)ev["eventRenditionId"], ["novelList"] = novelList });
			}
			return Answer.Ok(new JsonObject { ["unread"] = unread, ["eventList"] = eventList });
		}

		internal static JsonArray Events(State state)
		{
			return state.Section("novels")["events"] as JsonArray ?? new JsonArray();
		}
	}
}
