using System.Linq;
using System.Text.Json.Nodes;
using Weltavan.ActionPart.Stage;
using UnityEngine;
using Xunit;

/// The rules the stage's play rests on, played on the first song's easy stage (marks at rhythm 10.24, red 20.48,
/// a box, yellow 30.72, a coin, green 40.96, a red hold 51.2–61.44, rhythm 76.8; the stage's scale 10.24, so the
/// normalized distance d = (mark − performer) / 4.096).
public class RhythmPlayTests : RhythmTest
{
	/// The hit level of a tap: v = 1 − |d| ≥ 0.8 perfect, ≥ 0.6 excellent, ≥ 0.3 good, else a miss; later than
	/// d = −0.7 the mark is missed (level 1's thresholds, no easing).
	[Theory]
	[InlineData(0.1f, 3)]		// d ≈ .02
	[InlineData(1.3f, 2)]		// early, d ≈ .3
	[InlineData(2.3f, 1)]		// early, d ≈ .55
	[InlineData(3.4f, 0)]		// early, d ≈ .82: tapped but v < .3
	[InlineData(-2.2f, 1)]		// late, d ≈ −.53
	[InlineData(-3.2f, 0)]		// late, d ≈ −.78 < −.7
	public void HitLevelByTiming(float early, int level)
	{
		ReachHome();
		EnterLive(StartData());
		// The performer stops `early` before the mark at 10.24, so d = early / 4.096. For example,
		// 1.3 gives d ≈ .32 and v ≈ .68, which is excellent.
		RunTo(10.24f - early);
		Tap("RhythmButton");
		// A few 0.02 s frames let the tap register.
		Frames(3, 0.02f);
		Assert.Equal(1, Count(new MUNotesHitLevel(level)));
		// Any hit above a miss starts combo 1, and a miss leaves it at 0.
		Assert.Equal(level > 0 ? 1 : 0, MUACScene.instance.playData.maxCombo);
	}

	/// The rank is the number of the play's borders (easy: B 400, A 800, S 1100) the score reaches; the finish sends it and
	/// the server takes it (it closes the play only for the rank the score reaches).
	[Theory]
	[InlineData("", "C")]
	[InlineData("R", "B")]			// 481
	[InlineData("RY", "A")]			// 481 + 390
	[InlineData("RCY", "S")]		// 481 + 260 + 420
	public void RankIsTheBordersReached(string taps, string rank)
	{
		ReachHome();
		EnterLive(StartData());
		// Each tap lands just before its mark (d ≈ .01), so each is perfect.
		if (taps.Contains("R")) { RunTo(10.2f); Tap("RhythmButton"); }
		if (taps.Contains("C")) { RunTo(20.4f); Tap("ActionC"); }
		if (taps.Contains("Y")) { RunTo(30.6f); Tap("ActionL"); }
		// Runs past the last mark at 76.8 to the finish.
		RunTo(80f);
		// 481 ≥ 400 is B, 871 ≥ 800 is A, and 1161 ≥ 1100 is S.
		Assert.Equal(rank, (string)JsonNode.Parse(MUACScene.instance.playData.GetFinishJson())["rank"]);
		Assert.True(StepUntil(() => Engine.Find("OkButton") != null, 1000, 0.02f), "result shown");
		// The server clears the play once it has taken the finish.
		Assert.Null(User()["play"]);
	}

	/// MUACSOMark.Hit: a hit of another type than the mark takes is a miss; of another colour, one level down.
	[Theory]
	[InlineData(ElementType.Action, MUActAttr.Red, 3)]
	[InlineData(ElementType.Action, MUActAttr.Yellow, 2)]
	[InlineData(ElementType.Rhythm, MUActAttr.Red, 0)]
	public void MarkHitByTypeAndColour(ElementType type, MUActAttr colour, int level)
	{
		ReachHome();
		EnterLive(StartData());
		RunTo(20f);
		// The red mark is the one placed at x 20.48.
		var red = Object.FindObjectsOfType<MUACSOStar>().Single(m => Mathf.Abs(m.transform.position.x - 20.48f) < 0.1f);
		// The count is taken before the hit, because the untapped mark at 10.24 has already added
		// a miss.
		int counted = Count(new MUNotesHitLevel(level));	// the rhythm mark before it passed untapped: a miss
		// A rhythm hit on an action mark is a miss. Yellow on red drops perfect to excellent.
		Assert.Equal(new MUNotesHitLevel(level), red.Hit(type, MUActSlot.Up, colour, MUNotesHitLevel.Perfect));
		Assert.Equal(counted + 1, Count(new MUNotesHitLevel(level)));
	}

	/// The performer's attributes at the start: × the stage's difficulty coefficient (easy 1.0, normal 1.2), rounded up.
	[Theory]
	[InlineData("st_001_e_00", MUStageDifficulty.Type.Easy, 401, 301, 201, 101)]
	[InlineData("st_001_n_00", MUStageDifficulty.Type.Normal, 482, 362, 242, 122)]
	public void AttributesTimesTheStageCoefficient(string stage, MUStageDifficulty.Type difficulty, int rhythm, int technique, int physical, int charisma)
	{
		ReachHome();
		var data = StartData(stage);
		data.difficulty = difficulty;
		// At normal ×1.2, 401 → 481.2 → 482 and 101 → 121.2 → 122. Easy keeps the values.
		data.actStatus = new MUActStatus { rhythm = 401, technique = 301, physical = 201, charisma = 101 };
		EnterLive(data);
		var status = MUACScene.instance.playData.actStatus;
		Assert.Equal(new[] { rhythm, technique, physical, charisma }, new[] { status.rhythm, status.technique, status.physical, status.charisma });
	}

