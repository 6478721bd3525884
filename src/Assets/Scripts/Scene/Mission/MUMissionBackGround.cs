/*
 * Forwards resource requests to the optional background loader; when there is no background,
 * nothing is added.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUMissionBackGround : MUBaseCanvas
{
    [SerializeField]
    private MUUILoadBackground _background;

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        if (this._background != null)
        {
            this._background.AddResourcesRequests(requests);
        }
    }
}
