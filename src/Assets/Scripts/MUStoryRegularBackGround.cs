/*
 * Shows one of two 2D background textures, top or cast, in a RawImage. AddResource queues both
 * loads. The top load's callback also displays its texture, while the cast texture is only stored
 * until UpdateBG asks for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUStoryRegularBackGround : MUBaseCanvas {
    public enum TextureType
    {
        TOP,
        CAST,
        Length,
    }

    [SerializeField]
    RawImage _bgImage = null;

    private const string _topBGName = "bgi_0041";
    private const string _castBGName = "bgi_0051";

    Texture _top;
    Texture _cast;

    public void UpdateBG(TextureType type) {
        // Length leaves the image unchanged. CAST before its load finishes assigns a null texture.
        switch (type) {
        case TextureType.TOP:
            _bgImage.texture = _top;
            break;
        case TextureType.CAST:
            _bgImage.texture = _cast;
            break;
        }
    }

    public void AddResource(List<UUResources.IRequest> requests) {
        requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0041",result => {
            _top = result.asset;
            UpdateBG(TextureType.TOP);
        },null));
        requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0051",result => {
            _cast = result.asset;
        },null));
    }
}
