/*
 * Rebuilds the result list on each draw. Previous rows are destroyed, and each drawn costume is
 * either added to the user's holdings or used to update the copy already held. A text row is then
 * cloned from a template for each costume. Updated costumes, given materials and extra bonuses
 * stay in public lists so callers can announce them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static MUCostumeGachaJWData.DrawCostumeData;

// ガチャ結果. 引いた衣装を並べ, 持っていない衣装は所持に加え, 持っている衣装は更新として後で知らせる
public class MUCostumeGachaResult : MUBaseCanvas
{
    [SerializeField]
    private Text _itemTemplate;

    [SerializeField]
    private GameObject _extraBonusInfo;

    [SerializeField]
    private Text _extraBonusText;

    private List<Text> _items = new List<Text>();

    public List<MUCostumeData> updateCostumeInfoList = new List<MUCostumeData>();
    public List<ResultData> givedMaterialList = new List<ResultData>();
    /// <summary>
    /// Unlike the two lists above, this one starts null and is replaced rather than cleared.
    /// </summary>
    public List<ExtraBonus> extraBonusList;

    public void SetResultIcon(JWDataList<MUCostumeData> costumeList, List<ResultData> givedMaterials = null, List<ExtraBonus> extraBonus = null)
    {
        // Old rows and lists are cleared first, so a second call shows only the new draw.
        foreach (var item in _items)
        {
            Destroy(item.gameObject);
        }
        _items.Clear();
        updateCostumeInfoList.Clear();
        givedMaterialList.Clear();

        var me = MUGameManager.instance.ownUserData;
        foreach (MUCostumeData costume in costumeList)
        {
            // A costume whose id is not held yet is added. One already held is updated and queued
            // for the later update notice.
            if (me.costumes.AtId(costume.id) == null)
            {
                me.SafeAddCostume(costume);
            }
            else
            {
                me.UpdateCostumeData(costume);
                updateCostumeInfoList.Add(costume);
            }
            // Copies sit under the template's parent, and each copy is activated explicitly.
            var item = Instantiate(_itemTemplate, _itemTemplate.transform.parent, false);
            item.name = "Result" + _items.Count;
            // The rarity sets the number of stars; rarity 3 gives "Name ★★★".
            item.text = costume.name + " " + new string('★', costume.rarity);
            item.gameObject.SetActive(true);
            _items.Add(item);
        }
        if (givedMaterials != null)
        {
            givedMaterialList.AddRange(givedMaterials);
        }
        SetExtraBonusInfo(extraBonus);
    }

    // おまけ. null か空なら隠す (おまけが無ければ extraBonusList は null)
    public void SetExtraBonusInfo(List<ExtraBonus> extraBonus)
    {
        bool show = extraBonus != null && extraBonus.Count != 0;
        extraBonusList = show ? extraBonus : null;
        _extraBonusInfo.SetActive(show);
        if (show)
        {
            // Only the first bonus appears in the text, while the full list stays in
            // extraBonusList.
            _extraBonusText.text = extraBonus[0].description.name + " x" + extraBonus[0].num;
        }
    }
}
