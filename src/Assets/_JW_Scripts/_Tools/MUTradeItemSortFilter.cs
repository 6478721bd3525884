/*
 * Keeps one actor's trade entries and orders them as list-view info, with purchasable items first
 * and sold-out items after.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UU;

public class MUTradeItemSortFilter : MonoBehaviour {


	public List<MUUIListItemView.Info> GetSortFilterdItems (List<MUTradeData.ListItemInfo> items , int medalcount ,int actorid = 0)
	{
		var casts = items.Where( t => t.actorid == actorid).ToList();

		var nonbuy = casts.Where( t => t.itemcount - t.buycount <= 0 && t.itemcount > 0).ToList();
		// An itemcount of 0 is treated as unlimited, so such entries always stay buyable.
		var buyable = casts.Where( t => t.itemcount - t.buycount > 0 || t.itemcount == 0).ToList();

		buyable.AddRange(nonbuy);

		List<MUUIListItemView.Info> linfo = new List<MUUIListItemView.Info>();

		buyable.ForEach( item => linfo.Add(item));

		return linfo.ToList();

	}
}
