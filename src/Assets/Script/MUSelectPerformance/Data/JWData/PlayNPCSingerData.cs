/*
 * Describes one NPC singer. Owner details and costume ids are bound by key, the singer type is
 * converted from a string through MUSinger.Infos.valueDictionary, and the skill is bound as nested
 * MUSkillData with this object as parent.
 */
using UnityEngine;
using UU;
using System.Collections.Generic;

namespace MUSelectPerformanceJWData
{
  public class PlayNPCSingerData : JWData
  {
    private int   _singerOwnerId;
    private int   _singerOwnerRank;
    /// <summary>
    /// Unlike in PlaySingerList, the singer id here stays a plain string rather than being read as
    /// an MUChara.ID enum.
    /// </summary>
    private string _singerId;
    private string _singerOwnerName;
    private List<int> _costumes;
    private MUSinger.Type _singerType;
    private MUSkillData _skill;

    public int          singerOwnerId { get { return _singerOwnerId;} }
    public int          singerOwnerRank { get { return _singerOwnerRank; } }
    public string       singerId { get { return _singerId; } }
    public string       singerOwnerName { get { return _singerOwnerName; } }
    public MUSinger.Type singerType { get { return _singerType; } }
    public MUSkillData skill { get { return _skill; } }
    public List<int>    costumes { get { return _costumes;} }

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
    {
      proc.Property("singerOwnerId", ref _singerOwnerId );
      proc.Property("singerOwnerRank", ref _singerOwnerRank );
      proc.Property("singerId", ref _singerId );
      proc.Property("singerOwnerName", ref _singerOwnerName );
      // costumes is bound directly as a list of ints, not as nested data objects.
      proc.Property("costumes", ref _costumes);
      proc.ValueFromStringProperty("singerType", ref _singerType, MUSinger.Infos.valueDictionary);
      proc.DataProperty("skill", ref _skill, this);
    }
  };
}
