// Server stand-in (plain, not the game's server): the closet (SApis.MakeCostume, SApis.CostumeReinforce.ClosetRefineCostume,
// SApis.MUServerApisEditCostume.ActorSetCostume).
// data/closet.json: "recipes" [{recipeId, actorId, costumeId, recipe [{itemId, num}], gradeMaxContentGroupId}],
// "maxGrade" and "gradeMaxLevelStep" (making a costume held again raises its grade and its max level by the step; at the
// max grade the recipe's content group goes to the present box instead).
// data/costumelevels.json: per equipExpId the EXP to the next level for each level ("exp") and the status gained a level ("growth").
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace MUServerStandIn.Handlers
{
	static class Closet
	{
		const int NotEnough = 1202;		// the user holds fewer materials than the recipe or the refine uses
		const int MaxLevel = -1;		// closet/refineCostume: the costume's level is at its max (the game's own literal)
		static readonly string[] Status = { "rhythm", "technique", "physical", "charisma" };

		/// <summary>{list: ""} → {result: [{actorId, list: [{recipeId, costumeId, resourceId, rarity, name, haveFlg, limitedFlg,
		/// recipe}]}]}, one group for each idol (1-8); limitedFlg: held at the max grade (making it gives materials).</summary>
		[Api("closet/showCostumeRecipe")]
		static Answer Recipes(Call call)
		{
			var user = call.User;
			var result = new JsonArray();
			for (int actorId = 1; actorId <= 8; actorId++) {
				var list = new JsonArray();
				foreach (var recipe in Recipes(call.State).Where(r => (int)r["actorId"] == actorId)) {
					int costumeId = (int)recipe["costumeId"];
					var master = call.State.CostumeMaster(costumeId);
					var held = UserCostume(user, costumeId);
					list.Add(new JsonObject {
						["recipeId"] = (int)recipe["recipeId"],
						["costumeId"] = costumeId,
						["resourceId"] = (string)master["resourceId"],
						["rarity"] = (int)master["rarity"],
						["name"] = (string)master["name"],
						["haveFlg"] = held != null,
						["limitedFlg"] = held != null && Grade(held) >= (int)call.State.Section("closet")["maxGrade"],
						["recipe"] = recipe["recipe"].DeepClone(),
					});
				}
				result.Add(new JsonObject { ["actorId"] = actorId, ["list"] = list });
			}
			return Answer.Ok(new JsonObject { ["result"] = result });
		}

		/// <summary>{costumeId, actorId, recipeId} → the materials spent; a new costume added, or a held one raised a grade, or at
		/// the max grade the recipe's content group sent to the present box (givedMaterialId); {result: {gradeUp,
		/// givedMaterialId, grade {before, after}, maxLevel {before, after}, info (MUCostumeData)}}. 1202 short of materials.</summary>
		[Api("closet/makeCostume")]
		static Answer Make(Call call)
		{
			int costumeId = call.Int("costumeId");
			int actorId = call.Int("actorId");
			int recipeId = call.Int("recipeId");
			var state = call.State;
			var user = call.User;
			var recipe = Recipes(state).FirstOrDefault(r => (int)r["recipeId"] == recipeId);
			if (recipe == null || (int)recipe["costumeId"] != costumeId || (int)recipe["actorId"] != actorId) {
				throw new CallError(Codes.BadRequest, "no recipe " + recipeId + " for costume " + costumeId + " of actor " + actorId);
			}
			var materials = recipe["recipe"].AsArray();
			if (materials.Any(m => Item.Have(user, state, (int)m["itemId"]) < (int)m["num"])) {
				return Answer.Error(NotEnough);
			}
			foreach (var m in materials) {
				Item.Spend(user, state, (int)m["itemId"], (int)m["num"]);
			}

			var closet = state.Section("closet");
			var answer = new JsonObject { ["gradeUp"] = false, ["givedMaterialId"] = 0 };
			var costume = UserCostume(user, costumeId);
			if (costume == null) {
				state.GrantCostume(user, costumeId);
				costume = UserCostume(user, costumeId);
			}
			else {
				int grade = Grade(costume);
				int maxLevel = (int)costume["maxLevel"];
				if (grade < (int)closet["maxGrade"]) {
					costume["grade"] = grade + 1;
					costume["maxLevel"] = maxLevel + (int)closet["gradeMaxLevelStep"];
					answer["gradeUp"] = true;
				}
				else {
					int groupId = (int)recipe["gradeMaxContentGroupId"];
					foreach (var item in Item.ContentGroup(state, groupId)["item"].AsArray()) {
						state.AddPresent(user, (int)item["itemId"], (int)item["num"], "衣装作製の素材");
					}
					answer["givedMaterialId"] = groupId;
				}
				answer["grade"] = new JsonObject { ["before"] = grade, ["after"] = Grade(costume) };
				answer["maxLevel"] = new JsonObject { ["before"] = maxLevel, ["after"] = (int)costume["maxLevel"] };
			}
			answer["info"] = costume.DeepClone();
			call.Changed();
			return Answer.Ok(new JsonObject { ["result"] = answer });
		}

		/// <summary>{costumeId, refineCostumeIds [itemId], nums} → EXP Σ num × the item's value1 added, levels gained along the
		/// costume's EXP table up to its max level (the rest of the EXP lost there), status = master + growth × (level - 1), the
		/// materials spent; {result: {levelUp, info}}. -1 when the costume is at its max level (nothing spent), 1202 short.</summary>
		[Api("closet/refineCostume")]
		static Answer Refine(Call call)
		{
			var state = call.State;
			var user = call.User;
			var costume = UserCostume(user, call.Int("costumeId"));
			var itemIds = call.Body["refineCostumeIds"]?.AsArray();
			var nums = call.Body["nums"]?.AsArray();
			if (costume == null || itemIds == null || nums == null || itemIds.Count != nums.Count || itemIds.Count == 0) {
				throw new CallError(Codes.BadRequest, "refineCostume: costumeId, refineCostumeIds and nums");
			}
			int level = (int)costume["level"];
			int maxLevel = (int)costume["maxLevel"];
			if (level >= maxLevel) {
				return Answer.Error(MaxLevel);
			}
			int gain = 0;
			for (int i = 0; i < itemIds.Count; i++) {
				int itemId = (int)itemIds[i], num = (int)nums[i];
				if (num <= 0 || Item.Have(user, state, itemId) < num) {
					return Answer.Error(NotEnough);
				}
				gain += num * ((int?)state.Item(itemId)["value1"] ?? 0);
			}
			for (int i = 0; i < itemIds.Count; i++) {
				Item.Spend(user, state, (int)itemIds[i], (int)nums[i]);
			}

			var master = state.CostumeMaster((int)costume["costumeId"]);
			var levels = Levels(state, (int)master["equipExpId"]);
			var table = levels["exp"].AsArray();
			int exp = (int)costume["exp"] + gain;
			int before = level;
			while (level < maxLevel && exp >= (int)table[level - 1]) {
				exp -= (int)table[level - 1];
				level++;
			}
			if (level == maxLevel) {
				exp = 0;
			}
			costume["level"] = level;
			costume["exp"] = exp;
			costume["nextExp"] = (int)table[level - 1];
			foreach (var s in Status) {
				costume[s] = (int)master[s] + (int)levels["growth"][s] * (level - 1);
			}
			call.Changed();
			return Answer.Ok(new JsonObject { ["result"] = new JsonObject { ["levelUp"] = level > before, ["info"] = costume.DeepClone() } });
		}

		/// <summary>{actorId, positions, costumeIds} → the idol wears them (position 0: a set or tops, 1: bottoms, 0 under a set),
		/// each held by the user and the idol's own; {actorId, costumes}.</summary>
		[Api("actor/setCostume")]
		static Answer SetCostume(Call call)
		{
			int actorId = call.Int("actorId");
			var user = call.User;
			var positions = call.Body["positions"]?.AsArray();
			var costumeIds = call.Body["costumeIds"]?.AsArray();
			var actor = user["actors"].AsArray().FirstOrDefault(a => (int)a["actorId"] == actorId);
			if (actor == null || positions == null || costumeIds == null || positions.Count != costumeIds.Count) {
				throw new CallError(Codes.BadRequest, "setCostume: actorId, positions and costumeIds");
			}
			var worn = actor["costumes"].AsArray().Select(c => (int)c).ToList();
			for (int i = 0; i < positions.Count; i++) {
				int position = (int)positions[i];
				if (position < 0 || position >= worn.Count) {
					throw new CallError(Codes.BadRequest, "position " + position);
				}
				worn[position] = (int)costumeIds[i];
			}
			string top = Kind(call.State, user, actorId, worn[0]);
			string bottom = worn[1] == 0 ? null : Kind(call.State, user, actorId, worn[1]);
			if (!(top == "set" && bottom == null || top == "tops" && bottom == "bottoms")) {
				throw new CallError(Codes.BadRequest, "cannot wear " + worn[0] + " and " + worn[1]);
			}
			actor["costumes"] = new JsonArray(worn.Select(c => (JsonNode)c).ToArray());
			user["lastCostumeActorId"] = actorId;
			call.Changed();
			return Answer.Ok(new JsonObject { ["actorId"] = actorId, ["costumes"] = actor["costumes"].DeepClone() });
		}

		/// <summary>"set", "tops" or "bottoms" by the appearance (the resource id's last three digits: 1xx, 2xx, 3xx) of a costume
		/// the user holds for that idol.</summary>
		static string Kind(State state, JsonObject user, int actorId, int costumeId)
		{
			var master = state.CostumeMaster(costumeId);
			if (UserCostume(user, costumeId) == null || master == null || (int)master["actorId"] != actorId) {
				throw new CallError(Codes.BadRequest, "costume " + costumeId + " is not held for actor " + actorId);
			}
			long appearance = long.Parse(((string)master["resourceId"]).Substring(2), CultureInfo.InvariantCulture) % 1000;
			return appearance >= 300 ? "bottoms" : appearance >= 200 ? "tops" : "set";
		}

		static int Grade(JsonObject costume) { return costume["grade"] != null ? (int)costume["grade"] : 1; }

		public static JsonObject UserCostume(JsonObject user, int costumeId)
		{
			return user["costumes"].AsArray().Select(c => c as JsonObject).FirstOrDefault(c => (int)c["costumeId"] == costumeId);
		}

		public static JsonObject Levels(State state, int equipExpId)
		{
			var levels = state.Section("costumelevels")[equipExpId.ToString(CultureInfo.InvariantCulture)] as JsonObject;
			if (levels == null) {
				throw new CallError(Codes.BadRequest, "no EXP table " + equipExpId);
			}
			return levels;
		}

		static IEnumerable<JsonObject> Recipes(State state)
		{
			return state.Section("closet")["recipes"].AsArray().Select(r => r.AsObject());
		}
	}
}
