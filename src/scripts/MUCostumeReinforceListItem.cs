/*
 * One costume cell in the reinforcement list. UpdateStatus copies the icon, rarity stars and level
 * text from the bound CostumeWindowInfo. A long tap opens the costume detail dialog except during
 * the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeReinforceListItem : MUUIListItemView {

	[SerializeField]
	MUItemIcon _icon;

	MUCostumeWindowInfo.CostumeWindowInfo _data;


	public override void UpdateStatus ()
	{
		base.UpdateStatus ();
		// Index padded to three digits: index 5 gives "costumeReinforceListItem_005".
		_button.buttonId = string.Format("costumeReinforceListItem_{0:000}", index);

		_data = info as MUCostumeWindowInfo.CostumeWindowInfo;
		_icon.mainImage = _data.costumeIconImage;
		_icon.selecteffectimage = null;
        base.gameObject.SetActive(true);

		_icon.SetStar(_data.rarity);

		// Shows current over maximum level, e.g. "LV.3/40".
		_icon.value = "LV." + _data.currentlevel.ToString() + "/" + _data.maxLevel.ToString();

	}


	/// <summary>
	/// Reads _data, so UpdateStatus must have run first.
	/// </summary>
	public void OnLongTap()
	{
		if (MUGameManager.Tutorial.isActive) return;
		MUCommonItemInfoDialog.ShowDefaultCDDialog(_data.basedata,"衣装詳細","閉じる",null,null,null,null);
	}

}
