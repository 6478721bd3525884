/*
 * Reports an accessory's physics roots as a single joint with no bone. The inner root is added
 * before the outer one, and an unassigned root is skipped, so the node list may be empty. Each
 * read of jointInfos builds new lists.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MUPuppetAccessory : MUPuppetAccessoryBase
{
	[SerializeField]
	protected GameObject _outerPhysics;
	public GameObject outerPhysics { get { return _outerPhysics; } }
	[SerializeField]
	protected GameObject _innerPhysics;
	public GameObject innerPhysics { get { return _innerPhysics; } }

	public override List<MUPuppet.BonePhysics.JointInfo> jointInfos
	{
		get
		{
			List<MUPuppet.BonePhysics.BonesNodeInfo> nodeInfos = new List<MUPuppet.BonePhysics.BonesNodeInfo>();
			if (_innerPhysics!=null)
			{
				nodeInfos.Add(new MUPuppet.BonePhysics.BonesNodeInfo(MUPuppet.PhysicsType.Inner, _innerPhysics.transform));
			}
			if (_outerPhysics!=null)
			{
				nodeInfos.Add(new MUPuppet.BonePhysics.BonesNodeInfo(MUPuppet.PhysicsType.Outer, _outerPhysics.transform));
			}
			return new List<MUPuppet.BonePhysics.JointInfo>()
			{
				new MUPuppet.BonePhysics.JointInfo(null, nodeInfos)
			};
		}
	}
}
