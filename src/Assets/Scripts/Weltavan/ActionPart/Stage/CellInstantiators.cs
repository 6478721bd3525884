/*
 * Supplies cells to a MUCellScroller1 scroller. RepeatInstantiator spawns copies of one prefab,
 * spaced by the repeat width read from the prefab's MUACSORepeat component. ElementInstantiator
 * spawns no GameObject of its own; instead it sorts stage step cells into fixed-width slots by x
 * position. When the scroller activates or deactivates a slot index, it creates or deactivates
 * that slot's stage elements. Sequences appended through SectionController.onAddSequence extend
 * the same slots, and Cleanup drops the held references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Weltavan.ActionPart.Stage
{
    public class SOCell: MUCellScroller1.GOCellX
    {
    }

    /// <summary>
    /// Base for instantiators that parent their output under a shared transform; it defaults to
    /// fixed cell sizes and empty activation hooks.
    /// </summary>
    public abstract class GOCellInstantiator: MUCellScroller1.CellInstantiator
    {
        protected Transform _parent;

        public GOCellInstantiator(Transform parent_)
        {
            _parent = parent_;   
        }

        public abstract MUCellScroller1.ICell Instantiate();
        public virtual MUCellScroller1.CellSizeType cellSizeType { get { return MUCellScroller1.CellSizeType.Fixing; } }
        public abstract float cellSize { get; }

        public virtual void OnActive(MUCellScroller1.ICell cell, int index) { }
        public virtual void OnDeactive(MUCellScroller1.ICell cell, int index) { }

        public virtual void Cleanup()
        {
            _parent = null;
        }
    }

    public abstract class SOCellInstantiator : GOCellInstantiator {
        public SOCellInstantiator(Transform parent_) : base(parent_) { }
        public abstract void AddSequence(List<StepData> sequence);
    }

    public class RepeatInstantiator: GOCellInstantiator
    {
        GameObject _prefab;
        float _repeatWidth;
        
        public RepeatInstantiator(Transform parent_, GameObject prefab_):
            base(parent_)
        {
            _prefab = prefab_;

            // Without a MUACSORepeat component the width stays 0, so cellSize reports 0.
            var a = _prefab.GetComponent<MUACSORepeat>();
            if(a != null) {
                _repeatWidth = a.repeatWidth;
            }
        }

        public override MUCellScroller1.ICell Instantiate() {
            return MUCellScroller1.GOCell.New<SOCell>(_parent, _prefab);
        }

        public override float cellSize { get { return _repeatWidth; } }

        public override void Cleanup()
        {
            _prefab = null;
            _repeatWidth = 0;
            base.Cleanup();
        }
    }

    public class ElementInstantiator : SOCellInstantiator
    {
        SectionController _sectionController;
        List<List<CellData>> _cells;
        HashSet<CellData> _activeCells;
        float _currentPosition;

        /// <summary>
        /// Positions start at offsetX, and the section's existing StageSequence is bucketed right
        /// away; later sequences arrive through the subscription.
        /// </summary>
        public ElementInstantiator(SectionController sc, Transform parent_, float offsetX) : base(parent_)
        {
            sc.onAddSequence += AddSequence;

            _sectionController = sc;
            _cells = new List<List<CellData>>();
            _activeCells = new HashSet<CellData>();
            _currentPosition = offsetX;
            AddSequence(sc.StageSequence);
        }

        public override void Cleanup()
        {
            // Each CellData is cleaned before the slot lists are dropped.
            _activeCells = null;     
               
            if(_cells != null) {
                foreach(var l in _cells) {
                    foreach(var e in l) {
                        e.Cleanup();
                    }
                }

                _cells = null;
            }

            _sectionController = null;

            base.Cleanup();
        }

        public override MUCellScroller1.ICell Instantiate()
        {
            // The scroller receives no cell object from this instantiator; the visible content is
            // created in OnActive instead.
            return null;
        }
        public override MUCellScroller1.CellSizeType cellSizeType { get { return MUCellScroller1.CellSizeType.Fixing; } }
        public override float cellSize { get { return StageController.CellSize; } }

        /// <summary>
        /// Indexes outside the bucketed slots are ignored. Each cell in the slot is recorded as
        /// active and given a callback that removes it from _activeCells once all its elements are
        /// released.
        /// </summary>
        public override void OnActive(MUCellScroller1.ICell cell, int index)
        {
            if(index < 0 || index >= _cells.Count) { return; }

            var cellList = _cells[index];
            foreach(var item in cellList)
            {
                // The local copy gives each callback its own cell to remove.
                var elementCell = item;

                _activeCells.Add(elementCell);
                elementCell.Active(index, _sectionController, _parent, ()=> { _activeCells.Remove(elementCell); });
            }
        }
        /// <summary>
        /// Entries in _activeCells are not removed here; they leave the set only through the
        /// release callback given in OnActive.
        /// </summary>
        public override void OnDeactive(MUCellScroller1.ICell cell, int index)
        {
            if(index < 0 || index >= _cells.Count) { return; }

            var cellList = _cells[index];
            foreach(var item in cellList) {
                item.Deactive();
            }
        }

        /// <summary>
        /// Continues bucketing from _currentPosition. For example, with CellSize 10, position 0 and
        /// a step of length 25 with 5 cells: cells 1 and 2 go to slot 0, x reaches 10 and opens
        /// slot 1, cells 3 and 4 go to slot 1, x reaches 20 and opens slot 2, and cell 5 goes to
        /// slot 2; the position then becomes 25.
        /// </summary>
        public override void AddSequence(List<StepData> sequence)
        {
            var index = (int)(_currentPosition / StageController.CellSize);
            var start = index * StageController.CellSize;
            var range = start + StageController.CellSize;
            List<CellData> list = null;

            // An in-range index reuses the current slot; otherwise a new slot is appended at the
            // end of _cells.
            if (index >= 0 && index < _cells.Count) {
                list = _cells[index];
            } else {
                list = new List<CellData>();
                _cells.Add(list);
            }

            foreach (var item in sequence) {
                var sdata = item.RuntimeData;
                if (sdata == null) { continue; }

                var cellLength = sdata.length / sdata.cellCount;
                var x = _currentPosition;
                foreach (var cell in sdata.cells) {
                    // Every cell of a step stores the step's start position as its x, not the
                    // running x.
                    list.Add(new CellData(cell, _currentPosition));
                    x += cellLength;
                    // A single long cell can cross several slot boundaries, so this loop can open
                    // more than one empty slot.
                    for (; x >= range; range += StageController.CellSize) {
                        list = new List<CellData>();
                        _cells.Add(list);
                    }
                }
                _currentPosition += sdata.length;
            }
        }


        /// <summary>
        /// Affects only cells currently active. Layer index 0 here maps to entry 1 of elementsList.
        /// Enabling goes through the element's enable animation, while disabling sets the flag
        /// directly. Null entries are elements that have already been released.
        /// </summary>
        public void SetEnabledLayer(int layerIndex, bool enabled)
        {
            foreach(var item in _activeCells)
            {
                var l = item.elementsList[layerIndex + 1];
                foreach(var element in l)
                {
                    if(element == null) { continue; }

                    if(enabled) {
                        element.RequestEnableAnimation();
                    }
                    else {
                        element.elementDisabled = true;
                    }
                }
            }
        }



        /// <summary>
        /// Holds one RTStepData.Cell placed at x, with its bounds shifted by x; its stage elements
        /// exist only between Active and Deactive.
        /// </summary>
        public class CellData {

            bool _isActive;
            float _x;
            MUBounds1 _bounds;
            List<MUACStageElement>[] _elementsList;
            int _elementCount;
            RTStepData.Cell _cellData;
            Action _onDeactive;

            public CellData(RTStepData.Cell cellData_, float x_) {
                _x = x_;
                _cellData = cellData_;
                _bounds = _cellData.bounds + x_;
            }

            public MUBounds1 bounds { get { return _bounds; } }
            public RTStepData.Cell cellData { get { return _cellData; } }
            public List<MUACStageElement>[] elementsList { get { return _elementsList; } }

            public virtual void Cleanup() {
                _isActive = false;
                _x = 0;
                _bounds = null;
                _elementsList = null;
                _elementCount = 0;
                _cellData = null;
                _onDeactive = null;
            }

            public void Active(int index, SectionController sc, Transform parent, Action onDeactive) {
                // Repeated activation is ignored.
                if (_isActive) { return; }

                _isActive = true;
                // Builds one element list per layer, indexed in the same order as
                // _cellData.layers.
                _elementsList = new List<MUACStageElement>[_cellData.layers.Length];
                for (var i = _elementsList.Length - 1; i >= 0; i--)
                {
                    _elementsList[i] = new List<MUACStageElement>();
                }
                _onDeactive = onDeactive;

                int layerIndex = 0;
                foreach (var layer in _cellData.layers) {
                    foreach (var row in layer.rows) {
                        var RowContainerData = row.data.parent;
                        var rowDisabled = RowContainerData.Disabled;
                        var rowRuntimeDisabled = RowContainerData.runtimeDisabled;
                        var elemBounds = row.bounds + _x;

                        foreach (var item in row.data.Row) {
                            // Each element gets its row's bounds shifted by this cell's x, and a Y
                            // scaled by the sequence's vertical scale.
                            MUACStageElement el = item.CreateStageElement(sc, parent, elemBounds, item.Y*sc.sequenceData.Scale.y);
                            if (el != null) {

                                // Elements in a disabled row start disabled; if the row is not
                                // runtime-disabled, an enable animation is requested as well.
                                if (rowDisabled) {
                                    el.elementDisabled = rowDisabled;
                                    if (!rowRuntimeDisabled) {
                                        el.RequestEnableAnimation();
                                    }
                                }

                                // The layer and slot index are captured so the release callback
                                // nulls exactly this entry instead of removing it, which would
                                // shift the indices other callbacks hold.
                                var li = layerIndex;

                                var ei = _elementsList[li].Count;
                                _elementsList[li].Add(el);

                                _elementCount++;
                                Action<MUACStageElement> onDestroyElement = null;
                                // The callback unsubscribes itself. When the last element is
                                // released, the lists are dropped and onDeactive runs, which
                                // removes the cell from the instantiator's active set.
                                onDestroyElement = (MUACStageElement dse) => {
                                    dse.onRelease -= onDestroyElement;

                                    _elementsList[li][ei] = null;

                                    _elementCount--;
                                    if (_elementCount <= 0) {
                                        _elementsList = null;

                                        if (_onDeactive != null) {
                                            _onDeactive();
                                        }
                                    }
                                };
                                el.onRelease += onDestroyElement;
                            }
                        }
                    }

                    layerIndex++;
                }
            }

            public void Deactive() {
                if (!_isActive) { return; }

                _isActive = false;

                if (_elementsList != null)
                {
                    foreach (var le in _elementsList)
                    {
                        // A copy of each list is iterated, so the loop is unaffected if
                        // deactivating an element fires its release callback and changes the
                        // entries.
                        foreach (var oe in le.ToArray())
                        {
                            if (oe != null) { oe.Deactive(); }
                        }
                    }
                }
            }
        }
    }
}
