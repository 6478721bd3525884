/*
 * An empty view that adds nothing to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventCoachTopView : MUStoryEventCoachViewBase
{
}
