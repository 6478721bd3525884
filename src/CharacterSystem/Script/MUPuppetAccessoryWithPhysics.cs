/*
 * Accessory that returns its serialized BonePhysics; jointInfos builds a new list on each call,
 * with one JointInfo per PhysicsInfo pairing its joint node and bone node.
 */
using System.Collections.Generic;
using UnityEngine;
using MUPuppet;

/// <summary>物理演算を使用するアクセサリ</summary>
public class MUPuppetAccessoryWithPhysics : MUPuppetAccessoryBase
{
    [SerializeField]
    private BonePhysics _physics;

    public override BonePhysics physics { get { return _physics; } }

    public override List<BonePhysics.JointInfo> jointInfos
    {
        get
        {
            var result = new List<BonePhysics.JointInfo>();
            foreach (var it in _physics.infos) { result.Add(new BonePhysics.JointInfo(it.jointNode, it.bonesNodeInfo)); }
            return result;
        }
    }
}
