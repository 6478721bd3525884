/*
 * Destroys its own GameObject once the summed MUACScene.deltaTime reaches the serialized wait
 * time. After that the update delegate is swapped for an empty one, so Destroy is called only
 * once.
 */
using System;
using UnityEngine;

public class MUACWaitDestroy : MonoBehaviour
{
    [SerializeField]
    private float _waitTime;
    
    private Action _update;

    private void Start()
    {
        float time = 0;
        _update = () => {
            time += MUACScene.deltaTime;
            if (_waitTime <= time) {
                Destroy(gameObject);
                _update = () => {};
            }
        };
    }

    private void Update()
    {
        _update();
    }
}
