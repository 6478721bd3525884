/*
 * Draws one reward cell. A TreasureInfo shows its multiplier, its base count and their product.
 * Any other info falls back to the general item display and hides the multiplier group.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MUACGEStageCompleteTreasureItemView : MUUIListGeneralItemView {

	[Serializable]
	public class TreasureInfo : GeneralItemInfo
	{
		// 倍率
		[SerializeField]
		protected int _magValue;
		// 元数
		[SerializeField]
		protected int _baseCount;

		public TreasureInfo(int magValue, int baseCount, string label, Sprite sprite) : base(label, sprite)
		{
			_magValue = magValue;
			_baseCount = baseCount;
		}

		public int magValue { get { return _magValue; } set { _magValue = value; } }
		public int baseCount { get { return _baseCount; } set { _baseCount = value; } }
	}

	[SerializeField]
	protected GameObject _magSet;

	[SerializeField]
	protected Text _magValueText;

	[SerializeField]
	protected Text _baseCountText;

	[SerializeField]
	protected Text _resultText;

	#region Base Implementation
	public override void UpdateStatus()
	{
		// The cast gives null for plain GeneralItemInfo entries, which sends them to the base
		// display path.
		var tmInfo = this.info as TreasureInfo;
		if (tmInfo != null)
		{
			_magSet.SetActive(true);

			_button.image.sprite = tmInfo.sprite;
			_magValueText.text = tmInfo.magValue.ToString();
			_baseCountText.text = string.Format("x{0} →", tmInfo.baseCount);
			// The result is base count times multiplier: base 3 with multiplier 2 shows "x3 →" and
			// then "x6".
			_resultText.text = string.Format("x{0}", tmInfo.baseCount * tmInfo.magValue);
			// 直接テキスト設定すると等倍に戻るので
			_label.text = null;
		}
		else
		{
			base.UpdateStatus();
			_magSet.SetActive(false);
		}
	}
	#endregion
}
