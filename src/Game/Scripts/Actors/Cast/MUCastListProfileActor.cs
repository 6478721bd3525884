/*
 * Treats a press that is released within half a second and whose release point raycasts onto a
 * collider as a tap. On a tap it plays one of three motions at random and calls the optional voice
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
public class MUCastListTouchActor : MUTouchActor
{

    float _lastTimeClick;
    List<MUActor.MotionID> _motionList;

    public Action _voice;

    float _pointerDown;


    void Start()
    {
        _motionList = new List<MUActor.MotionID>();
        _motionList.Add(MUActor.MotionID.Bow);
        _motionList.Add(MUActor.MotionID.Congratulation);
        _motionList.Add(MUActor.MotionID.WaveHands);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        Ray ray = _camera.ScreenPointToRay(eventData.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // _pointerDown holds the deadline set on press, so holding longer than 0.5 seconds
            // does not count as a tap.
            if (Time.time < _pointerDown)
            {
                // The int Range excludes its upper bound, so each of the three motions can be
                // chosen.
                MUActor.MotionID selectMotion = _motionList[UnityEngine.Random.Range(0, _motionList.Count)];

                _controller.PlayOneShot(selectMotion, 1.0f, 0.0f, -0.1f, 0);

                if (_voice != null)
                    _voice();
            }
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        _pointerDown = Time.time + 0.5f;
    }
}
