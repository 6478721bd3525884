/*
 * Fills the dialog shown after a boost item is used, with its icon, name and remaining count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUEventStoryUsedBoostItemDialogContent : MUDialogContent
{
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Text _name;
	[SerializeField]
	private Text _num;

	public static MUEventStoryUsedBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryUsedBoostItemDialogContent>("Dialog/MUEventStoryUsedBoostItemDialogContent");
	}

	public void SetContent(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		_icon.sprite = sp;
		_name.text = data.name;
		// Subtracts one from data.have, so data is expected to hold the count from before use,
		// e.g. have 5 shows 4.
		_num.text = (data.have-1).ToString();
	}
}
