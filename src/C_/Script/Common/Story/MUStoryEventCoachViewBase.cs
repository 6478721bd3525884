/*
 * The base class for the event coach views, with an overridable InitView that does nothing.
 */
using UnityEngine;

public class MUStoryEventCoachViewBase : MonoBehaviour
{
    public virtual void InitView()
    {
    }
}
