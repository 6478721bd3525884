/*
 * Builds a stamp-press effect as one queued update sequence. After an optional delay, the stamp
 * spirals inward while it shrinks and fades in. It then triggers a sound, a particle prefab and a
 * copy that swells and fades. The closures share the reparented stamp, its base position, the
 * random angles and the blast image, which is assigned by one step and read by the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;

/// <summary>
/// 共通アニメーション.
/// </summary>
public static class MUAnimation {
    /// <summary>
    /// スタンプを押すアニメーションを生成する.
    /// </summary>
    /// <param name="achievedImage">スタンプ画像.</param>
    /// <param name="fxClash">押下時のエフェクト.</param>
    /// <param name="seClash">押下時のSE.</param>
    /// <param name="delay">開始までの待ち時間.</param>
    /// <param name="achievedBaseImage">下地画像.</param>
    public static UUUpdate GetStamp(Image achievedImage, GameObject fxClash, AudioClip seClash, float delay = 0f, Image achievedBaseImage = null) {
        Transform originalParent = achievedImage.transform.parent;
        achievedImage.transform.SetParent(achievedImage.canvas.transform);
        Vector3 basePosition = achievedImage.transform.localPosition;
        achievedImage.gameObject.SetActive(true);
        UUUIExt.SetAlpha(achievedImage, 0f);
        if (achievedBaseImage != null) {
            achievedBaseImage.gameObject.SetActive(true);
            UUUIExt.SetAlpha(achievedBaseImage, 0f);
        }
        float endAngle = achievedImage.transform.localEulerAngles.z;
        // The stamp spins at least 360 degrees down to its resting angle. For example, with
        // endAngle 0 and a random 100, it turns from 820 to 0 over 0.6 seconds.
        float startAngle = endAngle + Random.Range(-360f, 360f) + 720f;
        float rotateStart = Random.Range(-180f, 180f);
        Image blast = null;

        return UUUpdateQueues.New(new List<UUUpdate> {
            UUUpdateWait.New(delay, null),
            UUUpdates.New(new List<UUUpdate> {
                UUAnimation.NewEaseIn(0.6f, (float d) => {
                    UUExt.SetLocalScaleXYZ(achievedImage.transform, Mathf.Lerp(3f, 1f, d));
                    UUExt.SetLocalEulerAngleZ(achievedImage.transform, Mathf.Lerp(startAngle, endAngle, d));
                    float rad = MathExt.ToRad(Mathf.Lerp(rotateStart, 360f, d));
                    float radius = Mathf.Lerp(200f, 0f, d);
                    // The radius shrinks from 200 to 0 while the angle moves from rotateStart to
                    // 360, so the stamp spirals onto basePosition.
                    achievedImage.transform.localPosition = new Vector3(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad), 0f) + basePosition;
                    if (achievedBaseImage != null) {
                        UUUIExt.SetAlpha(achievedBaseImage, d);
                    }
                }, null),
                UUAnimation.NewLinear(0.3f, (float d) => {
                    UUUIExt.SetAlpha(achievedImage, d);
                }, null)
            }, (bool finished) => {
                MUGameManager.instance.PlaySEOneShot(seClash, 1f);
                GameObject fx = Object.Instantiate(fxClash, achievedImage.transform, false) as GameObject;
                UUExt.SetLayerToAll(fx, achievedImage.gameObject.layer);
                UUExt.SetLocalPositionZ(fx.transform, -10f);
                // blast must be set here because the next step reads it. It scales from 1 to 2 and
                // fades out before it is destroyed.
                blast = UUExt.AddChild<Image>(achievedImage.transform.parent, achievedImage.gameObject);
                // The effect object is removed after 5 seconds, apart from the sequence's own
                // timing.
                UUExtEventDelegator.DelayActionWithSeconds(MUGameManager.instance, () => {
                    Object.Destroy(fx);
                }, 5f);
            }),
            UUAnimation.NewEaseOut(0.5f, (float d) => {
                UUExt.SetLocalScaleXYZ(blast.transform, Mathf.Lerp(1f, 2f, d));
                UUUIExt.SetAlpha(blast, 1f - d);
            }, (bool finished) => {
                achievedImage.transform.SetParent(originalParent);
                Object.Destroy(blast.gameObject);
            })
        }, null);
    }
}
