/*
 * Builds and shows a costume comparison dialog. Show gets a content object and passes both actor
 * infos, the chosen costume, its type and the series list to SetInfo. SetInfo stores the costume
 * and fills the serialized actor window. Show then hands the content to the shared content dialog
 * with OK and cancel buttons and their callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCCostumeComparision : MUDialogContent
{
	[SerializeField]
	MUCostumeWindowInfo.ActorInfo _window = null;

	MUCostumeWindowInfo.CostumeWindowInfo selectcostume;
    static MUDCCostumeComparision GetContent()
    {
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCCostumeComparision>("Dialog/MUDCCostumeComparision");
    }

	static public void Show(
		MUCostumeSettingScene.CostumeSettingActorInfo infob,
		MUCostumeSettingScene.CostumeSettingActorInfo info,
		MUCostumeWindowInfo.CostumeWindowInfo info_,
		MUCostumeWindowInfo.CostumeType type,
		MUCostumeSettingJWData.CostumeSettingSeriesList series,
		System.Action okAction = null,
		System.Action cancelAction = null,
		string title = null,
		string okText = null,
		string cancelText = null,
		System.Action completion = null)
	{
		var dlg = GetContent();
		dlg.SetInfo(infob, info, info_, type, series);
		
		// Only null selects a default label, so an empty string passed in is shown as is.
		if (title == null)
		{
			title = "キャスト選択";
		}
		if (okText == null)
		{
			okText = "着替える";
		}
		if (cancelText == null)
		{
			cancelText = "閉じる";
		}
		MUContentDialog.GetContentDialog().ShowWithButton(
			title, dlg, okAction, okText, cancelAction, cancelText, completion);
	}

	public void SetInfo(
		MUCostumeSettingScene.CostumeSettingActorInfo infob,
		MUCostumeSettingScene.CostumeSettingActorInfo info,
		MUCostumeWindowInfo.CostumeWindowInfo info_,
	MUCostumeWindowInfo.CostumeType type,
		MUCostumeSettingJWData.CostumeSettingSeriesList series)
	{
		selectcostume = info_;
		// The window takes infob with the series first, then a second call matches info against
		// the chosen costume and type.
		_window.SetInfo (infob, series);
		
		_window.SetInfoMath (
			info,
			info_,
			type,
			series);
	}
}
