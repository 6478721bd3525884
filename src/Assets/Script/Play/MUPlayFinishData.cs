/*
 * Holds the context of a finished play: repertoire, difficulty, singer type and character,
 * performer, event rendition and the prettyPrint value. PropertyProcess binds each of these to a
 * named property. Unlike the start data, the singer is a character enum rather than an int id, and
 * there is no singer owner id. SetDummy fills every field with fixed sample values.
 */
using UU;

public class MUPlayFinishData : JWData
{
    private int _repertoireId;
    private MUStageDifficulty.Type _difficulty;
    private MUSinger.Type _singerType;
    private MUChara.ID _singerId;
    private MUChara.ID _performerId;
    private int _eventRenditionId;
    private int _prettyPrint;     // 16)パフェ虹の有無

    public MUPlayFinishData()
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

    public MUChara.ID singerId
    {
        get { return _singerId; }
        set { _singerId = value; }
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

    public int prettyPrint
    {
        get { return _prettyPrint; }
        set { _prettyPrint = value; }
    }

    /// <summary>
    /// Each field is bound to a key with the same name. Difficulty and singer type are converted
    /// through the string-to-value dictionaries of their Infos classes, and the character ids
    /// through enum handling. The ints default to 0.
    /// </summary>
    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
        proc.Property("repertoireId", ref _repertoireId, 0);
        proc.ValueFromStringProperty("difficulty", ref _difficulty, MUStageDifficulty.Infos.valueDictionary);
        proc.ValueFromStringProperty("singerType", ref _singerType, MUSinger.Infos.valueDictionary);
        proc.EnumProperty("singerId", ref _singerId);
        proc.EnumProperty("performerId", ref _performerId);
        proc.Property("eventRenditionId", ref _eventRenditionId, 0);
        proc.Property("prettyPrint", ref _prettyPrint, 0);
    }


    /// <summary>
    /// Virtual so a subclass can extend the sample. It assigns all seven fields, so calling it
    /// replaces any values read earlier.
    /// </summary>
    public virtual void SetDummy()
    {
        _repertoireId = 30;
        _difficulty = MUStageDifficulty.Type.Normal;
        _singerType = MUSinger.Type.MySelf;
        _singerId = MUChara.ID.Momo;
        _performerId = MUChara.ID.Yura;
        _eventRenditionId = 0;
        _prettyPrint = 1;
    }
}
