using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The adventure part's player (MUADManager) playing the game's own scenarios (Resources/AdventurePart/txt) through
/// its prefab (AdventurePart/mu_adManager): taps on its screen, its option buttons, the choice buttons it makes.
public class ADVPlayerTests : EngineTest
{
	readonly GameObject _root;
	readonly List<string> _calls = new List<string>();
	MUADManager _adv;

	public ADVPlayerTests()
	{
		_root = new GameObject("Root");
		_root.AddComponent<RectTransform>();
		_root.AddComponent<Canvas>();
		Frames(1);
	}

	public override void Dispose()
	{
		// the loaded scenario and resources stay cached (category AdventurePart) until the game drops them
		MUADManager.RemoveAssetBundleCaches();
		base.Dispose();
	}

	/// Loads the scenario as MUADScene does (the player's requests in one group) and starts it without the title.
	void Play(string scenario, int options)
	{
		_adv = MUADManager.AddManager(_root.transform);
		var requests = new List<UUResources.IRequest>();
		Assert.True(_adv.InitAndAddResourcesRequests(
			MUADManager.SetupData.New("タイトル", scenario, options, () => _calls.Add("start"), () => _calls.Add("completion")),
			() => _calls.Add("end"), requests, code => _calls.Add("loaded " + code)));
		UUResources.RequestGroup.LoadGroup(requests.ToArray(), result => _adv.AdventurePartStart(false));
		Frames(30);
	}

	static string Said()
	{
		var name = Engine.Find("NameLabel");
		return (name == null ? "" : name.GetComponent<Text>().text + ": ") + Engine.Find("TalkWindow/_text").GetComponent<Text>().text;
	}

	static void Click(string name, int frames = 30)
	{
		Assert.True(Engine.Click(Engine.Find(name)), "click " + name);
		Frames(frames);
	}

	static string[] Buttons(string parent)
	{
		return Engine.Find(parent).GetComponentsInChildren<Button>().Select(b => b.name).ToArray();
	}

	// A story: each tap shows the next line (its speaker's name, the text typed out); at the choice, taps do nothing and
	// the chosen button's lines play, the other's not; after the last line the player ends itself and calls back.
	[Theory]
	[InlineData("励ます", "百: 次はもっとうまくいくよ！", "彪凛ちゃん、ステップ間違えてたでしょ～")]
	[InlineData("からかう", "百: 彪凛ちゃん、ステップ間違えてたでしょ～", "次はもっとうまくいくよ！")]
	public void StoryPlaysByTapsAndTheChosenBranch(string choice, string chosenLine, string otherLine)
	{
		Play("st020100010", 0);
		Assert.Equal(new[] { "loaded Success", "start" }, _calls);
		Assert.Equal("百: 今日のレッスン、どうだった？", Said());

		Click("_tapArea");
		Assert.Equal("彪凛: まあまあね。", Said());

		Click("_tapArea");
		Assert.Equal(new[] { "励ます", "からかう" }, Buttons("_modalWindowRange"));
		Click("_tapArea");
		Assert.Equal("彪凛: まあまあね。", Said());

		Click(choice);
		Assert.Equal(chosenLine, Said());

		var said = new List<string>();
		for (int i = 0; i < 5 && _adv != null; i++)
		{
			Click("_tapArea");
			if (_adv != null) said.Add(Said());
		}
		Assert.DoesNotContain(said, s => s.Contains(otherLine));
		Assert.Contains("二人はレッスン室を後にした。", said);
		Assert.True(_adv == null, "the player is gone");
		Assert.Equal(new[] { "loaded Success", "start", "end", "completion" }, _calls);
	}

	// The options (MUADOption OR-ed; the tutorial's MUADInputController.Options) show only their buttons.
	[Theory]
	[InlineData(15, "_skipButton,_autoButton,_logButton,_menuButton")]
	[InlineData(MUADInputController.Options.Go2MenuButton | MUADInputController.Options.Skip, "_skipButton,_menuButton")]
	[InlineData(MUADInputController.Options.None, "")]
	public void OptionsShowTheirButtons(int options, string buttons)
	{
		Play("tut0010", options);
		Assert.Equal(buttons, string.Join(",", Buttons("Options")));
	}

