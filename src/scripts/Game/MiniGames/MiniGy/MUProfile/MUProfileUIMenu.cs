/*
 * Canvas that exposes a dialog root object and passes resource load requests on to its menu
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUProfileUIMenu : MUBaseCanvas
{
    [SerializeField]
    MUUIMenuRef _uiMenuRef;

    [SerializeField]
    GameObject _dialogRoot;

    public GameObject dialogRoot {
        get { return _dialogRoot; }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests) {
        _uiMenuRef.AddResourcesRequests(requests);
    }
}
