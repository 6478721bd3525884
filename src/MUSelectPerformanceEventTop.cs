/*
 * Drives an event top screen with three views (top, story and reward), shown or hidden by fading
 * CanvasGroups and switching their raycast blocking. Init reads rendition and rewardData directly,
 * so both must be assigned first; it fills texts, the reward list and the two sub-windows, and
 * asks the server for the story list, which is filled into _lvc when that request completes. The
 * story and back-to-top transitions run as coroutines that tween the actor, and ResetState snaps
 * everything back to the top layout. _state records which view is currently settled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using static Weltavan.ServerApi.SApis.Play.Event;
using MUSelectPerformanceJWData;

public class MUSelectPerformanceEventTop : MUBaseCanvas
{
	#region editable Unity components
	#pragma warning disable 0649

	[SerializeField]
	private Image _actorShadow;

	[SerializeField]
	private Image _actorImage;
    
	[SerializeField]
	private Image _eventLogo;

	[SerializeField]
	private Image _pickUpGachaImage;

	[SerializeField]
	private CanvasGroup _actor;

	[SerializeField]
	private CanvasGroup _first;

	[SerializeField]
	private CanvasGroup _second;

	[SerializeField]
	private CanvasGroup _reward;

	[SerializeField]
	private MUUIListViewController _lvc;

	[SerializeField]
	private Sprite _dummyRewardIcon;

	[SerializeField]
	private MUUIListViewController _rewardView;

	[SerializeField]
	private Text _rewardSummary;

	[SerializeField]
	private Text _currentPoint;

	[SerializeField]
	private Text _eventDate;
	
	[SerializeField]
	private NextRewardWindow _nextRewardWindow;

	[SerializeField]
	private EventNovelStatus _eventNovelWindow;

	[SerializeField]
	private List<MUTutorialSlideDialog.SlideInfo> _mockInfo;

	#pragma warning restore 0649
	#endregion

	#region 専用クラス
	/// <summary>
	/// Target local position and scale for the _actor group; Init creates one for the top view and
	/// one for the story view.
	/// </summary>
	private class ActorState
	{
		public Vector3 _pos;
		public Vector3 _scale;
		public ActorState(Vector3 pos, Vector3 scale)
		{
			_pos = pos;
			_scale = scale;
		}
	};

	[Serializable]
	public class NextRewardWindow
	{
		[SerializeField]
		private Text _currentPoint;

		[SerializeField]
		private Text _nextPoint;

		[SerializeField]
		private MUItemIcon _rewardIcon;

		[SerializeField]
		private Text _rewardItem;

		/// <summary>
		/// Copies the current points, the points needed for the next reward, and that reward's
		/// name, amount and icon from the rendition into the window.
		/// </summary>
		public void UpdateRewardWindow(EventRenditionData rewardData)
		{
			_currentPoint.text = rewardData.point.now.ToString();
			_nextPoint.text = rewardData.point.next.ToString();
			_rewardItem.text = rewardData.point.rewardData.name + " × " + rewardData.point.rewardData.num;
			_rewardIcon.SetItemIconForResourceID(rewardData.point.rewardData.resourceId);
		}
	}

	[Serializable]
	public class EventNovelStatus
	{
		[SerializeField]
		private Sprite _yetsp;

		[SerializeField]
		private Sprite _lockedsp;

		[SerializeField]
		private Sprite _finished;

		[SerializeField]
		private List<Image> _statusIconList;

		/// <summary>
		/// Hides every icon, then shows one icon per entry in novelList, in order, and picks its
		/// sprite from the status string. An unrecognised status leaves the icon visible with its
		/// previous sprite.
		/// </summary>
		public void UpdateStatus(EventRenditionData data)
		{
			foreach(Image iconImage in _statusIconList)
			{
				iconImage.gameObject.SetActive(false);
			}
			// Icons beyond novelList.Count stay hidden from the loop above.
			for(int i=0; i<data.eventNovelStatus.novelList.Count; i++)
			{
				_statusIconList[i].SetActive(true);
				switch(data.eventNovelStatus.novelList[i])
				{
				case "yet":
					_statusIconList[i].sprite = _yetsp;
					break;
				case "locked":
					_statusIconList[i].sprite = _lockedsp;
					break;
				case "finished":
					_statusIconList[i].sprite = _finished;
					break;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// TOP is set by Init, ResetState and coEventTop, STORY only at the end of coEventStory, and
	/// REWARD by OnPushRewardView.
	/// </summary>
	public enum STATE
	{
		TOP,
		STORY,
		REWARD,
		Length
	}
	private STATE _state;
	public STATE state
	{
		get{ return _state; }
	}

	/// <summary>
	/// Distance in local units that the shadow and the actor image move apart: the shadow to the
	/// right, the image to the left.
	/// </summary>
	private const float _move = 20;
	/// <summary>
	/// Duration in seconds of every tween here; it is also the wait between stages in coEventStory.
	/// </summary>
	private const float _delay = 0.3f;
	private ActorState _firstState;
	private ActorState _secondState;

	/// <summary>
	/// Handles of the running transition coroutines, kept so that a later call can stop them.
	/// </summary>
	private IEnumerator _coEventStory;
	private IEnumerator _coEventTop;

	#region local: データ構造体
	private EventRenditionData _rendition;
	private EventRewardData _rewardData;
	private UU.JWDataList<EventNovelData> _novelDataList;


	public EventRenditionData rendition
	{
		get
		{
			return _rendition;
		}
		set
		{
			_rendition = value;
		}
	}
	public EventRewardData rewardData
	{
		get
		{
			return _rewardData;
		}
		set
		{
			_rewardData = value;
		}
	}
	public UU.JWDataList<EventNovelData> novelDataList
	{
		get
		{
			return _novelDataList;
		}
		set
		{
			_novelDataList = value;
		}
	}
	#endregion

	/// <summary>
	/// Both images get the same sprite at native size, so the shadow matches the actor exactly
	/// until the offset tweens separate them.
	/// </summary>
	public void SetActorImage(Sprite sp)
	{
		_actorShadow.sprite = sp;
		_actorShadow.SetNativeSize();
		_actorImage.sprite = sp;
		_actorImage.SetNativeSize();
	}

	public void SetEventLogo(Sprite sp)
	{
		_eventLogo.sprite = sp;
	}

	public void SetPickUpGacha(Sprite sp)
	{
		_pickUpGachaImage.sprite = sp;
	}

	/// <summary>
	/// Stops the given coroutine if it is not null. The assignment only changes the local
	/// parameter, so the field the caller passed in keeps its value.
	/// </summary>
	private void ResetCoroutine(IEnumerator co)
	{
		if(co != null)
		{
			StopCoroutine(co);
		}
		co = null;
	}

	#region -- Init --
	/// <summary>
	/// Resets the state to TOP and builds the two actor layouts. The story list is cleared at once
	/// and refilled when the server request completes. The reward texts, the reward list, the
	/// period text and both sub-windows are built from data already assigned.
	/// </summary>
	public void Init()
	{
		_state = STATE.TOP;
		_firstState = new ActorState(Vector3.zero, Vector3.one);
		// The story layout moves the actor 400 units left at unchanged scale.
		_secondState = new ActorState(new Vector3(-400, 0, 0), Vector3.one);

		_coEventStory = null;
		_coEventTop = null;
		_lvc.SetItemInfos(null);
		// This callback goes to CallEventStoryApi as its completion and reads _novelDataList, so
		// it relies on the response handler having stored that list first.
		CallEventStoryApi(()=>{
			List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
			foreach(var item in _novelDataList)
			{
				infos.Add(new MUSelectPerformanceEventStoryItemListView.EventStoryInfo(item));
			}
			_lvc.SetItemInfos(infos);
		});

		// Keeps the last feature entry whose rewardType is "point". If none matches, the summary
		// comes from a freshly constructed default object.
		MUSelectPerformanceJWData.EventRewardData.EventFeatureData featureData = new MUSelectPerformanceJWData.EventRewardData.EventFeatureData();
		foreach(var data in _rewardData.featureList)
		{
			if(data.rewardType == "point")
			{
				featureData = data;
			}
		}
		_rewardSummary.text = featureData.summary;
		_currentPoint.text = "現在のイベントpt:" + _rendition.point.now + "pt";

		// A reward counts as reached once its point value is at or below the current points. With
		// now = 150 and rewards at 100, 200 and 300, only 100 is reached.
		List<MUUIListItemView.Info> beforeInfo = new List<MUUIListItemView.Info>();
		List<MUUIListItemView.Info> afterInfo = new List<MUUIListItemView.Info>();
		foreach(var item in _rewardData.pointRewardList)
		{
			//display switch
			bool receive = item.point <= _rendition.point.now;

			if(receive)
			{
				//受け取ったリストに突っ込む
				beforeInfo.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(item, receive));
			}
			else
			{
				//受け取っていないリストに突っ込む
				afterInfo.Add(new MUSelectPerformanceRewardItemListView.RewardInfo(item, receive));
			}
		}
		// Unreached rewards are listed first and reached ones last, each group in source order; in
		// the example above the order is 200, 300, 100.
		List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();
		foreach(var item in afterInfo)
		{
			infos.Add(item);
		}
		foreach(var item in beforeInfo)
		{
			infos.Add(item);
		}
		// Passing null first clears the view before the new infos are set, as Init also does with
		// _lvc.
		_rewardView.SetItemInfos(null);
		_rewardView.SetItemInfos(infos);

		_eventDate.text = GetPeriodText(_rendition.startDate, _rendition.endDate);
		_nextRewardWindow.UpdateRewardWindow(_rendition);
		_eventNovelWindow.UpdateStatus(_rendition);
	}
	#endregion

	/// <summary>
	/// Requests the novel story list for this rendition's id. The response handler turns the "list"
	/// entry of the response data into _novelDataList, and the separate action passed to InvokeWWW
	/// calls completion.
	/// </summary>
	private void CallEventStoryApi(Action completion)
	{
		MUServerApi.instance.InvokeWWW(
			new Weltavan.ServerApi.SApis.Play.Event.EventNovelStory(_rendition.eventRenditionId,(api, responce)=>
			{
			var data = UU.SafeValue.AsDictionary( responce.data );
			_novelDataList = UU.JWData.Create<UU.JWDataList<EventNovelData>>(data, "list");

			Debug.Log(_novelDataList.Count);
		})
			,()=>{completion();}
			);
	}

	/// <summary>
	/// Formats both ends as "yyyy/MM/dd HH:mm" and joins them with a wave dash.
	/// </summary>
	private string GetPeriodText(DateTime from, DateTime to)
	{
		return from.ToString("yyyy/MM/dd HH:mm") + " 〜 " + to.ToString("yyyy/MM/dd HH:mm");
	}

	#region -- OnPushRewardView --
	/// <summary>
	/// Switches to the reward view immediately, with no tween. Running transition coroutines are
	/// not stopped here.
	/// </summary>
	public void OnPushRewardView()
	{
		List<CanvasGroup> groups = new List<CanvasGroup>(){_first, _second, _actor};
		foreach(CanvasGroup group in groups)
		{
			group.blocksRaycasts = false;
			group.alpha = 0;
		}
		_reward.blocksRaycasts = true;
		_reward.alpha = 1;

		_state = STATE.REWARD;
	}
	#endregion

	#region  -- OnPushEventRulesButton --
	public void OnPushEventRulesButton()
	{
		MUTutorialSlideDialog.GetContentDialog(false).ShowWithButton(_mockInfo);
	}
	#endregion

	#region  -- OnPushSlayerCostumeButton --
	public void OnPushSlayerCostumeButton()
	{
		var sprites = _rendition.images.gachaMImageTex;
		MUSelectPerformanceDialogs.ShowSlayerCostume(sprites, _rendition.eventSpecialList, null, _rendition.gachaId);
	}
	#endregion

	/// <summary>
	/// Restores the top layout at once: the actor and first group are visible and clickable, the
	/// second and reward groups are hidden and blocked, and the actor is back at its first layout
	/// with no shadow offset.
	/// </summary>
	public void ResetState()
	{
		_state = STATE.TOP;
		_actor.alpha = 1;
		_first.alpha = 1;
		_second.alpha = 0;
		_reward.alpha = 0;
		_actor.transform.localPosition = _firstState._pos;
		_actor.transform.localScale = _firstState._scale;
		_actorShadow.transform.localPosition = Vector3.zero;
		_actorImage.transform.localPosition = Vector3.zero;
		_first.blocksRaycasts = true;
		_second.blocksRaycasts = false;
		_reward.blocksRaycasts = false;
		ResetCoroutine(_coEventStory);
		ResetCoroutine(_coEventTop);
	}

	/// <summary>
	/// After the reset, splits the shadow and the image _move units apart over _delay, which gives
	/// the top view its offset look.
	/// </summary>
	public void SetActorAction()
	{
		ResetState();
		uTools.uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
	}

	#region -- OnPushEventStory --
	/// <summary>
	/// Any earlier story coroutine is stopped before a new one starts.
	/// </summary>
	public void OnPushEventStory()
	{
		ResetCoroutine(_coEventStory);
		_coEventStory = coEventStory();
		StartCoroutine(_coEventStory);
	}
	// 関連イベントストーリー表示コルーチン
	private IEnumerator coEventStory()
	{
		uTools.uTweenPosition.Begin(_actorShadow.gameObject, _actorShadow.transform.localPosition, Vector3.zero, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenPosition.Begin(_actorImage.gameObject, _actorImage.transform.localPosition, Vector3.zero, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		var firstAlpha = uTools.uTweenAlpha.Begin(_first.gameObject, _delay, 0, 1.0f, 0.0f);
		_first.blocksRaycasts = false;
		// Copies the tween's alpha into the CanvasGroup each frame until it reaches zero; the
		// value is then forced to exactly 0.
		while(_first.alpha > 0)
		{
			yield return null;
			_first.alpha = firstAlpha.alpha;
		}
		_first.alpha = 0;
		// The actor slides to the story layout only after the first group has fully faded out.
		uTools.uTweenPosition.Begin(_actor.gameObject, _firstState._pos, _secondState._pos, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenScale.Begin(_actor.gameObject, _firstState._scale, _secondState._scale, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		// Waits for the slide to finish before splitting the images and fading in the second
		// group.
		yield return new WaitForSeconds(_delay);
		uTools.uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		var secondAlpha = uTools.uTweenAlpha.Begin(_second.gameObject, _delay, 0, 0.0f, 1.0f);
		while(_second.alpha < 1.0f)
		{
			yield return null;
			_second.alpha = secondAlpha.alpha;
		}
		_second.alpha = 1;
		_second.blocksRaycasts = true;
		_state = STATE.STORY;
	}
	#endregion

	#region -- OnPushReturnEventTopButton --
	public void OnPushReturnEventTopButton()
	{
		ResetCoroutine(_coEventTop);
		_coEventTop = coEventTop();
		StartCoroutine(_coEventTop);
	}
	/// <summary>
	/// Fades out the actor and the second group, snaps the actor back to the first layout while it
	/// is invisible, then fades the actor and the first group in and re-applies the image offset.
	/// </summary>
	private IEnumerator coEventTop()
	{
		_second.blocksRaycasts = false;
		uTools.uTweenPosition.Begin(_actorShadow.gameObject, _actorShadow.transform.localPosition, Vector3.zero, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenPosition.Begin(_actorImage.gameObject, _actorImage.transform.localPosition, Vector3.zero, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		var actorAlpha = uTools.uTweenAlpha.Begin(_actor.gameObject, _delay, 0, 1.0f, 0.0f);
		var _secondAlpha = uTools.uTweenAlpha.Begin(_second.gameObject, _delay, 0, 1.0f, 0.0f);
		// The loop ends as soon as either group reaches zero, and both are then forced to 0.
		while(_actor.alpha > 0 && _second.alpha > 0)
		{
			yield return null;
			_actor.alpha = actorAlpha.alpha;
			_second.alpha = _secondAlpha.alpha;
		}
		_actor.alpha = 0;
		_second.alpha = 0;
		// The jump back to the first layout happens while the actor is fully transparent, so it is
		// not visible.
		_actor.transform.localPosition = _firstState._pos;
		_actor.transform.localScale = _firstState._scale;
		var actorAlpha2 = uTools.uTweenAlpha.Begin(_actor.gameObject, _delay, 0, 0.0f, 1.0f);
		var firstAlpha = uTools.uTweenAlpha.Begin(_first.gameObject, _delay, 0, 0.0f, 1.0f);
		// As above, this stops when either alpha reaches 1, and both are then set to 1.
		while(_first.alpha < 1 && _actor.alpha < 1)
		{
			yield return null;
			_first.alpha = firstAlpha.alpha;
			_actor.alpha = actorAlpha2.alpha;
		}
		_actor.alpha = 1;
		_first.alpha = 1;
		_first.blocksRaycasts = true;
		// Re-applies the same split as SetActorAction once the top view is back.
		uTools.uTweenPosition.Begin(_actorShadow.gameObject, Vector3.zero, Vector3.right * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		uTools.uTweenPosition.Begin(_actorImage.gameObject, Vector3.zero, Vector3.left * _move, _delay, 0).easeType = uTools.EaseType.easeOutQuad;
		_state = STATE.TOP;
	}
	#endregion
}
