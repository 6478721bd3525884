/*
 * Body variant whose physics returns its serialized BonePhysics instead of null.
 */
using MUPuppet;
using UnityEngine;

/// <summary>物理演算を使用する身体</summary>
public class MUPuppetBodyWithPhysics : MUPuppetBody
{
    [SerializeField]
    private BonePhysics _physics;

    public override BonePhysics physics { get { return _physics; } }
}
