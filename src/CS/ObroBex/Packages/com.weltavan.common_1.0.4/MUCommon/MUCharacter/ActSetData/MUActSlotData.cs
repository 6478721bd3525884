/// <summary>
/// Holds action-related data. MUActSlotData serializes a list of MUActData under the slots key.
/// MUActStatus stores four stat values and picks one by attribute, and MUActStatusData keeps a stat
/// value together with its level and experience.
/// </summary>
public class MUActSlotData : UU.JWData
{
    UU.JWDataList<MUActData> _slots;

    protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
    {
        proc.DataProperty("slots", ref _slots, this);
    }
}
public struct MUActStatus
{
    public int rhythm;
    public int technique;
    public int physical;
    public int charisma;

    public int AtAttr(MUActAttr aa)
    {
        // Yellow maps to technique, Red to physical and Green to charisma, while any other
        // attribute falls to the default case and returns rhythm.
        switch (aa)
        {
            default: return rhythm;
            case MUActAttr.Yellow: return technique;
            case MUActAttr.Red: return physical;
            case MUActAttr.Green: return charisma;
        }
    }
}
public class MUActStatusData : UU.JWData
{
    int _value;
    public int value { get { return _value; } set { _value = value; } }

    int _level;
    public int level { get { return _level; } }
    int _exp;
    public int exp { get { return _exp; } set { _exp = value; } }
    int _nextExp;
    public int nextExp { get { return _nextExp; } set { _nextExp = value; } }

    public void UpdateStatusInfo(int exp_, int maxexp_, int value_, int level_)
    {
        _exp = exp_;
        _nextExp = maxexp_;
        _level = level_;
        _value = value_;
    }

    protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
    {
        // The value field is stored under the key param, not value.
        proc.Property("param", ref _value);
        proc.Property("level", ref _level);
        proc.Property("exp", ref _exp);
        proc.Property("nextExp", ref _nextExp);
    }
}
