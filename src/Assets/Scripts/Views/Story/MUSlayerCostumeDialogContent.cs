/*
 * Dialog content that shows a banner texture above a list of special-event items. Each record is
 * wrapped in a ShowItemInfo for the list controller. SetContent and CreateView differ only in
 * whether each row gets a cancel action for its costume-detail dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUSlayerCostumeDialogContent : MUDialogContent
{
	[SerializeField]
	private MUUIListViewController _lvc = null;

	[SerializeField]
	private RawImage _banner = null;

	public static MUSlayerCostumeDialogContent GetContent()
	{
		return MUSlayerCostumeDialogContent.InstantiateAndGetComponent<MUSlayerCostumeDialogContent>("Dialog/MUSlayerCostumeDialogContent");
	}

	public void SetContent(Texture bannerImg, List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list, System.Action cancelAction)
	{
		_banner.texture = bannerImg;
		var infos = new List<MUUIListItemView.Info>();
		// An empty list produces a list with no rows; a null list throws in the foreach.
		foreach (var info in list)
		{
			infos.Add(new MUShowItemListItemView.ShowItemInfo(info, cancelAction));
		}
		this._lvc.SetItemInfos(null);
		this._lvc.SetItemInfos(infos);
	}

	public void CreateView(Texture bannerImg, List<MUSelectPerformanceJWData.EventRenditionData.EventSpecialData> list)
	{
		_banner.texture = bannerImg;
		var infos = new List<MUUIListItemView.Info>();
		foreach (var info in list)
		{
			// No cancel action is passed, so the rows' detail dialogs get null.
			infos.Add(new MUShowItemListItemView.ShowItemInfo(info));
		}
		this._lvc.SetItemInfos(null);
		this._lvc.SetItemInfos(infos);
	}
}
