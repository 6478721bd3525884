/*
 * Virtualizes a scrolling row of cells. Row keeps a dictionary of active cells by index and a
 * stack of idle cells. Track stores the view position, asks the subclass which indices are
 * visible, deactivates those outside and activates the missing ones, reusing idle cells before
 * creating new ones through the CellInstantiator. FixedSizeRow derives indices and positions from
 * one cell size, FixedSizeRowNoneCell keeps only index bookkeeping with null cells, and GOCell
 * backs a cell with a GameObject. Initialize must run before Track, and Cleanup releases every
 * cell and the instantiator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MUCellScroller1
{
    /// <summary>
    /// 表示範囲. 行の表示位置からの相対で start から end まで.
    /// </summary>
    public class ViewRange
    {
        public readonly float start;
        public readonly float end;

        public ViewRange(float start_, float end_)
        {
            start = start_;
            end = end_;
        }
    }

    /// <summary>
    /// セルを一列に並べて、表示範囲に入ったセルだけを有効にする.
    /// セルはキャッシュして使い回す.
    /// </summary>
    public abstract class Row
    {
        protected ViewRange _viewRange;
        protected CellInstantiator _cellType;
        protected float _offset;
        protected float _viewPosition;

        // 有効なセル(番号 → セル)
        protected Dictionary<int, ICell> _activeCells = new Dictionary<int, ICell>();
        // 使われていないセル
        protected Stack<ICell> _idleCells = new Stack<ICell>();

        public CellInstantiator cellType { get { return _cellType; } }

        public float viewPosition { get { return _viewPosition; } }

        /// <summary>
        /// offset: 先頭のセルの位置.
        /// </summary>
        public void Initialize(ViewRange viewRange, CellInstantiator cellType, float offset)
        {
            _viewRange = viewRange;
            _cellType = cellType;
            _offset = offset;
        }

        /// <summary>
        /// 表示位置を動かし、範囲に入ったセルを有効に、外れたセルを無効にする.
        /// </summary>
        public void Track(float position)
        {
            _viewPosition = position;

            int first, last;
            GetVisibleIndices(out first, out last);

            // Leaving indices are gathered first because a Dictionary cannot be changed while its
            // keys are being enumerated.
            var leaving = new List<int>();
            foreach (var index in _activeCells.Keys)
            {
                if (index < first || index > last)
                {
                    leaving.Add(index);
                }
            }
            // Deactivating before activating puts freed cells back on the idle stack, so cells
            // entering the view in this same call reuse them.
            foreach (var index in leaving)
            {
                Deactivate(index);
            }

            for (var index = first; index <= last; ++index)
            {
                if (!_activeCells.ContainsKey(index))
                {
                    Activate(index);
                }
            }
        }

        /// <summary>
        /// 有効なセルにデータを割り当て直す.
        /// </summary>
        public void RefreshCells()
        {
            var indices = new List<int>(_activeCells.Keys);
            // The indices are sorted so OnActive runs in ascending index order, since Dictionary
            // key order is not guaranteed.
            indices.Sort();
            foreach (var index in indices)
            {
                _cellType.OnActive(_activeCells[index], index);
            }
        }

        public void Cleanup()
        {
            // Active cells get OnDeactive before they are cleaned up; idle cells are only cleaned
            // up. Initialize must be called again before the next Track.
            foreach (var pair in _activeCells)
            {
                _cellType.OnDeactive(pair.Value, pair.Key);
                CleanupCell(pair.Value);
            }
            _activeCells.Clear();
            foreach (var cell in _idleCells)
            {
                CleanupCell(cell);
            }
            _idleCells.Clear();

            if (_cellType != null)
            {
                _cellType.Cleanup();
                _cellType = null;
            }
            _viewRange = null;
        }

        protected abstract void GetVisibleIndices(out int first, out int last);

        protected virtual void Activate(int index)
        {
            // Instantiate is called only when no idle cell is left. A null cell is still recorded
            // and passed to OnActive.
            ICell cell = _idleCells.Count > 0 ? _idleCells.Pop() : _cellType.Instantiate();
            if (cell != null)
            {
                cell.active = true;
                cell.position = GetCellPosition(index);
            }
            _activeCells[index] = cell;
            _cellType.OnActive(cell, index);
        }

        protected virtual void Deactivate(int index)
        {
            var cell = _activeCells[index];
            _activeCells.Remove(index);
            _cellType.OnDeactive(cell, index);
            if (cell != null)
            {
                cell.active = false;
                // The data reference is cleared before the cell is pooled, so a reused cell does
                // not keep the old item.
                cell.data = null;
                _idleCells.Push(cell);
            }
        }

        protected abstract float GetCellPosition(int index);

        static void CleanupCell(ICell cell)
        {
            if (cell != null)
            {
                cell.Cleanup();
            }
        }
    }

    /// <summary>
    /// 同じ大きさのセルの行.
    /// </summary>
    public class FixedSizeRow : Row
    {
        protected override void GetVisibleIndices(out int first, out int last)
        {
            var size = _cellType.cellSize;
            // start and end are measured from the first cell. Example: size 100, view position
            // 250, range 0 to 400, offset 0 gives start 250 and end 650.
            var start = _viewPosition + _viewRange.start - _offset;
            var end = _viewPosition + _viewRange.end - _offset;
            if (size <= 0f)
            {
                // 大きさの無いセルは並べられない
                first = 0;
                // first greater than last makes the activation loop empty, and every active index
                // is above -1, so Track deactivates them all.
                last = -1;
                return;
            }
            first = Mathf.Max(0, Mathf.FloorToInt(start / size));
            // Continuing the example: first = floor(2.5) = 2 and last = ceil(6.5) − 1 = 6. An end
            // of exactly 600 gives last 5, so a cell starting at the end edge is left out. Only
            // the lower bound is clamped here.
            last = Mathf.CeilToInt(end / size) - 1;
        }

        protected override float GetCellPosition(int index)
        {
            return _offset + index * _cellType.cellSize;
        }
    }

    /// <summary>
    /// セルの GameObject を作らない行. 範囲に入った番号と外れた番号だけを知らせる.
    /// </summary>
    public class FixedSizeRowNoneCell : FixedSizeRow
    {
        protected override void Activate(int index)
        {
            // A null placeholder is stored so Track still sees the index as active and does not
            // activate it again.
            _activeCells[index] = null;
            _cellType.OnActive(null, index);
        }

        protected override void Deactivate(int index)
        {
            _activeCells.Remove(index);
            _cellType.OnDeactive(null, index);
        }
    }
}

namespace MUCellScroller1
{
    /// <summary>
    /// GameObject のセル. プレハブから作り、有効・無効を GameObject の active にする.
    /// </summary>
    public abstract class GOCell : MonoBehaviour, ICell
    {
        object _data;
        float _position;

        /// <summary>
        /// Uses the GameObject that AddChild returns, takes an existing T component, and adds one
        /// only when the prefab has none.
        /// </summary>
        public static ICell New<T>(Transform parent, GameObject prefab) where T : GOCell
        {
            var gameObject = parent.AddChild(prefab);
            var cell = gameObject.GetComponent<T>();
            if (cell == null)
            {
                cell = gameObject.AddComponent<T>();
            }
            return cell;
        }

        public bool active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public object data
        {
            get { return _data; }
            set { _data = value; }
        }

        public float position
        {
            get { return _position; }
            set
            {
                // The position is stored before it is applied, so the getter returns the value
                // even if UpdatePosition ignores it.
                _position = value;
                UpdatePosition(value);
            }
        }

        protected abstract void UpdatePosition(float position);

        public virtual void Cleanup()
        {
            _data = null;
            // The cell destroys its own GameObject, so Row's Cleanup removes these objects from
            // the scene.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 横(x)に並ぶ GameObject のセル.
    /// </summary>
    public class GOCellX : GOCell
    {
        protected override void UpdatePosition(float position)
        {
            // Only x changes; the cell keeps its y and z.
            var localPosition = transform.localPosition;
            localPosition.x = position;
            transform.localPosition = localPosition;
        }
    }
}
