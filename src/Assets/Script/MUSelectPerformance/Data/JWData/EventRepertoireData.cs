/*
 * Pairs an event rendition id with a repertoire id. Both are private fields marked for Unity
 * serialization, bound to same-named keys in PropertyProcess and exposed read-only.
 */
using UnityEngine;
using UU;
using System;

namespace MUSelectPerformanceJWData
{
  [Serializable]
  public class EventRepertoireData : JWData
  {
    [SerializeField]
    private int   _eventRenditionId;
    [SerializeField]
    private int   _repertoireId;

    public int eventRenditionId { get { return _eventRenditionId; } }
    public int repertoireId     { get { return _repertoireId; } }

    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
      proc.Property("eventRenditionId",   ref _eventRenditionId);
      proc.Property("repertoireId",       ref _repertoireId);
    }
  }
}
