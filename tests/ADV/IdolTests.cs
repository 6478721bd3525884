using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// An idol's stories and the idols as the seeded user (tutorial cleared; 百's favor 50, idols 1-8 unlocked) from Home reached through the start
/// path: an idol picked in the footer shows her balloons (story, profile); the footer's Chara button lists the idols.
public class IdolTests : GameTest
{
	const string Device = "mu-standin-user-1";

	public IdolTests() : base(Device) { }

	static void Click(string nameOrPath)
	{
		// On failure the message carries the UI dump, so a missing button can be found in it.
		Assert.True(Engine.Click(WaitFor(nameOrPath)), "click " + nameOrPath + "\n" + Engine.Dump());
	}

	static void WaitForScene(string scene)
	{
		// The scene name changes before the transition ends, so the test also waits for
		// isTransitioningScene to turn false.
		Assert.True(StepUntil(() => SceneManager.GetActiveScene().name == scene && !MUGameManager.instance.isTransitioningScene), scene + "\n" + Engine.Dump());
	}

	/// Home, 百 picked in the footer, then her balloon.
	void HomeBalloon(string balloon, string scene)
	{
		ReachHome();
		Click("momo");
		Click(balloon + "/_button");
		WaitForScene(scene);
	}

	static string TextOf(GameObject go, string child)
	{
		var t = go.transform.Find(child);
		// A missing or inactive child gives null, which is how hidden labels show in the row
		// assertions.
		return t != null && t.gameObject.activeInHierarchy ? t.GetComponent<Text>().text : null;
	}

