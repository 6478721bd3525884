/*
 * A shop list row that runs the base status update, then reads its info as a ShopTopInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUShopContentListView :MUUIListItemView
{
	[SerializeField]
	private Image _banarimage = null;

	MUShopJWData.ShopTopInfo banarinfo = null;

	MUShopProductListView.ItemInfo[] _products = null;

	public override void UpdateStatus()
	{
		base.UpdateStatus ();

		// The as cast gives null when info is not a ShopTopInfo.
		var data = info as MUShopJWData.ShopTopInfo;


	}
}
