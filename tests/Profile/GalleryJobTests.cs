using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The gallery: Home's gallery button; the idol and her costume (cast, then costume dialog), the background, stamps (up to
/// ten, dragged, deleted) and the portrait mode; nothing is saved.
public class GalleryJobTests : ProfileTest
{
	/// <summary>
	/// A "#n" suffix picks the n-th matching row, counting from 1.
	/// </summary>
	const string CastRows = "MUGalleryCastDialogContent(Clone)/_lvc/_listView/m_Content/_itemViewPrefab(Clone)/_button";
	const string ListRows = "MUGalleryListDialogContent(Clone)/_lvc/_listView/m_Content/_itemViewPrefab(Clone)/_button";
	const string StampRows = "MUGalleryStampListDialogContent(Clone)/_lvc/_listView/m_Content/_itemViewPrefab(Clone)/_button";

	void OpenGallery()
	{
		GoHome();
		Click("GalleryMenu/Gallery");
		WaitScene("Gallery");
		// Waits until the default idol's spine has loaded before any click.
		Assert.NotNull(WaitFor("_actorContainer/mu_gallery_actor(Clone)/_spineContainer/gallery_momo_01(Clone)"));
	}

	/// <summary>
	/// Counts active children only, so a stamp deactivated rather than destroyed is not counted.
	/// </summary>
	static int Stamps() { return Engine.Find("_stampCanvas").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }

	[Fact]
	public void ComposeIdolBackgroundAndStamps()
	{
		OpenGallery();
		// the idol: cast 彪凛, her second costume
		Click("ChangeActorButton");
		Click(CastRows + "#2");
		WaitShows("衣装選択");
		Click(ListRows + "#2");
		Click("決定");
		Assert.NotNull(WaitFor("_actorContainer/mu_gallery_actor(Clone)/_spineContainer/gallery_ayari_02(Clone)"));

		// the background changes when chosen; cancel puts the first back
		var background = WaitFor("_backGroundImage").GetComponent<Image>();
		Click("SelectBGButton");
		Click(ListRows + "#3");
		// The third background row is bg_0082. Cancel brings back bg_0080, the one shown on entry.
		Assert.True(StepUntil(() => background.sprite != null && background.sprite.name == "bg_0082", 100));
		Click("キャンセル");
		Assert.True(StepUntil(() => background.sprite.name == "bg_0080", 100));

		// two emotes pasted, one dragged, one deleted
		Click("StampButton");
		Click("エモート");
		Click(StampRows + "#1");
		Click(StampRows + "#2");
		Click("決定");
		Assert.Equal(2, Stamps());
		// Child 0 is the first stamp pasted.
		var stamp = (RectTransform)Engine.Find("_stampCanvas").transform.GetChild(0);
		Assert.True(Engine.Drag(stamp.gameObject, new Vector2(40, -30)));
		// A new stamp sits at the origin, so its position equals the drag.
		Assert.Equal(new Vector2(40, -30), stamp.anchoredPosition);
		Click("_stampCanvas/mu_gallery_stamp(Clone)/DeleteButton");
		Frames(3);
		Assert.Equal(1, Stamps());
	}

	// At most ten stamps: past ten the rest of the list is greyed and a tap adds nothing.
	[Fact]
	public void TenStampsAtMost()
	{
		OpenGallery();
		Click("StampButton");
		Click("ロゴ");
		// Three logos go in first, so the dialog then shows 3/10.
		for (int i = 1; i <= 3; i++) Click(StampRows + "#" + i);
		Click("決定");
		Click("StampButton");
		WaitShows("貼るスタンプの種類を選んでください（3/10）");
		Click("エモート");
		for (int i = 1; i <= 12; i++) {
			// Not asserted: rows greyed out past the limit need not take the click. Fifteen tries
			// leave ten stamps.
			Engine.Click(WaitFor(StampRows + "#" + i));
			Frames(3);
		}
		Click("決定");
		Assert.Equal(10, Stamps());
	}

	[Fact]
	public void PortraitModeAndBack()
	{
		OpenGallery();
		Click("PortraitButton");
		Assert.NotNull(WaitFor("_portraitCanvs"));
		Assert.True(Engine.Find("_portraitCam").GetComponent<Camera>().enabled);
		Click("PortraitHideButton");
		Assert.Null(Engine.Find("PortraitBackButton"));
		// With the buttons hidden, a tap on the canvas brings the back button back.
		Click("_portraitCanvs");
		Click("PortraitBackButton");
		Assert.Null(Engine.Find("_portraitCanvs"));
		Assert.False(Engine.Find("_portraitCam").GetComponent<Camera>().enabled);
	}
}
