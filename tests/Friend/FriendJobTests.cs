using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The friend jobs (J22–J26) from the program's start: Title → Home → menu "Friend" → the Friend scene, as user 1
/// of the seed (follows 5 of 6: あやりん, ななせP, あおい, ひなた, ことね; 10 of 10 followers; 3 rewarded cheers a day).</summary>
public class FriendJobTests : FriendTest
{
	// J22: the top shows the counts; the follow list its rows; the followers 8 a page; a row's detail the status that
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
		Assert.True(Engine.Click(Row(FollowList, 2, "_button")));
		Assert.True(StepUntil(() => TextOf("_userName") == "あおい" && TextOf("_charisma") != ""));
		Assert.Equal(new[] { "201", "194", "191", "210" }, new[] { "_rhythm", "_technique", "_physical", "_charisma" }.Select(TextOf).ToArray());
		Assert.Equal("フォローを外す", TextOf("_follow_or_follower_Button/Text"));
		Click("_goBackButton");
		Click("_goBackButton");

		Click("FollowerButton");
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "1/2"));
		Assert.Equal("8/10", TextOf("_showFollowerValue"));
		Assert.True(StepUntil(() => FollowerName("Follower8") == "みお", 50));
		Click("NextButton");
		Assert.True(StepUntil(() => TextOf("_pageIndex") == "2/2", 200));
		Assert.Equal("10/10", TextOf("_showFollowerValue"));
		Assert.Equal(new[] { "そら", "かえで" }, new[] { "Follower1", "Follower2" }.Select(f => FollowerName(f)).ToArray());
	}
}
