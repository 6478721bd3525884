// Server stand-in (plain, not the game's server): profile endpoints (SApis.Profile).
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Profile
	{
		const int UserNotFound = 11004;		// no player of that id (the game only tests for a code other than 0)

		/// <summary>{otherUserId} → {profile}: that player (a device user or another player) as the user sees it (see
		/// Friend.Profile); 11004 when there is none.</summary>
		[Api("profile/get")]
		static Answer Get(Call call)
		{
			var user = call.User;
			var player = Friend.Player(call.State, call.Int("otherUserId"));
			if (player == null) {
				return Answer.Error(UserNotFound);
			}
			return Answer.Ok(new JsonObject { ["profile"] = Friend.Profile(call.State, user, player) });
		}
	}
}
