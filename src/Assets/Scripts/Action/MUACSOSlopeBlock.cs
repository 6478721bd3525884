/*
 * An element that reports the SlopeBlock type and is used as a pooled piece of a slope.
 */
using Weltavan.ActionPart;
using Weltavan.ActionPart.Stage;
using UnityEngine;

public class MUACSOSlopeBlock : MUACStageElement
{
    public override Weltavan.ActionPart.Stage.ElementType elementType { get { return Weltavan.ActionPart.Stage.ElementType.SlopeBlock; } }
}
