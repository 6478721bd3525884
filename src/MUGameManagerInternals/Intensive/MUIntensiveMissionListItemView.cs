/*
 * Drives one row of the intensive-mission list. UpdateStatus fills the title, reward icon, count,
 * summary, gauge and time-left label from the ItemInfo attached to the row, and hides the row when
 * there is none. Each Add*Animation method may append one UUUpdate to a list the caller owns and
 * reports whether it did, so the caller can chain gauge progress, an achieved stamp, a reward
 * stamp, slide-out and slide-in. Remove and AddRemoveAnimation record the row's local position in
 * _removePosition. AddNewAnimation later slides back to that spot, so a removal has to come before
 * a slide-in on the same row.
 */
using UnityEngine;
using System.Collections.Generic;
using UU;
using UnityEngine.UI;

public class MUIntensiveMissionListItemView : MUUIListItemView {
	[SerializeField]
	private CanvasGroup _canvasGroup = null;
	[SerializeField]
	private Image _icon = null;
	[SerializeField]
	private Text _number = null;
	[SerializeField]
	private Text _summary = null;
	[SerializeField]
	private Image _achieved = null;
	[SerializeField]
	private Image _getReward = null;
	[SerializeField]
	private GameObject _gotReward = null;
	[SerializeField]
	private MUUICmnIntBarWithText _gauge = null;
	[SerializeField]
	private Image _limitBase = null;
	[SerializeField]
	private Text _limit = null;
	[SerializeField]
	private GameObject _prefabFxAchieved = null;
	[SerializeField]
	private GameObject _prefabFxGetReward = null;
	[SerializeField]
	private AudioClip _seProgress = null;
	[SerializeField]
	private AudioClip _seAchieved = null;
	[SerializeField]
	private AudioClip _seGetReward = null;
	[SerializeField]
	private AudioClip _seRemoveItem = null;
	[SerializeField]
	private AudioClip _seNewItem = null;

	/// <summary>
	/// Stays at zero until Remove or AddRemoveAnimation records the row's position here;
	/// AddNewAnimation uses it as the slide-in target.
	/// </summary>
	Vector3 _removePosition = default(Vector3);

	/// <summary>
	/// Carries one mission item through the base list view's Info slot so this row can read it
	/// back.
	/// </summary>
	public class ItemInfo : MUUIListItemView.Info {
		private MUIntensiveMissionItemData _data = null;

		public ItemInfo(MUIntensiveMissionItemData data) {
			_data = data;
		}

		public MUIntensiveMissionItemData data {
			get {
				return _data;
			}
		}
	}

	/// <summary>
	/// Null when no info is set or the info is not an ItemInfo; UpdateStatus treats both cases as
	/// an empty row and deactivates it.
	/// </summary>
	private MUIntensiveMissionItemData missionItemData {
		get {
			var castInfo = info as ItemInfo;
			return castInfo != null ? castInfo.data : null;
		}
	}

	public override void UpdateStatus() {
    base.UpdateStatus();

		var data = missionItemData;
		if (data == null) {
			gameObject.SetActive(false);
			return;
		}
		else {
			gameObject.SetActive(true);
		}

		_label.text = data.title;

		_icon.sprite = data.rewardData.sprite;
		_number.text = "×" + MUItemCount.GetDisplayString(data.rewardData.num);
		_summary.text = data.summary;
		_gauge.maxValue = data.max;

		// A received mission shows the reward greyed out, the glow dimmer, the time limit hidden,
		// the achieved stamp fully visible and the gauge set straight to the final count without
		// animation.
		if (data.isReceived) {
			_gotReward.SetActive(true);
			_icon.color = new Color(0.75f, 0.75f, 0.75f, 1f);
			_number.color = new Color(0.75f, 0.75f, 0.75f, 1f);
			_number.gameObject.GetComponent<MUUICircleGlow>().color = new Color32(191, 15, 165, 96);
			_limitBase.SetActive(false);
			_achieved.gameObject.SetActive(true);
			_achieved.SetAlpha(1f);
			_gauge.SetValue(data.count);
		}
		else {
			_gotReward.SetActive(false);
			_icon.color = Color.white;
			_number.color = Color.white;
			_number.gameObject.GetComponent<MUUICircleGlow>().color = new Color32(255, 20, 220, 128);
			// Only the largest whole unit is shown, with a day, hour or minute suffix. For
			// example, 1 day 5 h gives "1日"; 3 h 20 m gives "3時間"; 45 s gives "0分" because Minutes
			// is 0; a time at or past the end gives null, which hides the limit base below.
			var t = data.endDate - MUGameTime.time;
			if (t.Days > 0) {
				_limit.text = string.Format("{0}日", t.Days);
			}
			else if (t.Hours > 0) {
				_limit.text = string.Format("{0}時間", t.Hours);
			}
			else if (t.TotalSeconds > 0d) {
				_limit.text = string.Format("{0}分", t.Minutes > 0 ? t.Minutes : 0);
			}
			else {
				_limit.text = null;
			}

			_limitBase.SetActive(!string.IsNullOrEmpty(_limit.text));
			_achieved.gameObject.SetActive(false);
			_achieved.SetAlpha(0f);
			// Unreceived rows start the gauge at zero so that AddProgressAnimation can animate it
			// up to the current count.
			_gauge.SetValue(0);
		}
	}

