/*
 * Turns drags into step events: once the pointer moves more than 150 units from the anchor set at
 * drag start, onMove fires -1 or 1 and the anchor moves to the pointer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UU;

public class MUUIActorSelectorController : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    private const float _moveRange = 150f;
    private Vector3 _beginPosition;
    public event Action<int> onMove;
    public virtual void OnBeginDrag(PointerEventData eventData){
        this._beginPosition = eventData.position;
    }
    public virtual void OnDrag(PointerEventData eventData){
        Vector2 position1 = eventData.position;
        // Direction comes from x alone, while distance is straight-line, so equal x counts as
        // rightward and a purely vertical 200-unit drag fires onMove(1).
        if (this._beginPosition.x > position1.x)
        {
            if (Vector3.Distance(this._beginPosition, position1) > _moveRange && this.onMove != null)
            {
                this.onMove(-1);
                // Re-anchoring lets one long drag step repeatedly, e.g. 320 units left fires -1
                // twice.
                this._beginPosition = position1;
            }
        }
        else if (Vector3.Distance(this._beginPosition, position1) > _moveRange && this.onMove != null)
        {
            this.onMove(1);
            this._beginPosition = position1;
        }
    }
    public virtual  void OnEndDrag(PointerEventData eventData)
    {
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }
}
