/*
 * Lets the user spin a 3D actor by dragging and reset its rotation by double-clicking. Drag start
 * casts a ray from `_camera` and stores the GameObject of the hit collider's parent
 * `MUActorController` in `_obj`. Each drag event then turns that object about the world-up axis by
 * the horizontal pointer movement, and drag end clears it. A click within 0.25 of the previous
 * click's `clickTime` tweens the hit actor's rotation back to zero over 0.5 with quadratic
 * ease-in-out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MUTouchActor : MonoBehaviour, IBeginDragHandler,IEndDragHandler,IDragHandler, IPointerClickHandler,IPointerDownHandler,IPointerUpHandler {

    [SerializeField]
    protected 	MUActorController _controller;
    [SerializeField]
    protected Camera 	_camera;
    GameObject _obj;

    float  _lastTimeClick;


    [System.NonSerialized]
    protected	Vector2                  _prevPos;
    [System.NonSerialized]
    protected	Vector2                  _currentPos;

    public virtual void OnPointerClick(PointerEventData eventData){
        Ray	ray	=	_camera.ScreenPointToRay( eventData.position );
        RaycastHit	hitInfo;
        if (Physics.Raycast(ray, out hitInfo))  
        {
            // hitInfo内にRaycastが当たったものの情報が入っています
            // hitInfo.transformにオブジェクトのtransformが格納されています
            var clt=eventData.clickTime;
            if (Mathf.Abs(clt - _lastTimeClick) < 0.25f) { //ダブルクリック
                var obj = hitInfo.collider.gameObject.GetComponentInParent<MUActorController>().gameObject;
                uTools.uTweenRotation.Begin(obj, obj.transform.rotation.eulerAngles, Vector3.zero, 0.5f, 0f).easeType = uTools.EaseType.easeInOutQuad;
            }
            // The time is stored after every raycast hit, so a third quick click also counts as a
            // double click against the second.
            _lastTimeClick = clt;

            

        }
    }
    public virtual void OnPointerUp(PointerEventData eventData){
    }

    public virtual void OnPointerDown(PointerEventData eventData){
    }
    public virtual void OnBeginDrag (PointerEventData eventData){
        _currentPos = eventData.position;
        _prevPos = eventData.position;
        Ray ray = _camera.ScreenPointToRay(eventData.position);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))  
        {
           _obj = hitInfo.collider.gameObject.GetComponentInParent<MUActorController>().gameObject;
        }
    }

    public virtual void OnDrag( PointerEventData eventData ) {
        // Positions shift before the `_obj` check, so they stay current even when the drag began
        // over nothing.
        _prevPos = _currentPos;
        _currentPos = eventData.position;

        if (_obj == null) {
            return;
        }

        // Both branches give `amount = prev.x - current.x`, e.g. 100 → 110 turns -10 degrees.
        float feacterr = _prevPos.x < _currentPos.x ? -1 : 1;
        float amount = Mathf.Abs(_currentPos.x - _prevPos.x) * feacterr;
        _obj.transform.Rotate(Vector3.up * amount);
    }

    // Callback when the drag ended
    public virtual void OnEndDrag( PointerEventData eventData ) {
        _obj = null;
    }
}