	/// Caps: combo 999, coins 9,999, boxes 999 of a rarity (as the HUD shows them); the score has none.
	[Fact]
	public void CountsAreCappedButNotTheScore()
	{
		ReachHome();
		var data = StartData();
		// Physical 10000 makes each red perfect score large, so 1000 hits pass MaxScore.
		data.actStatus = new MUActStatus { rhythm = 400, technique = 300, physical = 10000, charisma = 100 };
		EnterLive(data);
		var pd = MUACScene.instance.playData;
		// 10000 coins, 1000 boxes and 1000 hits, each one past its cap.
		for (int i = 0; i < 10000; i++) pd.GetCoin();
		for (int i = 0; i < 1000; i++) pd.GetMagicalBox(MagicalBoxRareLevel.Gold);
		for (int i = 0; i < 1000; i++) pd.HitNotes(MUActAttr.Red, MUNotesHitLevel.Perfect);
		Assert.Equal(9999, pd.enne);
		Assert.Equal(999, pd.maxCombo);
		Assert.True(pd.score > Weltavan.ActionPart.MUACPlayData.MaxScore);
		var hud = Engine.Dump();
		Assert.Contains("goldCount \"999\"", hud);
		Assert.Contains("_textCoinCount \"9999\"", hud);
	}

	/// The singer's skills (the live's MUACStartData.singerSkills): one always on sets its effect for the whole play.
	/// Played: rhythm on time (combo 1), red let pass (a miss), yellow on time.
	[Theory]
	[InlineData(null, 481 + 360, 1, 1)]
	[InlineData("Always|All|AmpScore|10", 530 + 396, 1, 1)]				// + ceil(add × 10%)
	[InlineData("Always|All|AddScore|100", 581 + 100 + 460, 1, 1)]		// + 100 a note, the miss too
	[InlineData("Always|All|AmpStatus|technique:50", 481 + 540, 1, 1)]	// technique 300 + 150 for yellow
	[InlineData("Always|All|AmpAttribute|50", 720 + 540, 1, 1)]			// every attribute × 1.5 at the start
	[InlineData("Always|All|ContinueCombo|", 481 + 390, 2, 0)]			// the miss counts nothing: yellow at combo 2
	[InlineData("Always|Actor:2|AmpScore|10", 481 + 360, 1, 1)]			// for another idol: off
	[InlineData("Always|Actor:2:1|AmpScore|10", 530 + 396, 1, 1)]		// for two idols, this one among them: on
	public void SingerSkills(string skill, int score, int maxCombo, int misses)
	{
		ReachHome();
		var data = StartData();
		if (skill != null) {
			var p = skill.Split('|');
			// "technique:50" gives type technique with param 50. A part without ':' gets param
			// "1", and "Actor:2:1" gives type Actor with param "2:1".
			string Param(string typeAndParam) { var i = typeAndParam.IndexOf(':'); return i < 0 ? "\"type\":\"" + typeAndParam + "\",\"param\":\"1\"" : "\"type\":\"" + typeAndParam.Substring(0, i) + "\",\"param\":\"" + typeAndParam.Substring(i + 1) + "\""; }
			data.singerSkills = new System.Collections.Generic.List<MUSkillData> { UU.JWData.CreateWithJsonString<MUSkillData>(
				"{\"name\":\"s\",\"trigger\":{" + Param(p[0]) + "},\"range\":{" + Param(p[1]) + "},\"efficacy\":{\"type\":\"" + p[2] + "\",\"param\":\"" + p[3] + "\"}}") };
		}
		EnterLive(data);
		// The red mark at 20.48 passes untapped between these taps, so it counts as the miss.
		RunTo(10.2f); Tap("RhythmButton");
		RunTo(30.6f); Tap("ActionL");
		var pd = MUACScene.instance.playData;
		Assert.Equal(new[] { score, maxCombo, misses }, new[] { pd.score, pd.maxCombo, Count(MUNotesHitLevel.Miss) });
	}

	/// A note's score: its attribute (rhythm 400, red physical 200, yellow technique 300, green charisma 100) × its level's
	/// share (perfect 1) × the combo's coefficient (combo / 7 notes: 1.2, 1.3, 1.4, 1.6, 1.6, 1.8, 2.0), counted first,
	/// rounded up (in floats: 400 × 1.2 makes 481); the finish sends the sum.
	[Fact]
	public void NoteScoreIsAttributeTimesComboCoefficient()
	{
		ReachHome();
		EnterLive(StartData());
		var pd = MUACScene.instance.playData;
		var scores = new System.Collections.Generic.List<int>();
		RunTo(10.2f); Tap("RhythmButton"); scores.Add(pd.score);
		RunTo(20.4f); Tap("ActionC"); scores.Add(pd.score);
		RunTo(30.6f); Tap("ActionL"); scores.Add(pd.score);
		RunTo(40.9f); Tap("ActionR"); scores.Add(pd.score);
		// The red hold scores once when pressed at its start and once when released at its end.
		RunTo(51.1f); Assert.True(Engine.PressAndHold(Engine.Find("ActionC"))); scores.Add(pd.score);
		RunTo(61.4f); Assert.True(Engine.ReleaseHeld(Engine.Find("ActionC"))); scores.Add(pd.score);
		RunTo(76.7f); Tap("RhythmButton"); scores.Add(pd.score);
		// Each step adds one note's score: 481; +200×1.3=260 → 741; +300×1.4=420 → 1161; +160 →
		// 1321; +320 → 1641; +360 → 2001; +400×2.0=800 → 2801.
		Assert.Equal(new[] { 481, 741, 1161, 1321, 1641, 2001, 2801 }, scores);
		Assert.Equal(2801, (int)JsonNode.Parse(pd.GetFinishJson())["score"]);
	}
}
