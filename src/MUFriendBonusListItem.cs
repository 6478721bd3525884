/*
 * A list row that shows one character's icon and name with its favcount and favplus values.
 * UpdateStatus reads them from the row's info, cast to FriendBonusListItemInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUFriendBonusListItem : MUUIListItemView
{
	public class FriendBonusListItemInfo : Info
	{
		private int      _actorid;
		private int      _favcount;
		private int      _favplus;
		
		public Sprite actoricon;
		
		public int actorid { get {return _actorid;} set { this._actorid = value; }}
		public int favcount { get {return _favcount;} set { this._favcount = value; }}
		public int favplus { get {return _favplus;} set { this._favplus = value; }}
	}

	[SerializeField] Image actoricon;
	[SerializeField] Text charaname;
	[SerializeField] Text favcount;
	[SerializeField] Text favplus;

	public override void UpdateStatus()
	{
		base.UpdateStatus();
		var info = this.info as FriendBonusListItemInfo;
		charaname.text = MUChara.Infos.GetName(info.actorid);
		actoricon.sprite = info.actoricon;
		// A favcount of 3 and a favplus of 2 read ×3 and (+2).
		favcount.text = "×" + info.favcount;
		favplus.text = "(+" + info.favplus + ")";
	}
}
