/*
 * Comparison popup for swapping an actor's costume. SetInfo stores the chosen costume and fills
 * the actor window from both infos. Change passes it and Close to the scene's CostumeChange. Close
 * disables the button and hides the popup, so ActiveButton must run again before the button
 * responds.
 */
using UnityEngine;
using Weltavan;

public class MUCostumeComparisonStatusWindow : MonoBehaviour {

	[SerializeField]
    private MUCostumeWindowInfo.ActorInfo _window;

    [SerializeField]
    private MUCostumeSettingScene _scene;

    private MUCostumeWindowInfo.CostumeWindowInfo selectcostume;

	[SerializeField]
	private MUUIButton _button;

    public void SetInfo(MUCostumeSettingScene.CostumeSettingActorInfo infob,MUCostumeSettingScene.CostumeSettingActorInfo info,MUCostumeWindowInfo.CostumeWindowInfo info_, MUCostumeWindowInfo.CostumeType type, MUCostumeSettingJWData.CostumeSettingSeriesList series)
    {
        selectcostume = info_;
        _window.SetInfo(infob,series);
        _window.SetInfoMath(info,info_,type,series);
    }

    public void Close() {
        _button.interactable = false;
        gameObject.SetActive(false);
    }

    public void  Change()
    {
        _scene.CostumeChange(selectcostume, Close);
    }

    public void ActiveButton()
    {
        _button.interactable = true;
    }
}
