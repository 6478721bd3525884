/*
 * Fills a confirmation dialog for making one costume. It shows the costume's icon, name, rarity
 * stars and actor name, plus one row per required material with its needed and owned counts, and a
 * message that depends on whether the costume is already owned. GetContent instantiates the dialog
 * prefab, and the caller then passes the costume data to SetContent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MUMakeCostumeJWData;

public class MUMakeCostumeCreateConfirmDialogContent : MUDialogContent
{
    [SerializeField] List<MUMakeCostumeNeedItem> _itemList;
    [SerializeField] MUItemIcon _costumeIcon;
    [SerializeField] UnityEngine.UI.Image _iconType;
    [SerializeField] UnityEngine.UI.Text _actorName;
    [SerializeField] UnityEngine.UI.Text _costumeName;
    [SerializeField] UnityEngine.UI.Text _limitBreakText;

    [SerializeField] Sprite _setIcon;
    [SerializeField] Sprite _topsIcon;
    [SerializeField] Sprite _bottomsIcon;

    public static MUMakeCostumeCreateConfirmDialogContent GetContent()
    {
        return MUMakeCostumeCreateConfirmDialogContent.InstantiateAndGetComponent<MUMakeCostumeCreateConfirmDialogContent>("Dialog/MUMakeCostumeCreateConfirmDialogContent");
    }

    public void SetContent(string actorName, MakeCostumeData costumeData)
    {
        _costumeIcon.mainImage = costumeData.GetSprite(costumeData.resourceId);
        _costumeName.text = costumeData.name;

        // The type icon is set only when the player already owns this costume; otherwise the image
        // keeps whatever sprite it had.
        MUCostumeData costume = MUGameManager.instance.ownUserData.costumes.AtId(costumeData.costumeId);
        if (costume != null)
        {
            SetCostumeTypeIcon(costume.appearanceId);
        }

        _actorName.text = actorName;
        _costumeIcon.SetStar(costumeData.rarity);

        // Hide every row first so rows left over from a costume with more materials do not stay
        // visible; the loop below then shows one row per material, by matching index.
        foreach (MUMakeCostumeNeedItem n in _itemList)
        {
            n.gameObject.SetActive(false);
        }
        for (int i = 0; i < costumeData.materialList.Count; i++)
        {
            MakeCostumeData.NeedMaterialData material = costumeData.materialList[i];
            _itemList[i].gameObject.SetActive(true);
            // The sprite key is "iti" followed by the item id, so item 15 gives "iti15".
            _itemList[i].icon = costumeData.GetSprite("iti" +  costumeData.materialList[i].itemId);
            int haveNum = MUGameManager.instance.ownUserData.items.AtId(material.itemId).have;
            // SetHaveNeed receives the needed count first and the owned count second.
            _itemList[i].SetHaveNeed(material.num.ToString(), haveNum.ToString());
        }

        // Not owned gives an empty message; owned and flagged as limited gives one fixed text;
        // owned and not limited gives the other.
        if (costumeData.haveFlg)
        {
            if (costumeData.limitedFlg)
            {
                _limitBreakText.text = "上限に達しました素材に分解されます";
            }
            else
            {
                _limitBreakText.text = "衣装のLv上限が上がります";
            }
        }
        else
        {
            _limitBreakText.text = String.Empty;
        }
    }

    private void SetCostumeTypeIcon(ulong aid)
    {
        // The last three digits of the appearance id pick the category: 12305 gives 305, which is
        // bottoms; 1250 gives 250, which is tops; and 1099 gives 99, which is a set.
        ulong cos = aid % 1000;
        if (cos >= 300)
        {
            _iconType.sprite = _bottomsIcon;
        }
        else if (cos >= 200)
        {
            _iconType.sprite = _topsIcon;
        }
        else
        {
            _iconType.sprite = _setIcon;
        }
    }

}
