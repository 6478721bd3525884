/*
 * Sets up the cast scene either as a cast story list or as one actor's profile. A coroutine first
 * makes server calls and reports progress each frame until they all return. Then it queues
 * resource requests for the background, the shared UI, and the mode's panel, and loads them as one
 * group. When the group finishes, the matching panel is shown, completion runs, and any tutorial
 * slide is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UUDebug;
using static UUResources;
using Weltavan.ServerApi;
using static Weltavan.ServerApi.SApis;
using static Weltavan.ServerApi.SApis.CastList;
using static Weltavan.ServerApi.SApis.Voice;
using MUCastListJWData;
using MUVoiceJWData;
using static MUItemData;

public class MUCastScene : MUScene
{

    public enum SceneMode
    {
        SelectCastStory,
        Profile,
    }

    /// <summary>
    /// Passed to SetupScene as a plain object; the defaults give list mode with actor id 0.
    /// </summary>
    public class SetupData
    {
        public readonly SceneMode mode;
        public readonly int actorId;
        public SetupData(SceneMode mode = SceneMode.SelectCastStory, int actorId = 0)
        {
            this.actorId = actorId;
            this.mode = mode;
        }
    }


    [SerializeField] Image _background;
    [SerializeField] MUCastSceneUI _ui;
    [SerializeField] MUCastSceneList _uiCastList;
    [SerializeField] MUCastSceneProfile _uiProfile;



    //***********************************************************************
    // MUScene overrides:
    //***********************************************************************
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // A null argument falls back to list mode.
        if (data == null)
            data = new MUCastScene.SetupData(MUCastScene.SceneMode.SelectCastStory);
        
        StartCoroutine(SetupCoroutine(data as MUCastScene.SetupData, progress, completion));

    }

    //***********************************************************************
    // Events
    //***********************************************************************



    public void OnGoBack()
    {
        // Goes to Home when returning to the previous scene reports false.
        if (MUGameManager.instance.GoBackToPrevScene() == false)
        {
            MUGameManager.instance.ChangeScene(MUSceneID.Home, MUSceneTransitionType.QuickStar);
        }
    }

    //***********************************************************************
    // Internal Methods:
    //***********************************************************************
    IEnumerator SetupCoroutine(SetupData setupData, Action<float> progress, Action completion)
    {
        ActorProfile actorInfo = null;

        EventStoryData eventStoryData = null;

        // Each finished server call adds 0.05, so the server phase reaches at most 0.15, in
        // profile mode when novel events are also fetched.
        float loadSum = 0f;

        // count tracks outstanding server calls. The nested NovelEvents call does not raise it,
        // because the outer callback leaves its own decrement to the inner one, so count stays at
        // one until both finish.
        int count = 0;

        count++;
        MUServerApi.instance.InvokeWWW(new ActorMainList((api, responce) =>
        {
            loadSum += 0.05f;
            actorInfo = JWData.Create<ActorProfile>(responce.data, null);

            if (actorInfo.isStoryEventCall == true)
            {
                MUServerApi.instance.InvokeWWW(new NovelEvents((api2,responce2)=>
                {
                    loadSum += 0.05f;
                    eventStoryData = JWData.Create<EventStoryData>(responce2.data, null);
                    --count;
                }
                ), null);
            }
            else
            {
                --count;
            }
            
        }), null);

        MUVoiceJWData.VoicePlayData.STDataList situationData = null;

        if (setupData.mode == SceneMode.Profile)
        {
            count++;
            MUServerApi.instance.InvokeWWW(new SituationList("cast", (api, responce) =>
            {
                loadSum += 0.05f;

                VoiceSituationDataList situationList = VoiceSituationDataList.CreateWithResponseData(responce.data);

                // If the situation list or play data is null, situationData stays null and the
                // profile panel receives null.
                if (situationList != null)
                {
                    VoicePlayData playData = VoicePlayData.GetPlayData(situationList);
                    if (playData != null)
                        situationData = playData.GetSTDataList((MUChara.ID)setupData.actorId);
                }
                
                --count;
            }), null);
        }

        // Polls once per frame, and the loop only ends after every counted callback has
        // decremented.
        while (count > 0)
        {
            progress(loadSum);
            yield return null;
        }

        var requests = new List<IRequest>();
        
        // Cast List...
        string backgroundKey = setupData.mode == SceneMode.Profile ? "bgi_0100" : "bgi_0040";
        // The background texture key depends on the mode; a null asset leaves the current sprite
        // in place.
        requests.Add(new Request<Texture2D>("bg2d/" + backgroundKey,
            result =>
            {
                if (result.asset != null)
                {
                    _background.sprite = result.asset.ToSprite();
                }
            }
        ));

        _ui.AddResourcesRequests(requests);

        MUTutorialSlide tutorialSlide = null;

        switch (setupData.mode)
        {
            case SceneMode.SelectCastStory:
                
                List<ActorProfile.Info> actorList = new List<ActorProfile.Info>();
                
                // Only the eleven listed ids reach the cast list, in server order, and any other
                // actor is dropped.
                foreach (ActorProfile.Info listedActor in actorInfo.infoList)
                {
                    switch (listedActor.actorId)
                    {
                        case (int)MUChara.ID.Momo:
                        case (int)MUChara.ID.Ayari:
                        case (int)MUChara.ID.Nanase:
                        case (int)MUChara.ID.Masiro:
                        case (int)MUChara.ID.Yura:
                        case (int)MUChara.ID.Waon:
                        case (int)MUChara.ID.Hatuhi:
                        case (int)MUChara.ID.Nao:
                        case (int)MUChara.ID.Sora:
                        case (int)MUChara.ID.Mizu:
                        case (int)MUChara.ID.Hibiki:
                            actorList.Add(listedActor);
                            break;
                        default:
                            break;
                    }
                }
                
                _uiCastList.AddResourcesRequests(requests, actorList, eventStoryData);
                // Only list mode creates a tutorial slide, so profile mode passes null to Show
                // later.
                tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Cast, requests);
                break;

            case SceneMode.Profile:
                _uiProfile.AddResourcesRequests(requests, actorInfo.GetInfo(setupData.actorId), situationData);
                break;
        }

        // Scales group progress into the range left after the server phase. For example, with
        // loadSum at 0.1 and the group halfway, the reported value is 0.1 + 0.5 × 0.9 = 0.55.
        float loadPram = 1f - loadSum;

        RequestGroup.LoadGroup(requests.ToArray(),
                result =>
                {
                    // Switches panels and calls completion before showing the tutorial, so the
                    // scene is reported ready first; the result is not checked here.
                    _ui.SetTitle(setupData.mode);
                    
                    switch (setupData.mode)
                    {
                        case SceneMode.SelectCastStory:
                            _uiCastList.SetActive(true);
                            _uiProfile.SetActive(false);
                            break;
                        case SceneMode.Profile:
                            _uiCastList.SetActive(false);
                            _uiProfile.SetActive(true);
                            break;
                    }
                    
                    completion();

                    MUTutorialSlide.Show(tutorialSlide, null, true);
                },
                pv =>
                {
                    progress(loadSum + pv * loadPram);
                }
        );
    }
}
