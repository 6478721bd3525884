/*
 * Adds a request to the caller's list that loads a Texture2D from under "bg2d", turns it into a
 * sprite and shows it on this object's Image.
 */
using System.Collections.Generic;
using System.IO;
using UU;
using UnityEngine.UI;

public class MUUILoadBackground : MUUILoadImage {

	protected override string imageCategoryName {
		get { return "bg2d"; }
	}

    /// <summary>
    /// Unlike the inherited AddResourcesRequests, the image name comes from the caller rather than
    /// from the serialized field.
    /// </summary>
    public void AddResourcesRequestsLoginBonus(List<UUResources.IRequest> requests, string imagename_)
    {
        requests.Add(new UUResources.Request<UnityEngine.Texture2D>
            (Path.Combine(imageCategoryName, imagename_), result =>
            {
                GetComponent<Image>().sprite = result.asset.ToSprite();
            }));
    }
}
