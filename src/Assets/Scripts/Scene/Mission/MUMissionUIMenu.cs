/*
 * Menu canvas for the mission scene: it exposes the dialog root assigned in the Inspector and
 * passes the caller's resource request list on to its attached menu reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUMissionUIMenu : MUBaseCanvas
{
	//--------------------------------------------------------------------
	//アタッチ
	//--------------------------------------------------------------------
	[SerializeField] MUUIMenuRef _uiMenuRef;
	[SerializeField] GameObject _dialogRoot;
	//--------------------------------------------------------------------
	//プロパティー
	//--------------------------------------------------------------------
	public GameObject dialogRoot{
		get{
			return _dialogRoot;
		}
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		_uiMenuRef.AddResourcesRequests(requests);
	}
}
