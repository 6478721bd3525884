/*
 * Checks the costume rules against a small costume master table loaded in the constructor, so each
 * test sees the same five costumes. Costume builds owned costume data from JSON, and Infos wraps
 * five of them as list entries for the sort/filter test. The other tests cover the saved sort
 * setting, the reinforce EXP simulation and changing clothes on an idol.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UU;
using Xunit;

/// <summary>The game's own costume rules the jobs rest on: sort and filter, the reinforce EXP steps, changing
/// clothes.</summary>
public class CostumeRulesTests : EngineTest
{
	public CostumeRulesTests()
	{
		// The master cache is static, so it is cleared first; otherwise costumes added by an
		// earlier test would stay.
		MUCostumeMasterData.ClearCache();
		// Costumes 1, 2, 3 and 5 belong to idol 1 and costume 4 to idol 2. Series 7 is shared only
		// by costumes 2 and 3, which is what makes the set bonus in the last test.
		MUCostumeMasterData.AddCache(JWData.Create<JWDataList<MUCostumeMasterData>>(JsonText.Parse(@"[
			{""costumeId"":1,""name"":""a"",""resourceId"":""c_11001101"",""attribute"":""sora"",""rarity"":2,""actorId"":1,""seriesId"":1,""skill"":[]},
			{""costumeId"":2,""name"":""b"",""resourceId"":""c_11002201"",""attribute"":""mizu"",""rarity"":3,""actorId"":1,""seriesId"":7,""skill"":[]},
			{""costumeId"":3,""name"":""c"",""resourceId"":""c_11003301"",""attribute"":""sora"",""rarity"":2,""actorId"":1,""seriesId"":7,""skill"":[]},
			{""costumeId"":4,""name"":""d"",""resourceId"":""c_11004201"",""attribute"":""sora"",""rarity"":3,""actorId"":2,""seriesId"":1,""skill"":[]},
			{""costumeId"":5,""name"":""e"",""resourceId"":""c_11001301"",""attribute"":""sora"",""rarity"":1,""actorId"":1,""seriesId"":1,""skill"":[]}]")));
	}

	static MUCostumeData Costume(int id, int level, int rhythm)
	{
		return JWData.Create<MUCostumeData>(JsonText.Parse("{\"costumeId\":" + id + ",\"level\":" + level + ",\"maxLevel\":20,\"rhythm\":" + rhythm + "}"));
	}

	List<MUCostumeWindowInfo.CostumeWindowInfo> Infos()
	{
		// Idol 1's ranks by the master table: rarity 2→3, 1→2, 3→2, 5→1; level 2→1, 5→2, 1→5, 3→5;
		// rhythm 3→200, 1→100, 5→100.
		return new[] { Costume(1, 5, 100), Costume(2, 1, 300), Costume(3, 5, 200), Costume(4, 9, 50), Costume(5, 2, 100) }
			.Select(c => new MUCostumeWindowInfo.CostumeWindowInfo(c, 0)).ToList();
	}

	// Sorted by rarity, level or a status, descending or ascending, ties by id; filtered by idol, type, rarity and star.
	[Theory]
	[InlineData(MUCostumeSortFilter.TabID.SortR, MUCostumeSortFilter.TabID.Descending, MUCostumeSortFilter.TabID.RarityAll, MUCostumeSortFilter.TabID.AttributeAll, 1, MUCostumeWindowInfo.CostumeType.All, "2,1,3,5")]
	[InlineData(MUCostumeSortFilter.TabID.SortLv, MUCostumeSortFilter.TabID.Ascending, MUCostumeSortFilter.TabID.RarityAll, MUCostumeSortFilter.TabID.AttributeAll, 1, MUCostumeWindowInfo.CostumeType.All, "2,5,1,3")]
	[InlineData(MUCostumeSortFilter.TabID.SortRhythm, MUCostumeSortFilter.TabID.Descending, MUCostumeSortFilter.TabID.RarityAll, MUCostumeSortFilter.TabID.AttributeSora, 1, MUCostumeWindowInfo.CostumeType.All, "3,1,5")]
	[InlineData(MUCostumeSortFilter.TabID.SortR, MUCostumeSortFilter.TabID.Descending, MUCostumeSortFilter.TabID.RaritySR_H, MUCostumeSortFilter.TabID.AttributeAll, 0, MUCostumeWindowInfo.CostumeType.All, "1,3")]
	[InlineData(MUCostumeSortFilter.TabID.SortLv, MUCostumeSortFilter.TabID.Descending, MUCostumeSortFilter.TabID.RarityAll, MUCostumeSortFilter.TabID.AttributeAll, 0, MUCostumeWindowInfo.CostumeType.Bottoms, "3,5")]
	public void SortFilterOrdersTheList(MUCostumeSortFilter.TabID sortType, MUCostumeSortFilter.TabID order, MUCostumeSortFilter.TabID rarity, MUCostumeSortFilter.TabID attribute, int actorId, MUCostumeWindowInfo.CostumeType type, string ids)
	{
		var filter = new GameObject("sort").AddComponent<MUCostumeSortFilter>();
		var data = new MUCostumeSortFilter.SortData { sorttype = (int)sortType, sort = (int)order, rarityfilter = (int)rarity, filterattribute = (int)attribute };
		// With SortR descending for idol 1, costume 2 (rarity 3) comes first. Costumes 1 and 3
		// (rarity 2) follow in id order, then costume 5 (rarity 1), giving "2,1,3,5".
		var list = filter.GetSortFilteredCostumesData(Infos(), data, actorId, type);
		Assert.Equal(ids, string.Join(",", list.Select(i => i.id)));
	}

	// The setting is kept locally: a new SortData reads what the last one applied.
	[Fact]
	public void SortSettingIsKept()
	{
		var data = new MUCostumeSortFilter.SortData();
		// Each test gets a fresh data folder from EngineTest, so this reads the default setting,
		// not one saved by another test.
		Assert.Equal((int)MUCostumeSortFilter.TabID.SortR, data.sorttype);
		data.sorttype = (int)MUCostumeSortFilter.TabID.SortCharisma;
		data.sort = (int)MUCostumeSortFilter.TabID.Ascending;
		// Apply stores the setting. Without it, the new SortData on the next line would read the
		// default again.
		data.Apply();
		var read = new MUCostumeSortFilter.SortData();
		Assert.Equal(new[] { (int)MUCostumeSortFilter.TabID.SortCharisma, (int)MUCostumeSortFilter.TabID.Ascending }, new[] { read.sorttype, read.sort });
	}

	// The reinforce window's simulation: EXP over the table raises the level; at the max level the bar is full (its length).
	[Theory]
	[InlineData(1, 50, 1, 50)]
	[InlineData(1, 100, 2, 0)]
	[InlineData(1, 350, 3, 130)]
	[InlineData(3, 1000, 4, 160)]
	public void ExpStepsAlongTheTable(int level, int exp, int newLevel, int rest)
	{
		var bar = new MUCostumeReinforceSelectCostumeWindow.ExpBarData { selectedcostumemaxlevel = 4 };
		// The table holds the EXP needed at each level from 1. Level 1 with 350: 350−100 = 250
		// reaches level 2, and 250−120 = 130 reaches level 3 with 130 left.
		bar.Simulatelevel(level, exp, new List<int> { 100, 120, 140, 160 });
		// Level 3 with 1000: 1000−140 reaches level 4, the max, so the EXP reads 160, the table's
		// value for level 4.
		Assert.Equal(new[] { newLevel, rest }, new[] { bar.currentlevel, bar.currentexp });
	}

	// Tops over a set brings the idol's default bottoms (11001301 for idol 1); a set replaces both; tops and bottoms of one
	// series give the set bonus.
	[Fact]
	public void ChangingClothesKeepsASetOrAPair()
	{
		var owned = new List<MUCostumeData> { Costume(1, 1, 1), Costume(2, 1, 1), Costume(3, 1, 1), Costume(5, 1, 1) };
		// Idol 1 starts in costume 1 only and owns all four costumes.
		var actor = new MUCostumeSettingScene.CostumeSettingActorInfo(1, new List<MUCostumeData> { owned[0] }, owned);
		actor.CostumeChange(MUCostumeWindowInfo.CostumeType.Tops, new MUCostumeWindowInfo.CostumeWindowInfo(owned[1], 0), actor.costumes);
		// Tops 2 brings costume 5 as bottoms, and 2 and 5 are of different series, so there is no
		// bonus.
		Assert.Equal(new List<int> { 2, 5 }, actor.currentcostumesid);
		Assert.False(actor.issetbonus);
		actor.CostumeChange(MUCostumeWindowInfo.CostumeType.Bottoms, new MUCostumeWindowInfo.CostumeWindowInfo(owned[2], 0), actor.costumes);
		// Costumes 2 and 3 are both of series 7, which gives the set bonus checked next.
		Assert.Equal(new List<int> { 2, 3 }, actor.currentcostumesid);
		Assert.True(actor.issetbonus);
		actor.CostumeChange(MUCostumeWindowInfo.CostumeType.Set, new MUCostumeWindowInfo.CostumeWindowInfo(owned[0], 0), actor.costumes);
		// A set fills the first slot and leaves 0 in the bottoms slot.
		Assert.Equal(new List<int> { 1, 0 }, actor.currentcostumesid);
	}
}
