/*
 * Drives the mission scene. On setup it fetches every mission category from the server, fills the
 * top menu's lists and badges, and loads the background, UI and tutorial resources. It then picks
 * which category tab to open. The category toggles, the per-row callback and the collect-all
 * button all lead back into fetch-and-redraw methods, which push mission lists into the top menu
 * and rebuild its list view. Shared state lives mostly in the top menu (the current toggle and the
 * cached lists), plus the limited-mission count kept here, which is only valid once the first
 * fetch has called back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MUMIssionManager : MUScene
{
    [SerializeField]
    private MUMissionUIMenu _uiCanvas;
    [SerializeField]
    private MUMissionBackGround _bgCanvas;
    [SerializeField]
    private MUMissionTop _topMenuCanvas;
    private Sprite _compSprite;
    [SerializeField]
    private Toggle _campaintoggle;
    [SerializeField]
    private GameObject _disableObj;
    
    /// <summary>
    /// Size of the limited category from the latest full fetch. SetupToggle opens the campaign tab
    /// only when this is above zero, so it must be read after CallMissionApi has called back.
    /// </summary>
    private int campainmissioncount = 0;


    /// <summary>
    /// Dialogs for this scene are rooted on the UI canvas.
    /// </summary>
    protected override GameObject GetDialogRoot()
    {
        return this._uiCanvas.dialogRoot;
    }

    /// <summary>
    /// The steps are chained through callbacks. The mission fetch finishes before resources start
    /// loading, and the toggle setup and completion run only after both, so the campaign count and
    /// the top menu data are ready when a tab is chosen.
    /// </summary>
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        _topMenuCanvas.Init();
        CallMissionApi(() =>
        {
            // The finished fetch counts as the first tenth of the loading progress.
            progress(0.1f);
            var requests = new List<UUResources.IRequest>();
            _bgCanvas.AddResourcesRequests(requests);
            _uiCanvas.AddResourcesRequests(requests);
            var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Mission, requests);
            UUResources.RequestGroup.LoadGroup(requests.ToArray(), delegate (UUResources.Result<UnityEngine.Object> result)
            {
                MUStorageParam<MUTutorialParam>.Write("Step", 2);
                SetupToggle();
                completion();
                MUTutorialSlide.Show(tutorialSlide, null, true);

            }, delegate (float pv)
            {
                // Resource loading fills the remaining 90 percent: pv 0.5 reports 0.55 and pv 1
                // reports 1.0.
                progress(0.1f + pv * 0.9f);
            }, null, 16);
        }
        );

    }

    /// <summary>
    /// Outside the tutorial, a non-empty limited category makes the campaign toggle the open tab
    /// and loads its category by the toggle's name. In the other two branches the current toggle is
    /// cleared before the type change runs.
    /// </summary>
    public void SetupToggle()
    {
        if (MUGameManager.Tutorial.isActive)
        {
            this._topMenuCanvas.currentToggle = null;
            this.OnPushChangeMissionType(_topMenuCanvas.currentToggle);
            this.UpdateMissionData(_topMenuCanvas.currentToggle.name);
            return;
        }
        else
        {
            if (campainmissioncount > 0)
            {
                _campaintoggle.isOn = true;
                this._topMenuCanvas.currentToggle = _campaintoggle;
                this.UpdateMissionData(_campaintoggle.name);
            }
            else
            {
                this._topMenuCanvas.currentToggle = null;
                this.OnPushChangeMissionType(_topMenuCanvas.currentToggle);
                this.UpdateMissionData(_topMenuCanvas.currentToggle.name);

            }
        }

    }

    /// <summary>
    /// Fetches missions for missionName, which defaults to all categories. For each category it
    /// pushes the list into the top menu and sets that category's badge. completion runs inside the
    /// response callback after the loop, so callers see the updated menu and campaign state.
    /// </summary>
    private void CallMissionApi(Action completion, string missionName = "all")
    {

        MUMissionJWData.MissionDataManager missionData = new MUMissionJWData.MissionDataManager();

        List<string> readAssetNameList = new List<string>();


        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Mission.List(missionName, delegate (UUServerApi.IApi api, UUServerApi.Response responce)
        {
            missionData = UU.JWData.Create<MUMissionJWData.MissionDataManager>(responce.data);
            readAssetNameList.Add(missionData.completionImage);
            foreach (var item in missionData.missionDataList.dic)
            {
                _topMenuCanvas.UpdateMission(item.Value, item.Key);
                if (item.Value.Count != 0)
                {
                    // The limited category also gates the campaign tab. A non-empty list stores
                    // its size, enables the toggle and hides _disableObj; an empty list does the
                    // reverse and zeroes the count.
                    if (item.Key == "limited")
                    {
                        campainmissioncount = item.Value.Count;
                        _campaintoggle.interactable = true;
                        _disableObj.SetActive(false);
                    }
                    // The badge shows the highest achievedCount in the category: missions with 0,
                    // 2 and 1 give 2. An empty category gets 0 in the else branch.
                    int badgeVal = 0;
                    foreach (var mission in item.Value)
                    {

                        if (mission.achievedCount > badgeVal)
                        {
                            badgeVal = mission.achievedCount;
                        }

                    }
                    this._topMenuCanvas.UpdateBadge(item.Key, badgeVal);
                }
                else
                {
                    if (item.Key == "limited")
                    {
                        campainmissioncount = 0;
                        _campaintoggle.interactable = false;
                        _disableObj.SetActive(true);
                    }
                    this._topMenuCanvas.UpdateBadge(item.Key, 0);
                }
            }
            completion();

        }), null, 0);

    }

    public void OnPushAction(string type)
    {
        ForceUpdateMissionData(type);
    }

    /// <summary>
    /// Always refetches the given category, skipping the cache check that UpdateMissionData makes.
    /// It then redraws the list and recomputes that tab's badge with the same highest-achievedCount
    /// rule.
    /// </summary>
    public void ForceUpdateMissionData(string type)
    {
        MUMissionJWData.MissionDataManager missionData = new MUMissionJWData.MissionDataManager();

        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new Weltavan.ServerApi.SApis.Mission.List(type.ToString(), delegate (UUServerApi.IApi api, UUServerApi.Response responce)

            {
                missionData = UU.JWData.Create<MUMissionJWData.MissionDataManager>(responce.data);
            })
        }, delegate ()

        {
            // This callback reads missionData as set by the response delegate above. Null category
            // lists are only logged and do not stop the redraw.
            foreach (var item in missionData.missionDataList.dic)
            {
                if (item.Value == null)
                {
                    Debug.Log("null");
                }
            }

            // GetMissionData keys on the first space-separated word of type.
            List<MUMissionJWData.MissionData> currentData = missionData.missionDataList.GetMissionData(type.ToString());

            this._topMenuCanvas.UpdateMission(currentData, type.ToString());
            this._topMenuCanvas.CreateListView(OnPushAction, type);

            if (currentData.Count != 0)
            {
                int badgeVal = 0;
                foreach (var mission in currentData)
                {
                    if (mission.achievedCount > badgeVal)
                    {
                        badgeVal = mission.achievedCount;


                    }

                }
                this._topMenuCanvas.UpdateBadge(type, badgeVal);
            }
            else
            {
                this._topMenuCanvas.UpdateBadge(type, 0);
            }


        });

    }

    /// <summary>
    /// If the top menu already holds data for type, only the list view is rebuilt from it.
    /// Otherwise the category is fetched, stored in the top menu and then rebuilt. On both paths
    /// the empty-list text is shown exactly when currentSelectMissionData is empty.
    /// </summary>
    public void UpdateMissionData(string type)
    {
        if (_topMenuCanvas.isExitMission(type))
        {

            this._topMenuCanvas.CreateListView(OnPushAction, type);

            if (_topMenuCanvas.currentSelectMissionData.Count == 0)
            {
                _topMenuCanvas.ShowNoneMissionText(true);
            }
            else
            {
                _topMenuCanvas.ShowNoneMissionText(false);
            }
            return;
        }

            
        MUMissionJWData.MissionDataManager missionData = new MUMissionJWData.MissionDataManager();
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[]
        {
            new Weltavan.ServerApi.SApis.Mission.List(type.ToString(), delegate (UUServerApi.IApi api, UUServerApi.Response responce)

            {
                
                missionData = UU.JWData.Create<MUMissionJWData.MissionDataManager>(responce.data);

            })
        }, delegate ()

        {
            List<MUMissionJWData.MissionData> currentData = missionData.missionDataList.GetMissionData(type.ToString());
            
            this._topMenuCanvas.UpdateMission(currentData, type.ToString());
            this._topMenuCanvas.CreateListView(OnPushAction, type);
            
            if (_topMenuCanvas.currentSelectMissionData.Count == 0)
            {
                _topMenuCanvas.ShowNoneMissionText(true);
            }
            else
            {
                _topMenuCanvas.ShowNoneMissionText(false);
            }
        }
        );
    }

    /// <summary>
    /// The first selection, with no current toggle, adopts t and builds its list directly. After
    /// that, only a toggle that turns on and differs from the current one triggers
    /// UpdateMissionData, so off events and re-clicks of the current tab do nothing.
    /// </summary>
    public void OnPushChangeMissionType(Toggle t = null)
    {
        if (this._topMenuCanvas.currentToggle == null)
        {
            this._topMenuCanvas.currentToggle = t;
            this._topMenuCanvas.CreateListView(OnPushAction, t.name);
            return;

        }
        if (t.isOn)
        {
            if (this._topMenuCanvas.currentToggle.Equals(t))
            {
                return;
            }
            this._topMenuCanvas.currentToggle = t;
            
            this.UpdateMissionData(t.name);
        }




    }
  
    /// <summary>
    /// Accepts every reward in one request. A response code of 3001 shows a failure dialog and
    /// stops, and an empty info list shows a dialog saying there is nothing to receive.
    /// </summary>
    public void OnPushAllGetRewardButton()
    {
        MUMissionJWData.AllRewardGet rewardAll;
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Mission.AcceptAll(delegate (UUServerApi.IApi api, UUServerApi.Response responce)
        {
            if(responce.code == 3001)
            {
                MUDialogs.Show("受け取り失敗", "受け取りに失敗しました", delegate () { }, "閉じる");
                return;
            }
            rewardAll = UU.JWData.Create<MUMissionJWData.AllRewardGet>(responce.data);
           if(rewardAll.info.Count != 0)
            {
                // Rewards with the same name are summed, so entries X×10 and X×5 become one line,
                // "X × 15".
                Dictionary<string, int> itemDic = new Dictionary<string, int>();
                foreach (var info in rewardAll.info)
                {
                    int count = 0;
                    Debug.Log(info.reward.name);
                    Debug.Log(info.reward.num);
                    if (!itemDic.TryGetValue(info.reward.name, out count))
                    {
                        itemDic.Add(info.reward.name, info.reward.num);
                    }
                    else
                    {
                        itemDic[info.reward.name] = count + info.reward.num;
                    }
                    
                }
                // The text opens with a blank line, adds one line per item with its count in
                // orange, then ends with a fixed note after another blank line.
                string result = "\n"; 

                foreach (var i in itemDic)
                {
                    result += string.Format("{0} × <color=orange>{1}</color>\n", i.Key, i.Value);
                }
                result += "\n報酬はプレゼントボックスに送られます";


                // The dialog's button action refetches every category to refresh the badges and
                // campaign state, then force-reloads the currently selected tab by its toggle's
                // name.
                MUMissionDialogs.ShowMissionAllReward(result, () => { CallMissionApi(() => { ForceUpdateMissionData(_topMenuCanvas.currentToggle.name); }); });
            }
            else
            {
                MUDialogs.Show("達成したミッションがありません", "受け取る報酬がありませんでした", delegate () { }, "閉じる");
            
            }
                

        }), null, 0);
    }

    /// <summary>
    /// A true result from GoBackToPrevScene means navigation was handled. Otherwise the scene falls
    /// back to Home.
    /// </summary>
    public void OnPushReturnButton()
    {
        if (MUGameManager.instance.GoBackToPrevScene())
        {
            return;
        }
        MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade);
    }


    public class ShowItem
    {
        public string _name;
        public int _num;

        public ShowItem(string name, int num)
        {

            _name = name;
            _num = num;
        }
    }

}
