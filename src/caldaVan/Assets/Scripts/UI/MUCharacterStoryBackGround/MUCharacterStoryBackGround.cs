/*
 * Passes the scene's resource requests on to the background loader, and adds nothing when no
 * background is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUCharacterStoryBackGround : MUBaseCanvas {

    [SerializeField] private MUUILoadBackground _background;

    public void AddResourcesRequests(List<UUResources.IRequest>requests) {
        if (_background != null) {
            _background.AddResourcesRequests(requests);
        }
    }
    
}
