/*
 * Fills a dialog body that reports a story unlock. GetContent instantiates the dialog prefab and
 * returns its component, and SetContent then copies a setup record into an icon, a body text and
 * two check-mark rows: one for the unlocked story and one for the item to be spent.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;
using static UU.ServerApi;

using static Weltavan.ServerApi.SApis;
public class MUDCEventStoryUnlock : MUDialogContent
{
	[SerializeField] Image _itemicon;//アイテムアイコン

	[SerializeField] Text _itemname; //アイテム名

	[SerializeField] Text _text;

	[SerializeField] CheckMarkText _first;

	[SerializeField] CheckMarkText _second;

	public static MUDCEventStoryUnlock GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUDCEventStoryUnlock>("Dialog/MUDCEventStoryUnlock");
	}

	public void SetContent(MUEventStoryManager.DialogSetUpData data)
	{
		_first.SetText(data.isunlocked,data.unlockstoryname);
		// The row text is the item name, a full-width space, the count and a counter suffix, so a
		// count of 3 shows the name followed by "3個".
		_second.SetText(data.isuseItem,data.itemName+"　"+data.useItemcount+"個");
		_itemicon.sprite = data.iconImage;
		_text.text = data.commonText;
	}

	[System.Serializable]
	public class CheckMarkText
	{
		[SerializeField] Image _checkmark;

		[SerializeField] Text _text;

		public void SetText(bool ischeck, string text)
		{
			// The check mark is shown only when the flag is true, but the text is set either way.
			_checkmark.enabled = ischeck;
			_text.text = text;
		}
	}
}
