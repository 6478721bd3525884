/*
 * A stage object that exposes a serialized repeat width as read only.
 */
using UnityEngine;

public class MUACSORepeat : MUACStageObject
{
    [SerializeField] float _repeatWidth;
    public float repeatWidth
    {
        get { return _repeatWidth; }
    }
}
