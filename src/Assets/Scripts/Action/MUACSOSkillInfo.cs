/*
 * Shows a floating skill label with a duplicate effect text that uses an additive particle shader.
 * The object starts hidden. Play shows it, runs its movement and fade animations on the scene time
 * object, then hides it and calls the completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUACSOSkillInfo : MUACStageObject
{
    [SerializeField] Text _info;
    [SerializeField] Text _infoFx;

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
        _infoFx.material.shader = MUShader.MobileParticlesAdditive;
    }

    public void Play(string text, Color color, Vector3 startPosition, Action completion)
    {
        gameObject.SetActive(true);

        // Alpha starts at zero so the text fades in instead of popping.
        color.a = 0;

        _info.text = text;
        _info.color = color;

        _infoFx.text = text;
        _infoFx.color = color;

        startPosition.z = 0;
        // The text rises from 60 units above the start point to 200 above and 40 to the left, and
        // grows from scale 0.5 to 2.5.
        Vector3 sp = startPosition + new Vector3(0, 60, 0);
        Vector3 ep = startPosition + new Vector3(-40, 200, 0);

        this.FixedLoop(UUUpdates.New(new List<UUUpdate>{

            UUAnimation.NewEaseOut(1f, delegate(float d) {
                transform.position = Vector3.Lerp(sp, ep, d);
                transform.SetLocalScaleXY(0.5f + d * 2);
            }),

            UUUpdateQueues.New(new List<UUUpdate>{
                UUAnimation.NewLinear(0.3f, delegate(float d) {
                    _info.SetAlpha(d);
                    _infoFx.SetAlpha(d);
                }),
                UUUpdateWait.New(0.4f),
                UUAnimation.NewLinear(0.3f, delegate(float d) {
                    _info.SetAlpha(1f - d);
                    _infoFx.SetAlpha(1f - d);
                })
            })

        }, delegate(bool finished) {
            gameObject.SetActive(false);
            completion();
        }), MUACScene.timeObject);
    }
}
