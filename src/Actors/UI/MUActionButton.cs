/*
 * A press button that lights a highlight, plays particles, shrinks to 0.9 and raises onPress on
 * pointer down, then hides the highlight and restores full scale on pointer up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MUActionButton : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler {
	public event System.Action onPress;
	[SerializeField] Image _highlight;
	[SerializeField] ParticleSystem[] _particleSystems;
	public void InvokePress()
	{
		_highlight.gameObject.SetActive(true);
		foreach(var s in _particleSystems) {
			s.Play();
		}
		// Only x and y shrink, leaving z at 1, which gives pressed feedback.
		transform.localScale = new Vector3(0.9f, 0.9f, 1);
		// The event is raised after the visual changes, so listeners see the button already
		// pressed.
		if(onPress != null) {
			onPress();
		}
	}
	public void InvokeUp()
	{
		_highlight.gameObject.SetActive(false);
		transform.localScale = new Vector3(1, 1, 1);
	}

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		InvokePress();
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		InvokeUp();
	}

	#endregion
}
