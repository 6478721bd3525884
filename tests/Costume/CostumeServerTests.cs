using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using MUServerStandIn;
using Xunit;

/// <summary>The server stand-in's costume rules (gacha, make, refine, dress) through HTTP as the game sends them.</summary>
public class CostumeServerTests : IDisposable
{
	readonly string _stateFile = Path.Combine(Path.GetTempPath(), "mu-costume-" + Guid.NewGuid().ToString("N") + ".json");
	readonly CookieContainer _cookies = new CookieContainer();
	Server _server;

	public CostumeServerTests()
	{
		_server = Server.Start(Server.FreePort(), _stateFile);
		_server.Clock = () => new DateTime(2026, 4, 1, 10, 0, 0);
		Assert.Equal(0, Code(Post("login", "{\"deviceId\":\"mu-standin-user-1\"}")));
	}

	/// <summary>Restarts the server on the state with user 1 changed (the state file overrides the seed users).</summary>
	void Restart(Action<JsonObject> change)
	{
		_server.Stop();
		var state = JsonNode.Parse(File.ReadAllText(_stateFile)).AsObject();
		change(state["users"]["mu-standin-user-1"].AsObject());
		File.WriteAllText(_stateFile, state.ToJsonString());
		_server = Server.Start(Server.FreePort(), _stateFile);
		Assert.Equal(0, Code(Post("login", "{\"deviceId\":\"mu-standin-user-1\"}")));
	}

	static void SetLevel(JsonObject user, int costumeId, int level)
	{
		user["costumes"].AsArray().First(c => (int)c["costumeId"] == costumeId)["level"] = level;
	}

	public void Dispose()
	{
		_server.Stop();
		File.Delete(_stateFile);
	}

