/*
 * Draws one mission row in a scene list. UpdateStatus redraws the button sprite, label and details
 * from the row's MissionInfo, plus a remaining-time label for limited missions. OnPushButton
 * either accepts the reward or jumps to the scene named by the mission. Throughout this row a
 * mission counts as complete only when count equals max. After a reward is accepted, the result
 * dialog runs the info's callback and then shows the reward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUMissionInSceneListItem : MUUIListItemView
{
    private const string _charengeText = "チャレンジ";
    private const string _completionText = "受け取り";
    [SerializeField]
    private CharaImageInfo _charaImageInfo;
    [SerializeField]
    private MissionDetail _missionDetail;
    [SerializeField]
    private Sprite _charengeBtn;
    [SerializeField]
    private Sprite _completionBtn;
    [SerializeField]
    private Image _canReceive;
    private Boolean _isReceive;

    [SerializeField]
    private GameObject _timeObject;
    [SerializeField]
    private Text _limit;

    private void Update()
    {

    }

    /// <summary>
    /// Expects info to be a MissionInfo.
    /// </summary>
    public override void UpdateStatus()
    {
        base.UpdateStatus();
        MissionInfo missionInfo = base.info as MissionInfo;
        // Completion here is count equal to max, as in 5 of 5. Such a row shows the receive sprite
        // and text.
        this._button.image.sprite = (missionInfo.missionData.count == missionInfo.missionData.max) ? this._completionBtn : this._charengeBtn;
        this._label.text = ((missionInfo.missionData.count == missionInfo.missionData.max) ? _completionText : _charengeText);
        this._charaImageInfo.Update(missionInfo.missionData, missionInfo.missionData.count == missionInfo.missionData.max);
        this._isReceive = missionInfo.missionData.count == missionInfo.missionData.max;
        this._missionDetail.Update(missionInfo.missionData, missionInfo.rewardSprite);
        // Button ids are the row index padded to three digits, so index 7 gives
        // missionItemButton_007.
        this._button.buttonId = string.Format("missionItemButton_{0:000}", this.index);
        // Only limited missions show the time panel; the other three types hide it.
        switch (missionInfo.missionData.missionType)
        {
            case MUMissionJWData.MissionType.normal:
            case MUMissionJWData.MissionType.daily:
            case MUMissionJWData.MissionType.weekly:
                _timeObject.SetActive(false);
                break;
            case MUMissionJWData.MissionType.limited:
                // The three checks overwrite one another, so the largest non-zero unit wins. They
                // use TimeSpan components, not totals. With 2 days 3 hours 15 minutes left the
                // label shows 2 days; with 40 minutes left it shows 40 minutes. Once the end date
                // has passed, the label keeps its previous text but the panel is still shown.
                if (missionInfo.missionData.endDate > MUGameTime.time)
                {

                    if ((missionInfo.missionData.endDate - MUGameTime.time).Minutes >= 0)
                    {
                        _limit.text = "あと " + (missionInfo.missionData.endDate - MUGameTime.time).Minutes + " 分";
                    }
                    if ((missionInfo.missionData.endDate - MUGameTime.time).Hours > 0)
                    {
                        _limit.text = "あと " + (missionInfo.missionData.endDate - MUGameTime.time).Hours + " 時間";
                    }
                    if ((missionInfo.missionData.endDate - MUGameTime.time).Days > 0)
                    {
                        _limit.text = "あと " + (missionInfo.missionData.endDate-MUGameTime.time).Days + " 日"; 
                    }
                }
                _timeObject.SetActive(true);

                break;
        }
    }

    /// <summary>
    /// A complete mission sends an accept request for its missionId and shows the result dialog
    /// from the second callback. An incomplete one treats jumpFor as scene, then an optional
    /// argument after ':'. For example, "A:B" goes to A with B, and "A" goes to A with null.
    /// </summary>
    public void OnPushButton()
    {
        MissionInfo data = base.info as MissionInfo;
        if (data.missionData.count == data.missionData.max)
        {
            MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] { new Weltavan.ServerApi.SApis.Mission.Accept(data.missionData.missionId, delegate (UUServerApi.IApi api, UUServerApi.Response responce)
            {


            })}, delegate ()

            {
                ShowResultDialog(data);
            }
            );
        }
        else
        {
            string[] jumpFor = data.missionData.jumpFor.Split(':');
            

            MUGameManager.instance.ChangeScene(jumpFor.SafeGet<string>(0), jumpFor.Length > 1 ? jumpFor[1] : null, MUSceneTransitionType.QuickStar, true);

        }


    }

    /// <summary>
    /// Runs the info's callback first, then shows the reward's id, name, kind and count in a
    /// dialog.
    /// </summary>
    public void ShowResultDialog(MissionInfo data)
    {
        data.UpdateMission();


        MUCommonItemInfoDialogContent.Show("課題達成", data.missionData.rewardData.resourceId, data.missionData.rewardData.name, data.missionData.rewardData.contentKind,
            "\n報酬はプレゼントボックスに送られます", data.missionData.rewardData.num, null, "OK");
        
    }

    /// <summary>
    /// Per-row data: the mission, a callback, and the name passed back to that callback.
    /// </summary>
    public class MissionInfo : MUUIListItemView.Info
    {
        MUMissionJWData.MissionData _missionData;
        Sprite _rewardSprite;
        Action<string> _action;
        string _updateMissionName;

        public MissionInfo(MUMissionJWData.MissionData md,Action<string> action,string updateMissionName)
        {
            _missionData = md;
            _action = action;
            _updateMissionName = updateMissionName;
        }

        public string updateMissionName { get { return _updateMissionName; } }

        public MUMissionJWData.MissionData missionData { get { return _missionData; } }

        public Sprite rewardSprite { get { return _rewardSprite; } }

        /// <summary>
        /// Invokes the constructor's callback with updateMissionName.
        /// </summary>
        public void UpdateMission()
        {
            _action(_updateMissionName);
        }

    }




    [Serializable]
    public class CharaImageInfo
    {
        [SerializeField]
        private Image _charaImage;
        [SerializeField]
        private Image _completionImage;
        [SerializeField]
        private Text _limited;

        
        public void Update(MUMissionJWData.MissionData missionData, bool iscompletion)
        {
            
            
        }
    }

    [Serializable]
    public class MissionDetail
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _summary;
        [SerializeField]
        private Text _rewardNum;
        [SerializeField]
        private MUItemIcon _rewardIcon;
        [SerializeField]
        private MUUIGauge _gauge;

        /// <summary>
        /// Sets the gauge range to 0..max before setting its value, so count is drawn against the
        /// current max. The reward count is shown as "×N".
        /// </summary>
        public void Update(MUMissionJWData.MissionData missionData, Sprite rewardIcon)
        {
            this._title.text = missionData.title;
            this._summary.text = missionData.summary;
            this._rewardNum.text = "×" + missionData.rewardData.num.ToString();
            this._rewardIcon.SetItemIconForResourceID(missionData.rewardData.resourceId);
            this._gauge.BarSettingUpdateForMission(0, missionData.max, false, false);
            this._gauge.SetBarValueForMission(missionData.count, false);
        }
    }
}
