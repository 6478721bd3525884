/*
 * Drives the accessory-creation canvas. Its buttons switch the shared canvas state through
 * MUCreateCostumeManager and report outward through events for the scene label, a child move and
 * the character canvas. Label and character changes wait 0.19 seconds in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MUCreateCostumeCreateAccessory : MUBaseCanvas
{

    private const float DELAY = 0.19f;

    /// <summary>
    /// The events are invoked without null checks, so each needs a subscriber before its button is
    /// pressed.
    /// </summary>
    public event Action<string> ChangeLabel;
    public event Action MoveChild;
    public event Action<bool> CharacterCanvasEnable;

    #region Button Setting

    public void OnPushChangeCreateCostumeButton()
    {
        MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME);
        ChangeLabel("CreateCostume");
        StartCoroutine(coCharacterEnable());
    }

    System.Collections.IEnumerator coCharacterEnable()
    {
        yield return new WaitForSeconds(DELAY);
        CharacterCanvasEnable(true);
    }

    public void OnPushCreateAccessoryButton()
    {
		MUDialogs.ShowDetailedConfirmation(
				  "エンヌを消費してアクセサリーを作成依頼しますか？",
				  "\n素材A  X000" +
				  "\n素材A  X000" +
				  "\n素材A  X000" +
				  "\n素材A  X000" +
				  "\n" +
				  "\nオーダーメイド" +
				  "\n" +
				  "\n属性 : 情熱" +
				  "\nキャラ名"
				  , () =>
				   {

					   // The canvas switch to RESULT_ITEM happens at once, while the label change
					   // waits for the coroutine delay.
					   StartCoroutine(coAction("accessory", "ResultAccessory"));
					   MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.RESULT_ITEM);
				   },
				  "はい", () => { }, "いいえ", null);
        MoveChild();
    }

    IEnumerator coAction(string type, string labelName)
    {
        yield return new WaitForSeconds(DELAY);
        ChangeLabel(labelName);
    }

    #endregion

}
