using UnityEngine;
using UU;
using Xunit;

public class ValueTests
{
	// A costume master's resource id ("ch" + group, costume, separate, color) gives its appearance id; with the actor's
	// chara put in front (as MUActorData does) it splits into its elements and is rebuilt from them, and the five-part
	// MUActorAppearances constructor builds the same id.
	[Theory]
	[InlineData("ch001001101", 1, 1001001101ul, 1, 1, 1, 1)]
	[InlineData("ch002003301", 15, 15002003301ul, 2, 3, 3, 1)]
	public void AppearanceIdSplitIntoElementsAndRebuilt(string resourceId, int chara, ulong id, int group, int costume, int separate, int color)
	{
		// The JSON is built by concatenation, so resourceId must hold no quotes.
		var master = JWData.CreateWithJsonString<MUCostumeMasterData>(
			"{\"costumeId\":7,\"resourceId\":\"" + resourceId + "\",\"actorId\":" + chara + "}");
		var elements = (MUActorAppearance.Elements)master.appearanceId;
		// The master's appearanceId has no chara. The actor's chara is set separately, from
		// actorId.
		Assert.Equal(0, elements.chara);
		elements.chara = master.actorId;
		MUActorAppearance appearance = elements;

		// For example, chara 15 with "ch002003301" gives 15002003301: 15, then group 002, costume
		// 003, separate 3, colour 01.
		Assert.Equal(id, appearance.id);
		Assert.Equal(chara, appearance.chara);
		Assert.Equal(separate, appearance.costumeSeparate);
		var split = (MUActorAppearance.Elements)appearance;
		Assert.Equal(new[] { chara, group, costume, separate, color },
			new[] { split.chara, split.costumeGroup, split.costume, split.costumeSeparate, split.costumeColor });
		Assert.Equal(id, split.Get());
		Assert.Equal(appearance, new MUActorAppearances(chara, group, costume, separate, color)[0]);
		// With the chara cleared, the elements give back exactly the master's id.
		split.chara = 0;
		Assert.Equal(master.appearanceId, (ulong)split);
		Assert.Equal(master.appearanceId, MUCostumeMasterData.GetAppearanceId(master.outfitType));
	}

	// The judgement of a note from its normalized distance (1 = dead centre) against the thresholds MUACScene sets
	// (level 0, and the same lowered by a full judgement easing); its value is MUNotesHitLevelUtil's for the key.
	[Theory]
	[InlineData(1.0f, 0f, "perfect")]
	[InlineData(0.69f, 0f, "excellent")]
	[InlineData(0.5f, 0f, "excellent")]
	[InlineData(0.49f, 0f, "good")]
	[InlineData(0.29f, 0f, "miss")]
	[InlineData(0.51f, 1f, "perfect")]
	[InlineData(0.11f, 1f, "good")]
	[InlineData(0.09f, 1f, "miss")]
	public void HitLevelFromNormalizedDistance(float normalized, float easing, string key)
	{
		try
		{
			// Easing 0 gives .3/.5/.7. Easing 1 lowers each threshold by .2 to .1/.3/.5, so .51 is
			// then perfect.
			MUNotesHitLevel.GoodLower = Mathf.Lerp(0.3f, 0.1f, easing);
			MUNotesHitLevel.ExcellentLower = Mathf.Lerp(0.5f, 0.3f, easing);
			MUNotesHitLevel.PerfectLower = Mathf.Lerp(0.7f, 0.5f, easing);
			Assert.Equal(MUNotesHitLevelUtil.GetHitLevelFromKey(key), (int)new MUNotesHitLevel(normalized));
		}
		finally
		{
			// The thresholds are statics, and are put back to level 0's values for the tests that
			// follow.
			MUNotesHitLevel.GoodLower = 0.3f;
			MUNotesHitLevel.ExcellentLower = 0.5f;
			MUNotesHitLevel.PerfectLower = 0.7f;
		}
	}

	// Levels are ordered perfect > excellent > good > miss > not hit; a wrong colour lowers a hit by one level (never
	// below miss), a wrong element makes it a miss; the gimmicks' names are the same levels.
	[Fact]
	public void HitLevelsOrderAndLower()
	{
		Assert.True(MUNotesHitLevel.Perfect > MUNotesHitLevel.Excellent);
		Assert.True(MUNotesHitLevel.Excellent > MUNotesHitLevel.Good);
		Assert.True(MUNotesHitLevel.Good > MUNotesHitLevel.Miss);
		Assert.True(MUNotesHitLevel.Miss > MUNotesHitLevel.NOT_HIT);
		Assert.True(MUNotesHitLevel.Miss <= MUNotesHitLevel.Bad);
		// A miss is not above zero, so "> 0" separates the real hits from misses.
		Assert.False(MUNotesHitLevel.Miss > 0);

		var level = new MUNotesHitLevel(1f);
		--level;
		Assert.Equal(MUNotesHitLevel.Excellent, level);
		// Distance 0 is below every threshold, so it is a miss. Lowering a miss keeps it a miss.
		var miss = new MUNotesHitLevel(0);
		--miss;
		Assert.Equal(MUNotesHitLevel.Miss, miss);
		level.SetMiss();
		Assert.Equal(MUNotesHitLevel.Miss, level);
		Assert.Equal(MUNotesHitLevel.Perfect, MUNotesHitLevel.Awesome);
		Assert.Equal(MUNotesHitLevel.Good, (MUNotesHitLevel)1);
		Assert.True(level != null);
	}
}
