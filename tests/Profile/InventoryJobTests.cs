using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The inventory: the materials with the user's counts ("×n"; "×0" for one the user has had and used up; blank for one
/// never had), a row's detail, and the costume tab (the user's own costumes of the chosen idol).
public class InventoryJobTests : ProfileTest
{
	const string Rows = "_materialview/_listviewController/_listView/m_Content";

	[Fact]
	public void MaterialsShowTheirCountsAndDetail()
	{
		FromMenu("Item", "Inventory");
		// Six materials, ids 101 to 106, in that order.
		Assert.True(StepUntil(() => Engine.Find(Rows) != null && Engine.Find(Rows).transform.childCount == 6, 200));
		var counts = Enumerable.Range(0, 6).Select(i => Engine.Find(Rows).transform.GetChild(i).Find("_icon/_value").GetComponent<Text>().text).ToArray();
		// 101 ×12, 102 ×4 (enhancing), 103 ×6, 104 ×3, 105 used up, 106 never had
		Assert.Equal(new[] { "×12", "×4", "×6", "×3", "×0", "" }, counts);
		// The never-had row shows the empty icon where its count would be.
		Assert.True(Engine.Find(Rows).transform.GetChild(5).Find("_icon/_emptyIcon").gameObject.activeSelf);

		// Row 3 is material 103, counted 6.
		Click(Rows + "/_itemViewPrefab(Clone)/_icon/_button#3");
		WaitShows("アイテム詳細");
		Assert.Equal("シルクの布", TextOf("_itemname"));
		Assert.Equal("6", TextOf("_itemcount"));
		Click("閉じる");
	}

	[Fact]
	public void CostumeTabListsTheIdolsOwnCostumes()
	{
		FromMenu("Item", "Inventory");
		Click("CostumeTab/_button");
		// Switching to the costume tab removes the material view.
		Assert.False(Engine.Find("_materialview") != null);
		Click("Chara1/_button");
		const string costumeRows = "_costumeview/_listview/_listView/m_Content";
		// idol 1 owns 1001, 2001, 3001 and 3002 (user 1's costumes)
		Assert.True(StepUntil(() => Engine.Find(costumeRows) != null && Engine.Find(costumeRows).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 4, 200), Engine.Dump());
		Click(costumeRows + "/_itemViewPrefab(Clone)/_icon/_button#1");
		WaitShows("衣装詳細");
	}
}
