/*
 * Handles the button that leaves this canvas for costume creation. It switches the canvas state
 * and relabels the scene. After 0.19 seconds it turns the character effects and camera on, with
 * the character at (-3.4, 0.7).
 */
using System.Collections.Generic;
using UnityEngine;

public class MUCreateCostumeCreateAct : MUBaseCanvas
{

    private const float DELAY = 0.19f;

    #region Button Setting

    public void OnPushChangeCreateCostumeButton(MUCreateCostumeCharacterManager characterCanvas, MUCreateCostumeUIMenu uiCanvas)
    {
        MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.CREATE_COSTUME);
        uiCanvas.UpdateSceneLabel("CreateCostume");
        StartCoroutine(coCharacterEnable(characterCanvas));
    }

    System.Collections.IEnumerator coCharacterEnable(MUCreateCostumeCharacterManager characterCanvas)
    {
        yield return new WaitForSeconds(DELAY);
        characterCanvas.EnableSetting(true, true, new Vector2(-3.4f, 0.7f));
    }

    #endregion

}
