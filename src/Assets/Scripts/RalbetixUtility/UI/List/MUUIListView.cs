/*
 * Extends ScrollRect to show a list of item infos along one axis. Cells are built from a prefab by
 * an MUUIListItemCellType, or a multi-column variant, and driven by an
 * MUCellScroller1.FixedSizeRow. UpdateSettings is the central rebuild: it skips work when a
 * Settings snapshot matches the current values. Otherwise it tears down the old row, computes
 * columns, content size and pivot, and hooks onValueChanged so each scroll tracks the content and
 * may play a sound. Setters called before Start only store values. The add, insert and remove
 * methods change the list in place, then resize the content and refresh the cells without a
 * rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UU;
using UnityEngine.UI;

/// <summary>
/// listの表示に関する処理を行います。
/// 
/// ・表示方法
///     ScrollBarの横幅を移動できるようにするか、
///     縦幅を移動できるようにするかを選択することができます。
///     移動できる方向は「Scroll Settings」の「Scroll Type」で縦か横か選択できます。
///     
/// ・Viewのサイズ(MaskのRector Trasform幅)
///     移動できる方向はViewの横と縦のどちらかをMaskのRector Transformの大きさに合わせて生成されます。
///     ScrollBarを移動できる方向と表示方向が違う場合は正しく表示されません。
///     
///     移動できる方向と交差している方向に複数の物をおく場合は「MultiColumn」をtrueにします。
///     
///     「Padding」でアイテムを表示する間隔の調整を行うことができます。
///     表示する間隔はアイテムのPivotとサイズから判定しているため注意が必要です。
///     
/// ・ScrollBarスクロールのON/OFF
///     scrollEnabledで切り替えが行えます。
///     
/// 下記のメソッドで表示するアイテムViewとアイテムに表示する情報を設定することができます。
///・UpdateSettings
///・SetItemInfos
///
/// listの作成方法。
///     空のObjectを作成し、ScrollRect(UnityEngine.UI)のコンポーネントを追加します。
///     追加した子にMaskをコンポーネントしてあるObjectを追加します。
///     Maskの子にMUUIListViewのコンポーネントを付けてあるObjectを追加します。
/// listの表示について
///     UpdateSettingsかSetItemInfosで生成されているアイテムの情報を渡します。
///     ・UpdateSettings
///         表示するアイテム、アイテムに表示する情報を更新します。
///         MUUIListViewのコンポーネントを付けてあるObjectの
///         RectTransformのSize Deltaから表示する領域を設定しています。
///     ・SetItemInfos
///         アイテムに表示する情報を更新します。
/// 
/// listの選択時と表示時と追加する際のアイテムの情報について
///     MUUIListItemView.Infoを継承してください。
///     表示範囲のアイテムの取得範囲は入力された値と
///     アイテムViewから算出しているので
///     アニメーションでアイテムViewのサイズを変える
///     演出などをした場合表示できなくなる場合があります。
///     アニメーションで大きく変形する場合は、
///     表示更新処理を呼び出してください。
/// 
/// アイテムの表示について
///     Multi Column
///         true ・・・ 移動できる方向と交差している方向に複数の物をおく。
///         false ・・・ 移動できる方向と交差している方向に一つの物をおく。
///         
///     Padding ・・・ 表示する方向の外側の余白
///     
///     Spacing ・・・ アイテムの表示する間隔
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class MUUIListView : ScrollRect
{
	#region UnityEditorで変更できる変数

	[SerializeField]
	private ScrollType _scrollType = ScrollType.Vertical;

	[SerializeField]
	private GameObject _itemViewPrefab = null;

	/// <summary>
	/// The list passed to SetItemInfos is stored by reference, and Settings compares it by
	/// reference. Changing its contents therefore never makes UpdateSettings rebuild; only a
	/// different list object does.
	/// </summary>
	[SerializeField]
	private List<MUUIListItemView.Info> _itemInfos = null;

	[SerializeField]
	private bool _multiColumn = false;

	[SerializeField]
	private Vector2 _padding = new Vector2(20f, 20f);

	[SerializeField]
	private Vector2 _spacing = new Vector2(10f, 10f);

	#endregion

	#region メンバ変数

	/// <summary>
	/// The count of prefab widths, or heights for horizontal scrolling, that fit across the
	/// viewport, truncated. It matters only when _multiColumn is on and the count exceeds 1.
	/// </summary>
	private int _columnCount;
	private MUCellScroller1.FixedSizeRow _cellRows;
	private Settings _currentSettings;
	private bool _isInitialized;
	private MUAudioSE _scrollSE;
	/// <summary>
	/// The view position at which the scroll sound last played; the sound plays again only after
	/// the view moves more than 20 units from it.
	/// </summary>
	private float _scrollSEPosition;
	private bool _scrollEnabled = true;
	/// <summary>
	/// -1 means no item is selected.
	/// </summary>
	private int _selectedIndex = -1;

	public enum ScrollType
	{
		Vertical,
		Horizontal
	}

	public delegate void OnSelectedItem(int index, MUUIListItemView.Info info);

	public event MUUIListItemCellType.OnClickItem onClickItem;
	public event OnSelectedItem onSelectedItem;

	#endregion

	#region プロパティ

	private RectTransform rectTransform {
		get { return GetComponent<RectTransform>(); }
	}

	public IEnumerable<MUUIListItemView.Info> itemInfos {
		get { return _itemInfos; }
	}

	public int itemInfosCount {
		get { return _itemInfos.Count; }
	}

	private MUUIListItemCellType cellType {
		get { return _cellRows != null ? (MUUIListItemCellType)_cellRows.cellType : null; }
	}

	public int selectedIndex {
		get { return _selectedIndex; }
		// Assigning always raises onSelectedItem and refreshes the cells, even when the value is
		// unchanged.
		set {
			_selectedIndex = value;
			UpdateSelectedIndex();
		}
	}

	public bool scrollEnabled {
		get { return _scrollEnabled; }
		set {
			_scrollEnabled = value;
			// Only the axis that matches _scrollType can ever be enabled; the cross axis is forced
			// off.
			switch (_scrollType) {
			case ScrollType.Horizontal:
				horizontal = _scrollEnabled;
				vertical = false;
				break;
			case ScrollType.Vertical:
				horizontal = false;
				vertical = _scrollEnabled;
				break;
			}
		}
	}

	#endregion

	#region Unityメソッド

	protected override void Awake()
	{
		base.Awake();

		_scrollSE = gameObject.AddComponent<MUAudioSE>();
		_scrollSE.clip = Resources.Load<AudioClip>("sound/se_051");

		// If the viewport has no UUUIBehaviourEvent, its Start never triggers a rebuild, and only
		// this object's Start and the setters do.
		UUUIBehaviourEvent viewportEvent = viewport.GetComponent<UUUIBehaviourEvent>();
		if (viewportEvent != null) {
			viewportEvent.onStart.AddListener(viewPort_Start);
			viewportEvent.onRectTransformDimensionsChange.AddListener(viewPort_OnRectTransformDimensionsChange);
		}
	}

	protected override void Start()
	{
		base.Start();
		// The first rebuild uses the inspector values; the flag is set afterwards, so the setters
		// call UpdateSettings only from now on.
		UpdateSettings();
		_isInitialized = true;
	}

	protected override void OnDestroy()
	{
		UUUIBehaviourEvent viewportEvent = viewport.GetComponent<UUUIBehaviourEvent>();
		if (viewportEvent != null) {
			viewportEvent.onStart.RemoveListener(viewPort_Start);
			viewportEvent.onRectTransformDimensionsChange.RemoveListener(viewPort_OnRectTransformDimensionsChange);
		}
		base.OnDestroy();
	}

	#endregion

	#region パブリックメソッド

	public void SetItemInfos(List<MUUIListItemView.Info> value)
	{
		_itemInfos = value;
		if (_isInitialized) {
			UpdateSettings();
		}
	}

	public void SetItemInfos<T>(List<T> value) where T : MUUIListItemView.Info
	{
		// Unlike the non-generic overload, this copies into a new list, so later changes to the
		// caller's list are not seen.
		_itemInfos = new List<MUUIListItemView.Info>(value.Cast<MUUIListItemView.Info>());
		if (_isInitialized) {
			UpdateSettings();
		}
	}

	public MUUIListItemView.Info GetItemInfo(int index)
	{
		return UUExt.SafeGet(_itemInfos, index);
	}

	public T GetItemInfo<T>(int index) where T : MUUIListItemView.Info
	{
		return UUExt.SafeGet(_itemInfos, index) as T;
	}

	public void InsertItemInfo(int index, MUUIListItemView.Info info)
	{
		// Requires _itemInfos to be non-null. Cells are not rebuilt here; UpdateContentSize
		// resizes the scroll area, and Refresh redraws the existing row.
		_itemInfos.Insert(index, info);
		UpdateContentSize();
		Refresh();
	}

	public void InsertItemInfos(int index, IEnumerable<MUUIListItemView.Info> infos)
	{
		_itemInfos.InsertRange(index, infos);
		UpdateContentSize();
		Refresh();
	}

	public void AddItemInfo(MUUIListItemView.Info info)
	{
		_itemInfos.Add(info);
		UpdateContentSize();
		Refresh();
	}

	public void AddItemInfos(IEnumerable<MUUIListItemView.Info> infos)
	{
		_itemInfos.AddRange(infos);
		UpdateContentSize();
		Refresh();
	}

	public void InsertItemInfo<T>(int index, T info) where T : MUUIListItemView.Info
	{
		_itemInfos.Insert(index, info);
		UpdateContentSize();
		Refresh();
	}

	public void InsertItemInfos<T>(int index, IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		_itemInfos.InsertRange(index, infos.Cast<MUUIListItemView.Info>());
		UpdateContentSize();
		Refresh();
	}

	public void AddItemInfo<T>(T info) where T : MUUIListItemView.Info
	{
		_itemInfos.Add(info);
		UpdateContentSize();
		Refresh();
	}

	public void AddItemInfos<T>(IEnumerable<T> infos) where T : MUUIListItemView.Info
	{
		_itemInfos.AddRange(infos.Cast<MUUIListItemView.Info>());
		UpdateContentSize();
		Refresh();
	}

	public void RemoveItemInfo(int index)
	{
		_itemInfos.RemoveAt(index);
		UpdateContentSize();
		Refresh();
	}

	public void RemoveItemInfos(int index, int count)
	{
		_itemInfos.RemoveRange(index, count);
		UpdateContentSize();
		Refresh();
	}

	public void ClearItemInfos()
	{
		_itemInfos.Clear();
		UpdateContentSize();
		Refresh();
	}

	public void RefreshItemInfos()
	{
		Refresh();
	}

	public void UpdateSettings(ScrollType scrollType_, GameObject itemViewPrefab_, bool multiColumn_, Vector2 padding_, Vector2 spacing_, List<MUUIListItemView.Info> itemInfos_)
	{
		_multiColumn = multiColumn_;
		_padding = padding_;
		_spacing = spacing_;
		_scrollType = scrollType_;
		_itemViewPrefab = itemViewPrefab_;
		_itemInfos = itemInfos_;
		// Before Start, the values are only stored and Start applies them.
		if (_isInitialized) {
			UpdateSettings();
		}
	}

	#endregion

	#region プライベートメソッド

	private void viewPort_Start()
	{
		if (_isInitialized) {
			UpdateSettings();
		}
	}

	private void viewPort_OnRectTransformDimensionsChange()
	{
	}

	/// <summary>
	/// アイテム数に合わせてコンテンツのサイズを更新
	/// </summary>
	private void UpdateContentSize()
	{
		// With no row, for example because the list was empty at the last rebuild, the snapshot is
		// reset and a full rebuild runs, so adding a first item creates the cells.
		if (_cellRows == null) {
			_currentSettings = new Settings();
			if (_isInitialized) {
				UpdateSettings();
			}
			return;
		}

		int rowCount;
		if (_multiColumn && _columnCount > 1) {
			// Seven items in three columns give ceil(7/3) = 3 rows.
			rowCount = Mathf.CeilToInt((float)_itemInfos.Count / (float)_columnCount);
		} else {
			rowCount = _itemInfos.Count;
		}

		float contentSize = rowCount * _cellRows.cellType.cellSize;
		switch (_scrollType) {
		case ScrollType.Horizontal:
			// Ten rows of 80 with padding 20 and a 400-unit view give 800 + 40 - 400 = 440.
			content.sizeDelta = new Vector2(contentSize + _padding.x * 2f - rectTransform.rect.size.x, 0f);
			break;
		case ScrollType.Vertical:
			content.sizeDelta = new Vector2(0f, contentSize + _padding.y * 2f - rectTransform.rect.size.y);
			break;
		}
	}

	private void UpdateSelectedIndex()
	{
		if (onSelectedItem != null) {
			onSelectedItem(_selectedIndex, UUExt.SafeGet(_itemInfos, _selectedIndex));
		}
		Refresh();
	}

	private void Refresh()
	{
		if (_cellRows != null) {
			_cellRows.RefreshCells();
		}
	}

	/// <summary>
	/// 設定に合わせてアイテムの表示を作り直す
	/// </summary>
	private void UpdateSettings()
	{
		// Compares against the values stored at the last rebuild, so repeated calls from Start,
		// viewport Start and the setters do nothing when nothing changed.
		if (_currentSettings.IsEquals(_scrollType, viewport.rect.size, _itemViewPrefab, _itemInfos, _multiColumn, _padding, _spacing)) {
			return;
		}

		if (_cellRows != null) {
			// Removes every listener added at runtime, including any added by other code, before
			// the new row adds its own.
			onValueChanged.RemoveAllListeners();
			_cellRows.Cleanup();
			_cellRows = null;
		}

		// A missing prefab or an empty or null list takes the else branch, which leaves no cells.
		if (_itemViewPrefab != null && _itemInfos != null && _itemInfos.Count > 0) {
			int axis = 1;
			_columnCount = 1;
			int rowCount;
			float edgePadding = 0f;

			switch (_scrollType) {
			case ScrollType.Horizontal:
				axis = 0;
				edgePadding = _padding.x;
				// A 600-unit-wide viewport and a 180-wide prefab give (int)3.33 = 3 columns.
				_columnCount = (int)(viewport.rect.height / UUUIExt.GetHeight(_itemViewPrefab));
				break;
			case ScrollType.Vertical:
				axis = 1;
				edgePadding = _padding.y;
				_columnCount = (int)(viewport.rect.width / UUUIExt.GetWidth(_itemViewPrefab));
				break;
			}

			MUUIListItemCellType itemCellType;
			if (_multiColumn && _columnCount > 1) {
				itemCellType = new MUUIListMultiItemCellType(this, content.transform, _itemViewPrefab, axis, _itemInfos, _spacing);
				rowCount = Mathf.CeilToInt((float)_itemInfos.Count / (float)_columnCount);
			} else {
				itemCellType = new MUUIListItemCellType(this, content.transform, _itemViewPrefab, axis, _itemInfos, _spacing);
				rowCount = _itemInfos.Count;
			}

			// With five rows of 80 and edge padding 20, the total is 400 + 40 = 440 along the
			// scroll axis.
			float totalSize = rowCount * itemCellType.cellSize + edgePadding * 2f;
			float viewSize;
			_cellRows = new MUCellScroller1.FixedSizeRow();

			switch (_scrollType) {
			case ScrollType.Horizontal:
				horizontal = _scrollEnabled;
				vertical = false;
				viewSize = rectTransform.rect.size.x;
				// The left-edge pivot and the zero normalized position start the list at its left
				// end.
				content.pivot = new Vector2(0f, 0.5f);
				content.sizeDelta = new Vector2(totalSize - viewSize, 0f);
				normalizedPosition = new Vector2(0f, 0.5f);
				_cellRows.Initialize(new MUCellScroller1.ViewRange(0f, viewSize), itemCellType, edgePadding);
				// The content moves left as the view scrolls forward, so x is negated to get a
				// growing view position; the vertical case uses y directly because the content
				// moves up.
				_cellRows.Track(-content.localPosition.x);
				_scrollSEPosition = _cellRows.viewPosition;
				onValueChanged.AddListener(position => {
					float previousPosition = _cellRows.viewPosition;
					_cellRows.Track(-content.localPosition.x);
					SEPlayScroll(_scrollSEPosition - previousPosition, _cellRows.viewPosition);
				});
				break;
			case ScrollType.Vertical:
				horizontal = false;
				vertical = _scrollEnabled;
				viewSize = rectTransform.rect.size.y;
				// The top-edge pivot and normalized y of 1 start the list at its top.
				content.pivot = new Vector2(0.5f, 1f);
				content.sizeDelta = new Vector2(0f, totalSize - viewSize);
				normalizedPosition = new Vector2(0.5f, 1f);
				_cellRows.Initialize(new MUCellScroller1.ViewRange(0f, viewSize), itemCellType, edgePadding);
				_cellRows.Track(content.localPosition.y);
				_scrollSEPosition = _cellRows.viewPosition;
				onValueChanged.AddListener(position => {
					float previousPosition = _cellRows.viewPosition;
					_cellRows.Track(content.localPosition.y);
					SEPlayScroll(_scrollSEPosition - previousPosition, _cellRows.viewPosition);
				});
				break;
			}

			// Clicks from the cells reach OnClickItem, which raises onClickItem and then sets the
			// selection.
			itemCellType.onClickItem += OnClickItem;
		} else {
			_cellRows = null;
			// The selection is reset directly, without raising onSelectedItem.
			_selectedIndex = -1;
			content.sizeDelta = Vector2.zero;
			normalizedPosition = new Vector2(0.5f, 0.5f);
		}

		// Stores viewport.sizeDelta, while the comparison above passes viewport.rect.size.
		_currentSettings = new Settings(_scrollType, viewport.sizeDelta, _itemViewPrefab, _itemInfos, _multiColumn, _padding, _spacing);
	}

	/// <summary>
	/// スクロール音を再生
	/// </summary>
	private void SEPlayScroll(float speed, float viewPosition)
	{
		// A sound already playing is never restarted or overlapped.
		if (_scrollSE.isPlaying) {
			return;
		}

		float distance = viewPosition - _scrollSEPosition;
		if (Mathf.Abs(distance) <= 20f) {
			return;
		}

		// Speed 50 gives volume 0.5 and pitch 1.0; speed 100 or more gives volume 1 and pitch 1.1;
		// speed 0 gives silence at pitch 0.9.
		float volume = Mathf.Clamp01(Mathf.Abs(speed) / 100f);
		float pitch = 0.9f + volume * 0.2f;
		_scrollSE.volume = volume;
		_scrollSE.pitch = pitch;
		_scrollSE.Play();

		// Moving the reference point makes the next sound wait for another 20-unit move.
		_scrollSEPosition = viewPosition;
	}

	private void OnClickItem(int index, MUUIListItemView.Info info)
	{
		if (onClickItem != null) {
			onClickItem(index, info);
		}
		// onClickItem fires before the selection changes, so its handlers still see the old
		// selectedIndex.
		selectedIndex = index;
	}

	#endregion

	#region 設定

	/// <summary>
	/// An immutable snapshot of the inputs of the last rebuild, used only to decide whether
	/// UpdateSettings may skip.
	/// </summary>
	private struct Settings
	{
		public readonly ScrollType scrollType;
		public readonly Vector2 viewPortSize;
		public readonly GameObject itemViewPrefab;
		public readonly List<MUUIListItemView.Info> itemInfos;
		public readonly bool multiColumn;
		public readonly Vector2 padding;
		public readonly Vector2 spacing;

		public Settings(ScrollType scrollType_, Vector2 viewPortSize_, GameObject itemViewPrefab_, List<MUUIListItemView.Info> itemInfos_, bool multiColumn_, Vector2 padding_, Vector2 spacing_)
		{
			scrollType = scrollType_;
			viewPortSize = viewPortSize_;
			itemViewPrefab = itemViewPrefab_;
			itemInfos = itemInfos_;
			multiColumn = multiColumn_;
			padding = padding_;
			spacing = spacing_;
		}

		public bool IsEquals(ScrollType scrollType_, Vector2 viewPortSize_, GameObject itemViewPrefab_, List<MUUIListItemView.Info> itemInfos_, bool multiColumn_, Vector2 padding_, Vector2 spacing_)
		{
			// The list is compared by reference through the object casts, not by content.
			return scrollType == scrollType_
				&& viewPortSize == viewPortSize_
				&& itemViewPrefab == itemViewPrefab_
				&& (object)itemInfos == (object)itemInfos_
				&& multiColumn == multiColumn_
				&& padding == padding_
				&& spacing == spacing_;
		}
	}

	#endregion
}
