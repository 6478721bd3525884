// Server stand-in (plain, not the game's server): the profile's changes (SApis.Profile: setNickname, setComment,
// setFavoriteActor). A name or comment holding a word of config "ngWords" is refused with 402 (the game shows "不適切な
// 表現が含まれています。"); a name follows the rules of user/create (User.IsValidName). The comment is the user's "comment".
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class ProfileEdit
	{
		/// <summary>{nickname} → 0, the user's name changed; 402 for an empty, too long or deny-listed name.</summary>
		[Api("profile/setNickname")]
		static Answer SetNickname(Call call)
		{
			string name = call.Str("nickname").Trim();
			if (!User.IsValidName(call.State, name)) {
				return Answer.Error(Codes.NameInvalid);
			}
			call.User["name"] = name;
			call.Changed();
			return Answer.Ok(new JsonObject { ["nickname"] = name });
		}

		/// <summary>{comment} → 0, the user's comment changed; 402 for a deny-listed word.</summary>
		[Api("profile/setComment")]
		static Answer SetComment(Call call)
		{
			string comment = call.Str("comment");
			if (call.State.Config["ngWords"].AsArray().Any(w => comment.Contains((string)w, StringComparison.OrdinalIgnoreCase))) {
				return Answer.Error(Codes.NameInvalid);
			}
			call.User["comment"] = comment;
			call.Changed();
			return Answer.Ok(new JsonObject { ["comment"] = comment });
		}

		/// <summary>{actorId} → 0, the user's favourite idol changed (one of the user's actors; 400 otherwise).</summary>
		[Api("profile/setFavoriteActor")]
		static Answer SetFavoriteActor(Call call)
		{
			int actorId = call.Int("actorId");
			if (!call.User["actors"].AsArray().Any(a => (int)a["actorId"] == actorId)) {
				throw new CallError(Codes.BadRequest, "no actor " + actorId);
			}
			call.User["favoriteActorId"] = actorId;
			call.Changed();
			return Answer.Ok(new JsonObject { ["favoriteActorId"] = actorId });
		}
	}
}
