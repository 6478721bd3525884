/*
 * Moves the dragged pointer back to its local origin when a drag ends, so a UIMoveController
 * reading it then reports a rate of (0, 0).
 */
using UnityEngine;

public class UIMoveControllerPointer : MonoBehaviour 
{

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
    
    void OnDragEnd() 
    {
        transform.localPosition = Vector3.zero;
    }
}
