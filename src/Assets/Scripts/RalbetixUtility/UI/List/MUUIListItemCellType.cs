/*
 * Supplies MUCellScroller1 with fixed-size cells, each holding _columnCount item views set side by
 * side across the scroll axis. When the scroller activates a cell for an index, each view gets the
 * info at index * _columnCount + column. Clicks are reported through onClickItem with the view's
 * index and info. Cleanup drops the listeners and references, and each cell's own Cleanup destroys
 * its views.
 */
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// MUUIListViewのセルの作り方です。
/// セル一つにアイテムViewを一つ(MUUIListMultiItemCellTypeでは一列分)作り、
/// 表示範囲に入ったセルに番号のInfoを割り当てます。
/// </summary>
public class MUUIListItemCellType : MUCellScroller1.CellInstantiator
{
	public delegate void OnClickItem(int index, MUUIListItemView.Info info);

	public event OnClickItem onClickItem;

	protected MUUIListView _listView;
	protected Transform _parent;
	protected GameObject _prefab;
	protected int _axis;
	protected List<MUUIListItemView.Info> _itemInfos;
	protected Vector2 _spacing;
	/// <summary>
	/// Stays 1 unless a subclass changes it; each cell then holds that many views.
	/// </summary>
	protected int _columnCount = 1;

	public MUUIListItemCellType(MUUIListView listView, Transform parent, GameObject prefab, int axis, List<MUUIListItemView.Info> itemInfos, Vector2 spacing)
	{
		_listView = listView;
		_parent = parent;
		_prefab = prefab;
		_axis = axis;
		_itemInfos = itemInfos;
		_spacing = spacing;
	}

	public float cellSize {
		// Cell length along the scroll axis is item size plus spacing, e.g. a 100-high prefab with
		// spacing 10 on axis 1 gives 110.
		get { return GetItemSize(_axis) + _spacing[_axis]; }
	}

	public MUCellScroller1.CellSizeType cellSizeType {
		get { return MUCellScroller1.CellSizeType.Fixing; }
	}

	protected float GetItemSize(int axis)
	{
		// Axis 0 uses the prefab width; any other value uses its height.
		return axis == 0 ? UUUIExt.GetWidth(_prefab) : UUUIExt.GetHeight(_prefab);
	}

	public MUCellScroller1.ICell Instantiate()
	{
		var cell = new ItemCell(this);
		for (int i = 0; i < _columnCount; ++i) {
			var view = _parent.AddChild<MUUIListItemView>(_prefab);
			// Captures the view, not an index, so a click reports whatever item the view shows at
			// that moment.
			view.itemButton.onClick.AddListener(() => OnClick(view));
			cell.views.Add(view);
		}
		return cell;
	}

	public void OnActive(MUCellScroller1.ICell cell, int index)
	{
		var itemCell = (ItemCell)cell;
		itemCell.data = index;
		for (int i = 0; i < itemCell.views.Count; ++i) {
			var view = itemCell.views[i];
			// With 3 columns, cell index 2 shows items 6, 7 and 8.
			int itemIndex = index * _columnCount + i;
			var info = UUExt.SafeGet(_itemInfos, itemIndex);
			// A view with no info at its position is hidden.
			view.gameObject.SetActive(info != null);
			if (info != null) {
				// The selected flag is compared against the list view's selectedIndex as it stands
				// at activation.
				view.SetStatus(itemIndex, info, itemIndex == _listView.selectedIndex);
			}
		}
	}

	public void OnDeactive(MUCellScroller1.ICell cell, int index)
	{
		// セルの無効化はRowが行う
	}

	public void Cleanup()
	{
		onClickItem = null;
		_listView = null;
		_itemInfos = null;
	}

	private void OnClick(MUUIListItemView view)
	{
		// Clicks on views with no info are ignored.
		if (onClickItem != null && view.info != null) {
			onClickItem(view.index, view.info);
		}
	}

	/// <summary>
	/// アイテムView一列分のセル
	/// </summary>
	private class ItemCell : MUCellScroller1.ICell
	{
		private MUUIListItemCellType _type;
		private object _data;
		private float _position;

		public readonly List<MUUIListItemView> views = new List<MUUIListItemView>();

		public ItemCell(MUUIListItemCellType type)
		{
			_type = type;
		}

		public bool active {
			// Judged by the first view alone.
			get { return views.Count > 0 && views[0].gameObject.activeSelf; }
			set {
				foreach (var view in views) {
					view.gameObject.SetActive(value);
				}
			}
		}

		public object data {
			get { return _data; }
			set { _data = value; }
		}

		public float position {
			get { return _position; }
			set {
				_position = value;
				// Views are spread along the other axis: for axis 1, column i sits at x = i *
				// (item width + spacing.x) and y = -position; for axis 0, rows go downward from y
				// = 0.
				int crossAxis = 1 - _type._axis;
				float crossSize = _type.GetItemSize(crossAxis) + _type._spacing[crossAxis];
				for (int i = 0; i < views.Count; ++i) {
					views[i].transform.localPosition = _type._axis == 0
						? new Vector3(value, -i * crossSize, 0f)
						: new Vector3(i * crossSize, -value, 0f);
				}
			}
		}

		public void Cleanup()
		{
			foreach (var view in views) {
				Object.Destroy(view.gameObject);
			}
			views.Clear();
			_data = null;
		}
	}
}
