/*
 * Keeps a list of MUCellScroller1 rows and moves them all to a given x position. AddLine adds at
 * most one row per call, and only for instantiators whose cells are of fixed size. Track then
 * forwards position.x to every row, in the order the rows were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Weltavan.ActionPart
{
    using Stage;

    public class StageController
    {
        public const float CellSize = 5.12f;

        float _positionXOffset;
        List<MUCellScroller1.Row> _lines = new List<MUCellScroller1.Row>();

        public static StageController Create()
        {
            var a = new StageController();

            return a;
        }

        public void AddLine(SOViewRange viewRange_, GOCellInstantiator type)
        {
            MUCellScroller1.Row row;
            
            switch(type.cellSizeType)
            {
                case MUCellScroller1.CellSizeType.Sizeable:
                    return;
                case MUCellScroller1.CellSizeType.Fixing:
                    {
                        // One cell is created only to learn whether the instantiator yields cells;
                        // it is cleaned up at once and decides between a row with cells and a row
                        // without.
                        var c = type.Instantiate();
                        if(c != null) {
                            c.Cleanup();
                            row = new MUCellScroller1.FixedSizeRow();
                        }
                        else {
                        row = new MUCellScroller1.FixedSizeRowNoneCell();
                        }
                    }
                    break;
                default:
                    return;
            }

            // Each new row starts at x 0, before any Track call.
            row.Initialize(viewRange_, type, 0);
            row.Track(0);
            _lines.Add(row);
        }

        public void Track(Vector2 position)
        {
            foreach(var row in _lines)
            {
                row.Track(position.x);
            }
        }
    }
}
