/*
 * One row of the confirmation dialog's material list: each refresh shows the material icon and its
 * count, e.g. "×3".
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeReinforceDialogListItem : MUUIListItemView {

	[SerializeField]
	MUItemIcon _icon;

	ListItemInfo _info;
	public override void UpdateStatus ()
	{
		base.UpdateStatus ();
		// If info is not a ListItemInfo, _info is null and the next line throws
		// NullReferenceException.
		_info = info as ListItemInfo;
		_icon.mainImage = _info.iconimage;
		_icon.value = "×" + _info.count;

	}

	public class ListItemInfo : MUUIListItemView.Info {

		public Sprite iconimage;
		public int count;



	}
}
