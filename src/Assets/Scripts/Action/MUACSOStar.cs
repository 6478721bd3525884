/*
 * Star-shaped action mark: it reports its element type as Action, enlarges itself to 1.5 scale
 * after the base Awake, and takes its sprites unchanged from the inherited attribute lookup.
 */
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOStar : MUACSOMarkWithSA
{
    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.Action; } }

    [SerializeField] protected ParticleSystem _arrowCenter;
    [SerializeField] protected ParticleSystem _arrowUp;
    [SerializeField] protected ParticleSystem _arrowLeft;
    [SerializeField] protected ParticleSystem _arrowRight;

    protected override void Awake()
    {
        base.Awake();

        this.SetLocalScaleXY(1.5f);
    }

    protected override void UpdateSkillAttribute()
    {
        base.UpdateSkillAttribute();
    }
}
