/*
 * Fills a confirmation dialog for using one boost item, showing its icon, name, summary and the
 * owned count before and after use.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUEventStoryUseBoostItemDialogContent : MUDialogContent
{
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Text _name;
	[SerializeField]
	private Text _before;
	[SerializeField]
	private Text _after;
	[SerializeField]
	private Text _summary;

	private int _itemId;

	public static MUEventStoryUseBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryUseBoostItemDialogContent>("Dialog/MUEventStoryUseBoostItemDialogContent");
	}

	public int GetItemId()
	{
		return _itemId;
	}

	public void SetContent(MUSelectPerformanceJWData.EventBoostItemData data, Sprite sp)
	{
		_icon.sprite = sp;
		_name.text = data.name;
		_before.text = data.have.ToString();
		// The after count is the owned count minus one, e.g. have 3 shows 3 then 2.
		_after.text = (data.have - 1).ToString();
		_summary.text = data.summary;
		// Stored so the caller can read the confirmed item through GetItemId.
		_itemId = data.itemId;
	}
}
