/*
 * Dialog content that wraps a list view and mirrors its selection into a label. SetContent
 * registers a selection listener, fills the list and sets the initial index. The string overload
 * wraps each text in a plain Info and passes them to that method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUDCList : MUDialogContent {
	[SerializeField]
	private Text _selectLabel = null;
	[SerializeField]
	private MUUIListViewController _listViewController = null;

	//
	// ==============================
	// class method
	// ==============================
	public static MUDCList GetContent() {
		return InstantiateAndGetComponent<MUDCList>("Dialog/MUDCList");
	}

	//
	// ==============================
	// properties
	// ==============================
	public MUUIListItemView.Info selectedItem {
		// Both selection properties read straight from the list view controller.
		get {
			return _listViewController.selectedInfo;
		}
	}

	public int selectedIndex {
		get {
			return _listViewController.selectedIndex;
		}
	}

	//
	// ==============================
	// public methods
	// ==============================
	public void SetContent(List<MUUIListItemView.Info> itemInfos, int selectedIndex) {
		// Each call adds one more listener; when there is no selection, the label is emptied.
		_listViewController.onSelectedItem.AddListener(()=>{
			var selectedInfo = _listViewController.selectedInfo;
			if(selectedInfo != null) {
				_selectLabel.text = selectedInfo.text;
			}
			else {
				_selectLabel.text = string.Empty;
			}
		});
		_listViewController.SetItemInfos(itemInfos);
		_listViewController.selectedIndex = selectedIndex;
	}
	/// <summary>
	/// Each string becomes one Info with only its text set, in array order, so selectedIndex refers
	/// to the same positions.
	/// </summary>
	public void SetContent(string[] itemTexts, int selectedIndex){
		var list = new List<MUUIListItemView.Info>();
		foreach( var str in itemTexts){
			var info = new MUUIListItemView.Info();
			info.text = str;
			list.Add(info);
		}
		SetContent(list,selectedIndex);
	}
}
