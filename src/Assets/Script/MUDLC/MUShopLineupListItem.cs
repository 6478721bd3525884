/*
 * Shows one shop lineup banner, setting its texture, sale icon and click action from the item's
 * data on each refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUShopLineupListItem : MUUIListItemView
{
	[SerializeField] RawImage _banarimage;
	[SerializeField] Image _saleicon;

	MUShopJWData.ShopTopInfo banarinfo;

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		var topiteminfo = (info as MUShopJWData.ShopTopInfo);
		_banarimage.texture = topiteminfo.banarimage;
		// Clearing first stops repeated refreshes from stacking click handlers.
		_button.onClick.RemoveAllListeners();	
		_button.onClick.AddListener(() =>
		{
			topiteminfo.action();
		});

		_saleicon.enabled = topiteminfo.issale;
	}
}
