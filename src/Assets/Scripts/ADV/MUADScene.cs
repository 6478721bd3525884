/*
 * Runs an adventure scene. SetupScene either loads the player's resources directly or, when a
 * novel number is set, first tells the server the novel started and then loads them. The
 * MUADManager created in InitAndAddResourcesRequests plays the scenario from StartScene. When it
 * finishes, OnCompletion reports the finish to the server, shows any reward, and then runs the
 * scene-completion callback or navigates away. _setupData and _advPlayer are shared across these
 * steps, so SetupScene must run before StartScene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MUADScene : MUScene
{
    /// <summary>
    /// Character defaults read from parsed data; a key missing from the data leaves its field as an
    /// empty string.
    /// </summary>
    public class DefaultCharaInfo : UU.JWData
    {
        public string cName;
        public string romanAlphabet;
        public string defaultCostumeID;

        protected override void PropertyProcess(UU.JWData.PropertyProcessor proc, UU.JWData parent)
        {
            proc.Property("name", ref cName, string.Empty);
            proc.Property("roman_alphabet", ref romanAlphabet, string.Empty);
            proc.Property("default_id", ref defaultCostumeID, string.Empty);
        }
    }

    /// <summary>
    /// Extends the manager's setup data with a novel number, a character ID and a callback that can
    /// replace the scene's own navigation when playback ends.
    /// </summary>
    public class SetupData : MUADManager.SetupData
    {
        string _novelNo = null;
        int _characterId;
        System.Action _sceneCompletion = null;


        protected SetupData() { }

        public string novelNo { get { return _novelNo; } }
        public int characterId { get { return _characterId; } }

        static new SetupData New(string title_, string scenarioName_, int option_, System.Action start_ = null, System.Action completion_ = null)
        {
            return null;
        }

        /// <summary>
        /// Builds the shown title. When characterId_ is found in MUADCharacterID.characterID, the
        /// character name and two newlines come before the bracketed title: name "A" with title_
        /// "B" gives "A\n\n「B」", and an unknown ID gives just "「B」". The default options turn on
        /// skip, auto, extra and log modes.
        /// </summary>
        public static SetupData New(string title_, string scenarioName_, string novelNo_, int characterId_, int option_ = (MUADOption.SkipMode|MUADOption.AutoMode|MUADOption.ExtraMode|MUADOption.LogMode), System.Action start_ = null, System.Action completion_ = null, System.Action sceneCompletion_ = null)
        {
            SetupData data = new SetupData();
            string charaName;
            // On a miss, TryGetValue leaves charaName null, which the IsNullOrEmpty check treats
            // as no name.
            MUADCharacterID.characterID.TryGetValue(characterId_, out charaName);
            string title = string.Empty;
            if (!string.IsNullOrEmpty(charaName))
            {
                title += charaName + "\n\n";
            }

            title += "「" + title_ + "」";

            data._title = title;
            data._scenarioName = scenarioName_;
            data._novelNo = novelNo_;
            data._characterId = characterId_;
            data._options = option_;
            data._start = start_;
            data._completion = completion_;
            data._sceneCompletion = sceneCompletion_;
            return data;
        }

        /// <summary>
        /// Returns whether a scene-completion callback was set and run; false tells OnCompletion to
        /// fall back to its own navigation.
        /// </summary>
        public bool SceneCompletion()
        {
            if(_sceneCompletion != null)
            {
                _sceneCompletion();
                return true;
            }

            return false;
        }
    }

    SetupData _setupData;
    MUADManager _advPlayer;

    /// <summary>
    /// Setup used when the scene starts without data from a previous scene; it has a novel number,
    /// so SetupScene takes the server path.
    /// </summary>
    protected override object GetStandAloneData()
    {
        return SetupData.New("建神　百・１話", "st020100010", "5794", 1, (MUADOption.SkipMode | MUADOption.AutoMode | MUADOption.ExtraMode | MUADOption.LogMode));
    }

    /// <summary>
    /// Adds a new MUADManager under this transform, puts it on this object's layer, and lets it
    /// append its resource requests. When playback completes, _advPlayer is cleared before
    /// completion runs. A failed load result destroys the manager and clears the field, so
    /// StartScene skips it.
    /// </summary>
    bool InitAndAddResourcesRequests(SetupData setupData, System.Action completion, List<UUResources.IRequest> requests)
    {
        _advPlayer = MUADManager.AddManager(transform);
        _advPlayer.SetLayerToAll(gameObject.layer);
        
        return _advPlayer.InitAndAddResourcesRequests(setupData,
                               () =>
                               {
                                   _advPlayer = null;
                                   completion();
                               },requests,
                                code => {
                                    if (code != UUResources.ResultCode.Success)
                                    {
                                        _advPlayer.DestroyManager();
                                        _advPlayer = null;
                                    }
                                });
    }

    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        // data must be a SetupData: the as-cast gives null for any other type, and novelNo is read
        // right after.
        _setupData = data as SetupData;
        var requests = new List<UUResources.IRequest>();

        // Without a novel number no server call is made: BGM is stopped, and load progress goes
        // straight to the progress callback.
        if (string.IsNullOrEmpty(_setupData.novelNo))
        {
            MUGameManager.instance.audioBGM.Stop();
            InitAndAddResourcesRequests(_setupData,
                                        OnCompletion,
                                        requests);

            UUResources.RequestGroup.LoadGroup
            (
                requests.ToArray(),
                result =>
                {
                    completion();
                },
                pv =>
                {
                    progress(pv);
                }
            );
        }
        else
        {
            // With a novel number, the Start request is sent first and resources are requested
            // only in its response, so loading waits for the server reply; novelNo must parse as
            // an int.
            MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Novel.Start(int.Parse(_setupData.novelNo), (api, response) =>
            {

                MetapsAnalyticsScript.TrackEvent("AdventurePart", "Start");

                // こっちのprogress、パーセンテージを全体の数値的に使っているから
                // メタプス分析の数字的にはできない
                progress(0.1f);

                InitAndAddResourcesRequests(_setupData,
                                            OnCompletion,
                                            requests);

                UUResources.RequestGroup.LoadGroup
                (
                    requests.ToArray(),
                    result =>
                    {
                        completion();
                    },
                    pv =>
                    {
                        // The server reply counts as the first 10% and loading fills the other
                        // 90%: pv 0.5 reports 0.1 + 0.45 = 0.55.
                        progress(0.1f + (pv * 0.9f));
                    }
                );
            }), null);
        }
    }

    public override void StartScene()
    {
        base.StartScene();

        // Playback starts only if the manager survived loading.
        if (_advPlayer != null)
        {
            _advPlayer.AdventurePartStart();
        }
    }
    

    /// <summary>
    /// Without a novel number, completion runs at once. Otherwise the Finish request is sent; if
    /// its response carries reward data, a reward dialog opens with completion passed as its
    /// callback; if not, a repeat event is tracked and completion runs directly.
    /// </summary>
    void NovelFinish(System.Action completion)
    {
        if (string.IsNullOrEmpty(_setupData.novelNo))
        {
            completion();
        }
        else
        {
            MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Novel.Finish(_setupData.novelNo.SafeParseInt(), (api, response) =>
            {
                var retData = UU.JWData.Create<MUCharacterStoryManager.CharacterStoryData.Info>(response.data);

                if (null != retData && null != retData.rewardData)
                {
                    MUCommonItemInfoDialogContent.Show(
                        "初回報酬",
                        retData.rewardData.resourceId,
                        retData.rewardData.name,
                        MUItemData.ItemType.Takaratto,
                        retData.rewardData.summary,
                        retData.rewardData.num,
                        completion,
                        "閉じる"
                        );
                }
                else
                {
                    MetapsAnalyticsScript.TrackEvent("AdventurePart", "Repeat");

                    completion();
                }
            }), null);
        }
    }

    /// <summary>
    /// Passed to the manager as its playback-completion callback. After NovelFinish, it fires the
    /// tutorial event, then prefers the setup's scene-completion callback, then the previous scene,
    /// and changes to Home only when GoBackToPrevScene returns false.
    /// </summary>
    void OnCompletion()
    {
        NovelFinish(()=>
        {
            // チュートリアル用の処理
            MUGameManager.Tutorial.InvokeExternalEvent("adventurePart_Completion");

            if (_setupData == null || !(_setupData.SceneCompletion()))
            {
                if (!MUGameManager.instance.GoBackToPrevScene(_setupData))
                {
                    MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar, MUSceneTransitionType.Fade);
                }
            }
        });
    }
}
