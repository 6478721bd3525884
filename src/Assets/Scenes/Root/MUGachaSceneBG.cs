/*
 * Scrolls background effect objects sideways in a loop and forwards resource requests and
 * show/hide calls to its configured objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUGachaSceneBG : MonoBehaviour
{
	private const float INTERVAL = 1920f;

	[SerializeField]
	private MUUILoadBackground _background;

	[SerializeField]
	private List<GameObject> _bgEffectList;

	[SerializeField]
	private List<GameObject> _activeList;

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		// With no background set, nothing is added.
		if (_background != null)
		{
			_background.AddResourcesRequests(requests);
		}
	}

	private void Update()
	{
		foreach (GameObject bgEffect in _bgEffectList)
		{
			// Moves one local unit right per frame, so the speed depends on frame rate.
			bgEffect.transform.localPosition += Vector3.right;
			// Wraps from 1920 to -1920, a 3840-unit loop; the reset also sets y and z to 0.
			if (bgEffect.transform.localPosition.x >= INTERVAL)
			{
				bgEffect.transform.localPosition = Vector3.right * -INTERVAL;
			}
		}
	}

	public void SetActive(bool isActive)
	{
		foreach (GameObject item in _activeList)
		{
			item.SetActive(isActive);
		}
	}
}
