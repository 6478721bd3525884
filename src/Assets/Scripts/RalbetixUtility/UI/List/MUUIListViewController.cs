/*
 * Wraps a MUUIListView so a list can be configured from serialized fields and driven through
 * simple calls. The scroll type, item prefab, column mode, padding, spacing and item infos are
 * sent to the view together by UpdateSettings. That runs in Awake and again whenever the scroll
 * type, prefab or item list is replaced. Item edits, lookups and selection are forwarded to the
 * view, and the view's click and selection callbacks are raised again as the UnityEvents
 * onClickItem and onSelectedItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UU;

/// <summary>
/// MUUIListViewControllerは、ScrollViewControllerの汎用クラスです。<br>
/// UI/ListViewとUI/ListItemを作成する必要があります。<br>
/// ListItemの見た目は、ListItemViewを継承して作成します。<br>
///
/// <para>
/// ・必要な設定
/// <br> ListViewに_itemViewPrefabを割り当てる<br>
/// ListItemViewを継承させたクラス<br>
/// SetItemInfosでアイテムを複数割り当てる<br>
/// Infoで受け渡し<br>
/// ListItemViewの見た目
/// <para>
/// ScrollViewの設定を変えて実行すると、InspectorのViewから設定を変えられます。
/// </para>
/// <para>
/// 設定後はScrollViewPrefabに変更を適応させて下さい。
/// </para>
/// </para>
/// </summary>
public class MUUIListViewController : MonoBehaviour
{
	/// <summary>
	/// Serializable UnityEvent with an int parameter, so handlers bound in the inspector receive
	/// the clicked item's index.
	/// </summary>
	[Serializable]
	public class OnClickEvent : UnityEvent<int>
	{
	}

	[SerializeField]
	private MUUIListView _listView = null;

	[SerializeField]
	private MUUIListView.ScrollType _scrollType = MUUIListView.ScrollType.Vertical;

	[SerializeField]
	private GameObject _itemViewPrefab = null;

	[SerializeField]
	private bool _multiColumn = false;

	[SerializeField]
	private List<MUUIListItemView.Info> _itemInfos = null;

	[SerializeField]
	public UnityEvent onSelectedItem;

	[SerializeField]
	private Vector2 _padding = new Vector2(20f, 20f);

	[SerializeField]
	private Vector2 _spacing = new Vector2(0f, 0f);

	[SerializeField]
	public OnClickEvent onClickItem = new OnClickEvent();

	/// <summary>
	/// When no view is assigned, one is added under this transform through UUExt.AddChild with the
	/// "UI/MUUIListView" path. It is cached in _listView, so later calls reuse the same view.
	/// </summary>
	private MUUIListView listView {
		get {
			if (_listView == null) {
				_listView = UUExt.AddChild<MUUIListView>(transform, "UI/MUUIListView");
			}
			return _listView;
		}
	}

	public MUUIListView.ScrollType scrollType {
		get { return _scrollType; }
		// Setting the value also resends the whole configuration, so the change reaches the view
		// at once.
		set {
			_scrollType = value;
			UpdateSettings();
		}
	}

	public GameObject itemViewPrefab {
		get { return _itemViewPrefab; }
		set {
			_itemViewPrefab = value;
			UpdateSettings();
		}
	}

	public bool scrollEnabled {
		get { return listView.scrollEnabled; }
		set { listView.scrollEnabled = value; }
	}

	public List<MUUIListItemView.Info> itemInfos {
		get { return _itemInfos; }
	}

	public int itemInfosCount {
		get { return _itemInfos.Count; }
	}

	public int selectedIndex {
		get { return listView.selectedIndex; }
		set { listView.selectedIndex = value; }
	}

	public MUUIListItemView.Info selectedInfo {
		get { return UUExt.SafeGet(_itemInfos, selectedIndex); }
	}

	void Awake()
	{
		// The view gets its configuration before the click and selection handlers are attached.
		UpdateSettings();
		listView.onClickItem += OnClickItem;
		listView.onSelectedItem += OnSelectedItem;
	}

	private void UpdateSettings()
	{
		MUUIListView view = listView;
		if (view != null) {
			// All serialized settings go in one call; _multiColumn, _padding and _spacing have no
			// setters and reach the view only here.
			view.UpdateSettings(_scrollType, _itemViewPrefab, _multiColumn, _padding, _spacing, _itemInfos);
		}
	}

	public void SetItemInfos(List<MUUIListItemView.Info> value)
	{
		// The list is stored as given, not copied, so later changes the caller makes to that same
		// list object show through itemInfos.
		_itemInfos = value;
		UpdateSettings();
	}

	public void SetItemInfos<T>(List<T> value) where T : MUUIListItemView.Info
	{
		// Generic lists are invariant, so a List<T> cannot be stored as a List<Info>. The elements
		// are copied into a new base-typed list instead; null stays null.
		_itemInfos = value != null ? new List<MUUIListItemView.Info>(value.Cast<MUUIListItemView.Info>()) : null;
		UpdateSettings();
	}

	public MUUIListItemView.Info GetItemInfo(int index)
	{
		MUUIListView view = listView;
		return view != null ? view.GetItemInfo(index) : null;
	}

	public T GetItemInfo<T>(int index) where T : MUUIListItemView.Info
	{
		MUUIListView view = listView;
		return view != null ? view.GetItemInfo<T>(index) : null;
	}

	/// <summary>
	/// Edits go to the view only; this method does not change _itemInfos itself.
	/// </summary>
	public void InsertItemInfo(int index, MUUIListItemView.Info info)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.InsertItemInfo(index, info);
		}
	}

	public void InsertItemInfos(int index, IEnumerable<MUUIListItemView.Info> infos)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.InsertItemInfos(index, infos);
		}
	}

	public void AddItemInfo(MUUIListItemView.Info info)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.AddItemInfo(info);
		}
	}

	public void AddItemInfos(IEnumerable<MUUIListItemView.Info> infos)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.AddItemInfos(infos);
		}
	}

	public void InsertItemInfo<T>(int index, T info) where T : MUUIListItemView.Info
	{
		MUUIListView view = listView;
		if (view != null) {
			view.InsertItemInfo<T>(index, info);
		}
	}

	public void InsertItemInfos<T>(int index, IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		MUUIListView view = listView;
		if (view != null) {
			view.InsertItemInfos<T>(index, infos);
		}
	}

	public void AddItemInfo<T>(T info) where T : MUUIListItemView.Info
	{
		MUUIListView view = listView;
		if (view != null) {
			view.AddItemInfo<T>(info);
		}
	}

	public void AddItemInfos<T>(IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		MUUIListView view = listView;
		if (view != null) {
			view.AddItemInfos<T>(infos);
		}
	}

	public void RemoveItemInfo(int index)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.RemoveItemInfo(index);
		}
	}

	public void RemoveItemInfos(int index, int count)
	{
		MUUIListView view = listView;
		if (view != null) {
			view.RemoveItemInfos(index, count);
		}
	}

	public void ClearItemInfos()
	{
		MUUIListView view = listView;
		if (view != null) {
			view.ClearItemInfos();
		}
	}

	public void RefreshItemInfos()
	{
		MUUIListView view = listView;
		if (view != null) {
			view.RefreshItemInfos();
		}
	}

	private void OnClickItem(int index, MUUIListItemView.Info info)
	{
		// The info argument is dropped; only the index is passed on.
		onClickItem.Invoke(index);
	}

	private void OnSelectedItem(int index, MUUIListItemView.Info info)
	{
		// Both arguments are discarded, so listeners read selectedIndex or selectedInfo to learn
		// what was chosen.
		onSelectedItem.Invoke();
	}
}
