/*
 * Shows one event story entry in a list and opens its story when pushed. UpdateStatus reads the
 * EventNovelData wrapped in EventStoryInfo and sets the label, button state, badge sprite and
 * rules text from its status, while OnPushEventNovel passes the same data into the adventure scene
 * setup.
 */
using UnityEngine;
using UnityEngine.UI;
using static Weltavan.ServerApi.SApis.Play.Event;
using MUSelectPerformanceJWData;

public class MUSelectPerformanceEventStoryItemListView : MUUIListItemView
{
	#region editable Unity components
	#pragma warning disable 0649

	[SerializeField]
	private Text _rules;

	[SerializeField]
	private Image _isLock;

	[SerializeField]
	private Sprite _newImage;

	[SerializeField]
	private Sprite _lockImage;

	#pragma warning restore 0649
	#endregion

	/// <summary>
	/// Wraps one EventNovelData so the list can hand it to this view through info.
	/// </summary>
	public class EventStoryInfo : MUUIListItemView.Info
	{
		private MUSelectPerformanceJWData.EventNovelData _data;
		public EventStoryInfo(MUSelectPerformanceJWData.EventNovelData info)
		{
			_data = info;
		}
		public MUSelectPerformanceJWData.EventNovelData data
		{
			get
			{
				return _data;
			}
		}
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		// If info is not an EventStoryInfo, the cast yields null and the next line throws.
		EventStoryInfo storyInfo = info as EventStoryInfo;
		_label.text = storyInfo.data.name;
		// UNLOCK disables the button, shows the lock sprite and displays unlockText; NEW shows the
		// new badge; any other status hides the badge. Every branch sets _rules.text, so text from
		// earlier data does not linger.
		if(storyInfo.data.status == EventNovelData.BUTTON_STATE.UNLOCK)
		{
			_button.interactable = false;
			_isLock.SetActive(true);
			_isLock.sprite = _lockImage;
			_isLock.SetNativeSize();
			_rules.text = storyInfo.data.unlockText;
		}
		else
		{
			_button.interactable = true;
			if(storyInfo.data.status == EventNovelData.BUTTON_STATE.NEW)
			{
				_isLock.SetActive(true);
				_isLock.sprite = _newImage;
				_isLock.SetNativeSize();
			}
			else
			{
				_isLock.SetActive(false);
			}
			_rules.text = string.Empty;
		}
	}

	public void OnPushEventNovel()
	{
		EventStoryInfo storyInfo = info as EventStoryInfo;
		MUADScene.SetupData adsSetupData = MUADScene.SetupData.New(storyInfo.data.name, storyInfo.data.scriptId, storyInfo.data.userStoryId.ToString(), 0, 15, null, null, null);
		// Fades the BGM out over 0.5 seconds before the scene change.
		MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f);
		MUGameManager.instance.ChangeScene(MUSceneID.AdventurePart, adsSetupData, MUSceneTransitionType.QuickStar);
	}
}
