/*
 * Shows five cast images from an id list and pages them three at a time in either direction, using
 * the arrow buttons or a horizontal swipe. AddResourcesRequests loads each texture and stores its
 * sprite on the serialized Actor2DSpriteInfo entries. Image setup then reads those entries as
 * _spriteInfo[id - 1]. coDelayInit records the slot positions the grid laid out, then freezes the
 * grid and rebuilds the images. The paging coroutines move images between those recorded slots.
 * One _isWork flag stops moves from overlapping, and the active arrow shows which page is up.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MUCastListTopMenu : MUBaseCanvas, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Both points start at the press position, so OnDrag measures distance from where the drag
	/// began.
	/// </summary>
	public void OnBeginDrag (PointerEventData eventData)
	{
		_currentPos = eventData.position;
		_prevPos = eventData.position;
	}

	/// <summary>
	/// _prevPos is not updated during a drag, so the 200-unit threshold counts from the drag start.
	/// A swipe toward smaller x pages right, and any other direction pages left. Past the
	/// threshold, every further drag event calls the push method again. The arrow check and _isWork
	/// then decide whether anything moves.
	/// </summary>
	public void OnDrag (PointerEventData eventData)
	{
		_currentPos = eventData.position;

		if (_prevPos.x > _currentPos.x) {
			if (Vector3.Distance (_prevPos, _currentPos) > 200) {
				OnPushRightButton ();
			}
		} else {
			if (Vector3.Distance (_prevPos, _currentPos) > 200) {
				OnPushLeftButton ();
			}
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		_prevPos = _currentPos;
	}

	/// <summary>
	/// Serialized per-actor entry. name is the texture name under charaimage/, and the sprite and
	/// actorId are filled once that texture loads.
	/// </summary>
	[Serializable] public class Actor2DSpriteInfo {
		[SerializeField] private string _name;
		[SerializeField] private int _id;
		private Sprite _sp;
		private int _actorId;
		private int _badgeNum = 0;
		public bool isunlock = false;
		public MUCastListJWData.EventStoryData eventStoryData = null;

		public string name {
			get { return _name; }
		}

		public int id {
			get { return _id; }
			set { _id = value; }
		}

		public int actorId {
			get { return _actorId; }
		}

		public int badgeNum {
			get { return _badgeNum; }
			set { _badgeNum = value; }
		}

		public Sprite sp {
			get { return _sp; }
		}

		/// <summary>
		/// Inverted flag: 0 when unlocked, 1 when locked.
		/// </summary>
		public int isunlockint {
			get {
				if (isunlock) {
					return 0;
				} else {
					return 1;
				}
			}
		}

		/// <summary>
		/// The actor id is the sprite name with the castlist_actor_ prefix removed, so
		/// castlist_actor_12 gives 12. If the remainder is not an integer, int.Parse throws.
		/// </summary>
		public void SetSprite (Sprite s) {
			_sp = s;
			_actorId = int.Parse (s.name.Replace ("castlist_actor_", string.Empty));
		}
	}

	/// <summary>
	/// Queues one Texture2D request per entry. The callback matches the loaded texture's name
	/// against every entry, so entries that share a name each get a sprite. A failed load leaves
	/// the sprite null.
	/// </summary>
	public void AddResourcesRequests (List<UUResources.IRequest> requests) {
		foreach (Actor2DSpriteInfo info in _spriteInfo) {
			requests.Add (new UUResources.Request<Texture2D> ("charaimage/" + info.name,
				(UUResources.Result<Texture2D> result) => {
					if (result.code == UUResources.Code.SUCCESS) {
						foreach (Actor2DSpriteInfo info2 in _spriteInfo) {
							if (info2.name == result.asset.name) {
								Vector2 v = new Vector2 (result.asset.width,result.asset.height);
								Sprite s = Sprite.Create (result.asset,new Rect(Vector2.zero, v), Vector2.one * 0.5f);
								// The name is copied before SetSprite because the actor id is
								// parsed from it.
								s.name = result.asset.name;
								info2.SetSprite (s);
								Debug.Log (s.name);
							}
						}
					}
				}, null));
		}
	}

	public void LvcInit (MUCastListJWData.ActorProfile actorProfile,MUCastListJWData.EventStoryData evStoryData = null) {
		
	}

	public void MockInit (List<int> prevIdList, MUCastListJWData.ActorProfile actorProfile,Action completion = null) {
	}

	/// <summary>
	/// Waits one frame so the grid has placed the existing images, then disables the grid and keeps
	/// their local positions as slots. It rebuilds images for _idList[0] to [4], so at least five
	/// images must already exist and _idList needs five ids starting at 1.
	/// </summary>
	private IEnumerator coDelayInit (Action completion = null) {
		yield return null;

		_viewContainer.enabled = false;
		_posList = new List<Vector3> ();
		foreach (MUCastListActorImageInfo actor in _actorList) {
			_posList.Add (actor.transform.localPosition);
		}
		foreach (MUCastListActorImageInfo actor in _actorList) {
			GameObject.Destroy (actor.gameObject);
		}
		_actorList = null;
		int index = 0;
		_actorList = new List<MUCastListActorImageInfo> ();
		List<int> idList = new List<int> ();
		for (int i = 0; i < 5; i++) {
			idList.Add (_idList [i]);
		}

		foreach (int id in idList) {
			GameObject obj = GameObject.Instantiate (_actorImagePrefab, _posList [index++], Quaternion.identity) as GameObject;
			obj.transform.SetParent (_viewContainer.transform, false);
			MUCastListActorImageInfo actor = obj.GetComponent <MUCastListActorImageInfo> ();
			actor.Init (id, _spriteInfo [id - 1].sp,_actorProfile.GetInfo(id).unread);
			_actorList.Add (actor);
		}
		if (completion != null) {
			completion ();
		}
	}

	/// <summary>
	/// Linear search by actorId that returns null when no shown image matches. Every id the paging
	/// coroutines fade out must therefore be on screen.
	/// </summary>
	private MUCastListActorImageInfo GetInfo (int index) {
		foreach (MUCastListActorImageInfo actor in _actorList) {
			if (actor.actorId == index) {
				return actor;
			}
		}
		return null;
	}

	public void OnPushRightButton () {
		if (_rightArrow.activeSelf) {
			StartCoroutine (coRightArrow ());
		}
	}

	/// <summary>
	/// Example with _idList = [1..8] and 1 to 5 in slots 0 to 4: ids 1, 2 and 3 fade out over 0.2 s
	/// and are destroyed, and 4 and 5 slide to slots 0 and 1. Then 6, 7 and 8 enter from x = 1500
	/// into slots 2 to 4. This needs at least eight ids.
	/// </summary>
	private IEnumerator coRightArrow () {
        if (_isWork) {
			yield break;
		}
		_isWork = true;
		float duration = 0.2f;

		List<int> outActor = new List<int> ();
		for (int i = 0; i < 3; i++) {
			outActor.Add (_idList [i]);
		}

		foreach (int id in outActor) {
			MUCastListActorImageInfo actor = GetInfo (id);
			uTools.uTweenAlpha.Begin (actor.image.gameObject, duration, 0f, 1f, 0f);
		}

		yield return new WaitForSeconds (duration);

		foreach (int id in outActor) {
			MUCastListActorImageInfo actor = GetInfo (id);
			GameObject.Destroy (actor.gameObject);
			_actorList.Remove (actor);
		}

		int index = 0;

		// Sorting by actorId fills the slots from the left in id-value order, not in list order.
		_actorList.Sort (delegate (MUCastListActorImageInfo a, MUCastListActorImageInfo b) {
			return a.actorId - b.actorId;
		});

		foreach (MUCastListActorImageInfo actor in _actorList) {
			uTools.uTweenAnchoredPosition.Begin (actor.gameObject, actor.transform.localPosition, _posList [index++], duration)
				.easeType = uTools.EaseType.easeInOutQuad;
		}
			
		List<int> inActor = new List<int> ();
		for (int i = 5; i < 8; i++) {
			inActor.Add (_idList [i]);
		}

		foreach (int id in inActor) {

			// Incoming images start off screen at the height and depth of their target slot.
			Vector3 startPos = new Vector3 (1500f, _posList [index].y, _posList [index].z);
			GameObject obj = GameObject.Instantiate (_actorImagePrefab, startPos, Quaternion.identity) as GameObject;
			obj.transform.SetParent (_viewContainer.transform, false);
			MUCastListActorImageInfo actor = obj.GetComponent <MUCastListActorImageInfo> ();
			actor.Init (id, _spriteInfo [id - 1].sp, _actorProfile.GetInfo(id).unread);
			_actorList.Add (actor);

			uTools.uTweenPosition.Begin (obj, startPos, _posList [index++],duration)
				.easeType = uTools.EaseType.easeInOutQuad;
		}

		yield return new WaitForSeconds (duration);
		_rightArrow.SetActive (false);
		_leftArrow.SetActive (true);
		_isWork = false;
	}

	public void OnPushLeftButton () {
		if (_leftArrow.activeSelf) {
			StartCoroutine (coLeftArrow ());
		}
	}

	/// <summary>
	/// Mirror of coRightArrow. With 6 to 8 shown, it fades those out, sorts the rest descending so
	/// 5 and 4 take slots 4 and 3, then brings _idList[2], [1] and [0] in from x = -1500 to slots
	/// 2, 1 and 0.
	/// </summary>
	private IEnumerator coLeftArrow () {
       	if (_isWork) {
			yield break;
		}
		_isWork = true;
		float duration = 0.2f;

		List<int> outActor = new List<int> ();
		for (int i = 5; i < 8; i++) {
			outActor.Add (_idList [i]);
		}

		foreach (int id in outActor) {
			MUCastListActorImageInfo actor = GetInfo (id);
			uTools.uTweenAlpha.Begin (actor.image.gameObject, duration, 0f, 1f, 0f);
		}

		yield return new WaitForSeconds (duration);

		foreach (int id in outActor) {
			MUCastListActorImageInfo actor = GetInfo (id);
			GameObject.Destroy (actor.gameObject);
			_actorList.Remove (actor);
		}

		int index = _posList.Count - 1;

		_actorList.Sort (delegate (MUCastListActorImageInfo a, MUCastListActorImageInfo b) {
			return b.actorId - a.actorId;
		});

		foreach (MUCastListActorImageInfo actor in _actorList) {
			uTools.uTweenPosition.Begin (actor.gameObject, actor.transform.localPosition, _posList [index--],duration)
				.easeType = uTools.EaseType.easeInOutQuad;
		}

		List<int> inActor = new List<int> ();
		for (int i = 2; i >= 0; i--) {
			inActor.Add (_idList [i]);
		}

		foreach (int id in inActor) {

			Vector3 startPos = new Vector3 (-1500f, _posList [index].y, _posList [index].z);
			GameObject obj = GameObject.Instantiate (_actorImagePrefab, startPos, Quaternion.identity) as GameObject;
			obj.transform.SetParent (_viewContainer.transform, false);
			MUCastListActorImageInfo actor = obj.GetComponent <MUCastListActorImageInfo> ();
			actor.Init (id, _spriteInfo [id - 1].sp, _actorProfile.GetInfo(id).unread);
			_actorList.Add (actor);

			uTools.uTweenPosition.Begin (obj, startPos, _posList [index--],duration)
				.easeType = uTools.EaseType.easeInOutQuad;
		}

		yield return new WaitForSeconds (duration);

		_rightArrow.SetActive (true);
		_leftArrow.SetActive (false);
		_isWork = false;
	}

	/// <summary>
	/// Shares _isWork with paging, so it is skipped during a page move and blocks paging for its
	/// 0.1 s.
	/// </summary>
	private IEnumerator coMoveViewContainer (Vector3 toPos) {
		if (_isWork) {
			yield break;
		}
		_isWork = true;
		float duration = 0.1f;
		uTools.uTweenPosition.Begin (_viewContainer.gameObject, _viewContainer.transform.localPosition, toPos, duration);
		yield return new WaitForSeconds (duration);
		_isWork = false;
	}


	[SerializeField] private UnityEngine.UI.GridLayoutGroup _viewContainer;
	[SerializeField] private GameObject _actorImagePrefab;
	[SerializeField] private GameObject _leftArrow;
	[SerializeField] private GameObject _rightArrow;
	[SerializeField] private List<Actor2DSpriteInfo> _spriteInfo;
	[SerializeField] private MUUIListViewController _lvc;
	/// <summary>
	/// Held for the length of any move coroutine, so a second start returns at once.
	/// </summary>
	private bool _isWork = false;
	private List <Vector3> _posList;
	private List<MUCastListActorImageInfo> _actorList;
	private List <int> _idList;
	private MUCastListJWData.ActorProfile _actorProfile;
	private Vector3 _currentPos;
	private Vector3 _prevPos;
	private const int _showImageUnit = 5;
	private const int _margin = 350;

}
