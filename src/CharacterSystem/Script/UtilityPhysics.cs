/*
 * Physics setup for a part: each PhysicsInfo pairs a start node carrying a ConfigurableJoint with
 * a bone node the simulation drives, and reads the joint node from that joint's connected body.
 * JointInfo groups a joint node with its bone nodes so they can be destroyed together.
 * PhysicsInfo.Update recreates a missing bone node as a child of the given owner.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MUPuppet
{
    /// <summary>物理演算を使用するノード被件のクラス</summary>
    [Serializable]
    public class BonePhysics
    {
        [SerializeField]
        private List<PhysicsInfo> _infos;

        public List<PhysicsInfo> infos { get { return _infos; } }

        /// <summary>揺れを表現するための骨ノードの情報</summary>
        [Serializable]
        public struct BonesNodeInfo
        {
            public PhysicsType type;
            public Transform node;

            public BonesNodeInfo(PhysicsType type, Transform node)
            {
                this.type = type;
                this.node = node;
            }
        }

        /// <summary>揺れの妨げたり、連動するノードの情報</summary>
        public struct JointInfo
        {
            public readonly Transform jointNode;
            public readonly List<BonesNodeInfo> bonesNodeInfos;

            public JointInfo(Transform jointNode, BonesNodeInfo bonesNodeInfo)
            {
                this.jointNode = jointNode;
                // Wraps the single bone in a new list.
                bonesNodeInfos = new List<BonesNodeInfo>{ bonesNodeInfo };
            }

            public JointInfo(Transform jointNode, List<BonesNodeInfo> bonesNodeInfos)
            {
                this.jointNode = jointNode;
                // Keeps the caller's list instance rather than copying it.
                this.bonesNodeInfos = bonesNodeInfos;
            }

            public void Remove()
            {
                // DestroyImmediate also works in edit mode; every bone node must be non-null,
                // while a null joint node is skipped.
                foreach (var it in bonesNodeInfos) { GameObject.DestroyImmediate(it.node.gameObject); }
                if (jointNode != null) { GameObject.DestroyImmediate(jointNode.gameObject); }
            }
        }

        /// <summary>動きに影響を及ぼすノードに自動でくっつける物理演算用ノードの情報</summary>
        [Serializable]
        public class PhysicsInfo
        {
            [SerializeField]
            private Transform _startNode;

            /// <summary>
            /// Starts as type Inner with no node; Update creates the node when it is missing.
            /// </summary>
            [SerializeField]
            private BonesNodeInfo _bonesNodeInfo = new BonesNodeInfo { type = PhysicsType.Inner };

            /// <summary>ConfigurableJoint 設定のあるノード</summary>
            public Transform startNode { get { return _startNode; } set { _startNode = value; } }

            /// <summary>物理演算を行い、startNode に作用を及ぼすノード</summary>
            public BonesNodeInfo bonesNodeInfo  { get { return _bonesNodeInfo; } set { _bonesNodeInfo = value; } }

            /// <summary>startNode の影響を受けるノード</summary>
            public Transform jointNode
            {
                get
                {
                    // _startNode must be set; the result is null when it has no ConfigurableJoint
                    // or the joint has no connected body.
                    var ch = _startNode.GetComponent<ConfigurableJoint>();
                    return ch != null && ch.connectedBody ? ch.connectedBody.transform : null;
                }
            }

            public void Update(Transform ownerNode)
            {
                // 物理演算用ノード情報を自動修復
                if (_bonesNodeInfo.node == null) { _bonesNodeInfo.node = ownerNode.AddChildWithName("phys_" + jointNode.name).transform; }
            }
        }
    }
}
