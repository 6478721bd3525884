/*
 * Shows a looping row of five music cells around a fractional position in the song list. SetData
 * creates the cells from the template once and resets the position to 0. MoveBy sets a target some
 * slots away, and Update steps toward it at _moveSpeed cells per second. Each frame, Layout
 * reassigns songs and x offsets to the cells. When the target is reached, the position is wrapped
 * into [0, count) and the finish callback fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ステージセレクト画面の音楽セルを横に並べるスクロールビュー
/// 実体のセルは5つで中央は3番目。曲の一覧を輪にして、中央に来た位置から左右に割り当てます
/// 中央以外のセルを押すと、そのセルが中央に来るまで動きます
/// セルは非表示のテンプレート（子）から作ります
/// </summary>
public class MUSelectPerformanceScrollView : MonoBehaviour
{
	private const int CellCount = 5;

	[SerializeField]
	private MUSelectPerformanceMusicCell _cellTemplate = null;

	[SerializeField]
	private float _cellSpacing = 320f;

	// 1秒に動くセルの数
	[SerializeField]
	private float _moveSpeed = 6f;

	private List<MUSelectPerformanceMusicCell> _cells = new List<MUSelectPerformanceMusicCell>();
	private List<MUSelectPerformanceMusicUnit> _units = null;
	private Action _finishMoveAction = null;

	// 中央にある曲の位置（曲の一覧の添字）
	private float _position = 0f;
	private float _targetPosition = 0f;
	private bool _isMoving = false;

	public bool isMoving {
		get {
			return _isMoving;
		}
	}

	public float currentPosition {
		get {
			return _position;
		}
		set {
			_isMoving = false;
			_position = Repeat(value);
			Layout();
		}
	}

	/// <summary>
	/// 表示する曲をセットします。移動が止まると finishMoveAction を呼びます
	/// </summary>
	public void SetData(List<MUSelectPerformanceMusicUnit> units, Action finishMoveAction)
	{
		_units = units;
		_finishMoveAction = finishMoveAction;
		while (_cells.Count < CellCount) {
			var cell = Instantiate(_cellTemplate, transform);
			cell.name = "MusicCell" + _cells.Count;
			cell.gameObject.SetActive(true);
			_cells.Add(cell);
		}
		_isMoving = false;
		_position = 0f;
		Layout();
	}

	/// <summary>
	/// 中央から slots 個離れたセルが中央に来るまで動かします
	/// </summary>
	public void MoveBy(int slots)
	{
		if (_isMoving || slots == 0) {
			return;
		}
		_targetPosition = _position + slots;
		_isMoving = true;
	}

	void Update()
	{
		if (!_isMoving) {
			return;
		}
		float step = _moveSpeed * Time.deltaTime;
		// Snaps to the target when within one frame's step, so the equality check below ends the
		// move without overshooting.
		if (Mathf.Abs(_targetPosition - _position) <= step) {
			_position = _targetPosition;
		}
		else {
			_position += Mathf.Sign(_targetPosition - _position) * step;
		}
		if (_position == _targetPosition) {
			_isMoving = false;
			_position = Repeat(_position);
		}
		Layout();
		if (!_isMoving && _finishMoveAction != null) {
			_finishMoveAction();
		}
	}

	float Repeat(float position)
	{
		if (_units == null || _units.Count == 0) {
			return 0f;
		}
		// Wraps into [0, count) even for negative input: with 4 units, -1 becomes -1 - (-1) * 4 =
		// 3.
		return position - Mathf.Floor(position / _units.Count) * _units.Count;
	}

	void Layout()
	{
		if (_units == null || _units.Count == 0) {
			return;
		}
		// The nearest index is the center song, and the fraction in [-0.5, 0.5] shifts every cell
		// so motion is smooth. For example, position 2.3 gives center 2 and fraction 0.3, so the
		// middle cell sits at -0.3 * spacing.
		int center = Mathf.RoundToInt(_position);
		float fraction = _position - center;
		for (int i = 0; i < _cells.Count; ++i) {
			int slot = i - CellCount / 2;
			// The double modulo keeps negative sums in range: center 0, slot -2 and 4 units give
			// ((-2 % 4) + 4) % 4 = 2.
			int index = ((center + slot) % _units.Count + _units.Count) % _units.Count;
			float offset = slot - fraction;
			_cells[i].SetUnit(this, _units[index], offset, !_isMoving);
			_cells[i].transform.localPosition = new Vector3(offset * _cellSpacing, 0f, 0f);
		}
	}
}
