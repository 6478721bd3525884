/*
 * Component exposing a character hand's skinned mesh renderer, set through serialization.
 */
using UnityEngine;

/// <summary>各キャラクター毎に存在する手</summary>
public class MUPuppetHand : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer _skinnedMeshRenderer;

    public SkinnedMeshRenderer skinnedMeshRenderer { get{ return _skinnedMeshRenderer; } }
}
