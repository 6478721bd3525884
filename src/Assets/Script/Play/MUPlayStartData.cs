/*
 * Describes the setup of a play before it starts: repertoire, difficulty, singer type, singer
 * owner and id, performer, event rendition and an announce voice id. PropertyProcess binds each of
 * these to a named property. The fields are protected so subclasses such as MUACStartData can
 * preset or read them directly. SetDummy fills most fields with sample values.
 */
using System;

using UU;

public class MUPlayStartData : JWData
{
    protected int _repertoireId;
    protected MUStageDifficulty.Type _difficulty;
    protected MUSinger.Type _singerType;
    /// <summary>
    /// MUACStartData.isFriendSinger treats an owner id of 0 as no owner.
    /// </summary>
    protected int _singerOwnerId;
    protected int _singerId;
    protected MUChara.ID _performerId;
    protected int _eventRenditionId;
    protected string _announceVoiceId;  // ミッション関係のキーワードボイス

    public MUPlayStartData()
    {
    }

    public int repertoireId
    {
        get { return _repertoireId; }
        set { _repertoireId = value; }
    }

    public MUStageDifficulty.Type difficulty
    {
        get { return _difficulty; }
        set { _difficulty = value; }
    }

    public MUSinger.Type singerType
    {
        get { return _singerType; }
        set { _singerType = value; }
    }

    public int singerId
    {
        get { return _singerId; }
        set { _singerId = value; }
    }

    public int singerOwnerId
    {
        get { return _singerOwnerId; }
        set { _singerOwnerId = value; }
    }

    public MUChara.ID performerId
    {
        get { return _performerId; }
        set { _performerId = value; }
    }

    public int eventRenditionId
    {
        get { return _eventRenditionId; }
        set { _eventRenditionId = value; }
    }

    public string announceVoiceId
    {
        get { return _announceVoiceId; }
        set { _announceVoiceId = value; }
    }

    /// <summary>
    /// Key names match the field names. The ints default to 0 and the announce voice id to
    /// string.Empty, while difficulty and singer type are converted through their Infos value
    /// dictionaries.
    /// </summary>
    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
        proc.Property("repertoireId", ref _repertoireId, 0);
        proc.ValueFromStringProperty("difficulty", ref _difficulty, MUStageDifficulty.Infos.valueDictionary);
        proc.ValueFromStringProperty("singerType", ref _singerType, MUSinger.Infos.valueDictionary);
        proc.Property("singerOwnerId", ref _singerOwnerId, 0);
        proc.Property("singerId", ref _singerId, 0);
        proc.EnumProperty("performerId", ref _performerId);
        proc.Property("eventRenditionId", ref _eventRenditionId, 0);
        proc.Property("announceVoiceId", ref _announceVoiceId, string.Empty);
    }

    /// <summary>
    /// _announceVoiceId is left untouched, so it keeps whatever value it had. The singer type is
    /// Other with a nonzero owner id, which makes isFriendSinger true in MUACStartData unless that
    /// id matches the local user.
    /// </summary>
    public virtual void SetDummy()
    {
        _repertoireId = 30;
        _difficulty = MUStageDifficulty.Type.Normal;
        _singerType = MUSinger.Type.Other;
        _singerOwnerId = 32499999;
        _singerId = 1;
        _performerId = MUChara.ID.Yura;
        _eventRenditionId = 0;
    }

}
