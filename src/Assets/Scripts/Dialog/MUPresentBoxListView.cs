/*
 * List row for one present: UpdateStatus reads the row's ItemInfo and fills the icon count, name,
 * note, received date and, for presents with a limit, the expiry date. The row flagged islast
 * calls its addItem callback once and clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUPresentBoxListView : MUUIListItemView
{
	[System.Serializable]
	public class ItemInfo : MUUIListItemView.Info
	{
		private MUPresentJWData.PresentListResponceData _data;
		public MUPresentJWData.PresentListResponceData data;
 		public Sprite image;
		public Action addItem;
		public bool islast;
	}

	/// <summary>アイコン </summary>
	[SerializeField] private MUItemIcon _icon;

	[SerializeField] private Image _itemicon;

	/// <summary>タイトル</summary>
	[SerializeField] private Text _title;
	/// <summary>件名</summary>
	[SerializeField] private Text _subject;


	[SerializeField] private Text _yyyytext;
	[SerializeField] private Text _mmddtext;
	[SerializeField] private Text _hhmmtext;

	/// <summary>有効日数 年</summary>
	[SerializeField] private Text _yyyytextli;
	/// <summary>有効日数 月日</summary>
	[SerializeField] private Text _mmddtextli;
	/// <summary>有効日数 時分秒</summary>
	[SerializeField] private Text _hhmmtextli;

	/// <summary>有効日数 Object</summary>
	[SerializeField] private GameObject limitobject;

	/// <summary>空テスト</summary>
	[SerializeField] private Text emptytext;


	/// <summary>
	/// Typed view of the base info, refreshed on each UpdateStatus.
	/// </summary>
	private MUPresentBoxListView.ItemInfo data;

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		//アイテム情報を更新
		data = info as MUPresentBoxListView.ItemInfo; 
      
		_icon.value = "×" + data.data.num;
		_title.text = data.data.name;
		_subject.text = data.data.note;

		// Presents without a limit hide the expiry block and show the no-limit text instead;
		// limited ones clear that text.
		if(data.data.islimit == false)
		{
			limitobject.SetActive(false);
			emptytext.text = "無期限" ;
		}
		else
		{
			limitobject.SetActive(true);
			//---有効期限---
			_yyyytextli.text = data.data.expireDate.Year + "/";
			_mmddtextli.text = data.data.expireDate.Month + "/" + data.data.expireDate.Day;
			_hhmmtextli.text = data.data.expireDate.ToShortTimeString();
			emptytext.text = string.Empty;
		}

		//---受取日---
		_yyyytext.text = data.data.recievedDate.Year + "/";
		_mmddtext.text = data.data.recievedDate.Month + "/" + data.data.recievedDate.Day;
		_hhmmtext.text = data.data.recievedDate.ToShortTimeString();

		_icon.mainImage = data.image;

		if(data.islast)
		{
			// The flag is cleared before the call so rebinding this row does not fire addItem
			// again.
			data.islast = false;
			data.addItem();
		} 

	}
}
