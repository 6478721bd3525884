/*
 * Hands the caller's request list to the background component so it can add its own resource
 * requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUCostumeGachaBackGround : MUBaseCanvas
{
    [SerializeField]
    private MUUILoadBackground _background;

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _background.AddResourcesRequests(requests);
    }
}
