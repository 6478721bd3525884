/*
 * Shows one of two background textures in a raw image: AddResource queues their loads, and
 * UpdateBG switches between them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUStoryEventBackGround : MUBaseCanvas
{
	public enum TextureType {
		TOP,
		CAST,
		Length,
	}

	private const string _topBGName = "bgi_0043";
	private const string _castBGName = "bgi_0050";

	[SerializeField]
	private RawImage _bgImage;

	private Texture _top;
	private Texture _cast;

	public void UpdateBG(TextureType type ) {
		switch( type ) {
			case TextureType.TOP: {
				_bgImage.texture = _top;
				break;
			}
			case TextureType.CAST: {
				_bgImage.texture = _cast;
				break;
			}
		}
	}

	public void AddResource(List<UUResources.IRequest> requests) {
		// The top texture is shown as soon as it loads, while the cast texture is only stored.
		// Calling UpdateBG(CAST) before that load finishes assigns null.
		requests.Add( new UUResources.Request<Texture>( "bg2d/bgi_0043", result => {
			_top = result.asset;

			UpdateBG(TextureType.TOP);
		}));

		requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0050", result => {
			_cast = result.asset;
		}));
	}
}
