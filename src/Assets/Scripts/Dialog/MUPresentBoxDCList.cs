/*
 * List content for a dialog: fills an MUUIListView with item infos, selects index 0, and keeps the
 * latest pick readable through selectedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// コンテンツ一覧UI
/// </summary>
public class MUPresentBoxDCList : MUDialogContent
{
	[SerializeField] private MUUIListView _listView;

	/// <summary> 選択Item </summary>
	private MUUIListItemView.Info _selectedItem;

	public static MUPresentBoxDCList GetContent()
	{
		return InstantiateAndGetComponent<MUPresentBoxDCList>("Dialog/MUPresentBoxDCList");
	}

	/// <summary> 現在の選択Itemを取得 </summary>
	public MUUIListItemView.Info selectedItem { get { return _selectedItem; } }

	public void SetContent(List<MUUIListItemView.Info> itemInfos)
	{
		// The handler is attached before selectedIndex is set, so it can record the initial
		// selection.
		_listView.onSelectedItem += (int index, MUUIListItemView.Info info) =>
		{
			_selectedItem = info;
		};
		_listView.SetItemInfos(itemInfos);
		_listView.selectedIndex = 0;
	}

	public void SetContent(List<MUHomePresentBoxListItemView.PresentItemInfo> itemList)
	{
		// Wraps the present items as base-type infos in a new list and reuses the first overload.
		SetContent(new List<MUUIListItemView.Info>(itemList.Cast<MUUIListItemView.Info>()));
	}
}
