/*
 * Shows one cast entry from its ItemInfo: UpdateStatus reads the info the list set, puts its
 * sprite on the image and its unread count on the badge, and, for a locked entry, shows the lock
 * and makes the button unpressable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャスト一覧の一人分(キャラ画像, 未読ストーリー数, 未解放ならロック)
/// </summary>
public class MUCastListActorListItemView : MUUIListItemView
{
	public class ItemInfo : Info
	{
		readonly int _index;
		readonly Sprite _sprite;
		readonly int _actorId;
		readonly int _unread;
		readonly bool _unlocked;

		public ItemInfo(int index, Sprite sprite, int actorId, int unread, bool unlocked)
		{
			_index = index;
			_sprite = sprite;
			_actorId = actorId;
			_unread = unread;
			_unlocked = unlocked;
		}

		/// <summary>並び順</summary>
		public int index { get { return _index; } }
		public Sprite sprite { get { return _sprite; } }
		public int actorId { get { return _actorId; } }
		public int unread { get { return _unread; } }
		public bool unlocked { get { return _unlocked; } }
	}

	[SerializeField]
	Image _image;
	[SerializeField]
	MUUIBadge _unreadBadge;
	[SerializeField]
	GameObject _lock;

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		ItemInfo itemInfo = info as ItemInfo;
		_image.sprite = itemInfo.sprite;
		_unreadBadge.number = itemInfo.unread;
		// The lock and the button follow one flag in opposite ways, so a locked entry is shown
		// locked and cannot be pressed.
		_lock.SetActive(!itemInfo.unlocked);
		_button.interactable = itemInfo.unlocked;
	}
}
