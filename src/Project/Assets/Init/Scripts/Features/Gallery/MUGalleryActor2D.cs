/*
 * Loads a Spine actor prefab through the caller's resource request list, places it under a
 * container as a SkeletonGraphic and cycles through that actor's face skins. The queued request
 * calls CreateSpine once the asset arrives, which stores the new graphic in sg and fetches the
 * face names from MUGalleryFaceList, keyed by actor id and resource id. ChangeFace steps through
 * those names and wraps around, applies the chosen skin to sg, then moves this object to the last
 * sibling slot. ChangeFace needs sg to be set and a non-empty face list.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UU;

[RequireComponent(typeof(Image))]
public partial class MUGalleryActor2D : MonoBehaviour,IPointerClickHandler
{
    [SerializeField] string _resourceId;
    [SerializeField] Transform _spineContainer;
    [SerializeField] GameObject _balloon;
    [SerializeField] MUGalleryFaceList _facelist;

    SkeletonGraphic _spineSkeletonGraphic;
    UUUpdate _voiceUpdate;
	List<string> _faceList = new List<string>(); 
    int _actorid;
	public MUUIActor2D actor; 
	public SkeletonGraphic sg;
	int _currentface;
	GameObject actorObject;

    public string resourceId
    {
        get
        {
            return _resourceId;
        }
        set
        {
            _resourceId = value;
        }
    }

    void Start()
    {
		Image a = this.gameObject.GetComponent<Image>();
		// The required Image stays on the object but is made fully transparent.
		a.SetAlpha(0);
		_balloon.SetActive(false);
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
		requests.Add(new UUResources.Request<GameObject>("actor2d/" + _resourceId, (UUResources.Result<GameObject> result) =>
        {
            CreateSpine(result.asset);
        }));
    }

	/// <summary>
	/// Sets the actor id and resource id before queuing, so GetFaceList in CreateSpine looks up
	/// faces with these values; rid "x" loads "actor2d/x".
	/// </summary>
	public void AddResourcesRequests(List<UUResources.IRequest> requests, string rid, int actorid){
		_actorid = actorid;
		_resourceId = rid;
		requests.Add(new UUResources.Request<GameObject>("actor2d/" + rid, (UUResources.Result<GameObject> result) =>
			{
				CreateSpine(result.asset);
			}));
	}

    void CreateSpine(GameObject prefab)
    {
        if (_spineSkeletonGraphic != null)
        {
            Destroy(_spineSkeletonGraphic.gameObject);
        }
		// sg is the skeleton that ChangeFace later re-skins.
		this.sg = _spineContainer.AddChild<SkeletonGraphic>(prefab);
        GetFaceList();
    }

    void OnDisable()
    {
        // Stops the voice update when the object is disabled.
        UUUpdate.Stop(ref _voiceUpdate);
    }

	public void OnPointerClick (PointerEventData eventData)
	{
	}

	public int actorid
	{
		get
		{
			return _actorid;
		}
	}

	public List<string> faceList{
		get{ return _faceList; }
	}

	public MUGalleryActor2D muga2d{
		get{ return this; }
	}
}

public partial class MUGalleryActor2D{

	public void InitSetting(){
		this.actor = gameObject.GetComponent<MUUIActor2D>();
		// Resets to the first face before reloading the list.
		_currentface = 0;
		GetFaceList();
	}

	int GetIndex(){
		return transform.parent.childCount - 1;
	}

	public void ChangeFace(){
		string s = string.Empty;

		// Wraps around: with 3 faces and _currentface 2, 3 >= 3 selects index 0.
		if(_currentface+1 >= _faceList.Count){
			s = _faceList[0];
			_currentface = 0;
		}else{
			s = _faceList[_currentface+1];
			_currentface++;
		}

		ChangeFace(s);
	}
		
	public void ChangeFace(string name){
		// Clearing the tracks before SetSkin and SetSlotsToSetupPose keeps a running animation
		// from overriding the new skin's attachments.
		sg.AnimationState.ClearTracks();
		sg.Skeleton.SetSkin(name);
		sg.Skeleton.SetSlotsToSetupPose();
		SetFront();
	}

	//面のレンダリング順を一番上に
	void SetFront(){
		// Being the last sibling makes this actor render above the others in the same parent.
		transform.SetSiblingIndex(GetIndex());
	}

	void GetFaceList(System.Action<List<string>> completion = null){
		_faceList = _facelist.GetActorFaceList(_actorid, resourceId);
		if(completion != null){
			completion(_faceList);
		}
	}
}
