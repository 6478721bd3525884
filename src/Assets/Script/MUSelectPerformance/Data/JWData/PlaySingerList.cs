/*
 * Describes one singer entry with the same owner, costume, type and skill bindings as
 * PlayNPCSingerData, except that singerId is read into the MUChara.ID enum through EnumProperty.
 * It holds a single entry, not a collection.
 */
using UnityEngine;
using UU;
using System.Collections.Generic;

namespace MUSelectPerformanceJWData
{
  public class PlaySingerList : JWData
  {
    private int   _singerOwnerId;
    private int   _singerOwnerRank;
    private string _singerOwnerName;
    private List<int> _costumes;
    private MUSinger.Type _singerType;
    private MUSkillData _skill;
    private MUChara.ID _singerId;

    public int singerOwnerId { get { return _singerOwnerId;} }
    public int singerOwnerRank { get { return _singerOwnerRank; } }
    public string singerOwnerName { get { return _singerOwnerName; } }
    public List<int> costumes { get { return _costumes;} }
    /// <summary>
    /// This is the only property with a setter, so callers can replace the singer type that was
    /// read from data.
    /// </summary>
    public MUSinger.Type singerType { get { return _singerType; } set { _singerType = value; } }
    public MUSkillData skill { get { return _skill; } }
    public MUChara.ID singerId { get { return _singerId; } }

    protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
    {
      proc.Property( "singerOwnerId", ref _singerOwnerId );
      proc.Property( "singerOwnerRank", ref _singerOwnerRank );
      proc.Property( "singerOwnerName", ref _singerOwnerName );
      proc.Property( "costumes", ref _costumes);
      // The type key holds a string, which is mapped to an enum value through the shared
      // MUSinger.Infos.valueDictionary table.
      proc.ValueFromStringProperty("singerType", ref _singerType, MUSinger.Infos.valueDictionary);
      proc.DataProperty("skill", ref _skill, this);
      proc.EnumProperty("singerId", ref _singerId);
    }
  };
}
