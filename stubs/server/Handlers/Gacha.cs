// Server stand-in (plain, not the game's server): the costume gacha (SApis.CostumeGacha).
// data/gacha.json: "series" (as gacha/info answers them, plus each series' "pool" of costume ids and each button's
// "drawCount" and "extraBonus" [{itemId, num}]), "duplicateMaterial" {itemId, num} given for a costume drawn again, and
// "effects" {costumeId: {text, voice, cutin}}. The stand-in draws in turn from the pool (a count per user and series).
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Gacha
	{
		const int NotEnough = 1201;		// the user holds fewer of the button's item (gem or ticket) than it uses

		/// <summary>{list: ""} → {gachaSeriesList: [GachaSeriesData]} without the stand-in's own fields.</summary>
		[Api("gacha/info")]
		static Answer Info(Call call)
		{
			var list = new JsonArray();
			foreach (var series in Series(call.State)) {
				var copy = series.DeepClone().AsObject();
				copy.Remove("pool");
				foreach (var button in copy["gachaButtonList"].AsArray()) {
					button.AsObject().Remove("drawCount");
					button.AsObject().Remove("extraBonus");
				}
				list.Add(copy);
			}
			return Answer.Ok(new JsonObject { ["gachaSeriesList"] = list });
		}

		/// <summary>{different: button id} → the button's item spent, drawCount costumes drawn (new ones added; one held already
		/// gives duplicateMaterial instead), its extra bonus given; {result: [MUCostumeData], effectList, extraBonus,
		/// givedMaterialList}. 1201 when the user holds too few; 400 for a button that is not a costume gacha.</summary>
		[Api("gacha/drawCostume")]
		static Answer Draw(Call call)
		{
			int different = call.Int("different");
			var state = call.State;
			var user = call.User;
			JsonObject series = null, button = null;
			foreach (var s in Series(state)) {
				var b = s["gachaButtonList"].AsArray().FirstOrDefault(x => (int)x["different"] == different);
				if (b != null) {
					series = s;
					button = b.AsObject();
					break;
				}
			}
			if (button == null || (string)button["gachaType"] != "COSTUME") {
				throw new CallError(Codes.BadRequest, "no costume gacha button " + different);
			}
			if (!Item.Spend(user, state, (int)button["mainItemId"], (int)button["mainUseAmount"])) {
				return Answer.Error(NotEnough);
			}

			var gacha = state.Section("gacha");
			var pool = series["pool"].AsArray().Select(c => (int)c).ToList();
			var draws = user["gachaDraws"] as JsonObject;
			if (draws == null) {
				user["gachaDraws"] = draws = new JsonObject();
			}
			string seriesKey = ((int)series["seriesId"]).ToString(CultureInfo.InvariantCulture);
			int drawn = draws[seriesKey] != null ? (int)draws[seriesKey] : 0;

			var result = new JsonArray();
			var effects = new JsonArray();
			var materials = new JsonArray();
			for (int i = 0; i < (int)button["drawCount"]; i++) {
				int costumeId = pool[drawn++ % pool.Count];
				if (!state.GrantCostume(user, costumeId)) {
					var material = gacha["duplicateMaterial"];
					state.Grant(user, (int)material["itemId"], (int)material["num"]);
					materials.Add(new JsonObject {
						["costumeId"] = costumeId,
						["givedCount"] = (int)material["num"],
						["givedMaterialList"] = new JsonArray(state.ItemInfo((int)material["itemId"], (int)material["num"])),
					});
				}
				result.Add(user["costumes"].AsArray().First(c => (int)c["costumeId"] == costumeId).DeepClone());
				var effect = gacha["effects"]?[costumeId.ToString(CultureInfo.InvariantCulture)];
				if (effect != null) {
					var e = effect.DeepClone().AsObject();
					e["costumeId"] = costumeId;
					effects.Add(e);
				}
			}
			draws[seriesKey] = drawn;

			var bonus = new JsonArray();
			foreach (var extra in button["extraBonus"]?.AsArray() ?? new JsonArray()) {
				state.Grant(user, (int)extra["itemId"], (int)extra["num"]);
				bonus.Add(new JsonObject { ["num"] = (int)extra["num"], ["description"] = state.ItemInfo((int)extra["itemId"], (int)extra["num"]) });
			}
			call.Changed();
			return Answer.Ok(new JsonObject {
				["result"] = result,
				["effectList"] = effects,
				["extraBonus"] = bonus,
				["givedMaterialList"] = materials,
			});
		}

		static System.Collections.Generic.IEnumerable<JsonObject> Series(State state)
		{
			return state.Section("gacha")["series"].AsArray().Select(s => s.AsObject());
		}
	}
}
