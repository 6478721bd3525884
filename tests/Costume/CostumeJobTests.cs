using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MUServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The costume jobs through the game's own code: the program starts at Title, logs in and reaches Home; once Home's
/// transition has ended, the job's scene is entered as Home's handlers enter it (the same scene and data); then the user
/// clicks what the scene shows.</summary>
public abstract class CostumeJobTest : GameTest
{
	protected CostumeJobTest(string device) : base(device) { }

	protected void Enter(MUSceneID scene, object data)
	{
		ReachHome();   // Home's transition ended, its news and friend bonus closed
		// as MUHomeScene.OnCreateCostume / OnStrengthenCostume / the footer's costume button do
		MUGameManager.instance.ForcedChangeScene(scene, data);
		StepUntil(() => Engine.Find(scene.ToString()) != null && Engine.Find("Home") == null);
		Assert.True(StepUntil(() => !MUGameManager.instance.isTransitioningScene), "the scene change ends");
	}



	protected static JsonNode Costume(JsonObject user, int id)
	{
		return user["costumes"].AsArray().FirstOrDefault(c => (int)c["costumeId"] == id);
	}
}

public class CostumeMakeJobTests : CostumeJobTest
{
	const string Recipes = "_createCostumeCanvas/_listViewController/_listView/m_Content";
	public CostumeMakeJobTests() : base("mu-standin-user-1") { }

	// Idol 1's recipes; the ready one is made: "作製確認" → materials spent → the performance (a tap) → "作製完了";
	// the one short of material is off.
	[Fact]
	public void MakeCostumeFromARecipe()
	{
		Enter(MUSceneID.MakeCostume, new MUMakeCostumeManager.SetupData { actorId = 1, showCanvas = MUMakeCostumeManager.MUMAKECOSTUME_CHANGE_CANVAS.CREATE_COSTUME });
		WaitShows("百の夜桜ドレス");
		Engine.Click(Row(Recipes, 2, "_button"));
		Frames(10);
		Assert.False(Shows("作製確認"));
		Assert.True(Engine.Click(Row(Recipes, 0, "_button")));
		WaitShows("作製確認");
		Click("はい");
		Click("costumegachacompletionmanager(Clone)");
		WaitShows("作製完了");
		Assert.True(Shows("百のステージジャケット"));
		var user = User();
		Assert.NotNull(Costume(user, 3003));
		Assert.Equal(new[] { 3, 2 }, new[] { (int)user["items"]["103"], (int)user["items"]["104"] });
	}
}

public class CostumeReinforceJobTests : CostumeJobTest
{
	const string Costumes = "_costumelist/_listview/_listView/m_Content";
	const string Materials = "_materiallist/_listview/_listView/m_Content";
	public CostumeReinforceJobTests() : base("mu-standin-user-1") { }

	void Choose(int notes)
	{
		Enter(MUSceneID.CostumeReinforce, 1);
		Assert.True(Engine.Click(Row(Costumes, 0, "_button")));
		WaitFor("_plusbtn");
		for (int i = 0; i < notes; i++) Assert.True(Engine.Click(Row(Materials, 0, "_plusbtn")));
	}

	// Two notes (2 × 100 EXP) raise 百の制服 from 1 to 2 (status +4/+3/+3/+3) → "強化確認" → "強化結果".
	[Fact]
	public void ReinforceRaisesTheLevel()
	{
		Choose(2);
		WaitShows("<size=60><color=cyan>2</color></size>/20");
		Click("_decidebutton");
		WaitShows("強化確認");
		Click("強化する");
		WaitShows("強化結果");
		Assert.True(Shows("104(+<color=cyan>4</color>)"));
		var costume = Costume(User(), 1001);
		Assert.Equal(new[] { 2, 100 }, new[] { (int)costume["level"], (int)costume["exp"] });
		Assert.Equal(10, (int)User()["items"]["101"]);
		// the window's gauge goes on from the new level: 100 of its 120
		Assert.Equal("あと 20", TextOf("_selectcostumewindow/_gauge/_valuetext"));
	}

