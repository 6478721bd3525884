/*
 * Fills the reinforcement confirmation panel from a CostumeStatus and the material list.
 * GetContent instantiates the panel from a resource path, and callers then fill it with SetContent
 * before showing it. SetContent writes before and after values for four stats with their gains,
 * plus the current, resulting and maximum level, the gained exp and the exp gauge. It then lists
 * only the materials that have a selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUCostumeReinforceDialogContent : MUDialogContent {



	[SerializeField]
	MUItemIcon[] _materials;

	[SerializeField]
	MUItemIcon _icon;


	[SerializeField]
	Text _currentlevel;

	[SerializeField]
	Text _afterlevel;

	[SerializeField]
	Text _aftermaxlevel;



	[SerializeField]
	Text _beforerhythm;

	[SerializeField]
	Text _afterrhythm;

	[SerializeField]
	Text _uprhythm;



	[SerializeField]
	Text _beforetechnique;

	[SerializeField]
	Text _aftertechnique;
	[SerializeField]
	Text _uptechnique;



	[SerializeField]
	Text _beforephysical;

	[SerializeField]
	Text _afterphysical;
	[SerializeField]
	Text _upphysical;



	[SerializeField]
	Text _beforecharisma;

	[SerializeField]
	Text _aftercharisma;
	[SerializeField]
	Text _upcharisma;






	[SerializeField]
	Text _addexp;

	[SerializeField]
	MUUIGauge _gauge;

	[SerializeField]
	MUUIListViewController _lv;

	public static MUCostumeReinforceDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUCostumeReinforceDialogContent>("Dialog/MUCostumeReinforceDialogContent");
	}

	public void SetContent(MUCostumeReinforceMaterialListItem.ItemInfo[] useitem , MUCostumeReinforceMaterialListWindow.CostumeStatus st)
	{
		_icon.SetCostumeIconForAppearanceID(st.before.appearanceId);	

		_beforecharisma.text = st.before.charisma.ToString();
		_beforephysical.text = st.before.physical.ToString();
		_beforerhythm.text = st.before.rhythm.ToString();
		_beforetechnique.text = st.before.technique.ToString();


		_aftercharisma.text = st.aftercharisma.ToString();
		_afterphysical.text = st.afterphysical.ToString();
		_afterrhythm.text = st.afterrhythm.ToString();
		_aftertechnique.text =st.aftertec.ToString();

		// Each gain is after minus before with "+" prepended whatever its sign: before 120, after
		// 150 gives "+30".
		_upcharisma.text = "+" + (st.aftercharisma - st.before.charisma).ToString();
		_upphysical.text = "+" + (st.afterphysical - st.before.physical).ToString();
		_uprhythm.text =  "+" + (st.afterrhythm - st.before.rhythm).ToString();
		_uptechnique.text =  "+" + (st.aftertec - st.before.technique).ToString();





		_currentlevel.text = st.before.level.ToString();
		// The maximum level shown is taken from the before state.
		_aftermaxlevel.text = st.before.maxlevel.ToString();
		_afterlevel.text = st.afterlevel.ToString();

		_addexp.text = "+" + st.getexp.ToString() + "exp";
		// Gauge range runs from 0 to the before state's nextExp, then the bar is set to barval.
		_gauge.BarSettingUpdate(0, st.before.nextExp , false,false); 
		_gauge.SetBarValue(st.barval,false);

		_gauge.SetText("あと " + st.next);

		var imtable = new List<MUUIListItemView.Info>();
		foreach (var data in useitem){
			
			// Materials with a count of 0 are skipped, so if nothing is selected the dialog list
			// is empty.
			if (data.materialselectcount > 0){
				var info  = new MUCostumeReinforceDialogListItem.ListItemInfo();
				info.iconimage = data.imsource;
				info.count = data.materialselectcount;
				imtable.Add(info);
			}
		}

		_lv.SetItemInfos(imtable);
	}


}
