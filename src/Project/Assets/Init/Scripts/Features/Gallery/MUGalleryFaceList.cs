/*
 * Looks up face skin names per actor from an inspector-set list. It returns a fresh list, so
 * callers can change the result without touching the serialized entries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギャラリーのアイドルの表情 (Spine のスキン名) の一覧. アイドルごとにシーンで持つ.
/// </summary>
public class MUGalleryFaceList : MonoBehaviour
{
    [System.Serializable]
    public class ActorFaces
    {
        public int actorId;
        public List<string> faces = new List<string>();
    }

    [SerializeField] List<ActorFaces> _actorFaces = new List<ActorFaces>();

    /// <summary>
    /// アイドルの表情一覧
    /// </summary>
    public List<string> GetActorFaceList(int actorId, string resourceId)
    {
        var list = new List<string>();
        // Every entry with a matching actorId contributes, so duplicate entries for one actor are
        // joined in list order. An unknown actorId gives an empty list.
        foreach (var a in _actorFaces)
        {
            if (a.actorId == actorId)
            {
                list.AddRange(a.faces);
            }
        }
        return list;
    }
}
