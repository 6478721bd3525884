/*
 * Raises onEvent once, after the serialized wait time (counted in MUACScene.deltaTime) has passed
 * since Start. After that Update runs an empty delegate, so handlers added later never fire.
 */
using System;
using UnityEngine;

public class MUACWaitEvent : MonoBehaviour
{
    [SerializeField]
    private float _waitTime;

    public event Action onEvent;

    private Action _update;

    private void Start()
    {
        float time = 0;
        _update = () => {
            time += MUACScene.deltaTime;
            if (_waitTime <= time) {
                if (onEvent != null) onEvent();
                _update = () => {};
            }
        };
    }

    private void Update()
    {
        _update();
    }
}
