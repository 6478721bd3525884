/*
 * A tab button carrying the event type that the manager switches on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventCoachTabButton : MUUITabButtonBase
{
    public EventType eventtype;
    public enum EventType
    {
        Guerrilla,
        Special
    }
}
