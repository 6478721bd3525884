/*
 * Moves the main camera rig. Init stores a base pose, and each Track call places the rig around a
 * point, blending from that base pose at zoom 0 to a closer, target-facing pose at zoom 1, rotated
 * by turn. PlayAnimation eases zoom and turn along Hermite curves, and later Track calls use the
 * new values. The spiral animations skip Track and write the transform directly, blending angles
 * and radius around a target. onUpdateOffset fires before Track reads zoom and turn, and
 * onChangePosition reports the transform after each move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UU;

/// <summary>
/// メインカメラのクラスです。
/// MainCameraGameObjectにアタッチします。
/// </summary>
public class MUACMainCamera : MonoBehaviour
{
    [SerializeField]
    Skybox _skybox;
    [SerializeField]
    Camera _backgroundCamera;
    [SerializeField]
    Camera _camera;
    [SerializeField]
    Camera _fxCamera;
    [SerializeField]
    Camera _closeUpCamera;

    /// <summary>
    /// Set by Init and read by Track, so Init must run before Track. Its position is the offset
    /// from the tracked point, and its rotation is the orientation used at zoom 0.
    /// </summary>
    PR _basePR;
    float _zoom;
    float _turn;
    /// <summary>
    /// Each frame stores the HermiteV results here. A later PlayAnimation passes them as the start
    /// tangent of its curves, so an interrupted animation carries on from its current state.
    /// </summary>
    float _zoomVigor;
    float _turnVigor;
    UUUpdate _update;

    public Skybox skybox
    {
        get
        {
            return _skybox;
        }
    }

    public Camera backgroundCamera
    {
        get
        {
            return _backgroundCamera;
        }
    }

    public Camera fxCamera
    {
        get
        {
            return _fxCamera;
        }
    }

    public Camera camera
    {
        get
        {
            return _camera;
        }
    }

    public Camera closeUpCamera
    {
        get
        {
            return _closeUpCamera;
        }
    }

    public float zoom
    {
        get
        {
            return _zoom;
        }

        set
        {
            _zoom = value;
        }
    }

    public float turn
    {
        get
        {
            return _turn;
        }

        set
        {
            _turn = value;
        }
    }

    public float fieldOfView
    {
        get
        {
            return _camera.fieldOfView;
        }

        set
        {
            // The value is first passed through MUGameManager.GetFieldOfView. It is then applied
            // to the main and background cameras only, which keeps those two matched.
            value = MUGameManager.instance.GetFieldOfView(value);

            _camera.fieldOfView = value;
            _backgroundCamera.fieldOfView = value;
        }
    }

    public event Action onUpdateOffset;
    public event Action<Transform> onChangePosition;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(PR basePR_)
    {
        _basePR = basePR_;

        // PRをセットする
        transform.localPosition = _basePR.position;
        transform.rotation = _basePR.rotation;
    }

    /// <summary>
    /// 追跡
    /// </summary>
    public void Track(Vector3 position, Vector3 target)
    {
        // This runs first, so subscribers can change zoom and turn before they are clamped and
        // used below.
        if (onUpdateOffset != null)
        {
            onUpdateOffset();
        }

        _zoom = Mathf.Clamp01(_zoom);
        // The yaw of -turn is blended from identity by zoom. So turn has no effect at zoom 0 and
        // full effect at zoom 1.
        _turn = Mathf.Clamp(_turn, -60.0f, 20.0f);

        Quaternion rotation = Quaternion.AngleAxis(-_turn, Vector3.up);
        rotation = Quaternion.Lerp(Quaternion.identity, rotation, _zoom);

        Vector3 worldPosition = transform.localPosition;

        Vector3 relativePosition = rotation * _basePR.position;
        float distance = relativePosition.magnitude;

        relativePosition.Normalize();
        // The distance shrinks linearly toward 10 as zoom rises. For example, a base offset of
        // length 30 at zoom 0.5 gives 10 + 20 * 0.5 = 20 units from the point.
        Vector3 desiredPosition = position + relativePosition * (10.0f + (distance - 10.0f) * (1.0f - _zoom));
        // The desired height is raised by the zoom fraction of the gap between the target and the
        // camera's current height.
        desiredPosition.y += (target.y - worldPosition.y) * _zoom;

        // X and Z snap straight to the desired spot, while Y eases. The rig drops at 10 times
        // deltaTime of the gap and rises at 3 times. For example, a gap of -2 with deltaTime 0.02
        // moves the rig down 0.4.
        worldPosition.x = desiredPosition.x;
        worldPosition.z = desiredPosition.z;

        float height = desiredPosition.y - worldPosition.y;
        if (height < 0.0f)
        {
            worldPosition.y += height * MUACScene.deltaTime * 10.0f;
        }
        else
        {
            worldPosition.y += height * MUACScene.deltaTime * 3.0f;
        }

        Quaternion trackRotation = Quaternion.LookRotation(target - worldPosition, Vector3.up);

        transform.localPosition = worldPosition;
        transform.rotation = Quaternion.Lerp(_basePR.rotation, trackRotation, _zoom);

        // The background camera's local height is set opposite to the rig's height, scaled by 0.9.
        _backgroundCamera.transform.localPosition = new Vector3(0.0f, -worldPosition.y * 0.9f, 0.0f);

        if (onChangePosition != null)
        {
            onChangePosition(transform);
        }
    }

    /// <summary>
    /// アニメーションさせる
    /// </summary>
    public void PlayAnimation(float duration, float zoomTarget, float turnTarget, Action<bool> completion = null)
    {
        // The running animation is stopped so that only one animation writes zoom and turn. The
        // start values are captured afterwards, from wherever it left them.
        UUUpdate.Stop(_update);

        float sourceZoom = _zoom;
        float sourceTurn = _turn;
        float sourceZoomVigor = _zoomVigor;
        float sourceTurnVigor = _turnVigor;

        float t = 0.0f;
        bool loop = true;
        _update = UUUpdateAction.New((float dt) =>
        {
            t += dt;

            // With a duration of 0, the first positive step gives f at or above 1. The animation
            // then ends on that step at the targets.
            float f = t / duration;
            if (f >= 1.0f)
            {
                loop = false;
                f = 1.0f;
            }

            _zoomVigor = UU.Math.HermiteV(sourceZoom, sourceZoomVigor, zoomTarget, 0.0f, f);
            _turnVigor = UU.Math.HermiteV(sourceTurn, sourceTurnVigor, turnTarget, 0.0f, f);

            _zoom = UU.Math.Hermite(sourceZoom, sourceZoomVigor, zoomTarget, 0.0f, f);
            _turn = UU.Math.Hermite(sourceTurn, sourceTurnVigor, turnTarget, 0.0f, f);

            return loop;
        }, completion);
        UUExtEventDelegator.FixedLoop(this, _update, true);
    }

    /// <summary>
    /// Describes a camera pose around a target point. positionAngle holds the Euler angles of the
    /// direction from camera to target, radius is the distance, and angleOffset is the rotation
    /// from that direction to the camera's facing.
    /// </summary>
    public struct AnglePosition
    {
        public Vector3 targetPosition;
        public Vector2 positionAngle;
        public float radius;
        public Vector2 angleOffset;

        public AnglePosition(Vector3 targetPosition_, float radius_, Vector2 positionAngle_, Vector2 angleOffset_)
        {
            targetPosition = targetPosition_;
            positionAngle = positionAngle_;
            radius = radius_;
            angleOffset = angleOffset_;
        }

        public AnglePosition(Vector3 targetPosition_, Vector3 position_, Quaternion rotation_)
        {
            targetPosition = targetPosition_;

            // The vector runs from the camera to the target. Its length becomes the radius, and
            // the rotation from world forward to it gives the position angles.
            Vector3 vec = targetPosition_ - position_;
            Quaternion rot = Quaternion.FromToRotation(Vector3.forward, vec);
            positionAngle = MathExt.Angle180(rot.eulerAngles);

            radius = vec.magnitude;
            angleOffset = MathExt.Angle180(Quaternion.FromToRotation(vec.normalized, rotation_ * Vector3.forward).eulerAngles);
        }

        /// <summary>
        /// Adds whole turns to the yaw. Because the spiral blends angles linearly, each extra 360
        /// makes one more orbit.
        /// </summary>
        public void AddRotation(int value)
        {
            positionAngle.y += value * 360.0f;
        }
    }

    /// <summary>
    /// カメラ用のアングルを算出する
    /// </summary>
    public AnglePosition CalcAnglePosition(Vector3 targetPosition)
    {
        return new AnglePosition(targetPosition, transform.position, transform.rotation);
    }

    /// <summary>
    /// 螺旋状のアニメーション
    /// </summary>
    public void PlaySpiralAnimation(float duration, AnglePosition ap, Action<bool> completion)
    {
        // The start pose is taken from the current transform around the same target, so the motion
        // begins where the camera already is.
        AnglePosition sap = new AnglePosition(ap.targetPosition, transform.position, transform.rotation);

        UUUpdates updates = UUUpdates.New(new List<UUUpdate>() {
            UUAnimation.NewEaseInOut(duration, 0.0f, (float d) =>
            {
                float i = 1.0f - d;
                // Angles and radius are blended as plain numbers, not as quaternions. A large yaw
                // difference therefore sweeps around the target, and the camera sits radius units
                // back along that direction.
                Vector2 pa = sap.positionAngle * i + ap.positionAngle * d;
                Vector2 ao = sap.angleOffset * i + ap.angleOffset * d;
                float r = sap.radius * i + ap.radius * d;

                transform.position = ap.targetPosition - Quaternion.Euler(pa.x, pa.y, 0.0f) * Vector3.forward * r;
                transform.rotation = Quaternion.Euler(pa.x + ao.x, pa.y + ao.y, 0.0f);
            }, null)
        }, completion);
        // Each step advances the animation by Time.deltaTime and reports the new transform through
        // onChangePosition.
        UUExtEventDelegator.FixedLoop(this, () => {
            bool running = updates.Update(Time.deltaTime);
            if (onChangePosition != null)
            {
                onChangePosition(transform);
            }
            return running;
        }, true);
    }

    /// <summary> ゴール時のカメラアニメーション </summary>
    public void PlayFinishAnimation(Vector3 p, float ay, Action<bool> completion)
    {
        // Subtracting 360 puts the end yaw a full turn below ay + 15, so the blend orbits further.
        // For example, ay 90 gives -255.
        AnglePosition ap = new AnglePosition(p, 9.0f, new Vector2(5.0f, ay + 15.0f - 360.0f), new Vector2(0.0f, 11.0f));
        PlaySpiralAnimation(3.0f, ap, completion);
    }

    /// <summary> 
    ///  宝のアニメーション
    /// </summary>
    public void PlayTreasureAnimation(Vector3 p, float ay, Action<bool> completion)
    {
        // Same spiral at radius 9 but over 0.8 seconds. The end yaw is 10 degrees below ay, and
        // the facing is turned 40 degrees away from the target.
        AnglePosition ap = new AnglePosition(p, 9.0f, new Vector2(5.0f, ay - 10.0f), new Vector2(0.0f, 40.0f));
        PlaySpiralAnimation(0.8f, ap, completion);
    }

    /// <summary>
    /// パーティーのアニメーション
    /// </summary>
    public void PlayPartyAnimation(Vector3 p, float ay, Action<bool> completion)
    {
        // A closer radius of 5 over one second. The end yaw is 10 degrees past ay.
        AnglePosition ap = new AnglePosition(p, 5.0f, new Vector2(5.0f, ay + 10.0f), new Vector2(0.0f, 40.0f));
        PlaySpiralAnimation(1.0f, ap, completion);
    }
}
