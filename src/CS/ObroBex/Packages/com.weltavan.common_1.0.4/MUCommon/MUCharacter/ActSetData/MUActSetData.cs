/*
 * Defines serializable action data. MUActData holds a name, an attribute, and air and ground
 * motion ids, and MUActSetData groups three of them as left, up and right. Both classes map their
 * fields to named keys in PropertyProcess for the JWData processor, and the set nests each child
 * through DataProperty. SetDefault fills in built-in motion ids for any slot that is missing
 * either motion, and def is a shared instance built that way.
 */
using System;

[Serializable]
public class MUActData : UU.JWData
{
    string _name;
    MUActAttr _attribute;
    public string name { get { return _name; } set { _name = value; } }
    public MUActAttr attribute { get { return _attribute; } set { _attribute = value; } }

    [UnityEngine.SerializeField]
    string _motionAir;
    [UnityEngine.SerializeField]
    string _motionGround;
    public string motionAir { get { return _motionAir; } set { _motionAir = value; } }
    public string motionGround { get { return _motionGround; } set { _motionGround = value; } }

    /// <summary>
    /// Unlike the motion fields, name and attribute lack SerializeField, so Unity serialization
    /// skips them, but this processor still reads and writes them by key.
    /// </summary>
    protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
    {
        proc.Property("name", ref _name);
        proc.EnumProperty("attribute", ref _attribute);
        proc.Property("motionAir", ref _motionAir);
        proc.Property("motionGround", ref _motionGround);
    }
}

[Serializable]
public class MUActSetData : UU.JWData
{
    [UnityEngine.SerializeField]
    MUActData _left = new MUActData();
    [UnityEngine.SerializeField]
    MUActData _up = new MUActData();
    [UnityEngine.SerializeField]
    MUActData _right = new MUActData();

    /// <summary>
    /// A static readonly shared instance; everyone holding def shares the same mutable child
    /// objects.
    /// </summary>
    public static readonly MUActSetData def = GetDefault();

    public static MUActSetData GetDefault()
    {
        var me = new MUActSetData();
        me.SetDefault();
        return me;
    }

    public void SetDefault()
    {
        // A slot is reset only when one of its two motions is null or empty, and then both are
        // overwritten, which replaces a motion that was already set.
        if (_left.motionAir.IsNullOrEmpty() || _left.motionGround.IsNullOrEmpty())
        {
            _left.motionGround = "act_00000290";            // 試行モーション（奥）
            _left.motionAir = "act_00000291";               // 試行モーション  (手前）
        }
        if (_up.motionAir.IsNullOrEmpty() || _up.motionGround.IsNullOrEmpty())
        {
            _up.motionGround = "act_00000350";              // 1枚目用モーション（奥）
            _up.motionAir = "act_00000351";                 // 1枚目用モーション  (手前）
        }
        if (_right.motionAir.IsNullOrEmpty() || _right.motionGround.IsNullOrEmpty())
        {
            _right.motionGround = "act_00000370";           // 2枚目用モーション（奥）
            _right.motionAir = "act_00000370";              // 2枚目用モーション  (手前）
        }
    }

    public MUActData left { get { return _left; } }
    public MUActData up { get { return _up; } }
    public MUActData right { get { return _right; } }

    protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
    {
        proc.DataProperty("left", ref _left, this);
        proc.DataProperty("up", ref _up, this);
        proc.DataProperty("right", ref _right, this);
    }
}
