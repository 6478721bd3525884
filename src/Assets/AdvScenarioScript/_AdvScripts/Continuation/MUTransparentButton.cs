/*
 * Relays each pointer click on this object to the _onClick event assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class MUTransparentButton : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private UnityEvent _onClick;
	public void OnPointerClick(PointerEventData eventData){
		_onClick.Invoke ();
	}

}
