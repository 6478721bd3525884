/*
 * Picks the mark and timing sprites from two serialized arrays by the numeric value of the action
 * attribute, and swaps both whenever actAttr is assigned; actionMode is only stored.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOMarkWithSA : MUACSOMark
{
    [SerializeField] protected Sprite[] _spriteMarkList;
    [SerializeField] protected Sprite[] _spriteTimingList;

    protected MUActAttr _actAttr;
    MUACSOMark.ActionMode _actionMode;

    public override MUActAttr actAttr
    {
        get { return _actAttr; }
        set
        {
            _actAttr = value;

            UpdateSkillAttribute();
        }
    }
    public override MUACSOMark.ActionMode actionMode
    {
        get { return _actionMode; }
        set { _actionMode = value; }
    }

    protected virtual void UpdateSkillAttribute()
    {
        // Both sprite arrays need an entry at this index, or the lookup throws.
        int value = (int)_actAttr;

        _mark.sprite = _spriteMarkList[value];
        _timing.sprite = _spriteTimingList[value];
    }
}
