/*
 * Exposes tap, release and flick events, with methods that raise each one and skip the call when
 * no handler is subscribed.
 */
using System;
using UnityEngine;

public class MUGestureEvents
{
    public event Action onTap;
    public event Action onRelease;
    public event Action<Vector2> onFlick;

    public void InvokeTap()
    {
        if (onTap != null) onTap();
    }
    
    public void InvokeRelease()
    {
        if (onRelease != null) onRelease();
    }

    public void InvokeFlick(Vector2 direction)
    {
        if (onFlick != null) onFlick(direction);
    }
}
