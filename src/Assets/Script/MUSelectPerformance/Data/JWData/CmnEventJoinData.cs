/*
 * Holds one event-join record. Four private fields are filled from same-named keys in
 * PropertyProcess, and callers can only read them through read-only properties. Renaming a key
 * string here changes which incoming value each field receives.
 */
using UnityEngine;
using UU;
using System;

namespace MUSelectPerformanceJWData
{
  [Serializable]
  public class CmnEventJoinData : JWData
  {
    /// <summary>
    /// SerializeField lets Unity serialize these fields even though they are private.
    /// </summary>
    [SerializeField]
    private int     _eventJoinId;
    [SerializeField]
    private int     _userId;
    [SerializeField]
    private int     _eventRenditionId;
    [SerializeField]
    private bool    _isJoin;

    public int      eventJoinId { get { return _eventJoinId; } }
    public int      userId { get { return _userId; } }
    public int      eventRenditionId { get { return _eventRenditionId; } }
    public bool     isJoin      { get { return _isJoin; } }

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
    {
      proc.Property("eventJoinId", ref _eventJoinId);
      proc.Property("userId", ref _userId);
      proc.Property("eventRenditionId", ref _eventRenditionId);
      proc.Property("isJoin", ref _isJoin);
    }
  }
}
