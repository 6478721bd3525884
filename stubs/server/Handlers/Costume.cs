// Server stand-in (plain, not the game's server): costume endpoints (SApis.Costume).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Costume
	{
		/// <summary>{} or {costumeIds: "all"} → every costume the user holds; {costumeIds: "1,2"} → those of them; as {result: [MUCostumeData]}.</summary>
		[Api("costume/userList")]
		static Answer UserList(Call call)
		{
			var ids = Ids(call);
			var result = new JsonArray();
			foreach (var costume in call.User["costumes"].AsArray().Where(c => ids == null || ids.Contains((int)c["costumeId"]))) {
				result.Add(costume.DeepClone());
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>{} → every master costume; {costumeIds: "1,2"} → those; as {result: [MUCostumeMasterData]}.</summary>
		[Api("costume/masterList")]
		static Answer MasterList(Call call)
		{
			var ids = Ids(call);
			var result = new JsonArray();
			foreach (var costume in call.State.List("costumes").Where(c => ids == null || ids.Contains((int)c["costumeId"]))) {
				result.Add(costume.DeepClone());
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>"costumeIds" as the game sends it (a comma list without brackets); null for all.</summary>
		static HashSet<int> Ids(Call call)
		{
			if (!call.Has("costumeIds")) {
				return null;
			}
			string text = call.Str("costumeIds");
			if (text == "all") {
				return null;
			}
			var ids = new HashSet<int>();
			foreach (var part in text.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) {
				int id;
				if (!int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) {
					throw new CallError(Codes.BadRequest, "costumeIds: " + text);
				}
				ids.Add(id);
			}
			return ids;
		}
	}
}