	JsonObject Post(string name, string json)
	{
		using (var client = new HttpClient(new HttpClientHandler { CookieContainer = _cookies }, true)) {
			var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + _server.Port + "/api/" + name) {
				Content = new StringContent(json, Encoding.UTF8, "application/json"),
			};
			request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("mu:mu-stand-in")));
			return JsonNode.Parse(client.Send(request).Content.ReadAsStringAsync().Result).AsObject();
		}
	}

	static int Code(JsonObject answer) { return (int)answer["code"]; }

	int Have(int itemId)
	{
		return (int)Post("item/list", "{\"itemIds\":\"" + itemId + "\"}")["data"]["result"][0]["have"];
	}

	JsonNode Costume(int costumeId)
	{
		return Post("costume/userList", "{}")["data"]["result"].AsArray().FirstOrDefault(c => (int)c["costumeId"] == costumeId);
	}

	// The pool is drawn in turn: a new costume is added, one held gives the duplicate material; the 10-draw's bonus is given;
	// the gem is spent (free first) and a draw the user cannot pay for spends nothing.
	[Fact]
	public void DrawSpendsTheButtonsItemAndAddsCostumesOrMaterials()
	{
		int gem = (int)Post("user/generalInfo", "{}")["data"]["freeGem"];
		var one = Post("gacha/drawCostume", "{\"different\":\"101\"}")["data"];
		Assert.Equal(new[] { 2003 }, one["result"].AsArray().Select(c => (int)c["costumeId"]));
		Assert.Equal(2003, (int)one["effectList"][0]["costumeId"]);
		Assert.NotNull(Costume(2003));
		Assert.Equal(gem - 50, (int)Post("user/generalInfo", "{}")["data"]["freeGem"]);

		int material = Have(103);
		var ticket = Post("gacha/drawCostume", "{\"different\":\"102\"}")["data"];
		Assert.Equal(3003, (int)ticket["result"][0]["costumeId"]);
		Assert.Equal(0, Have(401));
		Assert.Equal(1201, Code(Post("gacha/drawCostume", "{\"different\":\"102\"}")));
		Assert.Equal(1201, Code(Post("gacha/drawCostume", "{\"different\":\"110\"}")));
		Assert.Equal(gem - 50, (int)Post("user/generalInfo", "{}")["data"]["freeGem"]);

		var held = Post("gacha/drawCostume", "{\"different\":\"101\"}")["data"];
		Assert.Equal(3004, (int)held["result"][0]["costumeId"]);
		held = Post("gacha/drawCostume", "{\"different\":\"101\"}")["data"];
		Assert.Equal(2001, (int)held["givedMaterialList"][0]["costumeId"]);
		Assert.Equal(material + 2, Have(103));
	}

	// A recipe short of material is refused; making a costume adds it, making it again raises its grade and max level, and at
	// the max grade sends the recipe's content group to the present box; each time the materials are spent.
	[Fact]
	public void MakeSpendsTheRecipeAndAddsRaisesOrGivesMaterials()
	{
		string make = "{\"costumeId\":3003,\"actorId\":1,\"recipeId\":1}";
		Assert.Equal(1202, Code(Post("closet/makeCostume", "{\"costumeId\":2003,\"actorId\":1,\"recipeId\":3}")));
		Assert.Equal(6, Have(103));

		var made = Post("closet/makeCostume", make)["data"]["result"];
		Assert.Null(made["grade"]);
		Assert.Equal(30, (int)made["info"]["maxLevel"]);
		Assert.Equal(3, Have(103));
		Assert.Equal(2, Have(104));

		made = Post("closet/makeCostume", make)["data"]["result"];
		Assert.True((bool)made["gradeUp"]);
		Assert.Equal(2, (int)made["grade"]["after"]);
		Assert.Equal(40, (int)made["maxLevel"]["after"]);
		Assert.Equal(1202, Code(Post("closet/makeCostume", make)));

		var recipes = Post("closet/showCostumeRecipe", "{\"list\":\"\"}")["data"]["result"];
		Assert.Equal(8, recipes.AsArray().Count);
		Assert.True((bool)recipes[0]["list"][0]["haveFlg"]);
		Assert.False((bool)recipes[0]["list"][0]["limitedFlg"]);
	}

	// EXP = Σ count × value1 (101: 100, 102: 300); levels go up along the table (100, 120, 140, ...) up to the max level;
	// status = master + growth × (level - 1) (1001: rhythm 100, growth 4).
	[Theory]
	[InlineData(101, 1, 2, 0, 104)]
	[InlineData(101, 2, 2, 100, 104)]
	[InlineData(102, 1, 3, 80, 108)]
	[InlineData(102, 4, 8, 80, 128)]
	public void RefineAddsExpAlongTheTable(int itemId, int count, int level, int exp, int rhythm)
	{
		int have = Have(itemId);
		var info = Post("closet/refineCostume", "{\"costumeId\":1001,\"refineCostumeIds\":[" + itemId + "],\"nums\":[" + count + "]}")["data"]["result"]["info"];
		Assert.Equal(new[] { level, exp, 100 + 20 * (level - 1), rhythm }, new[] { (int)info["level"], (int)info["exp"], (int)info["nextExp"], (int)info["rhythm"] });
		Assert.Equal(have - count, Have(itemId));
	}

	// One level short of the max (20), the EXP beyond it is lost; at the max the refine answers -1 and spends nothing.
	[Fact]
	public void RefineStopsAtTheMaxLevel()
	{
		Restart(user => SetLevel(user, 3001, 19));
		var info = Post("closet/refineCostume", "{\"costumeId\":3001,\"refineCostumeIds\":[102],\"nums\":[4]}")["data"]["result"]["info"];
		Assert.Equal(new[] { 20, 0 }, new[] { (int)info["level"], (int)info["exp"] });
		Assert.Equal(-1, Code(Post("closet/refineCostume", "{\"costumeId\":3001,\"refineCostumeIds\":[101],\"nums\":[1]}")));
		Assert.Equal(12, Have(101));
	}

	// An idol wears a set alone or tops with bottoms of her own; a set with bottoms or another idol's costume is refused.
	[Theory]
	[InlineData("[3001,3002]", 0)]
	[InlineData("[1001,0]", 0)]
	[InlineData("[1001,3002]", 400)]
	[InlineData("[3001,0]", 400)]
	[InlineData("[1002,0]", 400)]
	public void SetCostumeWearsASetOrTopsWithBottoms(string costumeIds, int code)
	{
		var answer = Post("actor/setCostume", "{\"actorId\":1,\"positions\":[0,1],\"costumeIds\":" + costumeIds + "}");
		Assert.Equal(code, Code(answer));
		var worn = Post("actor/status", "{}")["data"]["actors"][0]["costumes"].ToJsonString();
		Assert.Equal(code == 0 ? costumeIds : "[1001,0]", worn);
	}
}
