/*
 * Builds the story top scene. It first asks the server for event info, then loads menu resources,
 * banner textures and the background in one request group, and finally assigns them to the banner
 * images. The event banner shows the server's image while the event is still open; otherwise it
 * shows a fixed banner with its button disabled. Loaded textures are kept on the serialized
 * ABResourceInfo entries and looked up again by asset name. The buttons switch to the regular,
 * rehearsal or event story scenes with a fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static UUResources;

public class MUStoryTopManager : MUScene
{
    /// <summary>
    /// Serialized path and asset name for one texture; the loaded texture is stored here and is not
    /// serialized.
    /// </summary>
    [Serializable]
    public class ABResourceInfo
    {
        [SerializeField]
        private string _rootPath;
        [SerializeField]
        private string _assetName;
        private Texture _image;

        public string rootPath
        {
            get
            {
                return _rootPath;
            }
        }
        public string assetName
        {
            get
            {
                return _assetName;
            }
        }
        /// <summary>
        /// Joins the root and the name with a slash, so root "a" and name "b" give "a/b".
        /// </summary>
        public string callPath
        {
            get
            {
                return _rootPath + "/" + _assetName;
            }
        }

        public void SetTexture(Texture t)
        {
            _image = t;
        }

        public Texture GetTexture()
        {
            return _image;
        }
    }

    private const string NORMAL = "ui_banner_regular_performance";
    private const string REHEARSAL = "ui_banner_rehearsal_performance";
    private const string EVENT = "ui_banner_event_performance";
    private const string BG = "bgi_0041";

    [SerializeField]
    private GameObject _dialogRoot;
    [SerializeField]
    private MUUIMenuRef _uiMenuRef;
    [SerializeField]
    private List<ABResourceInfo> _ABResourceList;
    [SerializeField]
    private RawImage _normal;
    [SerializeField]
    private RawImage _rehearsal;
    [SerializeField]
    private RawImage _event;
    [SerializeField]
    private RawImage _bg;
    private MUSelectPerformanceJWData.EventRenditionData _rendition;

    protected override GameObject GetDialogRoot()
    {
        return _dialogRoot;
    }

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // All loading runs inside the event info completion callback, so _rendition is settled
        // before any requests are built.
        CallEventInfoApi(() =>
        {

        var requests = new List<IRequest>();

        _uiMenuRef.AddResourcesRequests(requests);

        //イベント用のテクスチャ読み込み
        if (_rendition != null)
        {
            requests.Add(new Request<Texture>(_rendition.images.top, (Result<Texture> result) =>
            {
                _rendition.images.topImage = result.asset;
            }));
        }

        foreach (var o in _ABResourceList)
        {
            requests.Add(new Request<Texture>(o.callPath, (Result<Texture> result) =>
            {
                // The callback matches entries by the loaded asset's name, so every entry whose
                // assetName equals that name receives the texture.
                foreach (var r in _ABResourceList)
                {
                    if (r.assetName == result.asset.name)
                    {
                        r.SetTexture(result.asset);
                    }
                }
            }));
        }

            // The slide returned here is shown only after loading finishes, and only if it is not
            // null.
            var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Story, requests);

            UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
            {
                _bg.texture = GetTexture(BG);
                _normal.texture = GetTexture(NORMAL);
                _rehearsal.texture = GetTexture(REHEARSAL);
                if (_rendition != null)
                {
                    // Compares local time with closeDate: before it the server's image is shown,
                    // and from then on the default banner appears with its button disabled.
                    if (DateTime.Now < _rendition.closeDate)
                    {
                        _event.texture = _rendition.images.topImage;
                    }
                    else
                    {
                        _event.texture = GetTexture(EVENT);
                        _event.GetComponent<MUUIButton>().interactable = false;
                    }
                }
                else {
                    _event.texture = GetTexture(EVENT);
                    _event.GetComponent<MUUIButton>().interactable = false;
                }
                

                // The scene is reported complete before the tutorial slide is shown.
                completion();

                if (tutorialSlide != null)
                {
                    MUTutorialSlide.Show(tutorialSlide);
                }
            }, (float pv) =>
            {
                progress(pv);
            });
        });
    }

    void CallEventInfoApi(Action completion)
    {
        MUServerApi.instance.InvokeWWW(
            new UUServerApi.IApi[] { 
                new Weltavan.ServerApi.SApis.Play.Event.Info(new UUServerApi.OnResponse((UUServerApi.IApi api, UUServerApi.Response responce) =>
                    {
                        // Code 0 stores the parsed event data, code 1011 clears it and completes
                        // at once, and any other code leaves _rendition unchanged.
                        if(responce.code == 0)
                        {
                            _rendition = UU.JWData.Create<MUSelectPerformanceJWData.EventRenditionData>(responce.data);

                        }
                        else if (responce.code == 1011)
                        {
                            _rendition = null;
                            completion();
                        }
                    }))
            },
            () =>
            {
                // Runs when the API call finishes, and is what continues setup in the code 0 case.
                completion();
            }
        );
    }

    /// <summary>
    /// Returns the texture of the first entry with this asset name, or null if no entry matches or
    /// its texture has not been loaded.
    /// </summary>
    public Texture GetTexture(string assetName)
    {
        foreach (var o in _ABResourceList)
        {
            if (o.assetName == assetName)
            {
                return o.GetTexture();
            }
        }
        return null;
    }

    public void OnPushNormal()
    {
        MUGame.ChangeScene(MUSceneID.StoryRegular, MUSceneTransitionType.Fade);
    }

    public void OnPushRehearsal()
    {
        MUGame.ChangeScene(MUSceneID.StoryRehearsal, MUSceneTransitionType.Fade);
    }

    public void OnPushEvent()
    {
        MUGame.ChangeScene(MUSceneID.StoryEventTop, MUSceneTransitionType.Fade);
    }

    public void OnPushReturn()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }
}