	static MUCharacterStoryListItemView[] StoryRows()
	{
		// Inactive rows are left out, and the rest are sorted by their index, not by their order
		// in the hierarchy.
		return Object.FindObjectsOfType<MUCharacterStoryListItemView>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index).ToArray();
	}


	/// Reads the story from its row to its end (the skip button runs up to its choice, if it has one); answers whether the
	/// first-reward dialog came and closes it.
	bool ReadStory(string title)
	{
		// First throws if no row shows the title, for example while the special story is still
		// locked.
		var row = StoryRows().First(r => TextOf(r.gameObject, "_label") == title);
		Assert.True(Engine.Click(row.transform.Find("_button").gameObject));
		WaitForScene("AdventurePart");
		Click("Options/_skipButton");
		bool rewarded = false;
		Assert.True(StepUntil(() => {
			// the skip stops at the choice, whose buttons take taps once they have come in
			var choice = Engine.Find("励ます");
			if (choice != null) Engine.Click(choice);
			var close = Engine.Find("閉じる");
			if (close != null) {
				// A dialog whose dump holds "初回報酬" counts as the first reward; |= keeps that once
				// it has been seen, across the closes that follow.
				rewarded |= Engine.Dump().Contains("\"初回報酬\"");
				Engine.Click(close);
			}
			return SceneManager.GetActiveScene().name == "CharacterStory" && !MUGameManager.instance.isTransitioningScene;
		}), "back to the stories\n" + Engine.Dump());
		return rewarded;
	}

	// The stories by index; the one above 百's favor is locked (as is the training's special one) and its row can't be
	// tapped; a story read to its end is finished, its reward given the first time only; the special one, once the training
	// has unlocked it, reads to its end with its reward too.
	[Fact]
	public void CharacterStoryListsByIndexAndAStoryReadGivesItsRewardOnce()
	{
		HomeBalloon("CharacterStory", "CharacterStory");
		Assert.True(StepUntil(() => StoryRows().Length == 4));
		var rows = StoryRows();
		Assert.Equal(new[] { "はじめてのレッスン", "ステージの約束", null, null }, rows.Select(r => TextOf(r.gameObject, "_label")).ToArray());
		Assert.Equal(new[] { null, null, "人気度80以上でストーリー解放", "リズムLv2で解放" }, rows.Select(r => TextOf(r.gameObject, "_unLockText")).ToArray());
		// Tapping a locked row must neither change the scene nor start a transition within 10
		// frames.
		Engine.Click(rows[2].gameObject.transform.Find("_button").gameObject);
		Frames(10);
		Assert.Equal("CharacterStory", SceneManager.GetActiveScene().name);
		Assert.False(MUGameManager.instance.isTransitioningScene, "a locked story is read");

		int gems = (int)User()["freeGem"];
		Assert.True(ReadStory("はじめてのレッスン"), "the first reward");
		Assert.True(StepUntil(() => StoryRows().Length == 4));
		Assert.Equal("finished", (string)User()["novels"]["101"]);
		Assert.Equal(gems + 10, (int)User()["freeGem"]);

		// Marking 104 "yet" in the saved user takes the place of the training's unlock; the list
		// then shows "百のリズム" in the fourth row.
		ChangeUser(user => user["novels"]["104"] = "yet");
		Assert.True(StepUntil(() => StoryRows().Length == 4));
		// A story read again gives no first-reward dialog and leaves the free gems at +10.
		Assert.False(ReadStory("はじめてのレッスン"), "a reward again");
		Assert.Equal(gems + 10, (int)User()["freeGem"]);

		Assert.True(StepUntil(() => StoryRows().Length == 4 && TextOf(StoryRows()[3].gameObject, "_label") == "百のリズム"));
		Assert.True(ReadStory("百のリズム"), "the first reward of 百のリズム");
		Assert.Equal("finished", (string)User()["novels"]["104"]);
		Assert.Equal(gems + 20, (int)User()["freeGem"]);
	}

	// The footer's Chara button: the event stories first, then the unlocked idols by idx, then the locked ones, which
	// can't be tapped; an idol goes to her stories.
	[Fact]
	public void CastListOrdersTheIdolsAndAnIdolGoesToHerStories()
	{
		ReachHome();
		Click("_charaButton");
		WaitForScene("CastSetting");
		MUCastListActorListItemView[] rows = null;
		// rows is set inside the predicate, so after StepUntil it holds the 12 rows from the last
		// poll.
		Assert.True(StepUntil(() => (rows = Object.FindObjectsOfType<MUCastListActorListItemView>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.index).ToArray()).Length == 12));
		var infos = rows.Select(r => (MUCastListActorListItemView.ItemInfo)r.info).ToArray();
		Assert.Equal(new[] { 8800, 1, 2, 3, 4, 5, 6, 7, 8, 11, 14, 15 }, infos.Select(i => i.actorId).ToArray());
		Assert.Equal(new[] { true, true, true, true, true, true, true, true, true, false, false, false }, infos.Select(i => i.unlocked).ToArray());
		// rows[11] is actor 15, a locked idol.
		Engine.Click(rows[11].gameObject.transform.Find("_button").gameObject);
		Frames(10);
		Assert.False(MUGameManager.instance.isTransitioningScene, "a locked idol is picked");

		Assert.True(Engine.Click(rows[1].gameObject.transform.Find("_button").gameObject));
		WaitForScene("CharacterStory");
		Assert.True(StepUntil(() => StoryRows().Length == 4));
	}

	// Home's profile balloon: 百's profile as the server gives it (birthday as month and day, her favor); the voice
	// button plays one of her cast voices.
	[Fact]
	public void ProfileShowsTheIdolAndHerVoice()
	{
		HomeBalloon("Profile", "CharacterStatus");
		var profile = WaitFor("_uiProfile");
		Assert.Equal(
			new[] { "CV : 春野 ひなた", "4月8日", "16歳", "O", "おひつじ座", "158cm", "東京都", "ミューズ事務所", "全力の笑顔", "いちご大福", "×50" },
			new[] { "_cv", "_birthDay", "_age", "_bloodType", "_constellation", "_height", "_birthPlace", "_affiliation", "_beStar", "_favorite", "_favor" }.Select(n => TextOf(profile, n)).ToArray());

		// This reads the private field _voicePlayData by reflection; renaming that field breaks
		// the test here.
		var voices = (MUVoiceJWData.VoicePlayData.STDataList)typeof(MUCastSceneProfile)
			.GetField("_voicePlayData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.GetValue(profile.GetComponent<MUCastSceneProfile>());
		var voice = Object.FindObjectOfType<MUAudioVoice>();
		// It waits for any voice already playing to stop, so that isPlaying after the click comes
		// from the button.
		Assert.True(StepUntil(() => !voice.isPlaying, 300));
		Click("VoiceButton");
		Assert.True(voice.isPlaying, "a voice");
		var played = voices.GetPlayVSDataForSituationType(MUVoiceJWData.SituationType.Random);
		Assert.Equal(1, played.actorId);
		// The Random pick may be either clip, so both are accepted.
		Assert.Contains(played.clip.name, new[] { "v_momo_001", "v_momo_002" });
	}
}
