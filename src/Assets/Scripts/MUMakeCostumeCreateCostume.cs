/*
 * Fills a list view with costume-making items and looks up toggles by id. CreateItemList gives
 * every costume record the same sprite list, wraps each record with the master costume data, and
 * replaces the view's items. The bool it returns can be passed to SetItemCount, which shows the
 * empty-list text only when no item was made.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using UU;
using MUMakeCostumeJWData;

public class MUMakeCostumeCreateCostume : MUBaseCanvas
{

    [SerializeField] MUUIListViewController _listViewController;
    [SerializeField] List<CostumeInfo> _cosInfoList;

    [SerializeField] GameObject _toggleParent;
    [SerializeField] GameObject _itemEmptyText;
    private Vector3 _originPos = new Vector3(-960f, 470f, 0f);

    /// <summary>
    /// Read-only view of values set in the inspector. separateId chooses the single or two-part
    /// branch in MUMakeCostumeActor.SetCostume.
    /// </summary>
    [Serializable]
    public class CostumeInfo
    {
        [SerializeField] Sprite _sprite;
        public Sprite sprite { get { return _sprite; } }

        [SerializeField] Sprite _category;
        public Sprite category { get { return _category; } }

        [SerializeField] string _costumeName;
        public string costumeName { get { return _costumeName; } }

        [SerializeField] int _groupId;
        public int groupId { get { return _groupId; } }

        [SerializeField] int _costumeId;
        public int costumeId { get { return _costumeId; } }

        [SerializeField]int _separateId;
        public int separateId { get { return _separateId; } }
    }

    /// <summary>
    /// Create用アイテムリストを1件でも作成していればtrue
    /// </summary>
    public void SetItemCount(bool isThere)
    {
        // The empty text is shown when isThere is false and hidden when it is true.
        _itemEmptyText.SetActive(!isThere);
    }

    public bool CreateItemList(CostumeDataList dataList, List<Sprite>spList,JWDataList<MUCostumeMasterData> masterCosDataList)
    {
        List<MUUIListItemView.Info> list = new List<MUUIListItemView.Info>();
        foreach (MakeCostumeData cost in dataList.costumeList)
        {
            // GetSprite on each record searches this list, so it has to be assigned before any
            // sprite lookup.
            cost._spList = spList;
            MUMakeCostumeListItemView.MakeItemInfo makeData = new MUMakeCostumeListItemView.MakeItemInfo(cost, masterCosDataList);
            list.Add(makeData);
        }

        // The items are cleared with null before the new list is set. An empty costumeList
        // therefore leaves the view empty and returns false.
        _listViewController.SetItemInfos(null);
        _listViewController.SetItemInfos(list);

        return list.Count != 0;
    }

    public void DestoryItemList()
    {
        _listViewController.SetItemInfos(null);
    }

    /// <summary>
    /// Matches a direct child of _toggleParent whose name equals the id in decimal, for example "3"
    /// for id 3. Returns the first match's Toggle, or null when no child matches.
    /// </summary>
    public Toggle GetToggle(int id)
    {
        Toggle ret = null;
        foreach (Transform t in _toggleParent.transform)
        {
            if (t.name == id.ToString())
            {
                ret = t.GetComponent<Toggle>();
                break;
            }
        }
        return ret;
    }
}
