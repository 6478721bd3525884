// Server stand-in (plain, not the game's server): the home screen's data (SApis.User.HomeData, read by MUHomeData).
// data/carousel.json: the home banners (carouselId, category, imageUrl, startDate, endDate; an imageUrl not starting with
// http is a file of data/files/, answered as its URL on this server).
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Home
	{
		/// <summary>Badges (missions completed and not received, presents not received), open banners, the news flag (set by
		/// the day's first loginbonus/get, cleared once read), whether a limited mission is open, the next intensive period's start.</summary>
		[Api("user/homeData")]
		static Answer HomeData(Call call)
		{
			var user = call.User;
			var state = call.State;
			var missions = state.List("missions").Where(m => state.IsOpen(m)).ToList();
			int missionBadge = missions.Count(m => {
				var progress = Mission.Progress(user, m);
				return (int)progress["count"] >= (int)m["max"] && !(bool)progress["received"];
			});
			bool missionLimited = missions.Any(m => (string)m["missionType"] == "limited" && !(bool)Mission.Progress(user, m)["received"]);
			int presentBadge = user["presents"].AsArray().Count(p => !(bool)p["received"]
				&& State.ParseDate(p["receiveLimit"], System.DateTime.MaxValue) > state.Now);
			var carousel = new JsonArray();
			foreach (var banner in state.List("carousel").Where(b => state.IsOpen(b))) {
				var entry = banner.DeepClone();
				// a file of data/files/ is served by this server: its URL as the game reached it
				if (!((string)entry["imageUrl"]).StartsWith("http", System.StringComparison.Ordinal)) {
					entry["imageUrl"] = call.Origin + Server.FilesPath.Substring(1) + (string)entry["imageUrl"];
				}
				carousel.Add(entry);
			}
			bool newInfo = (bool)user["newInfoFlg"];
			user["newInfoFlg"] = false;
			call.Changed();

			var data = new JsonObject {
				["mission"] = missionBadge,
				["present"] = presentBadge,
				["carousel"] = carousel,
				["newInfoFlg"] = newInfo,
				["missionLimited"] = missionLimited,
			};
			var next = Mission.NextIntensive(state);
			if (next != null) {
				data["nextMissionDate"] = (string)next["startDate"];
			}
			return Answer.Ok(data);
		}
	}
}