	// Without material "決定" is off; at the max level (the server's) the refine fails and nothing is spent.
	[Fact]
	public void ReinforceWithoutMaterialOrAtTheMaxFails()
	{
		Choose(0);
		Engine.Click(Engine.Find("_decidebutton"));
		Frames(10);
		Assert.False(Shows("強化確認"));
		ChangeUser(user => Costume(user, 1001)["level"] = 20);
		Assert.True(Engine.Click(Row(Materials, 0, "_plusbtn")));
		Click("_decidebutton");
		Click("強化する");
		WaitShows("強化失敗");
		Assert.Equal(12, (int)User()["items"]["101"]);
	}
}

public class CostumeGachaJobTests : CostumeJobTest
{
	public CostumeGachaJobTests() : base("mu-standin-user-1") { }

	// The first series' single draw for 50 Tacarat → "引く" → the result (百の夜桜ドレス, new).
	[Fact]
	public void DrawTheCostumeGacha()
	{
		Enter(MUSceneID.CreateCostume, null);
		Click("Gacha101");
		WaitShows("タカラットを50消費してガチャを引きますか？");
		Click("引く");
		WaitShows("百の夜桜ドレス ★★★★");
		Assert.Equal(200, (int)User()["freeGem"]);
		Assert.NotNull(MUGameManager.instance.ownUserData.costumes.AtId(2003));
	}

	// The ten draw's result: costumes held already come back updated with the duplicate material, and the ten draw gives its
	// bonus: "衣装更新", "素材獲得" and "おまけ" follow one another (then the top reloads).
	[Fact]
	public void TenDrawShowsUpdatesMaterialsAndTheBonus()
	{
		Enter(MUSceneID.CreateCostume, null);
		ChangeUser(user => user["freeGem"] = 1000);
		MUGameManager.instance.ownUserData.freeTacarat = 1000;
		Click("Gacha110");
		Click("引く");
		WaitShows("百のステージスカート ★★");
		Click("TopMenuButton");
		Assert.Equal(6, CloseEach("衣装更新", "素材獲得"));
		Assert.Equal(6, CloseEach("素材獲得", "おまけ"));
		Assert.Equal(2, (int)User()["items"]["401"]);
		Assert.Equal(6 + 6 * 2, (int)User()["items"]["103"]);
	}

	/// Closes the dialogs titled so one after another until the next title shows; how many.
	int CloseEach(string title, string next)
	{
		int n = 0;
		WaitShows(title);
		while (!Shows(next) && n < 20) {
			Click("OK");
			n++;
			StepUntil(() => Shows(title) || Shows(next), 200);
		}
		return n;
	}

	// On a fresh screen (no draw before), the mock creates one costume, then ten, locally: each performance shows a
	// costume of the masters, goes at a tap, and back returns to the top.
	[Fact]
	public void MockCreateShowsARandomCostume()
	{
		Enter(MUSceneID.CreateCostume, null);
		foreach (var button in new[] { "SingleCreateButton", "MultiCreateButton" }) {
			Click(button);
			Click("はい");
			var performance = WaitFor("costumegachacompletionmanager(Clone)");
			Assert.NotNull(performance);
			string name = performance.transform.Find("_nameLabel").GetComponent<Text>().text;
			Assert.Contains(name, MUCostumeMasterData.cache.Select(m => m.name));
			Click("costumegachacompletionmanager(Clone)");
			Assert.True(StepUntil(() => Engine.Find("costumegachacompletionmanager(Clone)") == null, 100));
			Click("_goBackButton");
			Assert.NotNull(WaitFor("_topMenuCanvas/" + button));
		}
	}
}

public class CostumeGachaShortTests : CostumeJobTest
{
	public CostumeGachaShortTests() : base("mu-standin-user-2") { }

	// Mistakes: the ticket draw without a ticket → "チケット不足"; a Tacarat draw beyond what the user holds → "タカラット不足".
	[Fact]
	public void DrawShortOfTicketOrTacaratIsRefused()
	{
		Enter(MUSceneID.CreateCostume, null);
		Click("Gacha102");
		WaitShows("チケット不足");
		Click("閉じる");
		Click("Gacha101");
		WaitShows("タカラット不足");
		Assert.Equal(40, (int)User()["freeGem"]);
	}
}

