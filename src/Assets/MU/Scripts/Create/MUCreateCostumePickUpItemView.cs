/*
 * Row for the top menu's banner list. PickUpItemInfo carries one sprite, and UpdateStatus copies
 * it onto the row's button image after the base refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCreateCostumePickUpItemListView : MUUIListItemView{

	public class PickUpItemInfo : Info{
		private Sprite _sprite;

		public PickUpItemInfo(Sprite sprite){
			this._sprite = sprite;
		}

		public Sprite sprite{
			get{
				return this._sprite;
			}
			set{
				this._sprite = value;
			}
		}
	}

	public override void UpdateStatus ()
	{
		base.UpdateStatus ();
		PickUpItemInfo pInfo = this.info as PickUpItemInfo;
		this._button.image.sprite = pInfo.sprite;
	}
}
