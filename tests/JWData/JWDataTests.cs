using System;
using System.Collections.Generic;
using System.Linq;
using UU;
using Xunit;

/// The JSON data model as the game's data classes use it: server bodies (JsonText) read through their own
/// PropertyProcess, send objects written by it.
public class JWDataTests
{
	// the body's "data", as the server API layer hands it to the callbacks
	static object Data(string body)
	{
		// Assumes the body parses to an object; the cast throws for any other JSON value.
		return ((System.Collections.IDictionary)JsonText.Parse(body))["data"];
	}

	// MUGameManager.Login: the login body makes the own user, user/generalInfo is read into it; then
	// MUUserData.UpdateBySApi reads actor/status into the same user: its actors go to their places by actorId and
	// what a body lacks stays (costumes; the money and stamina MUOwnUserData reads with the held value as default).
	[Fact]
	public void OwnUserDataReadsLoginGeneralInfoAndActorStatus()
	{
		var user = JWData.Create<MUOwnUserData>(Data(@"{""code"":0,""data"":{""userId"":1001,""name"":""まゆ""}}"));
		// Quoted numbers ("7", "300") read as ints. freeGem 3000000000 is over int.MaxValue
		// (2147483647), and freeTacarat ends up at int.MaxValue.
		user.ReadJsonObject(Data(@"{""code"":0,""data"":{""userId"":1001,""name"":""まゆ"",""userRank"":""7"",""favoriteActorId"":3,
			""costumes"":[{""costumeId"":501,""level"":2},{""costumeId"":502}],
			""userExp"":120,""nextExp"":""300"",""freeGem"":3000000000,""paidGem"":5,""money"":25000,""stamina"":8,""staminaMax"":10,
			""staminaLastRecovery"":""2017-04-01 12:00:00""}}"));
		// Holds no costumes, so those from the general info read stay. Actors 2 and 3 go to Ayari
		// and Nanase.
		user.ReadJsonObject(Data(@"{""code"":0,""data"":{""userId"":1001,""name"":""まゆ"",""userRank"":7,""favoriteActorId"":3,
			""actors"":[{""actorId"":2,""favor"":15,""costumes"":[502,0]},{""actorId"":3,""favor"":40,""costumes"":[501,0]}]}}"), null);

		Assert.Equal(1001, user.userId);
		Assert.Equal("まゆ", user.name);
		Assert.Equal(7, user.rank);
		Assert.Equal(300, user.nextExp);
		Assert.Equal(25000, user.enne);
		Assert.Equal(int.MaxValue, user.freeTacarat);
		Assert.Equal(8, user.ticket);
		Assert.Equal(new DateTime(2017, 4, 1, 12, 0, 0), user.ticketLastRecovery);
		Assert.Equal(MUChara.ID.Nanase, user.favoriteActorId);
		Assert.Equal(40, user.favoriteActorData.favor);
		Assert.Equal(15, user.GetActorData(MUChara.ID.Ayari).favor);
		// Momo is absent from the body, yet has an entry under her own id.
		Assert.Equal(MUChara.ID.Momo, user.GetActorData(MUChara.ID.Momo).actorId);
		Assert.Equal(2, user.costumes.AtId(501).level);
		// Nanase's costumes [501, 0] give only costume 501.
		Assert.Equal(new[] { 501 }, user.GetActorCostumes(MUChara.ID.Nanase).Select(c => c.id));
	}

