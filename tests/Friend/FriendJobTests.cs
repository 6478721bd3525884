using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The friend jobs from the program's start: Title → Home → menu "Friend" → the Friend scene, as user 1
/// of the seed (follows 5 of 6: あやりん, ななせP, あおい, ひなた, ことね; 10 of 10 followers; 3 rewarded cheers a day).</summary>
public class FriendJobTests : FriendTest
{
	// The top shows the counts; the follow list its rows; the followers 8 a page; a row's detail the status that
	// MUOutputStatus computes (あおい: idol base 30/29/31/28 + her two stage costumes (series 6, ×1.1), rounded up).
	[Fact]
	public void FollowAndFollowerListsAndADetail()
	{
		EnterFriend();
		Assert.Equal("5/6", TextOf("_followText"));
		Assert.Equal("10/10", TextOf("_followerText"));

		Click("FollowButton");
		WaitShows("ことね");
		Assert.Equal(new[] { "あやりん", "ななせP", "あおい", "ひなた", "ことね" }, FollowRows().Select(r => TextOf(r, "_label")).ToArray());
		Assert.Equal(new[] { "chm000012101", "chm000013101", "chm011003202", "chm000012101", "chm020111101" }, FollowRows().Select(CostumeOf).ToArray());
		Assert.True(Engine.Click(Row(FollowList, 2, "_button")));
		Assert.True(StepUntil(() => TextOf("_userName") == "あおい" && TextOf("_charisma") != ""));
		Assert.Equal(new[] { "201", "194", "191", "210" }, new[] { "_rhythm", "_technique", "_physical", "_charisma" }.Select(TextOf).ToArray());
		Assert.Equal("フォローを外す", TextOf("_follow_or_follower_Button/Text"));
		Assert.Equal("chm011003202", CostumeOf(Engine.Find("_playerDetailCanvas")));
		Click("_goBackButton");
		Click("_goBackButton");

		Click("FollowerButton");
		// 10 followers at 8 per page make 2 pages.
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "1/2"));
		Assert.Equal("8/10", TextOf("_showFollowerValue"));
		// Names appear later than the page text, so the wait is up to 50 steps.
		Assert.True(StepUntil(() => FollowerName("Follower8") == "みお", 50));
		Assert.Equal(new[] { "chm000012101", "chm000016101" }, new[] { "Follower1", "Follower8" }.Select(f => CostumeOf(Engine.Find(f))).ToArray());
		Click("NextButton");
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "2/2", 200));
		// 8 on page 1 + 2 on page 2 = 10 shown in total.
		Assert.Equal("10/10", TextOf("_showFollowerValue"));
		Assert.Equal(new[] { "そら", "かえで" }, new[] { "Follower1", "Follower2" }.Select(f => FollowerName(f)).ToArray());
		Assert.Equal(new[] { "chm000017101", "chm000018101" }, new[] { "Follower1", "Follower2" }.Select(f => CostumeOf(Engine.Find(f))).ToArray());
		// the page's two show (with their names), the six slots it leaves are on a layer that the view's cameras don't draw
		Assert.True(Shows("そら") && Shows("かえで"));
		Assert.DoesNotContain("Follower3", Engine.Dump());
		// A slot on the undrawn layer can't be clicked, so Click reports false.
		Assert.False(Engine.Click(Engine.Find("Follower3")));
		Click("Follower2");
		Assert.True(StepUntil(() => TextOf("_userName") == "かえで"));
	}

	// A player found by ID opens the detail; following them (then the top's counts are read again) and
	// unfollowing one of the follow list.
	[Fact]
	public void SearchByIdThenFollowAndUnfollow()
	{
		EnterFriend();
		Search("104");
		Assert.True(StepUntil(() => TextOf("_userName") == "さくら"));
		Assert.Equal("フォローする", TextOf("_follow_or_follower_Button/Text"));
		Click("_follow_or_follower_Button");
		WaitShows("フォローしました");
		Click("閉じる");
		// Following raises the count from 5 to 6; the wait also requires the top menu to be back
		// before the next click.
		Assert.True(StepUntil(() => TextOf("_followText") == "6/6" && Engine.Find("_topMenuCanvas") != null));
		// The new follow is appended at the end of the list.
		Assert.Equal(new[] { 2, 3, 101, 102, 111, 104 }, User()["following"].AsArray().Select(i => (int)i).ToArray());

		Click("FollowButton");
		Assert.True(Engine.Click(Row(FollowList, 0, "_button")));
		Assert.True(StepUntil(() => TextOf("_userName") == "あやりん"));
		Click("_follow_or_follower_Button");
		WaitShows("フォローを外しました");
		Click("閉じる");
		// Unfollowing brings the count back to 5.
		Assert.True(StepUntil(() => TextOf("_followText") == "5/6" && Engine.Find("_topMenuCanvas") != null));
		Assert.DoesNotContain(2, User()["following"].AsArray().Select(i => (int)i));
	}

	// A follow row's cheer button: Enne as the server sends it (+100), the button goes off.
	[Fact]
	public void CheerOne()
	{
		EnterFriend();
		Click("FollowButton");
		var cheer = Row(FollowList, 2, "_followButton");
		int enne = (int)User()["money"];
		Assert.True(Engine.Click(cheer));
		// The message is read right after the click with no frames stepped, and the reward is what
		// the server sent.
		Assert.Equal("応援しました。\n100エンヌを獲得しました。\n（応援は1日1回、フォロー中の6人まで）", DialogMessage());
		Assert.Equal(enne + 100, MUGameManager.instance.ownUserData.enne);
		// Both the client's enne and the server's money must rise by the same 100.
		Assert.Equal(enne + 100, (int)User()["money"]);
		Assert.False(cheer.GetComponent<MUUIButton>().interactable);
	}

	// Cheer all: the five followed are cheered, three of them rewarded (the day's cap); then none is left.
	[Fact]
	public void CheerAll()
	{
		EnterFriend();
		Click("FollowButton");
		WaitShows("ことね");
		int enne = (int)User()["money"];
		Click("AllGiveItemButton");
		// All five followed are cheered, but only 3 are rewarded (the day's cap): 3 × 100 = 300.
		Assert.Equal("5人を応援しました。\n300エンヌを獲得しました。\n（応援は1日1回、フォロー中の6人まで）", DialogMessage());
		Assert.Equal(enne + 300, MUGameManager.instance.ownUserData.enne);
		Click("閉じる");
		Assert.True(StepUntil(() => FollowRows().All(r => !r.transform.Find("_followButton").GetComponent<MUUIButton>().interactable)));

		Click("AllGiveItemButton");
		// Everyone followed was already cheered today, so none is left to cheer.
		WaitShows("応援できるプレイヤーがいません");
	}
}
