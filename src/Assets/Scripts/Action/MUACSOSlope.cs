/*
 * Lays out a slope as a row of pooled blocks and an edge collider from its origin to (length,
 * height). Init picks a block count and stretch so the blocks fill the slope's diagonal exactly.
 * OnRelease returns the blocks to the cache they came from.
 */
using Weltavan.ActionPart;
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOSlope : MUACStageElement
{
    [SerializeField] GameObject _blocks;

    ElementManager.InstanceCache _instanceCache;
    MUCList<MUACStageElement>.Item[] _blockItems;
    float _length;

    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.Slope; } }
    public override float length { get { return _length; } }

    protected override void OnRelease()
    {
        foreach (var item in _blockItems)
        {
            _instanceCache.instances.Release(item);
        }
        _blockItems = null;

        base.OnRelease();
    }

    public void Init(ElementManager.InstanceCache instanceCache, MUBounds1 bounds, float y, float h, int length)
    {
        this.SetLocalPositionXY(bounds.min, y);
        _instanceCache = instanceCache;

        // The slope length is bounds.size times the length in units.
        var l = _length = bounds.size * length;

        float slopeDistance = Mathf.Sqrt(l * l + h * h);
        var blockDistance = 15.36f;
        // The block count rounds the diagonal to the nearest whole number of 15.36-unit blocks,
        // with at least one: a 30-unit diagonal has 1 full block and 14.64 left over, which is
        // above 7.68, so 2 blocks.
        int blockNum = Mathf.FloorToInt(slopeDistance / blockDistance);
        float lastRemainingDistance = slopeDistance - blockNum * blockDistance;
        if (lastRemainingDistance > blockDistance * 0.5f)
            blockNum += 1;

        if (blockNum == 0)
            blockNum = 1;

        var blockDistancePer = slopeDistance / blockNum;
        // The stretch factor spreads the diagonal evenly over the blocks; 30 over 2 blocks gives
        // 15 each, so w is 15 / 15.36, about 0.977.
        var w = blockDistancePer / blockDistance;

        _blockItems = new MUCList<MUACStageElement>.Item[blockNum];
        for (int i = 0; i < blockNum; i++)
        {
            var item = _instanceCache.instances.SafePop();
            _blockItems[i] = item;

            var block = item.value;
            block.transform.SetParent(_blocks.transform, false);
            // Local spacing 6 times the 2.56 scale is 15.36, and the stretch w makes each step
            // equal blockDistancePer, so the blocks meet end to end.
            block.transform.localPosition = new Vector3(i * 6, 0, 0);
        }

        // Tilts the block row along the slope in degrees, e.g. h equal to l gives 45.
        _blocks.SetLocalEulerAngleZ(Mathf.Atan2(h, l) * 180 / Mathf.PI);
        _blocks.transform.localScale = new Vector3(2.56f * w, 2.56f, 2.56f);

        EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D>();
        edgeCollider.points = new[]
        {
            Vector2.zero, new Vector2(l, h)
        };
    }
}
