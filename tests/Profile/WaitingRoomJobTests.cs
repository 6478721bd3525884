/*
 * Opens the waiting room from the menu as the seeded user and plays a voice and then a song from
 * the favourite idol's lists. It then picks another idol in the cast dialog and checks that her
 * own voice list is shown. ClearButton closes each list, and the next button is waited for before
 * it is clicked.
 */
using UnityEngine;
using Xunit;

/// The waiting room: the favourite idol's voices and songs (actor/roomList) play from their lists; another idol chosen in
/// the cast dialog brings its own.
public class WaitingRoomJobTests : ProfileTest
{
	const string Voices = "VoiceList/_listView/m_Content";
	const string Songs = "MusicList/_listView/m_Content";

	[Fact]
	public void VoicesAndSongsPlayAndAnotherIdolBringsHers()
	{
		FromMenu("WaitingRoom", "WaitingRoom");
		Click("VoiceButton");
		WaitShows("百のあいさつ");
		Frames(20);
		// While the voice list is open the cast button cannot be found; it is awaited again only
		// after ClearButton.
		Assert.False(Engine.Find("ChangeCastButton") != null);
		Click(Voices + "/_itemViewPrefab(Clone)/_button#1");
		Assert.True(MUGameManager.instance.PlayVoicePlaying());

		Click("ClearButton");
		Assert.True(StepUntil(() => Engine.Find("MusicButton") != null, 100));
		Click("MusicButton");
		WaitShows("桜色ステップ");
		Frames(20);
		Click(Songs + "/_itemViewPrefab(Clone)/_button#2");
		// The second song row's clip is set a few frames after the tap, so its name is polled.
		Assert.True(StepUntil(() => MUGameManager.instance.audioBGM.clip != null && MUGameManager.instance.audioBGM.clip.name == "m_momo_002", 100));

		Click("ClearButton");
		Assert.True(StepUntil(() => Engine.Find("ChangeCastButton") != null, 100));
		Click("ChangeCastButton");
		WaitShows("キャラ選択");
		Click("MUWaitingRoomChangeCastDialogContent(Clone)/_lvc/_listView/m_Content/_itemViewPrefab(Clone)/_button#2");
		Click("決定");
		Assert.True(StepUntil(() => Engine.Find("VoiceButton") != null, 200));
		Click("VoiceButton");
		WaitShows("彪凛のあいさつ");
	}
}
