using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using MUServerStandIn;
using Xunit;

/// <summary>The server stand-in's rules the start jobs rest on, through HTTP as the game sends it.</summary>
public class ServerStandInTests : IDisposable
{
	readonly string _stateFile = Path.Combine(Path.GetTempPath(), "mu-server-" + Guid.NewGuid().ToString("N") + ".json");
	readonly CookieContainer _cookies = new CookieContainer();
	Server _server;
	DateTime _now = new DateTime(2026, 4, 1, 10, 0, 0);

	public ServerStandInTests()
	{
		Restart();
	}

	public void Dispose()
	{
		_server.Stop();
		File.Delete(_stateFile);
	}

	void Restart()
	{
		if (_server != null) {
			_server.Stop();
		}
		_server = Server.Start(Server.FreePort(), _stateFile);
		_server.Clock = () => _now;
	}

	/// <summary>POSTs json to name as UUServerApi does (basic auth from GameSetting.json, session cookie kept); the envelope.</summary>
	JsonObject Post(string name, string json)
	{
		using (var client = new HttpClient(new HttpClientHandler { CookieContainer = _cookies }, true)) {
			var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + _server.Port + "/api/" + name) {
				Content = new StringContent(json, Encoding.UTF8, "application/json"),
			};
			request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("mu:mu-stand-in")));
			var response = client.Send(request);
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			return JsonNode.Parse(response.Content.ReadAsStringAsync().Result).AsObject();
		}
	}

	static int Code(JsonObject answer) { return (int)answer["code"]; }

	[Fact]
	public void NewDeviceIsCreatedThenLogsInWithItsNameAlsoInTheNextRun()
	{
		const string device = "{\"deviceId\":\"new-device\",\"os\":\"editor\"}";
		var exists = Post("user/exists", device);
		Assert.Equal(0, Code(exists));
		Assert.False((bool)exists["data"]["exists"]);
		var login = Post("login", "{\"deviceId\":\"new-device\"}");
		Assert.Equal(204, Code(login));
		Assert.Equal(1, (int)login["data"]["policyVersion"]);

		Assert.Equal(0, Code(Post("user/create", "{\"deviceId\":\"new-device\",\"os\":\"editor\",\"playerName\":\"はじめ\",\"pnsToken\":\"\"}")));
		Assert.True((bool)Post("user/exists", device)["data"]["exists"]);
		login = Post("login", "{\"deviceId\":\"new-device\"}");
		Assert.Equal(0, Code(login));
		Assert.Equal("はじめ", (string)login["data"]["name"]);
		Assert.Equal("はじめ", (string)Post("user/generalInfo", "{}")["data"]["name"]);
		Assert.Equal("FirstBatchDownload", (string)Post("tutorial/check", "{}")["data"]["result"]["nowScene"]);

		Restart();
		login = Post("login", "{\"deviceId\":\"new-device\"}");
		Assert.Equal(0, Code(login));
		Assert.Equal("はじめ", (string)login["data"]["name"]);
	}

	[Theory]
	[InlineData("")]
	[InlineData("   ")]
	[InlineData("運営です")]
	[InlineData("とても長い名前のプレイヤー")]
	public void CreateRefusesAnEmptyOrInvalidName(string name)
	{
		var create = Post("user/create", "{\"deviceId\":\"new-device\",\"os\":\"android\",\"playerName\":\"" + name + "\",\"pnsToken\":\"\"}");
		Assert.Equal(402, Code(create));
		Assert.Equal(204, Code(Post("login", "{\"deviceId\":\"new-device\"}")));
	}

	[Fact]
	public void LoginBonusIsGivenOnTheFirstCallOfAServerDayOnly()
	{
		Assert.Equal(0, Code(Post("login", "{\"deviceId\":\"mu-standin-user-1\"}")));
		int money = (int)Post("user/generalInfo", "{}")["data"]["money"];

		var bonus = Post("loginbonus/get", "{}");
		Assert.Equal(0, Code(bonus));
		var today = bonus["data"]["loginBonus"][0]["today"];
		Assert.Equal(4, (int)today["day"]);
		Assert.Equal(money + 2000, (int)Post("user/generalInfo", "{}")["data"]["money"]);
		Assert.Equal(800, Code(Post("loginbonus/get", "{}")));

		Restart();
		Assert.Equal(800, Code(Post("loginbonus/get", "{}")));
		_now = _now.AddDays(1);
		bonus = Post("loginbonus/get", "{}");
		Assert.Equal(0, Code(bonus));
		Assert.Equal(5, (int)bonus["data"]["loginBonus"][0]["today"]["day"]);
	}

	// Character stories: an actor's stories with the user's status (locked while the actor's favor is short); start makes
	// one playing, finish makes it finished and gives its reward the first time only; a locked one is refused.
	[Fact]
	public void StoryIsPlayingThenFinishedWithItsRewardOnceAndLockedOnesAreRefused()
	{
		Assert.Equal(0, Code(Post("login", "{\"deviceId\":\"mu-standin-user-1\"}")));
		int gem = (int)Post("user/generalInfo", "{}")["data"]["freeGem"];

		var list = Post("novel/actor/list", "{\"actorId\":\"1\"}")["data"]["list"].AsArray();
		Assert.Equal(new[] { "102:yet", "101:yet", "103:locked" }, list.Select(s => (int)s["novelNo"] + ":" + (string)s["status"]));
		int story = (int)list[1]["userStoryId"];

		Assert.Equal(0, Code(Post("novel/start", "{\"userStoryId\":\"" + story + "\"}")));
		Assert.Equal("playing", (string)Post("novel/actor/list", "{\"actorId\":\"1\"}")["data"]["list"][1]["status"]);
		var finish = Post("novel/finish", "{\"userStoryId\":\"" + story + "\"}");
		Assert.Equal(10, (int)finish["data"]["reward"]["num"]);
		Assert.Equal(gem + 10, (int)Post("user/generalInfo", "{}")["data"]["freeGem"]);
		Assert.Equal("finished", (string)Post("novel/actor/list", "{\"actorId\":\"1\"}")["data"]["list"][1]["status"]);

		Assert.Equal(0, Code(Post("novel/start", "{\"userStoryId\":\"" + story + "\"}")));
		Assert.Null(Post("novel/finish", "{\"userStoryId\":\"" + story + "\"}")["data"]["reward"]);
		Assert.Equal(gem + 10, (int)Post("user/generalInfo", "{}")["data"]["freeGem"]);
		Assert.Equal("finished", (string)Post("novel/actor/list", "{\"actorId\":\"1\"}")["data"]["list"][1]["status"]);

		Assert.Equal(400, Code(Post("novel/start", "{\"userStoryId\":\"" + (int)list[2]["userStoryId"] + "\"}")));
	}

	// The cast list: the user's idols unlocked with their unread stories, guests locked, the event flag with the event
	// stories (a priced one locked); the voices of a purpose.
	[Fact]
	public void CastListShowsUnlockedActorsUnreadStoriesEventsAndVoices()
	{
		Assert.Equal(0, Code(Post("login", "{\"deviceId\":\"mu-standin-user-1\"}")));

		var cast = Post("actor/list", "{\"list\":\"\"}")["data"];
		var actors = cast["list"].AsArray();
		Assert.Equal("1:1:2", string.Join(",", actors.Where(a => (int)a["actorId"] == 1).Select(a => (int)a["actorId"] + ":" + (int)a["unlocked"] + ":" + (int)a["unread"])));
		Assert.Equal(0, (int)actors.Single(a => (int)a["actorId"] == 11)["unlocked"]);
		Assert.Equal(1, (int)cast["novel/events"]);

		var events = Post("novel/events", "{\"list\":\"\"}")["data"];
		Assert.Equal(1, (int)events["unread"]);
		Assert.Equal(new[] { "yet", "locked" }, events["eventList"][0]["novelList"].AsArray().Select(s => (string)s["status"]));

		var voices = Post("voice/situationList", "{\"purpose\":\"cast\"}")["data"]["result"].AsArray();
		Assert.Equal(actors.Select(a => (int)a["actorId"]).OrderBy(id => id), voices.Select(v => (int)v["desc"]["actorId"]).Distinct().OrderBy(id => id));
		Assert.Empty(Post("voice/situationList", "{\"purpose\":\"rank\"}")["data"]["result"].AsArray());
	}
}
