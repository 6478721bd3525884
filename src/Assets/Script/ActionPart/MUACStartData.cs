/*
 * Extends the play start data with stage names, a repertoire mission id, an act status and details
 * on the singer's owner: rank, name, follow state, tops, bottoms and skills. All of these are
 * plain get/set values. The class adds no PropertyProcess override, so only the base class's
 * fields go through the property processor. The charaId constructor presets the inherited
 * performer id, and isFriendSinger compares the inherited singer owner id with the local user.
 */
using System.Collections.Generic;

using UU;

public class MUACStartData : MUPlayStartData
{
    private MUActStatus _actStatus;

    private string _stageDisplayName;
    private string _stageName;
    private int _repertoireMissionId;

    private int _singerOwnerRank;
    private string _singerOwnerName;
    private ulong _singerTops;
    private ulong _singerBottoms;
    private bool _isSingerFollowed;
    private List<MUSkillData> _singerSkills;

    public MUACStartData()
    { }

    /// <summary>
    /// Only the performer is set here; every other field keeps its default until assigned.
    /// </summary>
    public MUACStartData(MUChara.ID charaId)
    {
        _performerId = charaId;
    }

    public string stageDisplayName
    {
        get { return _stageDisplayName; }
        set { _stageDisplayName = value; }
    }

    public string stageName
    {
        get { return _stageName; }
        set { _stageName = value; }
    }

    public int repertoireMissionId
    {
        get { return _repertoireMissionId; }
        set { _repertoireMissionId = value; }
    }

    public MUActStatus actStatus
    {
        get { return _actStatus; }
        set { _actStatus = value; }
    }

    public int singerOwnerRank
    {
        get { return _singerOwnerRank; }
        set { _singerOwnerRank = value; }
    }

    public string singerOwnerName
    {
        get { return _singerOwnerName; }
        set { _singerOwnerName = value; }
    }

    public bool isSingerFollowed
    {
        get { return _isSingerFollowed; }
        set { _isSingerFollowed = value; }
    }

    public ulong singerTops
    {
        get { return _singerTops; }
        set { _singerTops = value; }
    }

    public ulong singerBottoms
    {
        get { return _singerBottoms; }
        set { _singerBottoms = value; }
    }

    public List<MUSkillData> singerSkills
    {
        get { return _singerSkills; }
        set { _singerSkills = value; }
    }

    public bool isFriendSinger
    {
        // True only for a known owner other than the local player, because 0 means no owner. With
        // userId 500, an owner of 0 gives false, 500 gives false and 42 gives true. It reads
        // MUGameManager.instance, so the game manager must exist before this is called.
        get { return _singerOwnerId != 0 && _singerOwnerId != MUGameManager.instance.ownUserData.userId; }
    }
}
