/*
 * A list row for one story entry. When the list view assigns info, UpdateStatus casts it to
 * StoryDataInfo and caches it for sdInfo. It then passes it to the serialized ColorObject, which
 * sets the title, icons, condition text and tint from the story's status. The UNLOCK status is
 * drawn dimmed with a lock icon, and the other handled statuses at full opacity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUEventStorySelectListItem : MUUIListItemView
{ 
	[SerializeField] Image _newicon;
	[SerializeField] Image _lockicon;
	[SerializeField] Text _titletext;
	[SerializeField] Text _lockconditiontext;

	[System.Serializable]
	public class StoryDataInfo : MUUIListItemView.Info
	{
		MUCastListJWData.StoryData _storydata;
		public MUCastListJWData.StoryData storydata;
	}
	[System.Serializable]
	public class ColorObject
	{
		[SerializeField] Image _line;
		[SerializeField] Image _background;
		[SerializeField] Text _title;
		[SerializeField] Text _conditionText;
		[SerializeField] Image _lock;
		[SerializeField] Image _newIcon;

		/// <summary>
		/// Writes the summary into the title first, then picks icons, text and tint by status.
		/// </summary>
		public void SetStateButton(StoryDataInfo s, MUUIButton btn)
		{
			_title.text = s.storydata.summary;

			// A status outside these four cases changes only the title, so icons, condition text
			// and colours keep whatever an earlier call set.
			switch (s.storydata.status)
			{
				case MUCastListJWData.StoryData.BUTTON_STATE.YET:
					_newIcon.enabled = true;
					_lock.enabled = false;
					_conditionText.text = string.Empty;
					ActiveColor();
					break;
				// This is the only case that shows the lock icon and fills the condition text from
				// unlocktext.
				case MUCastListJWData.StoryData.BUTTON_STATE.UNLOCK:
					_newIcon.enabled = false;
					_lock.enabled = true;
					_conditionText.text = s.storydata.unlocktext;
					LockColor();
					break;
				case MUCastListJWData.StoryData.BUTTON_STATE.FINISHED:
					_newIcon.enabled = false;
					_lock.enabled = false;
					_newIcon.enabled = false;
					_lock.enabled = false;
					ActiveColor();
					break;
				case MUCastListJWData.StoryData.BUTTON_STATE.PLAYING:
					_newIcon.enabled = false;
					_lock.enabled = false;
					_newIcon.enabled = false;
					_lock.enabled = false;
					ActiveColor();
					break;
			}
		}

		/// <summary>
		/// Opaque white leaves the line, background, title and lock graphics untinted; the
		/// condition text and new icon are tinted by neither colour method.
		/// </summary>
		public void ActiveColor()
		{
			Color col = new Color(1f,1f,1f,1f);
			_line.color = col;
			_background.color = col;
			_title.color = col;
			_lock.color = col;
		}

		public void LockColor()
		{
			// Alpha 0.5 halves the opacity of the same four parts that ActiveColor restores.
			Color col = new Color(1f,1f,1f,0.5f);
			_line.color = col;
			_background.color = col;
			_title.color = col;
			_lock.color = col;
		}
	}

	[SerializeField] ColorObject _uiParts;

	StoryDataInfo inf;
	MUCastListJWData.StoryData _data;

	MUEventStoryManager _man;

	/// <summary>
	/// Returns the info cached by the last UpdateStatus, and null before the first call.
	/// </summary>
	public StoryDataInfo sdInfo
	{
		get { return inf; }
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// `as` gives null when info is not a StoryDataInfo, and SetStateButton then throws on
		// s.storydata.
		inf = info as StoryDataInfo;

		UpdateButtonStatus(inf);
	}

	void UpdateButtonStatus(StoryDataInfo info)
	{
		_uiParts.SetStateButton(info,_button);
	}

	public void OnPushEventNovel()
	{

	}
}
