/*
 * Runs a gallery scene in which the player picks an actor and costume, a background and draggable
 * stamps. Setup requests a gallery list from the server and builds a GallerySceneData model from
 * the response and from the inspector's dialog cells. It then loads the tutorial slide,
 * background, menu, actor icons and stamp textures as one group, shows the current actor and only
 * then signals completion. Button handlers open MUGalleryDialog dialogs that receive _scenedata
 * and return a GallerySceneData through callbacks, which replaces _scenedata and refreshes the
 * view. Prev/current id pairs in the model let the cancel paths restore the earlier choice, and a
 * portrait toggle rotates the canvases and swaps cameras.
 */
using UU;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MUGalleryScene : MUScene
{
    [SerializeField] private GameObject _actorPrefab;

    [SerializeField] private MUUILoadBackground _backGroundImage;
    [SerializeField] private MUGalleryActorContainer _actorContainer;
    [SerializeField] private DialogCellDatas _dialogCellData;
    [SerializeField] private MUUIMenuRef _menuref;
    [SerializeField] private Canvas _bgCanvas;
    [SerializeField] private Canvas _actorCanvas;
    [SerializeField] private Canvas _stampCanvas;

    [SerializeField] private GameObject _portraitCanvs;
    [SerializeField] private GameObject _portraitHideButton;
    [SerializeField] private GameObject _portraitBuckButton;

    [SerializeField] private Camera _normalCanvasCam;
    [SerializeField] private Camera _portraitCam;
    [SerializeField] private MUGalleryCameraMover _cm;

    [SerializeField] private RectTransform _canvas;

    [SerializeField] private GameObject _stampPrefab;
    [SerializeField] private Transform _stampParent;
    [SerializeField] private CanvasGroup _fadeCanvas;

    [SerializeField] private GameObject _clearShowCanvasButton;

    private MUGalleryJWData.GalleryListResponce _responce;

    /// <summary>
    /// Initial background id given to GallerySceneData.Init, where it becomes
    /// backGroundInfo.currentBgId.
    /// </summary>
    private string _currentSelectBG = "bg_0080";


    /// <summary>
    /// Model shared with the dialogs and replaced by their callbacks; it stays null until the
    /// server response arrives, so the button handlers assume setup has finished.
    /// </summary>
    private GallerySceneData _scenedata;

    public override void SetupScene(object data, System.Action<float> progress, System.Action completion)
    {
        MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
            new Weltavan.ServerApi.SApis.MUServerApisGallery.GalleryList((api, responce) =>
            {
                progress(0.4f);
                _responce = UU.JWData.Create<MUGalleryJWData.GalleryListResponce>(responce.data, null);

                _scenedata = new GallerySceneData();
                // Init must run before the requests below, because they read
                // backGroundInfo.currentBgId and stampInfo.allStamps, which Init creates.
                _scenedata.Init(_responce.list,_dialogCellData.celldata,_currentSelectBG);

                var requests = new List<UUResources.IRequest>();
                // Appends the tutorial's requests to the same list, so the slide loads in the same
                // group; the returned value is kept so Show can use it after loading.
                var tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Gallery,requests);

                _backGroundImage.AddResourcesRequestsLoginBonus(requests,_scenedata.backGroundInfo.currentBgId);
                _menuref.AddResourcesRequests(requests);
                _scenedata.AddResourcesRequestsLoginBonus(requests);
                _scenedata.AddResourcesRequestsStamp(requests);

                // The callback runs once the whole group has loaded, so the actor, tutorial and
                // completion all wait for every icon and texture; result is not read.
                UUResources.RequestGroup.LoadGroup(requests.ToArray(),result =>
                {
                    UpdateActor(_scenedata);
                    // GameObject.Find searches active objects by name and returns null when none
                    // matches, so an active object with this name must exist at this point.
                    var backbutton = GameObject.Find("GoBackButton");

                    // Moving the back button under _fadeCanvas puts it in that CanvasGroup, so
                    // HideCanvas's alpha change hides it as well; index 0 makes it the first
                    // child, drawn beneath its siblings.
                    backbutton.transform.parent = _fadeCanvas.transform;
                    backbutton.transform.SetSiblingIndex(0);

                    MUTutorialSlide.Show(tutorialSlide);

                    completion();
                });
            }) }
        ,()=>{});
    }

    /// <summary>
    /// Rebuilds the displayed actor from data: it clears the container and, for a nonzero
    /// currentActorId, loads that actor's costume at selectIndex, adding the actor to the container
    /// once it has loaded. An id of 0 leaves the container empty. Any other id must be one that
    /// Init built (1–8 or 11–15), because First throws when nothing matches.
    /// </summary>
    public void UpdateActor(GallerySceneData data)
    {
        _actorContainer.Clear();

        if (data.actorInfo.currentActorId != 0)
        {
            var r = new List<UUResources.IRequest>();
            // The instance is created under the container at once, but it is registered with
            // _actorContainer.Add only in the load callback.
            var go = (GameObject)Instantiate(_actorPrefab, _actorContainer.transform);
            var actor = go.GetComponent<MUGalleryActor2D>();

            var chara = data.actorspine.First((t => t.actorId == data.actorInfo.currentActorId));

            actor.AddResourcesRequests(r, chara.costumes.costumedatas[chara.selectIndex].resourceId, data.actorInfo.currentActorId);

            UUResources.RequestGroup.LoadGroup(r.ToArray(), result =>
            {
                _actorContainer.Add(actor);
            });
        }

        // Assigned synchronously, so _scenedata changes before the actor's resources finish
        // loading.
        _scenedata = data;
    }

    /// <summary>
    /// Reverts to the id saved by OnPressChangeActor; e.g. current 3, prev saved as 3, dialog sets
    /// 5, cancel sets current back to 3 and redraws.
    /// </summary>
    public void UpdateActorCancel(GallerySceneData data)
    {
        data.actorInfo.currentActorId = data.actorInfo.prevActorId;

        UpdateActor(data);
    }
    /// <summary>
    /// Select snapshots currentBgId into prevBgId before the dialog opens, giving CancelBackGround
    /// something to compare against.
    /// </summary>
    public void OnPressSelectBG()
    {
        _scenedata.backGroundInfo.Select();

        MUGalleryDialog.SelectBackGround(_scenedata, charas =>
        {
            ApplyBackGround(charas);
        }, (bg) =>
        {
            CancelBackGround(bg);
        });
    }

    /// <summary>
    /// Calling Select again makes the accepted id the new prevBgId, so a later cancel reverts only
    /// to this choice.
    /// </summary>
    public void ApplyBackGround(GallerySceneData data)
    {
        _scenedata = data;

        _scenedata.backGroundInfo.Select();
    }

    /// <summary>
    /// Reloads the previous background image only when the current id differs from prevBgId;
    /// currentBgId and _scenedata are updated in the load callback. When the ids match, nothing is
    /// reloaded and _scenedata is not replaced.
    /// </summary>
    public void CancelBackGround(GallerySceneData data)
    {
        if (data.backGroundInfo.currentBgId != data.backGroundInfo.prevBgId)
        {
            var requests = new List<UUResources.IRequest>();
            _backGroundImage.AddResourcesRequestsLoginBonus(requests, data.backGroundInfo.prevBgId);

            UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
            {
                data.backGroundInfo.currentBgId = data.backGroundInfo.prevBgId;
                _scenedata = data;
            });
        }
     
    }
    
    /// <summary>
    /// The portrait camera's enabled flag is the mode: true means portrait is on and this call
    /// leaves it. Entering portrait rotates every canvas 90° about z and aims the camera mover at
    /// the current actor; leaving resets the rotations to zero and hides the portrait UI.
    /// </summary>
    public void OnPressPortrait()
    {
        // The normal camera takes the portrait camera's old state, and the portrait camera is
        // inverted at the end; starting from normal (portrait off, normal on), this call gives
        // portrait on and normal off.
        _normalCanvasCam.enabled = _portraitCam.enabled;

        if (_portraitCam.enabled)
        {
            _cm.enabled = false;
            _canvas.rotation = Quaternion.Euler(0,0,0);

            _bgCanvas.gameObject.transform.rotation = Quaternion.Euler(0,0,0);
            _actorCanvas.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            _stampCanvas.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

            _portraitCanvs.SetActive(false);
        }
        else
        {
            _canvas.rotation = Quaternion.Euler(0, 0, 90);

            _bgCanvas.gameObject.transform.rotation = Quaternion.Euler(0, 0, 90);
            _actorCanvas.gameObject.transform.rotation = Quaternion.Euler(0, 0, 90);
            _stampCanvas.gameObject.transform.rotation = Quaternion.Euler(0, 0, 90);

            _portraitCam.orthographicSize = 300;

            _cm.enabled = true;

            // Positions the portrait camera for the current actor; this needs _scenedata, so setup
            // must be complete.
            _cm.RePostionCamera(_scenedata.actorInfo.currentActorId);

            _portraitCanvs.SetActive(true);
        }

        // Toggled last because both the assignment and the branch above read the old value.
        _portraitCam.enabled = !_portraitCam.enabled;

    }
    
    /// <summary>
    /// activeInHierarchy is also false when a parent is inactive, so the two buttons are shown
    /// whenever the hide button is not actually visible.
    /// </summary>
    public void OnPressPortaraitBG()
    {
        if (!_portraitHideButton.activeInHierarchy)
        {
            _portraitHideButton.SetActive(true);
            _portraitBuckButton.SetActive(true);
        }
    }

    public void OnPressHidePortraitUI()
    {
        _portraitHideButton.SetActive(false);
        _portraitBuckButton.SetActive(false);
    }

    /// <summary>
    /// The dialog's result goes to UpdateStamp, which adds or removes placed stamps to match the
    /// selection flags.
    /// </summary>
    public void OnPressChangeStamp()
    {
        MUGalleryDialog.SelectStampKind(_scenedata,
            charas =>
            {
                UpdateStamp(charas);
            });
    }

    /// <summary>
    /// Same flow as ShowEmoteSelect, but it uses SelectStamp with the flag true instead of
    /// SelectStampIcon with false.
    /// </summary>
    public void ShowLogoSelect(GallerySceneData d)
    {
        MUGalleryDialog.SelectStamp(d, true,
            charas =>
            {
                UpdateStamp(charas);
            });
    }

    public void ShowEmoteSelect(GallerySceneData d)
    {
        MUGalleryDialog.SelectStampIcon(d, false, charas => { UpdateStamp(charas); });
    }

    /// <summary>
    /// Display names are the key: the first placed stamp with info's name is removed and deleted,
    /// and the first allStamps entry with that name is unselected. The second step stops the next
    /// UpdateStamp from re-creating it. Nothing happens when no placed stamp matches, and an
    /// allStamps entry with that name must exist for First to succeed.
    /// </summary>
    public void DeleteStamp(MUGalleryDragStamp.StampInfo info)
    {
        if (_scenedata.stampInfo.currentStamps.Any(t=> t.info.displayname == info.displayname))
        {
            var deletestamp = _scenedata.stampInfo.currentStamps.First(t => t.info.displayname == info.displayname);
            _scenedata.stampInfo.currentStamps.RemoveAt(_scenedata.stampInfo.currentStamps.IndexOf(deletestamp));

            deletestamp.Delete();
          
            _scenedata.stampInfo.allStamps.First(t => t.displayName == info.displayname).isSelecting = false;
        }
    }

    /// <summary>
    /// Brings the placed stamps in line with allStamps by display name. A stamp that is placed but
    /// no longer selected is removed and deleted, and one selected but not placed is instantiated.
    /// Stamps that are both, or neither, are left alone. Example: A selected and placed, B
    /// unselected and placed, C selected and not placed gives A kept, B deleted and C created.
    /// </summary>
    void UpdateStamp(GallerySceneData stampdate)
    {
        _scenedata = stampdate;

        foreach (var stamp in _scenedata.stampInfo.allStamps)
        {
            if (_scenedata.stampInfo.currentStamps.Any(t=> t.info.displayname == stamp.displayName))
            {
                if (!stamp.isSelecting)
                {
                    if (_scenedata.stampInfo.currentStamps.Any(t => t.info.displayname == stamp.displayName))
                    {
                        var deletestamp = _scenedata.stampInfo.currentStamps.First(t => t.info.displayname == stamp.displayName);
                        _scenedata.stampInfo.currentStamps.RemoveAt(_scenedata.stampInfo.currentStamps.IndexOf(deletestamp));
                        deletestamp.Delete();

                    }
                }
            }
            else if (stamp.isSelecting)
            {
                // The MUGalleryDragStamp may sit on the prefab root or a child, which is why
                // GetComponentInChildren is used.
                var go = (GameObject) Instantiate(_stampPrefab, _stampParent);
                var dragstamp = go.GetComponentInChildren<MUGalleryDragStamp>();

                dragstamp.Init(stamp);

                _scenedata.stampInfo.currentStamps.Add(dragstamp);
            }
        }
    }

    public void OnPressChangeActor()
    {
        // Saves the current id before the dialog so UpdateActorCancel can restore it.
        _scenedata.actorInfo.prevActorId = _scenedata.actorInfo.currentActorId;

        MUGalleryDialog.EditCast(_scenedata, charas =>
        {
            UpdateActor(charas);
        },cancel=> { UpdateActorCancel(cancel);});
    }

    public void HideCanvas()
    {
        // Only alpha changes, so the group's interactable and blocksRaycasts settings stay as they
        // are; _clearShowCanvasButton is the way back through ShowCanvas.
        _fadeCanvas.alpha = 0;
        _clearShowCanvasButton.SetActive(true);

    }

    public void ShowCanvas()
    {
        _fadeCanvas.alpha = 1;
        _clearShowCanvasButton.SetActive(false);
    }

    /// <summary>
    /// Builds a single linear animation that writes from→to into _fadeCanvas.alpha. Each frame,
    /// UUExtEventDelegator.Loop on this component calls updates.Update with Time.deltaTime and
    /// returns its result. Completion is optional and invoked only when non-null.
    /// </summary>
    void Fade( float from, float to,System.Action completion = null)
    {
        var updates = new UUUpdates();
        updates.Play(
            new List<UUUpdate>
            {
                UUStandardAnimation.GetLinear(0.5f, 0.1f, from, to,
                    (value) => _fadeCanvas.alpha = value,
                    (c) => { })
            }, (d) =>
            {
                if (completion != null)
                {
                    completion();
                }
            });

        UUExtEventDelegator.Loop(this, () =>
        {
            var v = updates.Update(Time.deltaTime);
            return v;
        }, true);
    }

    /// <summary>
    /// Changes only the displayed image; backGroundInfo is left untouched, so the model's current
    /// and previous ids stay as they were.
    /// </summary>
    public void ChangeBG(string bgid)
    {
 
            var requests0 = new List<UUResources.IRequest>();

            _backGroundImage.AddResourcesRequestsLoginBonus(requests0,bgid);

            UUResources.RequestGroup.LoadGroup(requests0.ToArray(), result =>{});
    }

    public void OnPressGoBack()
    {
        MUGameManager.instance.GoBackToPrevScene();
    }

    /// <summary>
    /// Inspector data: each CellData pairs a sprite name with an actor id and name, and Init turns
    /// each cell into a GallerySceneData.ActorData whose spriteName drives the icon load under
    /// "ui/".
    /// </summary>
    [System.Serializable]
    public class DialogCellDatas
    {
        [SerializeField] private List<CellData> _celldata;

        public List<CellData> celldata
        {
            get { return _celldata; }
        }
        [System.Serializable]
        public class CellData
        {
            [SerializeField] private string _spName;
            [SerializeField] private ActorData _actordata;

            public string spName
            {
                get { return _spName; }
            }

            public ActorData actordata
            {
                get { return _actordata; }
            }
        }

        [System.Serializable]
        public class ActorData
        {
            [SerializeField] private int _id;
            [SerializeField] private string _name;

            public int id
            {
                get { return _id; }
            }

            public string name
            {
                get { return _name; }
            }

        }
    }

    /// <summary>
    /// Mutable model of the gallery's state that is passed to the dialogs and back: actor icons,
    /// per-actor costume lists, and background and stamp selections.
    /// </summary>
    public class GallerySceneData
    {
        public List<ActorData> actor = new List<ActorData>();
        public List<ActorSpineList> actorspine = new List<ActorSpineList>();

        public ActorInfo actorInfo;
        public BackGroundInfo backGroundInfo;
        public StampInfo stampInfo;

        /// <summary>
        /// Adds one texture request per actor at "ui/" + spriteName. On load, the whole texture
        /// becomes a sprite named after the asset and is assigned to every actor whose spriteName
        /// equals that name. A failed load (null asset) leaves the icon unset.
        /// </summary>
        public void AddResourcesRequestsLoginBonus(List<UUResources.IRequest> requests)
        {
            foreach (var actorData in actor)
            {
                requests.Add(new UUResources.Request<Texture2D>("ui/" + actorData.spriteName,
                    result =>
                    {
                        if (result.asset != null)
                        {
                            var spriteRect = new Vector2((float) result.asset.width, (float) result.asset.height);
                            // The rect covers the full texture, so a 128×128 image gives Rect(0,
                            // 0, 128, 128); Vector2.one/2 is a (0.5, 0.5) pivot, the centre.
                            var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteRect), Vector2.one/2);
                            sprite.name = result.asset.name;

                            foreach (var d in actor)
                            {
                                if (sprite.name == d.spriteName)
                                {
                                    d.icon = sprite;
                                }
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Same pattern as the icons, using "gallery/" + resourceId; sprites are matched on spname,
        /// which Init sets equal to resourceId.
        /// </summary>
        public void AddResourcesRequestsStamp(List<UUResources.IRequest> requests)
        {
            foreach (var stamp in stampInfo.allStamps)
            {
                requests.Add(new UUResources.Request<Texture2D>("gallery/"+ stamp.resourceId,
                    result =>
                    {
                        if (result.asset != null)
                        {
                            var spriteRect = new Vector2((float)result.asset.width, (float)result.asset.height);
                            var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, spriteRect), Vector2.one / 2);
                            sprite.name = result.asset.name;

                            foreach (GallerySceneData.StampData spine in stampInfo.allStamps)
                            {
                                if (sprite.name == spine.spname)
                                {
                                    spine.image = sprite;
                                }
                            }
                        }
                    }));
            }
        }

     

        /// <summary>
        /// Builds the model in order: background list, stamps from the response, costume lists for
        /// actor ids 1–8 and 11–15 (13 entries, skipping 9 and 10), then actor icons from the
        /// cells. The current actor comes from the user's favorite.
        /// </summary>
        public void Init(MUGalleryJWData.GalleryResourceList responce, List<DialogCellDatas.CellData> cells,
            string bgname)
        {
            backGroundInfo = new BackGroundInfo();
            backGroundInfo.Init(responce, bgname);

            stampInfo = new StampInfo();

            foreach (var d in responce.stamp)
            {
                var g = new StampData();

                g.displayName = d.name;
                g.resourceId = d.resourceid;
                g.spname = d.resourceid;

                stampInfo.allStamps.Add(g);
            }

            actorspine.Clear();

            for (int i=1; i < 9;i++)
            {
                var member = new ActorSpineList();
                member.actorId = i;
                // UpdateActor reads costumedatas[selectIndex], so index 0 needs GetData to have
                // returned at least one costume for this id.
                member.selectIndex = 0;

                foreach (var d in responce.costumes.GetData(i))
                {
                    var s = new SpineData();

                    s.actorId = i;

                    s.displayName = d.name;
                    s.resourceId = d.resourceid;

                    member.costumes.costumedatas.Add(s);
                }

                actorspine.Add(member);
            }

            for (int i = 11; i < 16; i++)
            {
                var member = new ActorSpineList();
                member.actorId = i;
                member.selectIndex = 0;

                foreach (var d in responce.costumes.GetData(i))
                {
                    var s = new SpineData();
                    s.actorId = i;

                    s.displayName = d.name;
                    s.resourceId = d.resourceid;

                    member.costumes.costumedatas.Add(s);
                }

                actorspine.Add(member);
            }

            actorInfo = new ActorInfo();
            foreach (var cell in cells)
            {
                var member = new ActorData();

                member.actorid = cell.actordata.id;
                member.displayName = cell.actordata.name;

                member.spriteName = cell.spName;

                actor.Add(member);
            }

            // prevActorId stays 0 until OnPressChangeActor sets it.
            actorInfo.currentActorId = (int)MUGameManager.instance.ownUserData.favoriteActorId;
        }

        /// <summary>
        /// Select shifts current into prev. Cancel restores prev only when it is nonzero and then
        /// zeroes it, so a second Cancel does nothing. Example: current 2, Select(7) gives prev 2
        /// and current 7, and Cancel gives current 2 and prev 0.
        /// </summary>
        public class ActorInfo
        {
            public int prevActorId;
            public int currentActorId;

            public void Select(int id)
            {
                prevActorId = currentActorId;
                currentActorId = id;
            }

            public void Cancel()
            {
                if (prevActorId != 0)
                {
                    currentActorId = prevActorId;
                    prevActorId = 0;
                }
            }
        }

        /// <summary>
        /// selectIndex indexes costumes.costumedatas and picks the costume that UpdateActor loads.
        /// </summary>
        public class ActorSpineList
        {
            public int actorId;
            public int selectIndex;

            public SpineInfo costumes = new SpineInfo();
        }

        public class ActorData
        {
            public string spriteName;
            public int actorid;
            public string displayName;
            public Sprite icon;
        }

        public class SpineInfo
        {
            public string prevSpineId;
            public string currentSpineId;

            public List<SpineData> costumedatas = new List<SpineData>();

            public void Select(string id)
            {
                prevSpineId = currentSpineId;
                currentSpineId = id;
            }
        }

        /// <summary>
        /// Init sets currentBgId to the given id and rebuilds infos from the response, leaving
        /// prevBgId as it was.
        /// </summary>
        public class BackGroundInfo
        {
            public string prevBgId;
            public string currentBgId;

            private List<BGData> _infos = new List<BGData>();

            public List<BGData> infos
            {
                get { return _infos; }
            }

            public void Init(MUGalleryJWData.GalleryResourceList list, string firstbg)
            {
                currentBgId = firstbg;
                _infos.Clear();
                foreach (var background in list.background)
                {
                    var addinfo = new BGData();
                    addinfo.displayName = background.name;
                    addinfo.resourceId = background.resourceid;

                    _infos.Add(addinfo);
                }
            }

            /// <summary>
            /// Only snapshots currentBgId; it does not change currentBgId itself.
            /// </summary>
            public void Select()
            {
                prevBgId = currentBgId;
            }
        }


        public class StampInfo
        {
            public int limit = 10;
            public List<MUGalleryDragStamp> currentStamps = new List<MUGalleryDragStamp>();

            public List<StampData> allStamps = new List<StampData>();

            public List<StampData> emoteStamp
            {
                get
                {
                    // Builds a new list on every access; stamps whose resourceId ends in neither
                    // "_i" nor "_l" belong to neither list.
                    return allStamps.Where(id => id.resourceId.EndsWith("_i") == true).ToList();
                }
            }

            public List<StampData> logoStamp
            {
                get { return allStamps.Where(id => id.resourceId.EndsWith("_l") == true).ToList(); }
            }

            /// <summary>
            /// Counts selection flags in allStamps, which may briefly differ from
            /// currentStamps.Count until UpdateStamp runs.
            /// </summary>
            public int currentCount()
            {
                return allStamps.Count(t => t.isSelecting == true);
            }
        }

        public class BaseData
        {
            public int actorId;
            public string resourceId = string.Empty;

            public int displayOrder;
            public string displayName = string.Empty;
            public bool isSelecting = false;

            public void SelectItem(bool b)
            {
                isSelecting = b;
            }
        }

        public class SpineData : BaseData
        {
        }

        public class StampData : BaseData
        {
            public string spname;
            public Sprite image;
            public bool isMax;
        }

        public class BGData : BaseData
        {
        
        }
    }
}
