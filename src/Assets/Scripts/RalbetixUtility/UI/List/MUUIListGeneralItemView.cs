/*
 * A list item view whose info can carry a sprite: after the base update, the sprite of a
 * GeneralItemInfo is put on the item button's image, while other info types leave the image as it
 * is.
 */
using System;
using UnityEngine;

/// <summary>
/// 文字と画像のアイテムView。画像はボタンに表示します。
/// </summary>
public class MUUIListGeneralItemView : MUUIListItemView
{
	[Serializable]
	public class GeneralItemInfo : Info
	{
		[SerializeField]
		protected Sprite _sprite;

		public GeneralItemInfo(string label, Sprite sprite) : base(label)
		{
			_sprite = sprite;
		}

		public Sprite sprite {
			get { return _sprite; }
		}
	}

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		var generalItemInfo = info as GeneralItemInfo;
		if (generalItemInfo != null) {
			_button.image.sprite = generalItemInfo.sprite;
		}
	}
}