	// present/list: MUPresentListDialogContent reads the body's data into PresentListResponceDataList.
	[Fact]
	public void PresentListBodyFillsThePresentList()
	{
		var data = Data(@"{""code"":0,""data"":{""result"":[
			{""userBoxId"":11,""contentKind"":""item"",""contentId"":3,""resourceId"":""it_0003"",""num"":""5"",
			 ""recievedDate"":""2017-04-01 12:00:00"",""expireDate"":""2017-04-30 23:59:59"",""name"":""ドリンク"",""note"":""ログインボーナス""},
			{""userBoxId"":12,""contentKind"":""money"",""contentId"":0,""resourceId"":"""",""num"":1000,
			 ""recievedDate"":""2017-04-02 08:30:00"",""expireDate"":"""",""name"":""エンネ"",""note"":""""}]}}");

		// num "5" is read as 5. An empty expireDate gives default(DateTime) and islimit false.
		var list = JWData.Create<MUPresentJWData.PresentListResponceDataList>(data).list;

		Assert.Equal(new[] { 11, 12 }, list.Select(p => p.userBoxId));
		Assert.Equal(new[] { 5, 1000 }, list.Select(p => p.num));
		Assert.Equal("ドリンク", list[0].name);
		Assert.Equal(new DateTime(2017, 4, 1, 12, 0, 0), list[0].recievedDate);
		Assert.Equal(new DateTime(2017, 4, 30, 23, 59, 59), list[0].expireDate);
		Assert.True(list[0].islimit);
		Assert.False(list[1].islimit);
		Assert.Equal(default(DateTime), list[1].expireDate);
	}

	// edit costume: the send object writes the body the API posts (SApis.MUServerApisEditCostume: GetJson()).
	[Fact]
	public void CostumeSettingSendDataWritesItsApiBody()
	{
		var send = new MUCostumeSettingJWData.CostumeSettingSendData();
		send.actorid = 3;
		send.position = new List<int> { 1, 2 };
		send.costumeids = new List<int> { 101, 205 };

		// The JSON names (actorId, positions, costumeIds) differ from the field names.
		Assert.Equal(@"{""actorId"":3,""positions"":[1,2],""costumeIds"":[101,205]}", send.GetJson());
		// A new series-list send object asks for ["all"] without being set.
		Assert.Equal(@"{""costumeSeriesIds"":[""all""]}", new MUCostumeSettingJWData.CostumeSettingSeriesListSendData().GetJson());
	}

	// A key the body lacks: a property read with a default takes it, one read without keeps what the object holds
	// (MUActorData's costumes start as [0, 0], which GetActorAppearance indexes).
	[Fact]
	public void MissingKeysTakeTheDefaultOrKeepTheValue()
	{
		var actor = JWData.Create<MUActorData>(Data(@"{""code"":0,""data"":{""actorId"":2,""favor"":40}}"));
		Assert.Equal(40, actor.favor);
		// The body has no costumes, so the starting [0, 0] stays.
		Assert.Equal(new List<int> { 0, 0 }, actor.costumes);

		actor.ReadJsonObject(Data(@"{""code"":0,""data"":{""actorId"":2,""costumes"":[7,8]}}"));
		// favor is read with a default, so the second body's missing key resets 40 to 0.
		Assert.Equal(0, actor.favor);
		Assert.Equal(new List<int> { 7, 8 }, actor.costumes);
		Assert.Equal(0, actor.rhythm);
	}

	// The server quotes numbers at times: ints, floats and ints in lists read the same either way.
	[Theory]
	[InlineData(@"{""code"":0,""data"":{""list"":[{""costumeSeriesId"":12,""bonusRhythm"":1.5}],""lastUpdatedActorId"":4}}")]
	[InlineData(@"{""code"":0,""data"":{""list"":[{""costumeSeriesId"":""12"",""bonusRhythm"":""1.5""}],""lastUpdatedActorId"":""4""}}")]
	public void NumbersReadFromNumbersOrStrings(string body)
	{
		var series = JWData.Create<MUCostumeSettingJWData.CostumeSettingSeriesList>(Data(body));

		Assert.Equal(4, series.actorid);
		// "12" and "1.5" in strings read the same as the bare numbers. 1.5 is exact in float, so
		// Equal holds.
		Assert.Equal(12, series.result.Single().costumeseriesid);
		Assert.Equal(1.5f, series.result.Single().bonusrhythm);
	}

	// Lists of objects that hold lists and objects (generalInfo's actors): each level is read, and written back alike.
	[Fact]
	public void NestedListsReadAndWriteBack()
	{
		var data = Data(@"{""code"":0,""data"":{""actors"":[
			{""actorId"":1,""costumes"":[11,""12""],""rhythm"":{""param"":30,""level"":2,""exp"":5,""nextExp"":100}},
			{""actorId"":3,""costumes"":[31,32],""charisma"":{""param"":""45""}}]}}");

		var actors = JWData.Create<JWDataList<MUActorData>>(data, "actors");

		Assert.Equal(2, actors.Count);
		Assert.Equal(new List<int> { 11, 12 }, actors.At(0).costumes);
		Assert.Equal(30, actors.At(0).rhythm);
		Assert.Equal(100, actors.At(0).rhythmnextexp);
		Assert.Equal(45, actors.At(1).charisma);
		// A round trip through GetJson keeps nested lists and the actor id.
		var again = JWData.CreateWithJsonString<JWDataList<MUActorData>>(actors.GetJson());
		Assert.Equal(new List<int> { 31, 32 }, again.At(1).costumes);
		Assert.Equal(MUChara.ID.Nanase, again.At(1).actorId);
	}

	// EnumProperty reads the enum's number, given as a number or a string, and writes it as a number.
	[Theory]
	[InlineData(@"{""name"":""act"",""attribute"":2}")]
	[InlineData(@"{""name"":""act"",""attribute"":""2""}")]
	public void EnumsReadByNumber(string json)
	{
		var act = JWData.CreateWithJsonString<MUActData>(json);

		Assert.Equal(MUActAttr.Yellow, act.attribute);
		// Written back as a number even when it was read from "2".
		Assert.Contains(@"""attribute"":2", act.GetJson());
	}

	// A body that isn't JSON (an HTML error page): JsonText.Parse throws FormatException for the server API layer,
	// and CreateWithJsonString (stored index files) gives null.
	[Theory]
	[InlineData("<html><body>502 Bad Gateway</body></html>")]
	[InlineData("{\"code\":0,\"data\":")]
	[InlineData("")]
	public void TextThatIsNotJsonIsAnError(string body)
	{
		Assert.Throws<FormatException>(() => JsonText.Parse(body));
		// A truncated body and an empty string count as not JSON too.
		Assert.Null(JWData.CreateWithJsonString<MUActData>(body));
	}
}
