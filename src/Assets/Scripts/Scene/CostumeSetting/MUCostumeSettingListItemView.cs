/*
 * Draws one costume list entry from its CostumeWindowInfo each time UpdateStatus runs, and sends
 * taps to the scene and long taps to a costume detail dialog. A selected entry is dimmed to half
 * alpha, marked as selecting, shows no set bonus and has its button disabled.
 */
using UnityEngine;
using Weltavan;


public class MUCostumeSettingListItemView : MUUIListItemView
{
	[SerializeField]
	private MUEditCostumeIcon _icon;

	public MUCostumeWindowInfo.CostumeWindowInfo itemInfo
	{
		get { return info as MUCostumeWindowInfo.CostumeWindowInfo; }
	}

	private void SetItem(MUCostumeWindowInfo.CostumeWindowInfo value)
	{
         if (value != null)
         {
             if (value.isSelect)
			 {
                 _icon.SetColor(new Color(1.0f,1.0f,1.0f,0.5f));
				_icon.SetSelectingImageEnable(true);
				_icon.HideSetBonus();
				_button.enabled = false;
             } else {
				 _icon.SetColor(new Color(1.0f,1.0f,1.0f,1.0f));
				_icon.SetSelectingImageEnable(false);
				_button.enabled = true;
				// The index is zero-padded to three digits, so index 7 gives
				// costumeSettingListItemView_007.
				_button.buttonId = string.Format("costumeSettingListItemView_{0:000}", index);
             	if (value.isSetBonus) {
					_icon.ShowSetBonus();
				 } else {
					_icon.HideSetBonus();
				 }
             }
             _icon.mainImage = value.costumeIconImage;
			_icon.SetStar(value.rarity);
         }
    }
	
	public override void UpdateStatus()
	{
        base.UpdateStatus();
        // itemInfo is null when info is not a CostumeWindowInfo, and SetItem then leaves the icon
        // unchanged.
        SetItem(itemInfo);
    }

    public void OnLongTap() {
        // The detail dialog does not open while the tutorial is active.
        if (MUGameManager.Tutorial.isActive)
        {
            return;
        }
        MUCommonItemInfoDialog.ShowDefaultCDDialog(itemInfo.basedata, "衣装詳細", "閉じる", null, null, null, null);
    }
	
	public void OnTap() 
	{
		MUCostumeSettingScene  scene =FindObjectOfType<MUCostumeSettingScene >();
		scene.TapListItem(itemInfo);
	}
}
