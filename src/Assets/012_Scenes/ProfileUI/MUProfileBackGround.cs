/*
 * Passes resource load requests on to the attached background loader, and adds nothing when no
 * background is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUProfileBackGround : MUBaseCanvas
{
	//-------------------------------------------------------
	//アタッチ物
	//-------------------------------------------------------
	[SerializeField] MUUILoadBackground _background;
	
	
	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		if (_background != null)
		{
			_background.AddResourcesRequests(requests);
		}
	}
}
