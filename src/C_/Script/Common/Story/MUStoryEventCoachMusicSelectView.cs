/*
 * An empty view that adds nothing to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using static UUResources;

public class MUStoryEventCoachMusicSelectView : MUStoryEventCoachViewBase
{
}
