/*
 * Records the isGet flag for one pair of user and repertoire mission ids. All three are private
 * fields marked for Unity serialization, bound to same-named keys and exposed read-only.
 */
using UnityEngine;
using UU;
using System;

namespace MUSelectPerformanceJWData
{
  [Serializable]
  public class UserRepertoireMissionData : JWData
  {
    [SerializeField]
    private int     _userId;
    [SerializeField]
    private int     _repertoireMissionId;
    [SerializeField]
    private bool    _isGet;

    public int      userId {  get { return _userId; } }
    public int      repertoireMissionId { get { return _repertoireMissionId; } }
    public bool     isGet { get { return _isGet; } }

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
    {
      proc.Property("userId", ref _userId);
      proc.Property("repertoireMissionId", ref _repertoireMissionId);
      proc.Property("isGet", ref _isGet);
    }
  }
}
