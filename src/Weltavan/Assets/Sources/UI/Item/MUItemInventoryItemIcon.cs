/*
 * Inventory item icon that chooses one of three displays from the item data. A held item shows its
 * icon and count, a previously held item shows its icon with "×0", and any other item shows only
 * the empty placeholder.
 */
using UU;

using UnityEngine;
using UnityEngine.UI;

public class MUItemInventoryItemIcon : MUItemIcon {
	/// <summary>
	/// アイテムのデータ
	/// </summary>
	[HideInInspector]
	public MUInventoryScene.ItemData data;
	/// <summary>
	/// 未所持のアイコン
	/// </summary>
	[SerializeField]
	private Image _emptyIcon;

	/// <summary>
	/// アイテムのデータを設定する
	/// </summary>
	/// <param name='data_'>
	/// 設定するデータ
	/// </param>
	public void SetInfo(MUInventoryScene.ItemData data_){
		if (data_.have != 0) {
			UUExt.SetActive(_emptyIcon, false);
			value = string.Format("×{0}", data_.have);

				SetItemIconForResourceID(data_.resourceId);
		} else {
			// With hadflg set, an item now at zero still shows its icon, so only items never held
			// fall through to the placeholder.
			if (data_.hadflg) {
				UUExt.SetActive(_emptyIcon, false);
				value = "×0";

				SetItemIconForResourceID(data_.resourceId);
			} else {
				value = string.Empty;
				// Clears any icon left by an earlier SetInfo call on this icon.
				mainImage = null;
				UUExt.SetActive(_emptyIcon, true);
			}
		}

		// Stored in every branch, after the display has been set.
		data = data_;
	}

	#region class

	/// <summary>
	/// アイテムの編集データ
	/// </summary>
	[SerializeField]
	public class EditDatas : MUUIListItemView.Info {
		/// <summary>
		/// 編集するアイテムのデータ
		/// </summary>
		public MUInventoryScene.ItemData item;
	}

	#endregion
}
