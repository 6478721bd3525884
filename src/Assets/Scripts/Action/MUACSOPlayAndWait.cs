/*
 * Plays a UnityEvent, then counts scene time each fixed step and calls the completion once
 * _waitTime has passed.
 */
using System;
using UnityEngine;

public class MUACSOPlayAndWait : UUMonoBehaviour
{
    [SerializeField] float _waitTime;
    [SerializeField] UnityEngine.Events.UnityEvent _playEvent;
    UULoopHandle _update;

    public void Play(Action completion)
    {
        // Calling Play again cancels the pending wait, so the earlier completion never fires.
        if (_update != null)
        {
            UULoopHandle.Remove(ref _update);
        }
        _playEvent.Invoke();

        float time = 0;
        _update = this.FixedLoop(delegate {
            time += MUACScene.deltaTime;
            if (time >= _waitTime)
            {
                if (completion != null)
                    completion();

                return false;
            }
            return true;
        });
    }
}
