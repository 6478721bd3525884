/*
 * List row for one makeable costume. UpdateStatus reads the row's MakeItemInfo and fills the icon,
 * name, stars and category sprite. It shows up to four material rows as "have/need", and dims and
 * disables the row's button when any shown material is short. It also sets _isTrade, which Update
 * reads every frame to animate a floating badge. Tapping the icon opens a costume detail dialog
 * built from the master data. MakeItemInfo pairs a costume's make data with its master entry by
 * costume id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using MUMakeCostumeJWData;


public class MUMakeCostumeListItemView : MUUIListItemView
{
    [SerializeField] MUItemIcon _costumeIcon;
    [SerializeField] UnityEngine.UI.Image _categoryIcon;
    [SerializeField] CanvasGroup _canvasGroup;
    [SerializeField] Sprite _setIcon;
    [SerializeField] Sprite _topsIcon;
    [SerializeField] Sprite _bottomsIcon;
    [SerializeField] Image _canTrade;

    [SerializeField] List<MUMakeCostumeNeedItem> _itemList;

    /// <summary>
    /// True only when every shown material is owned in at least the needed amount; Update reads it
    /// each frame.
    /// </summary>
    bool _isTrade;

    bool _isCanMake;
    public bool isCanMake { get { return _isCanMake; } }

    private MUMakeCostumeCreateCostume.CostumeInfo _cosInfo;
    public MUMakeCostumeCreateCostume.CostumeInfo cosInfo { get { return _cosInfo; } }
    public Sprite categoryIcon
    {
        get { return _categoryIcon.sprite; }
        set { _categoryIcon.sprite = value; }
    }

    void Update()
    {
        // The badge bobs at y = 80 + 10·sin(3t), between 70 and 90. Its alpha is -sin(3t), which
        // reaches 1 at the lowest point of the bob.
        _canTrade.SetActive(_isTrade);
        _canTrade.transform.localPosition = new Vector3(450f, Mathf.Sin(Time.time * 3) * 10f + 80f, 0f);
        _canTrade.color = new Color(1f, 1f, 1f, Mathf.Sin(Time.time * 3f) * -1f);
    }

    public override void UpdateStatus()
    {
        base.UpdateStatus();

        var cmd = info as MakeItemInfo;
        // When the costume had no master match, the row's contents are left as they were.
        if (cmd.masterCostumeData != null)
        {
            SetCostumeTypeIcon(cmd.masterCostumeData.appearanceId);
            _label.text = cmd.costumeData.name;
            _costumeIcon.mainImage = cmd.costumeData.GetSprite(cmd.costumeData.resourceId);
            _costumeIcon.SetStar(cmd.costumeData.rarity);
            // Enabled and full opacity are restored before the loop because the loop can only
            // disable, and a row view may show different costumes over time.
            _button.buttonEnabled = true;
            _canvasGroup.alpha = 1f;
            foreach (MUMakeCostumeNeedItem n in _itemList)
            {
                n.gameObject.SetActive(false);
            }
            bool isTrade = true;
            for (int i = 0; i < cmd.costumeData.materialList.Count; i++)
            {
                // At most four materials are shown and checked.
                if (i >= 4) { break; }
                _itemList[i].gameObject.SetActive(true);
                MUItemData item = MUGameManager.instance.ownUserData.items.AtId(cmd.costumeData.materialList[i].itemId);
                // Unlike the confirm dialog, the sprite key here is the item's own resourceId.
                _itemList[i].icon = cmd.costumeData.GetSprite(item.resourceId);
                _itemList[i].itemid = cmd.costumeData.materialList[i].itemId;
                int haveNum = MUGameManager.instance.ownUserData.items.AtId(cmd.costumeData.materialList[i].itemId).have;
                int needNum = cmd.costumeData.materialList[i].num;
                _itemList[i].haveNeed = haveNum.ToString() + "/" + needNum.ToString();
                // For example, have 3 and need 5 gives "3/5", a disabled button, alpha 0.5, and no
                // badge.
                if (haveNum < needNum) { _button.buttonEnabled = false; _canvasGroup.alpha = 0.5f; }
                if (isTrade == true) { isTrade = (haveNum >= needNum) ? true : false; } 
            }
            _isTrade = isTrade;
        }
    }

    private void SetCostumeTypeIcon(ulong aid)
    {
        ulong cos = aid % 1000;
        if (cos >= 300)
        {
            categoryIcon = _bottomsIcon;
        }
        else if (cos >= 200)
        {
            categoryIcon = _topsIcon;
        }
        else
        {
            categoryIcon = _setIcon;
        }
    }

    public void OnPushIconButton()
    {
        MakeItemInfo cmd = info as MakeItemInfo;
        MUCommonCostumeInfoDialogContent content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContentInMasterData(cmd.masterCostumeData);
        // The close button's callback is empty, so it only closes the dialog.
        MUContentDialog.GetContentDialog().ShowWithButton("衣装詳細", content, (() => { }), "閉じる", null);

    }


    //***************************************************************************


    public class MakeItemInfo : Info
    {
        private MakeCostumeData _costumeData;
        public MakeCostumeData costumeData { get {return _costumeData; }}

        private MUCostumeMasterData _masterCostumeData;
        public MUCostumeMasterData masterCostumeData { get {return _masterCostumeData; }}
        
        /// <summary>
        /// Linear search through the master list; the first entry whose id equals costumeId is
        /// kept, and the master data stays null when none match.
        /// </summary>
        public MakeItemInfo(MakeCostumeData data, JWDataList<MUCostumeMasterData> masterCostumeList)
        {
            _costumeData = data;

            _masterCostumeData = null;

            foreach (MUCostumeMasterData m in masterCostumeList)
            {
                if (_costumeData.costumeId == m.id)
                {
                    _masterCostumeData = m;
                    break;
                }
            }
        }


        public MakeItemInfo(bool isMake,MUMakeCostumeCreateCostume.CostumeInfo cosInfo)
        {
        }


    }
}
