/*
 * Turns pointer input on a 3D view into camera rotation and actor selection. A press raycasts for
 * a MUHomeActor, which is kept until the click reports it through onSelectedActor; when nothing is
 * hit, the camera instead eases toward the pressed direction. A drag steers the camera every frame
 * toward the pointer until the end-drag handler clears the loop flag. Pointer directions are held
 * within 30 degrees of the direction stored by the cameraTransform setter. MoveCamera separately
 * animates position and rotation toward a target.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class MUHome3DController : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IPointerDownHandler
{
    [SerializeField] private Camera _camera3D;
    private UUUpdate _moveAnim;
    private UUUpdate _rotationAnim;
    private MUHomeActor _pickActor;
    private Vector3 _direction;

    private bool _canRotation;
    private bool _canActorSelection;

    public event Action<MUHomeActor> onSelectedActor;
    private Action _onEndDrag;

    public Vector3 cameraPosition { get { return this._camera3D != null ? this._camera3D.transform.position : Vector3.zero; } }
    public Quaternion cameraRotation { get { return this._camera3D != null ? this._camera3D.transform.rotation : Quaternion.identity; } }
    public Vector3 cameraDirection { get { return this._camera3D != null ? this._camera3D.transform.rotation * Vector3.forward : Vector3.forward; } }
    public bool canRotation { get { return this._canRotation; } set { this._canRotation = value; } }
    public bool canActorSelection { get { return this._canActorSelection; } set { this._canActorSelection = value; } }

    public Transform cameraTransform
    {
        get
        {
            return this._camera3D.transform;
        }
        set
        {
            this._camera3D.transform.SetTransform(value);
            // Stores the new forward direction as the centre that pointer directions are clamped
            // around.
            this._direction = value.rotation * Vector3.forward;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this._pickActor != null && this.onSelectedActor != null)
            this.onSelectedActor(this._pickActor);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        var ray = this._camera3D.ScreenPointToRay(eventData.position);
        RaycastHit hitInfo;
        // A hit with no MUHomeActor among its parents still leaves _pickActor null, so the click
        // then reports nothing.
        if (this._canActorSelection && Physics.Raycast(ray, out hitInfo))
        {
            this._pickActor = hitInfo.collider.gameObject.GetComponentInParent<MUHomeActor>();
        }
        else
        {
            this._pickActor = null;
            if (this._canRotation)
            {
                Vector3 direction = ClampVector(ray.direction, this._direction, 30.0f);
                this.RotateCamera(direction);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (this._canRotation)
        {
            // Clearing the pick keeps a drag from ending in a selection, and stopping the rotation
            // animation keeps it from fighting the drag.
            this._pickActor = null;
            UUUpdate.Stop(ref this._rotationAnim);
            bool loop = true;
            // End-drag flips the captured flag, which ends the per-frame loop below on its next
            // run.
            this._onEndDrag = () => { loop = false; };
            this.Loop(() =>
            {
                // Reads Input.mousePosition rather than the event position. Each frame closes a
                // share of the gap equal to Time.deltaTime × 2, about 3% at 60 frames per second,
                // so the camera trails the pointer.
                var ray = this._camera3D.ScreenPointToRay(Input.mousePosition);
                var direction0 = ClampVector(ray.direction, this._direction, 30.0f);
                var startRotation = this._camera3D.transform.rotation;
                var endRotation = Quaternion.LookRotation(direction0, Vector3.up);
                this._camera3D.transform.rotation = Quaternion.Lerp(startRotation, endRotation, Time.deltaTime * 2.0f);
                return loop;
            });
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        if (this._onEndDrag != null)
        {
            this._onEndDrag();
            this._onEndDrag = null;
        }
    }

    public void RotateCamera(Vector3 dir)
    {
        // Replaces any running rotation with a one-second ease-in-out from the current rotation to
        // one looking along dir; the finish callback clears _rotationAnim.
        UUUpdate.Stop(this._rotationAnim);
        var from = this._camera3D.transform.rotation;
        var to = Quaternion.LookRotation(dir, Vector3.up);
        float duration = 1.0f;

        var anim = UUAnimation.NewEaseInOut(duration, (float s) =>
        {
            this._camera3D.transform.rotation = Quaternion.LerpUnclamped(from, to, s);
        }, (bool finished) =>
        {
            this._rotationAnim = null;
        });
        this._rotationAnim = anim;
        this.Loop(() => anim.Update(Time.deltaTime));
    }

    public float MoveCamera(Vector3 target, float distance, Action<bool> completion = null)
    {
        return this.MoveCamera(target, distance, Vector3.zero, completion);
    }

    /// <summary>
    /// The stop point lies distance short of target, on the line from the camera. From (0,0,0) to a
    /// target at (0,0,10) with distance 4, it is (0,0,6) and the return value is 0.1 × 6 = 0.6. A
    /// zero direction makes the camera face the target, and the animation runs with a duration
    /// argument of 1.
    /// </summary>
    public float MoveCamera(Vector3 target, float distance, Vector3 direction, Action<bool> completion = null)
    {
        UUUpdate.Stop(this._moveAnim);

        var fromPosition = this._camera3D.transform.position;
        var toDir = (target - fromPosition).normalized;
        var toPosition = target - toDir * distance;
        var toDistance = (toPosition - fromPosition).magnitude;

        var fromRotation = this._camera3D.transform.rotation;
        var toRotation = Quaternion.LookRotation(direction == Vector3.zero ? toDir : direction.normalized, Vector3.up);

        var duration = 0.1f * toDistance;

        var anim = UUAnimation.NewEaseInOut(1.0f, (float s) =>
        {
            this._camera3D.transform.position = Vector3.Lerp(fromPosition, toPosition, s);
            this._camera3D.transform.rotation = Quaternion.LerpUnclamped(fromRotation, toRotation, s);
        }, (bool finished) =>
        {
            if (completion != null) completion(finished);
            this._moveAnim = null;
        });
        this.Loop(() => anim.Update(Time.deltaTime));
        this._moveAnim = anim;
        return duration;
    }

    /// <summary>
    /// Leaves directions within maxAngle of center unchanged. Otherwise it moves from the unit
    /// center toward the unit direction by maxAngle/angle of the chord between them. At 60 degrees
    /// with a 30-degree limit, the result is the chord's midpoint, which is not unit length.
    /// </summary>
    private Vector3 ClampVector(Vector3 direction, Vector3 center, float maxAngle)
    {
        var angle = Vector3.Angle(center, direction);
        if (angle > maxAngle)
        {
            direction.Normalize();
            center.Normalize();
            var dd = (direction - center) / angle;
            return dd * maxAngle + center;
        }
        return direction;
    }
}
