// Server stand-in (plain, not the game's server): actor endpoints (SApis.Actor).
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Actor
	{
		/// <summary>The user's actors as MUUserData reads them (its userId, name and rank with them, which that read also takes).</summary>
		[Api("actor/status")]
		static Answer Status(Call call)
		{
			var user = call.User;
			return Answer.Ok(new JsonObject {
				["userId"] = (int)user["userId"],
				["name"] = (string)user["name"],
				["userRank"] = (int)user["userRank"],
				["favoriteActorId"] = (int)user["favoriteActorId"],
				["actors"] = user["actors"].DeepClone(),
			});
		}
	}
}
