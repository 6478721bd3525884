/*
 * Once node is assigned, copies that bone's rotation onto this object on every loop tick, measured
 * relative to the bone's initial rotation.
 */
using UnityEngine;

/// <summary>回転アクセサリ同期用のノード</summary>
public class MUPuppetSyncNode : MonoBehaviour
{
    [SerializeField]
    private string _nodeName;

    public string nodeName { get { return _nodeName; } }

    private Transform _node;

    public Transform node
    {
        get { return _node; }
        set
        {
            // Each assignment stops the previous loop; a null value or an unknown bone name leaves
            // _node unchanged and syncing stopped.
            UULoopHandle.Remove(ref _update);
            MUActor.BoneInfo info;
            if (value != null && MUActor.BoneInfos.instance.TryGetBoneInfo(value.name, out info))
            {
                _node = value;
                // At the rest pose localRotation equals the initial rotation, so the product is
                // identity.
                var initRotation = Quaternion.Inverse(info.initialPrs.rotation);
                _update = UUExtEventDelegator.Loop(this, () => {
                    transform.localRotation = _node.localRotation * initRotation;
                    return true;
                }, true);
            }
        }
    }

    private UULoopHandle _update;
}
