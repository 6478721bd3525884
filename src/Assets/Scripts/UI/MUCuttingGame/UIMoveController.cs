/*
 * Turns a pointer's local offset into a rate for each axis every frame. Each axis is divided by
 * 100 and clamped to the range -1 to 1.
 */
using UnityEngine;

public class UIMoveController : MonoBehaviour 
{
    public Transform pointer;
    static readonly float MAX_RANGE = 100;

    private Vector2 _rate;
    public Vector2 rate 
    { 
        get { return _rate; }
    }


    void Update () 
    {
        if(pointer != null)
        {

            Vector3 touchPostion = pointer.localPosition;
            float _cutPointerX = touchPostion.x / MAX_RANGE;
            float _cutPointerY = touchPostion.y / MAX_RANGE;
            // Example: an offset of (50, -250) gives a rate of (0.5, -1). When pointer is null,
            // the last computed rate is kept unchanged.
            _rate = new Vector2(Mathf.Clamp (_cutPointerX, -1f, 1f),Mathf.Clamp (_cutPointerY, -1f, 1f));
        	
        }
    }
}
