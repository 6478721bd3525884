/*
 * Shows one music unit in the selection scroll view and reacts to taps. The view gives each cell
 * its unit and its offset from the center slot through SetUnit. A tap on the centered cell fires
 * _buttonAction; a tap on another cell fires _moving and asks the view to scroll by that many
 * slots. Difficulty buttons appear only while the cell is centered and the view is still, and
 * pressing one sets the unit's difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

/// <summary>
/// ステージセレクト画面のスクロールビューに並ぶ音楽セル
/// ジャケットと曲名を表示し、中央にある時は難易度を選べます
/// </summary>
public class MUSelectPerformanceMusicCell : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private Image _jacket = null;

	[SerializeField]
	private Text _title = null;

	/// <summary>
	/// 難易度ボタン（MUStageDifficulty.Type の順）
	/// </summary>
	[SerializeField]
	private List<MUUIButton> _difficultyButtons = null;

	// 中央のセルを押した、または難易度を変えた時
	public event Action _buttonAction;

	// セルが動き始めた時
	public event Action _moving;

	private MUSelectPerformanceScrollView _view = null;
	private MUSelectPerformanceMusicUnit _unit = null;
	private float _offset = 0f;
	private bool _isSelectDifficulty = true;
	private bool _isListening = false;

	public void Init(bool isSelectDifficulty = true)
	{
		_isSelectDifficulty = isSelectDifficulty;
		if (!_isListening) {
			_isListening = true;
			for (int i = 0; i < _difficultyButtons.Count; ++i) {
				// Copied per pass so each listener keeps its own difficulty; button index is the
				// enum value.
				var difficulty = (MUStageDifficulty.Type)i;
				_difficultyButtons[i].onClick.AddListener(() => OnPushDifficulty(difficulty));
			}
		}
		UpdateDifficultyButtons();
	}

	/// <summary>
	/// 中央からの近さ。中央で1、離れるほど小さくなります
	/// </summary>
	public float GetDistance()
	{
		// Offset 0 gives 1, offset 1 or -1 gives 0.5, offset 3 gives 0.25.
		return 1f / (1f + Mathf.Abs(_offset));
	}

	public MUSelectPerformanceMusicUnit GetSelectMusicUnit()
	{
		return _unit;
	}

	public void SetUnit(MUSelectPerformanceScrollView view, MUSelectPerformanceMusicUnit unit, float offset, bool isStopped)
	{
		_view = view;
		// When the view has stopped, the offset snaps to a whole slot, so a cell at 0.02 counts as
		// exactly centered.
		_offset = isStopped ? Mathf.RoundToInt(offset) : offset;
		// Sprite and title are reset only when the unit changes.
		if (_unit != unit) {
			_unit = unit;
			_jacket.sprite = unit.jacket;
			_title.text = unit.repertoire.music.title;
		}
		UpdateDifficultyButtons();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Taps during scrolling are ignored.
		if (_view == null || _view.isMoving) {
			return;
		}
		// Rounded, so a cell at -1.4 scrolls the view by -1, and one within half a slot of the
		// center counts as centered.
		int slots = Mathf.RoundToInt(_offset);
		if (slots == 0) {
			if (_buttonAction != null) {
				_buttonAction();
			}
			return;
		}
		if (_moving != null) {
			_moving();
		}
		_view.MoveBy(slots);
	}

	void OnPushDifficulty(MUStageDifficulty.Type difficulty)
	{
		_unit.SetDifficulty(difficulty);
		if (_buttonAction != null) {
			_buttonAction();
		}
	}

	// 中央で止まっている時だけ、曲にある難易度のボタンを出す
	void UpdateDifficultyButtons()
	{
		if (_difficultyButtons == null) {
			return;
		}
		// Without a unit the list is empty, so every button is hidden.
		var difficulties = _unit != null ? _unit.GetDifficultyList() : new List<MUStageDifficulty.Type>();
		// Exact 0 comes from the snapping in SetUnit once the view stops.
		bool isCenter = _offset == 0f && _view != null && !_view.isMoving;
		for (int i = 0; i < _difficultyButtons.Count; ++i) {
			_difficultyButtons[i].gameObject.SetActive(_isSelectDifficulty && isCenter && difficulties.Contains((MUStageDifficulty.Type)i));
		}
	}
}
