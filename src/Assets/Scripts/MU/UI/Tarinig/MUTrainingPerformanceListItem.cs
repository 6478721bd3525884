/*
 * Shows one row of a UI list: each UpdateStatus call takes the row's info object, keeps it in
 * data, and writes its title, part and integer value into three Text labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Weltavan;

public class MUTrainingPerformanceListItem : MUUIListItemView {

	[SerializeField] Text _titleText;
	[SerializeField] Text _partText;
	[SerializeField] Text _valueText;
	
	private MUTrainingPerformanceListItemViewInfo data;

	[Serializable]
	public class MUTrainingPerformanceListItemViewInfo : MUUIListItemView.Info
	{
		[SerializeField] string _title = null;
		[SerializeField] string _part = null;
		[SerializeField] int _value = 0;
		public string title { get { return _title; } set { _title = value; } }
		public string part { get { return _part; } set { _part = value; } }
		public int value { get { return _value; } set { _value = value; } }
	}

	public override void UpdateStatus() {
		base.UpdateStatus();
		// The info must be a MUTrainingPerformanceListItemViewInfo, because the as cast yields
		// null for any other type and the following lines dereference it.
		var w = info as MUTrainingPerformanceListItemViewInfo;
		data = w;
 		_titleText.text = data.title;
		_partText.text = data.part;
		_valueText.text = data.value.ToString();
	}
}
