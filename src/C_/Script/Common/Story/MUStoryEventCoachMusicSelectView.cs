using UnityEngine;
using UnityEngine.UI;
using UUResources;

public class MUStoryEventCoachMusicSelectView : MUStoryEventCoachViewBase
{
}
