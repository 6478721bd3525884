using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// The profile: the user's name, rank, ID, comment and favourite idol's parameters (profile/get); a new name and
/// comment (an unfit one is refused with "不適切な表現が含まれています。"), a new favourite idol.
public class ProfileJobTests : ProfileTest
{
	[Fact]
	public void ProfileShowsTheUserAndItsFavourite()
	{
		FromMenu("Profile", "Profile");
		Assert.Equal("ももファン", TextOf("_userName"));
		Assert.Equal("5", TextOf("_rank"));
		Assert.Equal("ID:1", TextOf("_userId"));
		// idol 1 (rhythm 15) in costume 1001 (rhythm 100): 115; the set's two skills
		Assert.Equal("115", TextOf("_rhythm"));
		Assert.True(Shows("ファーストステップ"));
		Assert.True(Shows("スマイルオーラ"));
	}

	[Fact]
	public void ChangeNameRefusesAnUnfitOne()
	{
		FromMenu("Profile", "Profile");
		Click("ChangeNameButton");
		Type("_nameInput", "運営だよ");
		Click("決定");
		WaitShows("不適切な表現が含まれています。");
		// The refused name must not reach the server state. An unset name counts as unchanged.
		Assert.Equal("ももファン", (string)User()["name"] ?? "ももファン");
		Click("OK");
		Click("ChangeNameButton");
		Type("_nameInput", "ももP");
		Click("決定");
		// The full-width spaces are part of the shown text, and Shows matches the whole string.
		WaitShows("　　　プレイヤー名を変更しました　　　");
		Assert.Equal("ももP", TextOf("_userName"));
		Assert.Equal("ももP", (string)User()["name"]);
	}

	[Fact]
	public void EditCommentRefusesAnUnfitOne()
	{
		FromMenu("Profile", "Profile");
		Click("EditCommentButton");
		Type("MUProfileEditCommentDialogContent(Clone)/_comment", "GMです");
		Click("変更する");
		WaitShows("不適切な表現が含まれています。");
		Click("OK");
		Click("EditCommentButton");
		Type("MUProfileEditCommentDialogContent(Clone)/_comment", "よろしくね");
		Click("変更する");
		WaitShows("　　　編集完了しました　　　");
		// The saved comment is shown in the profile's comment field.
		Assert.Equal("よろしくね", WaitFor("_cmt").GetComponent<UnityEngine.UI.InputField>().text);
		Assert.Equal("よろしくね", (string)User()["comment"]);
	}

	// A comment with quotes is saved as typed: the request's JSON escapes them.
	[Fact]
	public void EditCommentKeepsQuotes()
	{
		FromMenu("Profile", "Profile");
		Click("EditCommentButton");
		Type("MUProfileEditCommentDialogContent(Clone)/_comment", "\"もも\"推しです");
		Click("変更する");
		WaitShows("　　　編集完了しました　　　");
		Assert.Equal("\"もも\"推しです", (string)User()["comment"]);
	}

	[Fact]
	public void ChooseAnotherFavourite()
	{
		FromMenu("Profile", "Profile");
		Click("SelectCastButton");
		WaitShows("お気に入り選択");
		Assert.True(Shows("建神 百"));
		Click("_leftButton");
		// Gives the carousel time to move off the current idol.
		Frames(20);
		Assert.False(Shows("建神 百"));
		Click("設定");
		// Any idol other than 1 is accepted. The check waits for the server's state to change.
		Assert.True(StepUntil(() => User()["favoriteActorId"] != null && (int)User()["favoriteActorId"] != 1, 300));
		int chosen = (int)User()["favoriteActorId"];
		// The client's own data follows the server, and the rhythm moves away from idol 1's 115.
		Assert.True(StepUntil(() => (int)MUGameManager.instance.ownUserData.favoriteActorId == chosen && TextOf("_rhythm") != "115", 300));
	}
}
