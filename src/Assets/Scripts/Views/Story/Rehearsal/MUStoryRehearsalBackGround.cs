/*
 * Background canvas that switches one RawImage between two textures, one for the top menu and one
 * for cast selection. AddResource queues both texture loads on a caller-owned request list. The
 * top texture is displayed as soon as it finishes loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUStoryRehearsalBackGround : MUBaseCanvas
{

    [SerializeField]
    private RawImage _bgImage = null;

    private Texture _top = null;
    private Texture _cast = null;

    private const string _topBGName = "bgi_0041";
    private const string _castBGName = "bgi_0051";

    /// <summary>
    /// If the chosen texture has not loaded yet, null is assigned. Length leaves the image
    /// unchanged.
    /// </summary>
    public void UpdateBG(TextureType type)
    {
        switch (type)
        {
            case TextureType.TOP:
                _bgImage.texture = _top;
                break;
            case TextureType.CAST:
                _bgImage.texture = _cast;
                break;
        }
    }

    public void AddResource(List<UUResources.IRequest> requests)
    {
        requests.Add(new UUResources.Request<Texture>("bg2d/" + _topBGName,
            (result) =>
            {
                // Loading the top texture also displays it, so the background appears without a
                // separate call.
                this._top = result.asset;
                UpdateBG(TextureType.TOP);
            }));

        requests.Add(new UUResources.Request<Texture>("bg2d/" + _castBGName,
            (result) =>
            {
                this._cast = result.asset;
            }));
    }

    public enum TextureType
    {
        TOP = 0,
        CAST,
        Length
    };
}
