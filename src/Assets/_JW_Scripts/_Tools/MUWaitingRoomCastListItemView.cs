/*
 * Shows a cast member in a list, with a selection marker, and puts the cast's sprite and name on
 * the row's button and label. CastInfo holds a read-only id, name and sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUWaitingRoomCastListItemView : MUUIListItemView {

	[SerializeField] Image _isSelect;


	public override void UpdateStatus ()
	{
		base.UpdateStatus ();

		UUExt.SetActive(_isSelect , selected);

		var info_ = info as CastInfo;

		_button.image.sprite = info_.sp;
		_label.text = info_.name;
	}

	public class CastInfo : Info {

		int _id;
		string _name;

		Sprite _sp;

		public CastInfo( int id , string name , Sprite sp)
		{
			_id = id;
			_name = name;
			_sp = sp;
		}

		public int id {
			get {
				return this._id;
			}
		}

		public string name {
			get {
				return this._name;
			}
		}

		public Sprite sp {
			get {
				return this._sp;
			}
		}
	}
}
