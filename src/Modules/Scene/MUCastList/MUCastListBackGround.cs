/*
 * Loads two background textures into fields and switches a RawImage between them when the cast
 * list changes canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスト一覧のBG
/// </summary>
public class MUCastListBackGround : MUBaseCanvas
{
	[SerializeField]
	private RawImage _background;

	Texture _topMenuTexture;

	Texture _selectCastTexture;

	public void UpdateImage(MUCastListManager.MUCastList_CHANGE_CANVAS nextCanvas)
	{
		// Canvas values other than these two leave the background unchanged.
		switch (nextCanvas)
		{
			case MUCastListManager.MUCastList_CHANGE_CANVAS.TOP_MENU:
				this._background.texture = _topMenuTexture;
				break;
			case MUCastListManager.MUCastList_CHANGE_CANVAS.SELECT_CAST:
				this._background.texture = _selectCastTexture;
				break;
		}
	}

	public void AddResourcesRequests(List<UUResources.IRequest> requests)
	{
		requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0040", result =>
		{
			// A null asset leaves the field as it was, so until a load lands UpdateImage assigns a
			// null texture.
			if (result.asset != null) this._topMenuTexture = result.asset;
		}));

		requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0100", result =>
		{ 
			if (result.asset != null) this._selectCastTexture = result.asset;
		}));
	}
}
