/*
 * A rhythm mark that reports the Rhythm element type and is scaled up to 1.2 on Awake.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSORhythm : MUACSOMark
{
    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.Rhythm; } }

    protected override void Awake()
    {
        base.Awake();
        this.SetLocalScaleXY(1.2f);
    }
}
