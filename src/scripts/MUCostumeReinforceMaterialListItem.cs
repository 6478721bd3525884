/*
 * One material row in the reinforcement list, with plus and minus buttons that change how many of
 * that item are selected. UpdateStatus binds the row to an ItemInfo, finds and caches the
 * MUCostumeReinforceScene, and sets button states and ids from plusbtnactive and minusbtnactive.
 * OnPressAddMaterial writes the new count to both editcount and the ItemInfo, so the selection
 * survives the row being redrawn. It then reports the change to the scene. UpdateStatus must run
 * before any press, since data and view are set there.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeReinforceMaterialListItem : MUUIListItemView {


	[SerializeField]
	Text _materialName;

	[SerializeField]
	Text _materialMaxcount;

	[SerializeField]
	Text _materialselectCount;

	[SerializeField]
	Text _materiaexp;

	[SerializeField]
	MUUIButton _plusbtn;

	[SerializeField]
	MUUIButton _minusbtn;

	[SerializeField]
	MUItemIcon _icon;


	MUCostumeReinforceScene view;

	public MUCostumeReinforceMaterialListItem.ItemInfo data;

	int editcount;


	/// <summary>
	/// During the tutorial, isRepeated is cleared on every touch handler under this row.
	/// </summary>
	void Awake(){
		if (MUGameManager.Tutorial.isActive) {
			MUUITouchEventHandler[] children = this.gameObject.GetComponentsInChildren<MUUITouchEventHandler>();
			foreach (MUUITouchEventHandler child in children) {
				child.isRepeated = false;
			}
		}
	}


	public void OnPressAddMaterial(int count){

		// A +1 is ignored when plusbtnactive is false, and a -1 is ignored at zero, so the count
		// never drops below 0. Other values such as 2 pass both checks.
		if (!data.plusbtnactive && count == 1)return;

		if (editcount == 0 && count == -1)return;

		editcount += count;
		_materialselectCount.text = editcount.ToString();
		data.materialselectcount = editcount;

		// Plus turns gray once the count reaches the owned amount: have 3, count 3 disables it.
		// This check does not look at ismaxlevel; UpdateStatus does.
		if (editcount >= data.itemdata.have) {
			_plusbtn.buttonEnabled = false;
			_plusbtn.image.color = Color.gray;
		}else{
			_plusbtn.buttonEnabled = true;
			_plusbtn.image.color = Color.white;
		}

		// The ItemInfo is updated first, so the scene reads the new count.
		view.OnChangeMaterialCount(this);
	}

	[System.Serializable]
	public class ItemInfo : MUUIListItemView.Info{
		
		public Sprite imsource;
		MUItemData _itemdata;
		public  int materialselectcount;

		public bool ismaxlevel;


		public ItemInfo(MUItemData data_)
		{
			_itemdata = data_;

		}
		public MUItemData itemdata{
			get{return _itemdata;}
			set{ _itemdata = value;}
		}

		/// <summary>
		/// False at max level, when every owned item is selected, or when none is owned: have 2
		/// with 1 selected gives true, with 2 selected false.
		/// </summary>
		public bool plusbtnactive{

			get{

				if (ismaxlevel) return false;
				
				if (itemdata.have >0		&& itemdata.have == materialselectcount ) return false;

				if (itemdata.have == 0 ) return false; 

				return true;
			}

		}


		/// <summary>
		/// Enabled whenever at least one is owned, even with 0 selected; the zero floor is enforced
		/// in OnPressAddMaterial.
		/// </summary>
		public bool minusbtnactive{

			get{

				if (itemdata.have == 0 ) return false; 

				return true;
			}
			
		}


	}



	public override void UpdateStatus ()
	{
		
		// Looked up once and cached for later refreshes and presses.
		if(view == null)view = GameObject.FindObjectOfType<MUCostumeReinforceScene>();

		base.UpdateStatus ();
		data = info as ItemInfo;
		_button.buttonId = string.Format("costumeReinforceMaterialListItem_{0:000}", index);

		// Disabled buttons get a null buttonId; enabled ones take the row id plus "_plus" or
		// "_minus".
		if (!data.plusbtnactive) {
			
			_plusbtn.buttonEnabled = false;
			_plusbtn.image.color = Color.gray;
			_plusbtn.buttonId = null;
		}else {
			
			_plusbtn.image.color = Color.white;
			_plusbtn.buttonEnabled = true;
			_plusbtn.buttonId = _button.buttonId +"_plus";
		}
		
		if (!data.minusbtnactive) {
			
			_minusbtn.buttonEnabled = false;
			_minusbtn.image.color = Color.gray;
			_minusbtn.buttonId = null;
		}else {
			
			_minusbtn.image.color = Color.white;
			_minusbtn.buttonEnabled = true;
			_minusbtn.buttonId = _button.buttonId +"_minus";
		}
		
		
		_materialName.text= data.itemdata.name;
		_materialMaxcount.text = data.itemdata.have.ToString();

		// Reloaded from data, so a reused row shows the count of the info it now displays.
		editcount = data.materialselectcount;
		_materialselectCount.text = editcount.ToString();

		_materiaexp.text =  data.itemdata.value1.ToString();
		
		_icon.selecteffectimage = null;

		_icon.mainImage = data.imsource;


	
	}

}
