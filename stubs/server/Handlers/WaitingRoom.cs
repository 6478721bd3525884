// Server stand-in (plain, not the game's server): the waiting room (SApis.WaitingRoom). data/waitingroom.json "music" and
// "voices": the idols' songs (privateMusicId, actorId, categoryId, type, title, summary, resourceId, lyric, compose,
// imageId) and voices (privateMusicId, actorId, categoryId, situation, title, summary, resourceId, message, imageId);
// "coaches": the costumes of the idols who are not the user's (actorId, tops, bottoms, set).
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class WaitingRoom
	{
		/// <summary>{actorId} → {result: {musicList, voiceList, costumeList {tops, bottoms, set}}}: that idol's songs and voices
		/// (userMusicId / userVoiceId: the user's id), and what it wears (the user's idol: its costumes, one piece as set).</summary>
		[Api("actor/roomList")]
		static Answer RoomList(Call call)
		{
			int actorId = call.Int("actorId");
			var user = call.User;
			var room = call.State.Section("waitingroom");
			var music = new JsonArray();
			foreach (var m in room["music"].AsArray().Where(m => (int)m["actorId"] == actorId)) {
				var info = m.DeepClone().AsObject();
				info["userMusicId"] = (int)user["userId"];
				music.Add(info);
			}
			var voices = new JsonArray();
			foreach (var v in room["voices"].AsArray().Where(v => (int)v["actorId"] == actorId)) {
				var info = v.DeepClone().AsObject();
				info["userVoiceId"] = (int)user["userId"];
				voices.Add(info);
			}
			return Answer.Ok(new JsonObject { ["result"] = new JsonObject {
				["musicList"] = music,
				["voiceList"] = voices,
				["costumeList"] = Costumes(call.State, user, actorId),
			} });
		}

		static JsonObject Costumes(State state, JsonObject user, int actorId)
		{
			var actor = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId);
			if (actor == null) {
				var coach = state.Section("waitingroom")["coaches"].AsArray().FirstOrDefault(c => (int)c["actorId"] == actorId);
				if (coach == null) {
					throw new CallError(Codes.BadRequest, "no actor " + actorId);
				}
				return new JsonObject { ["tops"] = (int)coach["tops"], ["bottoms"] = (int)coach["bottoms"], ["set"] = (int)coach["set"] };
			}
			var worn = actor["costumes"].AsArray().Select(i => (int)i).ToList();
			bool set = worn.Count(i => i != 0) == 1;
			return new JsonObject {
				["tops"] = set ? 0 : worn[0],
				["bottoms"] = set ? 0 : worn[1],
				["set"] = set ? worn.First(i => i != 0) : 0,
			};
		}
	}
}
