/*
 * Sets the contract between a scroller and its cells. ICell carries the active flag, the bound
 * data and the position. CellInstantiator creates cells and reports the cell size and size mode,
 * and it is told with an index when a cell becomes active or inactive.
 */
using UnityEngine;

namespace MUCellScroller1
{
    public interface ICell
    {
        /// <summary>
        /// activeなときはtrue dataがnullでもactiveは有効
        /// </summary>
        bool active { get; set; }

        /// <summary>
        /// セルに割り当てられたデータ.
        /// </summary>
        object data { get; set; }

        /// <summary>
        /// セルの位置.
        /// </summary>
        float position { get; set; }

        /// <summary>
        /// idleなキャッシュがなくなったときに呼ばれます.
        /// </summary>
        void Cleanup();
    }

    public interface CellInstantiator
    {
        ICell Instantiate();

        void Cleanup();

        float cellSize { get; }
        CellSizeType cellSizeType { get; }

        void OnActive(ICell cell, int index);

        void OnDeactive(ICell cell, int index);
    }

    public enum CellSizeType
    {
        Fixing,
        Sizeable,
    }

}