public class CostumeEditJobTests : CostumeJobTest
{
	const string List = "_listViewController/_listView/m_Content";
	public CostumeEditJobTests() : base("mu-standin-user-1") { }

	void EnterEdit()
	{
		Enter(MUSceneID.EditCostume, 1);
		StepUntil(() => Engine.Find(List) != null && Engine.Find(List).transform.childCount > 0);
		// the scene's how-to slides on the first visit
		for (int i = 0; i < 4 && Engine.Find("MUTutorialSlideDialog(Clone)") != null; i++) {
			Engine.Click(Engine.Find("_nextButton"));
			Frames(30);
		}
	}

	static MUCostumeWindowInfo.CostumeWindowInfo[] Listed()
	{
		var content = Engine.Find(List).transform;
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<MUCostumeSettingListItemView>())
			.Where(v => v.gameObject.activeSelf).Select(v => v.itemInfo).ToArray();
	}

	// 百 wears her uniform (a set); the lesson T-shirt (tops) goes on with her default bottoms, compared first, saved;
	// then the stage jacket, whose skirt she holds (the skirt's row then blinks its set bonus), goes on with those bottoms.
	[Fact]
	public void ChangeCostumeSavesTheActorsCostumes()
	{
		ChangeUser(user => {
			foreach (var id in new[] { 3003, 3004 })
				user["costumes"].AsArray().Add(new JsonObject { ["costumeId"] = id, ["level"] = 1, ["maxLevel"] = 30, ["exp"] = 0, ["nextExp"] = 100 });
		});
		EnterEdit();
		Change(3001, "[3001,3002]");
		Assert.Equal(new[] { 3001, 3002 }, Listed().Where(c => c.isSelect).Select(c => c.id).OrderBy(id => id));
		Change(3003, "[3003,3002]");
		Assert.True(Listed().First(c => c.id == 3004).isSetBonus);
	}

	// The server refuses the change (百 is gone from its data): she keeps her uniform here too.
	[Fact]
	public void ARefusedChangeKeepsTheWornCostume()
	{
		EnterEdit();
		ChangeUser(user => user["actors"].AsArray().Remove(user["actors"].AsArray().First(a => (int)a["actorId"] == 1)));
		Assert.True(Engine.Click(Row(List, Array.FindIndex(Listed(), c => c.id == 3001), "_button")));
		Frames(5);
		Click("_comparisonWindow/_button");
		Frames(30);
		Assert.Equal(new[] { 1001, 0 }, MUGameManager.instance.ownUserData.GetActorData(1).costumes);
		Assert.Equal(new[] { 1001 }, Listed().Where(c => c.isSelect).Select(c => c.id));
	}

	/// Taps the costume's row, then the comparison window's change button: saved so, the window closes.
	void Change(int costumeId, string saved)
	{
		var row = Array.FindIndex(Listed(), c => c.id == costumeId);
		Assert.True(Engine.Click(Row(List, row, "_button")));
		Frames(5);
		Assert.True(Engine.Find("_comparisonWindow").activeInHierarchy);
		Click("_comparisonWindow/_button");
		Assert.True(StepUntil(() => User()["actors"].AsArray().First(a => (int)a["actorId"] == 1)["costumes"].ToJsonString() == saved));
		Assert.True(StepUntil(() => Engine.Find("_comparisonWindow") == null), Engine.Dump());
	}

	// Sort by rhythm, ascending → the list follows it (ties keep their order) and the choice is kept for the next visit.
	[Fact]
	public void SortDialogOrdersTheListAndKeepsTheChoice()
	{
		EnterEdit();
		Click("SortButton");
		Click("_sorttypetg/SortRhythm/_button");
		Click("_sorttg/SortLow/_button");
		Click("決定");
		var rhythms = Listed().Select(c => c.basedata.rhythm).ToArray();
		Assert.Equal(rhythms.OrderBy(r => r), rhythms);
		Assert.NotEqual(rhythms.OrderByDescending(r => r), rhythms);
		var order = Listed().Select(c => c.id).ToArray();
		EnterEdit();
		Assert.Equal(order, Listed().Select(c => c.id));
	}
}
