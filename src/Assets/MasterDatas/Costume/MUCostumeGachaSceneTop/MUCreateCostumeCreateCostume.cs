/*
 * Runs the costume-creation canvas. Arrow buttons step a ChangeCharacter cursor through a fixed
 * list of four character numbers and send the packed appearance ID to the character manager. A
 * toggle picks between normal and special sprites for the costume-type image. Leaving for the act
 * canvas switches the canvas state and relabels the scene. After 0.19 seconds it turns the
 * character effects and camera off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MUCreateCostumeCreateCostume : MUBaseCanvas
{
    [Serializable]
    class CreateCostumeType
    {
        [SerializeField]
        Image _image;

        [SerializeField]
        Sprite _normal;

        [SerializeField]
        Sprite _special;
        public void UpdateImage(bool isNormalImage)
        {
            Sprite sprite = isNormalImage ? _normal : _special;
            _image.sprite = sprite;
        }



    }



    /// <summary>
    /// Keeps a wrapping cursor into cIDList. Each getter builds an appearance whose chara and
    /// costume both equal the listed number, with group, separate and color fixed at 1, and returns
    /// its packed ID.
    /// </summary>
    public class ChangeCharacter
    {
        public int index = 0;
        public List<int> cIDList = new List<int>() { 6, 2, 3, 4 };

        public UInt64 GetAddCharacterID()
        {
            // Increments, then wraps past the end to 0. From the initial index 0, the first press
            // moves to index 1 and yields character 2.
            index++;
            if (index >= cIDList.Count) { index = 0; }
            MUActorAppearance.Elements element = new MUActorAppearance.Elements();
            element.chara = cIDList[index];
            element.costume = cIDList[index];
            element.costumeGroup = 1;
            element.costumeSeparate = 1;
            element.costumeColor = 1;
            return element.Get();
        }

        public UInt64 GetUnAddCharacterID()
        {
            // Decrements, then wraps below zero to the last entry. From index 0 it goes to index 3
            // and yields character 4.
            index--;
            if (index < 0) { index = cIDList.Count - 1; }
            MUActorAppearance.Elements element = new MUActorAppearance.Elements();
            element.chara = cIDList[index];
            element.costume = cIDList[index];
            element.costumeGroup = 1;
            element.costumeSeparate = 1;
            element.costumeColor = 1;
            return element.Get();
        }

        public UInt64 GetCurrentCharacterID()
        {
            MUActorAppearance.Elements element = new MUActorAppearance.Elements();
            element.chara = cIDList[index];
            element.costume = cIDList[index];
            element.costumeGroup = 1;
            element.costumeSeparate = 1;
            element.costumeColor = 1;
            return element.Get();
        }
    }

    public ChangeCharacter _cc = new ChangeCharacter();

    private const float DELAY = 0.19f;

    [SerializeField]
    Toggle _TNormalCostume;

    [SerializeField]
    CreateCostumeType _cosType;

    #region Button Call

    /// <summary>
    /// 衣装生成IDをリスト管理しているやつを満遍なくチェックして、衣装を切り替えるためのボタン操作
    /// </summary>
    public void OnPushRightArrow(MUCreateCostumeCharacterManager characterCanvas)
    {
        characterCanvas.ChangeActorCostume(_cc.GetAddCharacterID());
    }
    /// <summary>
    /// 上記と一緒
    /// </summary>
    public void OnPushLeftArrow(MUCreateCostumeCharacterManager characterCanvas)
    {
        characterCanvas.ChangeActorCostume(_cc.GetUnAddCharacterID());
    }

    public void UpdateCostumeTypeImage()
    {
        _cosType.UpdateImage(_TNormalCostume.isOn);
    }

    public void OnPushChangeCreateActButton(MUCreateCostumeUIMenu uiCanvas, MUCreateCostumeCharacterManager characterCanvas)
    {
        MUCreateCostumeManager.ChangeCanvasAction(MUCreateCostume_CHANGE_CANVAS.CREATE_ACT);
        uiCanvas.UpdateSceneLabel("CreateAccessory");
        StartCoroutine(coCharacterEnable(characterCanvas));
    }

    IEnumerator coCharacterEnable(MUCreateCostumeCharacterManager characterCanvas)
    {
        yield return new WaitForSeconds(DELAY);
        characterCanvas.EnableSetting(false, false, new Vector2(-3.4f, 0.7f));
    }

    public void OnPushCreateAccessoriButton()
    {
    }

    #endregion


}
