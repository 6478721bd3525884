using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The rules the friend jobs rest on: follower paging, the follow refusals, the search's mistakes, the cheer cap.</summary>
public class FriendRulesTests : FriendTest
{
	// The follower page is read from its first page on each visit, whatever page the last visit ended on.
	[Fact]
	public void FollowersStartAtTheFirstPageOnEachVisit()
	{
		// Each visit starts with the first-visit slides paged away, so the follower page opens the
		// same way both times.
		EnterFriend();
		Click("FollowerButton");
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "1/2"));
		Click("NextButton");
		// The page moves to 2/2 so the next visit has a last page it could wrongly keep.
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "2/2", 200));
		Click("_goBackButton");
		Assert.True(StepUntil(() => Engine.Find("FollowerButton") != null));

		Click("FollowerButton");
		// The counter alone could be reset while the rows still show page two, so the next line
		// checks the first follower's name too.
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "1/2", 200));
		Assert.True(StepUntil(() => FollowerName("Follower1") == "あやりん", 200), FollowerName("Follower1"));
	}

	// friend/follow's refusals, each with its message; nothing changes: 11002 the player has the most followers,
	// 11001 the user follows the most, 11003 already followed (here: since the detail was opened).
	[Theory]
	[InlineData("112", 0, "相手のフォロワー数が\n上限に達しているため\n\nフォロー出来ませんでした\n")]
	[InlineData("104", 103, "フォロー数が最大です\n\nこれ以上フォローできません\n")]
	[InlineData("104", -1, "既にフォローしています")]
	public void FollowIsRefused(string id, int followedBefore, string message)
	{
		EnterFriend();
		// A positive value adds that ID to the user's following before the game reads it. 0 leaves
		// the following as it is.
		if (followedBefore > 0) ChangeUser(u => u["following"].AsArray().Add(followedBefore));
		Search(id);
		Assert.True(StepUntil(() => TextOf("_follow_or_follower_Button/Text") == "フォローする"));
		// -1 adds the searched player only after the detail shows "フォローする", so the game's view is
		// stale and the refusal comes from the server.
		if (followedBefore < 0) ChangeUser(u => u["following"].AsArray().Add(int.Parse(id)));
		// Snapshot taken after every change, so the check below proves the refused follow added
		// nothing.
		var following = User()["following"].ToJsonString();

		Click("_follow_or_follower_Button");
		Assert.Equal(message, DialogMessage());
		Assert.Equal(following, User()["following"].ToJsonString());
	}

	// The search's mistakes: the user's own ID is refused before asking; an ID of no player (or an empty field, read
	// as 0) shows the not-found dialog.
	[Theory]
	[InlineData("1", "自分のIDです")]
	[InlineData("999", null)]
	[InlineData("", null)]
	public void SearchMistakes(string id, string message)
	{
		EnterFriend();
		Search(id);
		if (message != null) {
			Assert.Equal(message, DialogMessage());
			// The own-ID refusal comes before any request, so no profile/get may appear in the
			// log.
			Assert.DoesNotContain(Calls, c => c.StartsWith("profile/get"));
		} else {
			Assert.NotNull(WaitFor("MUFriendNotFindDialog(Clone)"));
			Assert.Contains("profile/get -> 11004", Calls);
		}
		// TextOf gives null while _userName is not shown, and the ?? lets that case pass. The
		// check only bites when the name is on screen.
		Assert.Equal("ももファン", TextOf("_userName") ?? "ももファン");
	}

	// Once the day's rewarded cheers are used up (3), a cheer (one or all) still cheers but gives no Enne: 11005.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CheerAfterTheDaysRewards(bool all)
	{
		EnterFriend();
		// "day" is Now's date and "rewarded" is already 3, so this day's cap is used up. "done" is
		// empty, so every cheer below still counts as a new one.
		ChangeUser(u => u["hello"] = new JsonObject { ["day"] = "2026-04-01", ["done"] = new JsonArray(), ["rewarded"] = 3 });
		Click("FollowButton");
		// Read after ChangeUser's restart and before the cheer, so any Enne the cheer gave would
		// show as a difference.
		int enne = MUGameManager.instance.ownUserData.enne;
		if (all) Click("AllGiveItemButton");
		else Assert.True(Engine.Click(Row(FollowList, 0, "_followButton")));

		Assert.Equal("応援しました。\n<color=red>本日の応援報酬獲得上限に達しています。</color>", DialogMessage());
		Assert.Equal(enne, MUGameManager.instance.ownUserData.enne);
		// The cheer-all button cheers every followed player (five in the seed), and a single cheer
		// adds one entry.
		Assert.Equal(all ? 5 : 1, User()["hello"]["done"].AsArray().Count);
	}
}
