/*
 * Holds a user's standing in an event rendition: user, rendition and join ids plus points and
 * ranking. The fields are private but marked for Unity serialization; they are bound to same-named
 * keys in PropertyProcess and are read-only to callers.
 */
using UnityEngine;
using UU;
using System;

namespace MUSelectPerformanceJWData
{
  [Serializable]
  public class UserEventRenditionData : JWData
  {
    [SerializeField]
    private int   _userId;
    [SerializeField]
    private int   _eventRenditionId;
    [SerializeField]
    private int   _eventJoinId;
    [SerializeField]
    private int   _point;
    [SerializeField]
    private int   _ranking;

    public int userId { get { return _userId;} }
    public int eventRenditionId { get { return _eventRenditionId; } }
    public int eventJoinId { get { return _eventJoinId; } }
    public int point { get { return _point; } }
    public int ranking { get { return _ranking; } }

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
    {
      proc.Property("userId", ref _userId);
      proc.Property("eventRenditionId", ref _eventRenditionId);
      proc.Property("eventJoinId", ref _eventJoinId);
      proc.Property("point", ref _point);
      proc.Property("ranking", ref _ranking);
    }
  };
}
