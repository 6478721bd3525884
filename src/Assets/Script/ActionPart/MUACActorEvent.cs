/*
 * Event that carries an actor; assigning a different actor stores it and then calls the
 * overridable UpdateActor hook, which does nothing here.
 */
using UnityEngine;

public class MUACActorEvent : MUACGameEvent
{
    protected MUActor _actor;
    public MUACActorEvent()
    {
    }

    public MUActor actor
    {
        get { return _actor; }
        set
        {
            if (_actor != value)
            {
                _actor = value;
                UpdateActor();
            }
        }
    }

    protected virtual void UpdateActor()
    {
    }
}
