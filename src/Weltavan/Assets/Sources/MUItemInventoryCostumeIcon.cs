using UnityEngine;
using UnityEngine.UI;
using UU;

public class MUItemInventoryCostumeIcon : MUItemIcon {
	/// <summary>
	/// コスチュームのデータ
	/// </summary>
	[HideInInspector]
	public MUCostumeWindowInfo.CostumeWindowInfo data;

	/// <summary>
	/// コスチュームデータを設定
	/// </summary>
	/// <param name='data_'>
	/// Data.
	/// </param>
	public void SetInfo(MUCostumeWindowInfo.CostumeWindowInfo data_){
		// A null argument blanks the image and level text and sets zero stars; data is assigned
		// only in the non-null branch.
		if (data_ == null) {
			mainImage = null;
			value = string.Format(string.Empty);

			SetStar(0);
		} else {
			mainImage = data_.costumeIconImage;
			// For example, currentlevel 3 and maxLevel 10 display "LV.3/10".
			value = string.Format("LV.{0}/{1}", data_.currentlevel, data_.maxLevel);

			SetStar (data_.rarity);
			this.data = data_;
		}
	}

	/// <summary>
	/// コスチュームデータを他のデータからコピー
	/// </summary>
	/// <param name='other_'>
	/// Other.
	/// </param>
	public void SetInfo(MUItemInventoryCostumeIcon other_){
		// Only the image, select effect and data are copied; the level text and stars keep their
		// current values.
		mainImage = other_.mainImage;
		selecteffectimage = other_.selecteffectimage;
		this.data = other_.data;
	}

	#region class

	/// <summary>
	/// アイテムの編集データ
	/// </summary>
	[SerializeField]
	public class EditDatas : MUUIListItemView.Info {
		/// <summary>
		/// コスチュームのデータ
		/// </summary>
		public MUCostumeWindowInfo.CostumeWindowInfo item;
	}

	#endregion
}
