/*
 * Loads a serialized image name as a Texture2D and shows it as a sprite on the required Image. The
 * caller collects the requests and runs them. Subclasses choose the folder by overriding
 * imageCategoryName.
 */
using System.Collections.Generic;
using System.IO;
using UU;
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Image))]
public class MUUILoadImage : MonoBehaviour {

	[SerializeField]
	string _imageName;

	protected virtual string imageName {
		get { return _imageName; }
	}

	protected virtual string imageCategoryName {
		get { return string.Empty; }
	}

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        requests.Add(new UUResources.Request<UnityEngine.Texture2D>
             (Path.Combine(imageCategoryName, imageName), result =>
             {
                 GetComponent<Image>().sprite = result.asset.ToSprite();
             }));
    }
}