	/// <summary>
	/// After the delay, plays the progress sound at half volume and animates the gauge to count.
	/// Nothing is added when there is no data, no progress, or the reward was already received,
	/// since UpdateStatus already set that gauge.
	/// </summary>
	public bool AddProgressAnimation(List<UUUpdate> list, float delay) {
		var data = missionItemData;
		if (data == null || data.count == 0 || data.isReceived) {
			return false;
		}

		list.Add(UUUpdateWait.New(delay, finished => {
			MUGameManager.instance.PlaySEOneShot(_seProgress, 0.5f);
			_gauge.SetValueWithAnimation(data.count);
		}));

		return true;
	}

	/// <summary>
	/// Only for a complete mission flagged receivedNow: runs the achieved stamp, then hides the
	/// time limit once the stamp has finished.
	/// </summary>
	public bool AddAchievedAnimation(List<UUUpdate> list, float delay) {
		var data = missionItemData;
		if (data == null || !data.isComplete || !data.receivedNow) {
			return false;
		}

		list.Add(UUUpdateQueues.New(new List<UUUpdate> {
			MUAnimation.GetStamp(_achieved, _prefabFxAchieved, _seAchieved, delay),
			UUUpdateOneAction.New(() => {
				_limitBase.SetActive(false);
			})
			}, null)
		);

		return true;
	}

	/// <summary>
	/// Its condition differs from the achieved stamp: a complete mission whose reward is not yet
	/// received.
	/// </summary>
	public bool AddGetRewardAnimation(List<UUUpdate> list, float delay) {
		var data = missionItemData;
		if (data == null || !data.isComplete || data.isReceived) {
			return false;
		}

		list.Add(MUAnimation.GetStamp(_getReward, _prefabFxGetReward, _seGetReward, delay));

		return true;
	}

	/// <summary>
	/// A row without data is reset at once through Remove and reports false. Otherwise the queue
	/// waits for the delay and plays the removal sound. Over 0.2 s it eases the row 100 units down
	/// while fading it out. At the end it leaves the stamps active but transparent and the gauge at
	/// zero, the same state Remove sets.
	/// </summary>
	public bool AddRemoveAnimation(List<UUUpdate> list, float delay) {
		var data = missionItemData;
		if (data == null) {
			Remove();
			return false;
		}

		// Must be captured before the slide moves the transform, or AddNewAnimation would return
		// the row to the lowered spot.
		_removePosition = transform.localPosition;

		var sp = _removePosition;
		var ep = sp + new Vector3(0f, -100f, 0f);
		list.Add(UUUpdateQueues.New(new List<UUUpdate> { 
			UUUpdateWait.New(delay, finished => {
				MUGameManager.instance.PlaySEOneShot(_seRemoveItem);
			}),
			UUAnimation.NewEaseIn(0.2f, d => {
				transform.localPosition = Vector3.Lerp(sp, ep, d);
				_canvasGroup.alpha = 1f - d;
			}, finished => {
				_achieved.gameObject.SetActive(true);
				_achieved.SetAlpha(0f);
				_getReward.gameObject.SetActive(true);
				_getReward.SetAlpha(0f);
				_gauge.SetValue(0);
			}) }, null));

		return true;
	}

	/// <summary>
	/// Instant form of the removal: the row becomes invisible through its canvas alpha, and the
	/// stamps stay active at alpha 0 so later stamp animations can bring them in.
	/// </summary>
	public bool Remove() {
		_removePosition = transform.localPosition;
		_canvasGroup.alpha = 0f;
		_achieved.gameObject.SetActive(true);
		_achieved.SetAlpha(0f);
		_getReward.gameObject.SetActive(true);
		_getReward.SetAlpha(0f);
		_gauge.SetValue(0);
		return true;
	}

	public bool AddNewAnimation(List<UUUpdate> list, float delay) {
		var data = missionItemData;
		if (data == null) {
			return false;
		}
		// Starts 100 units above the recorded position and eases down onto it over 0.3 s while
		// alpha rises from 0 to 1.
		var sp = _removePosition + new Vector3(0f, 100f, 0f);
		var ep = _removePosition;

		list.Add(UUUpdateQueues.New(new List<UUUpdate> { 
			UUUpdateWait.New(delay, finished => {
				MUGameManager.instance.PlaySEOneShot(_seNewItem);
			}),
			UUAnimation.NewEaseOut(0.3f, d => {
				transform.localPosition = Vector3.Lerp(sp, ep, d);
				_canvasGroup.alpha = d;
			}) }, null));

		return true;
	}
}
