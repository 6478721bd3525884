// Server stand-in (plain, not the game's server): loading-screen slides (SApis.LoadingScreen).
// data/loadingscreens.json lists slides: { purpose, loadingScreenId, displayImg (a file of data/files/), memo }.
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class LoadingScreen
	{
		/// <summary>{purpose} → 0 with {result: [{purpose, loadingScreenId, displayImg (its URL on this server), memo}]}, the slides of that purpose.</summary>
		[Api("loadingscreen/list")]
		static Answer List(Call call)
		{
			string purpose = call.Str("purpose");
			var result = new JsonArray();
			foreach (var slide in call.State.List("loadingscreens").Where(s => (string)s["purpose"] == purpose)) {
				result.Add(new JsonObject {
					["purpose"] = purpose,
					["loadingScreenId"] = (int)slide["loadingScreenId"],
					["displayImg"] = call.Origin + Server.FilesPath.Substring(1) + (string)slide["displayImg"],
					["memo"] = (string)slide["memo"],
				});
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}
	}
}
