/*
 * Cell layout that puts as many item views side by side as fit across the scroll axis. For axis 0
 * it is the viewport height over the prefab height (e.g. 500 / 120 → 4); otherwise it is width
 * over width, and never below 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// 移動できる方向と交差している方向に、入るだけアイテムViewを並べるセルの作り方です。
/// </summary>
public class MUUIListMultiItemCellType : MUUIListItemCellType
{
	public MUUIListMultiItemCellType(MUUIListView listView, Transform parent, GameObject prefab, int axis, List<MUUIListItemView.Info> itemInfos, Vector2 spacing)
		: base(listView, parent, prefab, axis, itemInfos, spacing)
	{
		var viewSize = listView.viewport.rect.size;
		_columnCount = Mathf.Max(1, (int)(axis == 0 ? viewSize.y / UUUIExt.GetHeight(prefab) : viewSize.x / UUUIExt.GetWidth(prefab)));
	}
}
