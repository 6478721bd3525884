/*
 * Friend bonus summary content: SetContent fills the list view with the given items and writes
 * three counts from the aggregate response into their text fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUDCFriendBonus : MUDialogContent
{
	[SerializeField]
	MUUIListViewController _listview = null;
	
	[SerializeField]
	Text _countyell = null;

	[SerializeField]
	Text _getennu = null;

	[SerializeField]
	Text _callcount = null;
	
	public static MUDCFriendBonus GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCFriendBonus>("Dialog/MUDCFriendBonus");
	}
	
	public void SetContent(MULoginBonusJWData.AggregateResultResponce res, List<MUUIListItemView.Info> info)
	{
		_listview.SetItemInfos(info);

		// Each count is shown in its plain ToString form, with no formatting.
		_countyell .text = res.hellocount.ToString();
		_getennu .text = res.getmoney.ToString();
		_callcount .text = res.callsingercount.ToString();
	}
}
