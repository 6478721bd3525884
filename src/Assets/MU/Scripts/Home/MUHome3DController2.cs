/*
 * Turns pointer input into control of a 3D camera. A single tap picks the MUHomeActor under the
 * pointer, a one-pointer drag rotates the camera according to rotationMode, and a two-pointer drag
 * zooms by changing the field of view. OnPointerDown and OnDrag keep _pointers current.
 * OnBeginDrag starts a per-frame Loop and stores its stop action in _pointersEndDrag, which
 * OnEndDrag or OnCancel then runs. Set viewBase and target before dragging: LookAround clamps
 * against the viewBase rotation, and LookAt orbits target at the viewBase distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UU;

public class MUHome3DController2 : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, ICancelHandler {
    [SerializeField]
    private Camera _camera3D;

    private UUUpdate _moveAnim;

    private UUUpdate _rotationAnim;

    public Camera camera3D {
        get { return _camera3D; }
    }

    public Vector3 cameraPosition {
        get { return _camera3D != null ? _camera3D.transform.position : Vector3.zero; }
    }

    public Quaternion cameraRotation {
        get { return _camera3D != null ? _camera3D.transform.rotation : Quaternion.identity; }
    }

    public Vector3 cameraDirection {
        get { return _camera3D != null ? _camera3D.transform.rotation * Vector3.forward : Vector3.forward; }
    }

    public RotationMode rotationMode {
        get { return _rotationMode; }
        set { _rotationMode = value; }
    }

    public Vector3 target {
        get { return _target; }
        set { _target = value; }
    }

    public bool canActorSelection {
        get { return _canActorSelection; }
        set { _canActorSelection = value; }
    }

    /// <summary>
    /// Screen position of each pointer currently down, keyed by pointer id; its count decides
    /// between picking, a rotating drag and a pinch.
    /// </summary>
    private Dictionary<int, Vector2> _pointers = new Dictionary<int, Vector2>();
    /// <summary>
    /// Per-pointer action that ends that pointer's drag loop; while this map is non-empty,
    /// OnPointerClick does nothing.
    /// </summary>
    private Dictionary<int, System.Action> _pointersEndDrag = new Dictionary<int, System.Action>();
    /// <summary>
    /// Actor hit on the first pointer down; it is cleared when a second pointer goes down or a
    /// rotating drag starts, so only a plain tap selects it.
    /// </summary>
    private MUHomeActor _pickActor;
    /// <summary>
    /// Pinch baseline captured when the second pointer goes down; OnDrag zooms relative to these
    /// two values.
    /// </summary>
    private float _beginFOVForTwoFinger;
    private float _beginDistanceForTwoFinger;

    /// <summary>
    /// Base pose copied from viewBase: _rotation is the centre for LookAround clamping, and
    /// _position fixes the LookAt orbit radius and its centre direction.
    /// </summary>
    private Vector3 _position;
    private Quaternion _rotation;
    private Vector3 _target;
    private RotationMode _rotationMode = RotationMode.None;
    private bool _canActorSelection;

    public Transform cameraTransform {
        get { return _camera3D.transform; }
        set { _camera3D.transform.SetTransform(value); }
    }

    public Transform viewBase {
        set {
            _position = value.position;
            _rotation = value.rotation;
        }
    }

    public UnityEvent onClick;
    public event System.Action<MUHomeActor> onSelectedActor;

    /// <summary>
    /// Subscribed here and removed in OnDestroy; any toggle of the event system ends all drags
    /// through OnCancel.
    /// </summary>
    private void Awake() {
        MUGameManager.instance.onChangedEventSystemEnabled += OnChangedEventSystemEnabled;
    }

    private void OnDestroy() {
        MUGameManager.instance.onChangedEventSystemEnabled -= OnChangedEventSystemEnabled;
    }

    private void OnChangedEventSystemEnabled() {
        OnCancel(null);
    }

    public void OnPointerClick(PointerEventData eventData) {
        // A drag still registered means this click ends a gesture, so neither selection nor
        // onClick fires.
        if (_pointersEndDrag.Count == 0) {
            if (_pickActor != null && onSelectedActor != null) {
                onSelectedActor(_pickActor);
            }
            if (onClick != null) {
                onClick.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        _pointers.SafeAdd(eventData.pointerId, eventData.position);
        // Only the first pointer can pick; with selection disabled or no raycast hit, nothing is
        // picked.
        if (_pointers.Count == 1) {
            var ray = _camera3D.ScreenPointToRay(eventData.position);
            RaycastHit hit;
            if (_canActorSelection && Physics.Raycast(ray, out hit)) {
                _pickActor = hit.collider.gameObject.GetComponentInParent<MUHomeActor>();
            } else {
                _pickActor = null;
            }
        } else {
            _pickActor = null;
        }
        // Only at exactly two pointers are the starting finger gap and FOV recorded; a third
        // pointer does not reset them.
        if (_pointers.Count == 2) {
            _beginDistanceForTwoFinger = CalcFingersDistance();
            _beginFOVForTwoFinger = _camera3D.fieldOfView;
        }
    }

    /// <summary>
    /// Clears all pointers and stops every running drag loop by invoking its stored stop action.
    /// </summary>
    public void OnCancel(BaseEventData eventData) {
        _pointers.Clear();
        foreach (var e in _pointersEndDrag.Values) {
            e();
        }
        _pointersEndDrag.Clear();
    }

    /// <summary>
    /// Distance between the first two pointers in dictionary enumeration order, zero with fewer
    /// than two; pointers beyond the second are ignored.
    /// </summary>
    private float CalcFingersDistance() {
        if (_pointers.Count > 1) {
            var a = new Vector2();
            var c = 0;
            foreach (var e in _pointers) {
                if (c == 0) {
                    a = e.Value;
                } else {
                    var v = (e.Value - a);
                    return v.magnitude;
                }
                ++c;
            }
        }
        return 0;
    }

    public void OnPointerUp(PointerEventData eventData) {
        _pointers.Remove(eventData.pointerId);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Returned by the frame delegate below and set to false by the stop action registered for
        // this pointer.
        var loop = true;
        _pointersEndDrag.SafeAdd(eventData.pointerId, delegate {
            loop = false;
        });
        // Rotation happens only for single-pointer drags; a drag begun with two pointers only
        // zooms through OnDrag.
        if (_pointers.Count == 1) {
            if (_rotationMode != RotationMode.None) {
                _pickActor = null;
                UUUpdate.Stop(ref _rotationAnim);
            }
            switch (_rotationMode) {
                case RotationMode.LookAround:
                    // Reads Input.mousePosition rather than the event position, and resets the
                    // camera to its start rotation each frame so the new ray is cast from the same
                    // pose as beginRay.
                    var beginRay = _camera3D.ScreenPointToRay(Input.mousePosition);
                    var beginRot = _camera3D.transform.rotation;
                    var beginDir = beginRot * Vector3.forward;
                    var direction = _rotation * Vector3.forward;
                    this.Loop(delegate {
                        _camera3D.transform.rotation = beginRot;
                        var moveRay = _camera3D.ScreenPointToRay(Input.mousePosition);
                        // Rotation that maps the current ray back onto the start ray, applied to
                        // the start view direction, then kept within 30 degrees of the viewBase
                        // forward.
                        var r = Quaternion.FromToRotation(moveRay.direction, beginRay.direction);
                        var d = _ClampVector(r * beginDir, direction, 30);
                        _camera3D.transform.rotation = Quaternion.LookRotation(d, Vector3.up);
                        return loop;
                    });
                    break;
                case RotationMode.LookAt:
                    // Orbit setup: the radius is the viewBase distance to target, not the camera's
                    // current distance, and the pointer is projected at half that depth to get a
                    // point that is swept around target.
                    var beginDir1 = (_camera3D.transform.position - _target).normalized;
                    var direction1 = _position - _target;
                    var distance1 = direction1.magnitude;
                    direction1.Normalize();
                    var holdDepth1 = distance1 * 0.5f;
                    var v = new Vector3(Input.mousePosition.x, Input.mousePosition.y, holdDepth1);
                    var beginHoldDir1 = (_camera3D.ScreenToWorldPoint(v) - _target).normalized;
                    var beginPos1 = _camera3D.transform.position;
                    var beginRot1 = _camera3D.transform.rotation;
                    this.Loop(delegate {
                        // Restored each frame so that ScreenToWorldPoint projects from the start
                        // pose rather than from the pose this delegate is changing.
                        _camera3D.transform.position = beginPos1;
                        _camera3D.transform.rotation = beginRot1;
                        var v1 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, holdDepth1);
                        var w = _camera3D.ScreenToWorldPoint(v1);
                        var moveHoldDir = (w - _target).normalized;
                        var rotate = Quaternion.FromToRotation(beginHoldDir1, moveHoldDir);
                        // The start offset direction is rotated by the pointer's sweep about
                        // target and kept within 10 degrees of the viewBase direction; the camera
                        // is then placed at the fixed radius and aimed at target.
                        var moveDir = _ClampVector(rotate * beginDir1, direction1, 10).normalized;
                        _camera3D.transform.position = _target + moveDir * distance1;
                        _camera3D.transform.LookAt(_target, Vector3.up);
                        return loop;
                    });
                    break;
            }
        }
    }

    public void OnDrag(PointerEventData eventData) {
        _pointers.SafeSet(eventData.pointerId, eventData.position);
        if (_pointers.Count > 1) {
            // Pinch zoom, where spreading the fingers lowers FOV. Example: a start FOV of 60 and a
            // gap grown by 100 pixels give 60 - 10 = 50, clamped between the manager's values for
            // 30 and 80.
            var v = CalcFingersDistance() - _beginDistanceForTwoFinger;
            var minFOV = MUGameManager.instance.GetFieldOfView(30);
            var maxFOV = MUGameManager.instance.GetFieldOfView(80);
            _camera3D.fieldOfView = Mathf.Clamp(_beginFOVForTwoFinger - v * 0.1f, minFOV, maxFOV);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        System.Action e;
        // Pointers with no registered loop are ignored.
        if (_pointersEndDrag.TryGetValue(eventData.pointerId, out e)) {
            e();
            _pointersEndDrag.Remove(eventData.pointerId);
        }
    }

    /// <summary>
    /// Eases from the current rotation to face dir over a duration of 1, advanced by Time.deltaTime
    /// each frame; the finish callback clears _rotationAnim.
    /// </summary>
    public void RotateCamera(Vector3 dir) {
        UUUpdate.Stop(_rotationAnim);
        var startRot = _camera3D.transform.rotation;
        var endRot = Quaternion.LookRotation(dir, Vector3.up);
        var time = 1f;
        var anim = UUAnimation.NewEaseInOut(time,
            delegate(float d) {
                _camera3D.transform.rotation = Quaternion.LerpUnclamped(startRot, endRot, d);
            }, delegate(bool finished) {
                _rotationAnim = null;
            });
        _rotationAnim = anim;
        this.Loop(delegate {
            return anim.Update(Time.deltaTime);
        });
    }

    public float MoveCamera(Vector3 target, float distance, System.Action<bool> completion = null) {
        return MoveCamera(target, distance, Vector3.zero, completion);
    }

    /// <summary>
    /// Aims for the point distance short of target on the line from the camera, and turns to face
    /// direction, or target itself when direction is zero. Returns 0.1 per unit of travel: starting
    /// 35 units from target with distance 5 gives 30 units and a return value of 3.
    /// </summary>
    public float MoveCamera(Vector3 target, float distance, Vector3 direction, System.Action<bool> completion = null) {
        UUUpdate.Stop(_moveAnim);
        var startPos = _camera3D.transform.position;
        var dir1 = (target - startPos).normalized;
        var endPos = target - dir1 * distance;
        var distance1 = (endPos - startPos).magnitude;
        var startRot = _camera3D.transform.rotation;
        var endRot = Quaternion.LookRotation(direction == Vector3.zero ? dir1 : direction.normalized, Vector3.up);
        var time = 0.1f * distance1;
        var anim = UUAnimation.NewEaseInOut(1, delegate(float d) {
            _camera3D.transform.position = Vector3.Lerp(startPos, endPos, d);
            _camera3D.transform.rotation = Quaternion.LerpUnclamped(startRot, endRot, d);
        }, delegate(bool finished) {
            if (completion != null) {
                completion(finished);
            }
            _moveAnim = null;
        });
        this.Loop(delegate {
            return anim.Update(Time.deltaTime);
        });
        _moveAnim = anim;
        return time;
    }

    /// <summary>
    /// When direction is more than maxAngle degrees from center, both are normalized and their
    /// difference is scaled by maxAngle / angle, then added back to center. For example, 60 degrees
    /// apart with a maxAngle of 30 halves the difference. The result is not unit length, and input
    /// within range is returned as given.
    /// </summary>
    private Vector3 _ClampVector(Vector3 direction, Vector3 center, float maxAngle) {
        var d = Vector3.Angle(center, direction);
        if (d > maxAngle) {
            direction.Normalize();
            center.Normalize();
            var r = (direction - center) / d;
            r *= maxAngle;
            r += center;
            return r;
        }
        return direction;
    }

    public enum RotationMode {
        None,
        LookAround,
        LookAt,
    }
}
