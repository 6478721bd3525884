using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// A list view (MUUIListViewController / MUUIListView) building its item views from Info objects, as the list dialog
/// (MUDialogs.ShowList with MUDCList) uses it.
public class ListTests : EngineTest
{
	static MUUIListItemView[] Items()
	{
		// Sorted by index because the scene's object order says nothing about row order, and the
		// asserts compare rows by position.
		return Object.FindObjectsOfType<MUUIListItemView>().OrderBy(v => v.index).ToArray();
	}

	// Each Info gets an item view showing its text, the preset index is the selected one; a click on an item reaches
	// the list's handler (MUDCList shows the choice) and moves the selection; OK hands over the chosen index and Info.
	[Fact]
	public void ListDialogShowsItsInfosAndHandsOverTheClickedOne()
	{
		int picked = -1;
		string pickedText = null;
		// The preset index 1 makes the second item start selected; the OK button is later found by
		// its label "決定".
		MUDialogs.ShowList("ステージ", new[] { "stage1", "stage2", "stage3" }, 1, (index, info) => { picked = index; pickedText = info.text; }, "決定");
		Frames(5);

		var items = Items();
		Assert.Equal(new[] { "stage1", "stage2", "stage3" }, items.Select(v => v.transform.Find("_label").GetComponent<Text>().text));
		Assert.Equal(new[] { false, true, false }, items.Select(v => v.selected));
		var choice = Object.FindObjectOfType<MUDCList>().transform.Find("_selectLabel").GetComponent<Text>();
		Assert.Equal("stage2", choice.text);

		// No frames are stepped after the click, so the selection and the choice label must change
		// within the click itself.
		Assert.True(Engine.Click(items[2].transform.Find("_button").gameObject));
		Assert.Equal(new[] { false, false, true }, items.Select(v => v.selected));
		Assert.Equal("stage3", choice.text);

		Assert.True(Engine.Click(Engine.Find("決定")));
		Frames(5);
		Assert.Equal(2, picked);
		Assert.Equal("stage3", pickedText);
	}

	// A list longer than its view builds item views only for what the view shows (600 high, items 100, padding 20)
	// and hands them to the items that scroll in.
	[Fact]
	public void LongListBuildsTheVisibleItemsAndReusesThemWhenScrolled()
	{
		MUDialogs.ShowList("ステージ", Enumerable.Range(1, 12).Select(i => "stage" + i).ToArray(), 0, null, "決定");
		Frames(5);
		// With a 600-high view and 100-high items only six views exist at first, for indices 0 to
		// 5.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Items().Select(v => v.index));

		var listView = Object.FindObjectOfType<MUUIListView>();
		// 0 is the bottom of the scroll range; no frame is stepped, so the views must rebind on
		// the position change itself.
		listView.verticalNormalizedPosition = 0f;
		Assert.Equal(new[] { 6, 7, 8, 9, 10, 11 }, Items().Select(v => v.index));
		Assert.Equal("stage12", Items().Last().info.text);
		// Inactive views are counted too, so pooled views that are hidden still count toward the
		// total.
		Assert.True(listView.content.GetComponentsInChildren<MUUIListItemView>(true).Length < 12, "item views are reused, not one per item");
	}
}
