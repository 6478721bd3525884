/*
 * Tracks a single pointer on a UI element and feeds its position to a gesture object every frame.
 * Pointer down records the position and starts a press, and pointer up ends it. The drag callbacks
 * only keep the stored position current, and Update passes the latest position to the gesture,
 * which exposes its events through the events property.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MUUIFlickButton : MonoBehaviour,IBeginDragHandler, IEventSystemHandler,IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    
    private Vector2 _position;
    private MUGesture _gesture = new MUGesture();
    
    public MUGestureEvents events {get {return _gesture.events;}}
    
    void Update () {
        // The position is sent every frame, even when no pointer event has arrived, so the gesture
        // always sees the last known position.
        _gesture.Update(_position);  
    }
    
    public void OnPointerDown (PointerEventData eventData) {
        // The event is marked as dragging as soon as the pointer goes down, and the start position
        // is stored before Press is called.
        eventData.dragging = true;
        _position = eventData.position;
        _gesture.Press();
    }
    public void OnPointerUp (PointerEventData eventData) {
        _gesture.Release();
    }
    
    public void OnBeginDrag(PointerEventData eventData) {
        _position =  eventData.position;
    }
    public void OnDrag (PointerEventData eventData) {
        _position =  eventData.position;
    }
    
    public void OnEndDrag(PointerEventData eventData) {
        _position =  eventData.position;
    }
}
