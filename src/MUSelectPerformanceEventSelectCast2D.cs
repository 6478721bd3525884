/*
 * Queues a load request for one fixed 2D actor prefab and attaches the loaded object under a
 * holder when the request completes.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSelectPerformanceEventSelectCast2D : MUBaseCanvas
{
	[SerializeField]
	private GameObject _actor2D;

	public void AddResourcesRequests (List<UUResources.IRequest> requests)
	{
		// This only adds to the caller's list. Attaching happens later, when the caller runs the
		// requests, and a null asset is skipped.
		requests.Add (new UUResources.Request<GameObject> (Path.Combine ("actor2d", "mizu_00100"), delegate(UUResources.Result<GameObject> result) {
			if (result.asset != null) {
				_actor2D.transform.AddChild(result.asset);
			}}));
	}
}
