/*
 * Adds the ranking background texture load to a caller-owned request batch. The RawImage is only
 * shown and given the texture when that request's callback runs. An empty path adds nothing, which
 * leaves the image as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;
using static UUResources.RequestGroup;

public class MUStoryEventRankingBackGround : MUBaseCanvas
{
    [SerializeField] private RawImage _bg;

    public void AddRequests(List<IRequest> requests,string path)
    {
        if(path != string.Empty)
        {
            requests.Add(new Request<Texture>(
                path,
                result =>
                {
                    UUExt.SetActive(_bg,true);
                _bg.texture = result.asset;
                }
            ));
        }
    }
}
