using UU;
using Xunit;

public class UUValueTests
{
	// MUActorController/MUActorModel keep motion, eye, mouth and hands as IntBits4/IntBits7: the value is packed
	// into 4 or 7 bits, and what does not fit is dropped.
	[Theory]
	[InlineData(4, 0, 0)]
	[InlineData(4, 9, 9)]
	[InlineData(4, 15, 15)]
	[InlineData(4, 16, 0)]
	[InlineData(4, 21, 5)]
	[InlineData(7, 100, 100)]
	[InlineData(7, 127, 127)]
	[InlineData(7, 130, 2)]
	public void IntBitsKeepTheLowBits(int bits, int set, int expected)
	{
		if (bits == 4)
		{
			var b = new IntBits4();
			b.value = set;
			Assert.Equal(expected, b.value);
		}
		else
		{
			var b = new IntBits7();
			b.value = set;
			Assert.Equal(expected, b.value);
		}
	}

	// Keys from the server map to the game's enums through the EnumInfos tables; an unknown key gives the
	// caller's fallback.
	[Theory]
	[InlineData("mizu", MUStarAttr.Mizu)]
	[InlineData("hibiki", MUStarAttr.Hibiki)]
	[InlineData("fire", MUStarAttr.None)]
	[InlineData(null, MUStarAttr.None)]
	public void StarAttrFromKey(string key, MUStarAttr expected)
	{
		// Unknown keys and null both give None.
		Assert.Equal(expected, MUStarAttrUtil.AtKey(key));
	}

	[Theory]
	[InlineData("perfect", 3)]
	[InlineData("miss", 0)]
	[InlineData("bad", -1)]
	public void HitLevelFromKey(string key, int expected)
	{
		// "bad" gives -1, below miss's 0.
		Assert.Equal(expected, MUNotesHitLevelUtil.GetHitLevelFromKey(key));
	}

	// A play-start record from the server: difficulty and singer type arrive as keys, the performer as a number,
	// and the character's name is looked up by that number.
	[Fact]
	public void PlayStartDataReadsKeysThroughTheInfoTables()
	{
		var data = JWData.CreateWithJsonString<MUPlayStartData>(
			"{\"repertoireId\":7,\"difficulty\":\"expert\",\"singerType\":\"npc\",\"performerId\":15}");
		// The server key "expert" maps to the enum's Expert.
		Assert.Equal(MUStageDifficulty.Type.Expert, data.difficulty);
		Assert.Equal(MUSinger.Type.Npc, data.singerType);
		Assert.Equal("立歌 響", MUChara.Infos.GetName(15));
		Assert.Equal("<color=red>HARD</color>", MUStageDifficulty.Infos[MUStageDifficulty.Type.Hard].richText);
		Assert.Equal("hard", MUStageDifficulty.Infos[MUStageDifficulty.Type.Hard].key);
		// The name indexer gives null for an unknown key; it does not throw.
		Assert.Equal(1, MUChara.Infos["momo"].intValue);
		Assert.Null(MUChara.Infos["nobody"]);
	}
}