	// Skip: the lines go by without taps up to a choice, which still waits for a button, then on to the end.
	[Fact]
	public void SkipRunsToTheChoiceThenToTheEnd()
	{
		Play("st020100010", MUADOption.SkipMode);
		Click("_skipButton");
		Assert.Equal(new[] { "励ます", "からかう" }, Buttons("_modalWindowRange"));

		Click("励ます", 50);
		Assert.True(_adv == null, "the player is gone");
		Assert.Equal(new[] { "loaded Success", "start", "end", "completion" }, _calls);
	}

	// Auto: a shown line goes on by itself after the auto span.
	[Fact]
	public void AutoGoesOnWithoutTaps()
	{
		Play("st020100010", MUADOption.AutoMode);
		Click("_autoButton", 0);
		Frames(30);
		Assert.Equal("彪凛: まあまあね。", Said());
	}

	// Log: the lines said so far with their names; while it is open taps don't go on; closed, they do.
	[Fact]
	public void LogListsTheLinesAndHoldsTheTaps()
	{
		Play("st020100010", MUADOption.LogMode);
		Click("_tapArea");
		Click("_logButton");

		var log = Engine.Find("_log/content").GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0).ToArray();
		Assert.Equal(new[] { "\n百\n今日のレッスン、どうだった？\n", "\n彪凛\nまあまあね。\n" }, log);
		Click("_tapArea");
		Assert.Equal("彪凛: まあまあね。", Said());

		Click("CloseButton");
		Assert.Null(Engine.Find("_log"));
		Click("_tapArea");
		Assert.Equal(new[] { "励ます", "からかう" }, Buttons("_modalWindowRange"));
	}

	// The menu button ends the story there, as its end does.
	[Fact]
	public void MenuButtonEndsTheStory()
	{
		Play("st020100010", MUADOption.ExtraMode);
		Click("_menuButton");
		Assert.True(_adv == null, "the player is gone");
		Assert.Equal(new[] { "loaded Success", "start", "end", "completion" }, _calls);
	}

	// A background that comes while the one before it still fades (a fade not waited for) shows and stays: the cut fade
	// leaves nothing running.
	[Fact]
	public void ABackgroundCutsTheFadeBeforeIt()
	{
		Play("st020100010", 0);
		var bg = _root.GetComponentInChildren<MUADBackGround>();
		_adv.StartCoroutine(bg.coCrossFade("bg_0000", 1f, null));
		Frames(5);
		_adv.StartCoroutine(bg.coCrossFade("bg_0002", 0f, null));
		Frames(20);
		var main = Engine.Find("_backGround/_main").GetComponent<Image>();
		var sub = Engine.Find("_backGround/_sub");
		Assert.Equal(("bg_0002", 1f), (main.sprite.name, main.color.a));
		Assert.True(sub == null || sub.GetComponent<Image>().color.a == 0f);
	}

	// Lines in full-width forms (＠, 、, ＝, ＆) read as the half-width ones; the loader lists what a scenario uses.
	[Fact]
	public void LinesReadInBothWidthsAndListTheirResources()
	{
		var cd = MUADCommand.CharData.CreateCharData(MUADReadNeedBandleData.Analysis("＠momo、face＝egao、voice＝momo_01＆momo_02、isShake=true"), 0.05f);
		Assert.Equal("egao", cd.face);
		Assert.Equal(new[] { "momo_01", "momo_02" }, cd.voiceList);
		Assert.True(cd.isShake);

		var lines = new List<string> { "=bgm、name=bgm_02", "=se,name=se_001＆se_002", "=background,name=bg_0002", "＠momo,voice=Momo_0001", "@ayari,costume=ayari_00200", "こんにちは" };
		var data = MUADReadNeedBandleData.ReadResourcesBundleData(lines);
		Assert.Equal(new[] { "momo", "ayari" }, data.characterList);
		Assert.Equal(new[] { "bgm_02", "se_001", "se_002" }, data.soundList);
		Assert.Equal(new[] { "bg_0002", "bg_0000" }, data.backgroundList);
		Assert.Equal(new[] { "momo_0001" }, data.voiceList);
		Assert.Equal(new[] { "ayari_00200" }, data.costumeList);
	}
}
