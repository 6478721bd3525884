/*
 * Keeps a fixed ring of reusable blocks per floor and, as a scroll offset changes, hands blocks to
 * subclasses for the newly exposed positions. Init creates blockCount blocks for each floor
 * through CreateBlock, then fills the view via UpdatePosition. Later calls only reassign positions
 * that entered on the leading or trailing side. Each world position maps to a ring slot by
 * positive modulo, so the same block objects are moved instead of recreated.
 */
using UnityEngine;

public abstract class MUScrollBlocks
{
    protected class BlockType
    {
        public readonly GameObject gameObject;

        public BlockType(GameObject go)
        {
            gameObject = go;
        }
    }

    protected class Block
    {
        public readonly BlockType[] types;

        public Block(int count)
        {
            types = new BlockType[count];
        }

        public Block(GameObject go)
        {
            types = new BlockType[1];
            types[0] = new BlockType(go);
        }

        public static Block Create(GameObject go)
        {
            // A null object yields no block rather than a block with an empty type.
            if (go == null) return null;
            return new Block(go);
        }
    }

    protected class BlockFloor
    {
        public readonly Block[] blocks;

        public BlockFloor(int count)
        {
            blocks = new Block[count];
        }
    }

    private int _blockPos;
    private BlockFloor[] _blocks;

    #region 継承抽象メソッド
    protected abstract Block CreateBlock(Transform parent, int typeNo);
    protected virtual int GetBlockTypeCount() { return 1; }
    protected virtual int GetFloorCount() { return 1;}
    protected abstract float GetBlockWidth();
    protected abstract void SetBlock(int floor, int pos, Block block);
    #endregion

    public float floorCount { get { return GetFloorCount(); } }
    public float blockWidth { get { return GetBlockWidth(); } }
    public float viewWidth { get { return 61.44f; } }
    /// <summary>
    /// One more than fit across the fixed view width, e.g. width 5.12 gives 61.44/5.12 = 12, so 13
    /// blocks.
    /// </summary>
    public int blockCount { get { return (int)(viewWidth / GetBlockWidth()) + 1; } }

    private void CreateBlockTypes(Transform parent)
    {
        _blocks = new BlockFloor[GetFloorCount()];
        for (int fl = 0; fl < _blocks.Length; fl++)
        {
            BlockFloor floor = new BlockFloor(blockCount);
            _blocks[fl] = floor;
            for (int b = 0; b < floor.blocks.Length; b++)
            {
                // The floor index is passed as the type number.
                floor.blocks[b] = CreateBlock(parent, fl);
            }
        }
    }

    protected virtual bool Init(Transform parent)
    {
        CreateBlockTypes(parent);
        // Starting one full count behind 0 makes the first UpdatePosition assign every slot; with
        // 13 blocks it covers positions -7 to 5.
        _blockPos = -blockCount;
        UpdatePosition(0);
        return true;
    }
    
    public void UpdatePosition(float op)
    {
        float width = blockWidth;
        op /= width;
        // Rounds half away from zero before truncation, e.g. 12.8/5.12 = 2.5 gives 3 and -1.5
        // gives -2.
        if (op < 0) op -= 0.5f;
        else op += 0.5f;
        int blockPos = (int)op;
        if (_blockPos == blockPos) return;
        if (_blockPos < blockPos) // 進む
        {
            // Moving forward assigns positions from half a count ahead of the old position up to,
            // but not including, half a count ahead of the new one.
            int addStart = _blockPos + blockCount / 2;
            int addEnd = blockPos + blockCount / 2;
            for (int fl = 0; fl < floorCount; fl++)
            {
                BlockFloor floor = _blocks[fl];
                for (int pos = addStart; pos < addEnd; pos++)
                {
                    SetBlock(fl, pos, floor.blocks[GetPos(pos, floor.blocks.Length)]);
                }
            }
        }
        else
        {
            // Moving back walks downward over the trailing side, using the same range shifted one
            // full count plus one lower and excluding the end.
            int addStart = _blockPos + blockCount / 2 - blockCount - 1;
            int addEnd = blockPos + blockCount / 2 - blockCount - 1;
            for (int fl = 0; fl < floorCount; fl++)
            {
                BlockFloor floor = _blocks[fl];
                for (int pos = addStart; addEnd < pos; pos--)
                {
                    SetBlock(fl, pos, floor.blocks[GetPos(pos, floor.blocks.Length)]);
                }
            }
        }
        _blockPos = blockPos;
    }

    private int GetPos(int p, int l)
    {
        // Shifts a negative position into non-negative range before the modulo, e.g. -3 with 13
        // gives 10 and -13 gives 0.
        if (p < 0) p += ((-p / l) + 1) * l;
        p %= l;
        return p;
    }
}
