// Server stand-in (plain, not the game's server): costume levels and series (SApis.CostumeReinforce.ParameterList and
// CostumeExpList, SApis.MUServerApisEditCostume.MasterSeriesList). data/costumelevels.json (see Closet.cs),
// data/costumeseries.json: [{costumeSeriesId, name, summary, bonusRhythm, bonusTechnique, bonusPhysical, bonusCharisma}].
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class CostumeLevel
	{
		/// <summary>{costumeIds [id], minLevel, maxLevel} → {result: [{costumeId, list: [{level, rhythm, technique, physical,
		/// charisma}]}]}: per level the status gained over level 1 (growth × (level - 1)).</summary>
		[Api("costume/parameterList")]
		static Answer ParameterList(Call call)
		{
			int minLevel = call.Int("minLevel");
			int maxLevel = call.Int("maxLevel");
			var ids = call.Body["costumeIds"]?.AsArray();
			if (ids == null) {
				throw new CallError(Codes.BadRequest, "missing costumeIds");
			}
			var result = new JsonArray();
			foreach (var id in ids) {
				var master = call.State.CostumeMaster((int)id);
				if (master == null) {
					throw new CallError(Codes.BadRequest, "no costume " + id);
				}
				var growth = Closet.Levels(call.State, (int)master["equipExpId"])["growth"];
				var list = new JsonArray();
				for (int level = minLevel; level <= maxLevel; level++) {
					list.Add(new JsonObject {
						["level"] = level,
						["rhythm"] = (int)growth["rhythm"] * (level - 1),
						["technique"] = (int)growth["technique"] * (level - 1),
						["physical"] = (int)growth["physical"] * (level - 1),
						["charisma"] = (int)growth["charisma"] * (level - 1),
					});
				}
				result.Add(new JsonObject { ["costumeId"] = (int)id, ["list"] = list });
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>{equipExpId} → {result: {costumeLevelId, list: [EXP from each level to the next]}}.</summary>
		[Api("costume/expList")]
		static Answer ExpList(Call call)
		{
			int id = call.Int("equipExpId");
			return Answer.Ok(new JsonObject { ["result"] = new JsonObject {
				["costumeLevelId"] = id,
				["list"] = Closet.Levels(call.State, id)["exp"].DeepClone(),
			} });
		}

		/// <summary>{costumeSeriesIds: ["all"] or ids} → {list: [series], lastUpdatedActorId} (the idol last dressed, else the
		/// favourite), and the same again as "result" (MUCostumeSettingScene reads the former, the other readers the latter:
		/// MUOutputStatus, MUProfileManager, the story and event scenes).</summary>
		[Api("costume/masterSeriesList")]
		static Answer MasterSeriesList(Call call)
		{
			var ids = call.Body["costumeSeriesIds"]?.AsArray().Select(i => (string)i).ToList();
			if (ids == null) {
				throw new CallError(Codes.BadRequest, "missing costumeSeriesIds");
			}
			var list = new JsonArray();
			foreach (var series in call.State.List("costumeseries")) {
				if (ids.Contains("all") || ids.Contains(((int)series["costumeSeriesId"]).ToString(CultureInfo.InvariantCulture))) {
					list.Add(series.DeepClone());
				}
			}
			var user = call.User;
			var answer = new JsonObject {
				["list"] = list,
				["lastUpdatedActorId"] = user["lastCostumeActorId"] != null ? (int)user["lastCostumeActorId"] : (int)user["favoriteActorId"],
			};
			answer["result"] = answer.DeepClone();
			return Answer.Ok(answer);
		}
	}
}
