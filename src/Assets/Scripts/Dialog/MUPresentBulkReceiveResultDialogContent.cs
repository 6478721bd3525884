/*
 * Content for the bulk-receive result dialog. SetContent walks the received item entries, sums the
 * have amount per item type and reveals the matching row with its running total. For materials,
 * money and Takaratto it also adds the amount to the locally held user data. Costume entries are
 * counted separately. It then refreshes the home status header and sets the Present badge to the
 * response's count.
 */
using UnityEngine;
using System;
using UU;
using UnityEngine.UI;

/// <summary>
/// プレゼント一括受け取り結果表示用Content
/// </summary>
public class MUPresentBulkReceiveResultDialogContent : MUDialogContent
{
	private const string errortext  ="※受け取れないプレゼントがありました";

	[SerializeField]private Text _ennuvalue;//Ennu
	[SerializeField]private GameObject _ennucomponentobj;

	[SerializeField]private Text _takarattovalue;//Takaratto
	[SerializeField]private GameObject _takarattocomponentobj;

	[SerializeField]private Text _itemvalue;//Item
	[SerializeField]private GameObject _itemcomponentobj;

	[SerializeField]private Text _costumevalue;//Costume
	[SerializeField]private GameObject _costumecomponentobj;

	[SerializeField]private Text _ticketvalue;//Ticket
	[SerializeField]private GameObject _tickektcomponentobj;

	[SerializeField]private Text _errortext;//Error

	[SerializeField]private GameObject _medalcomponentobj;
	[SerializeField]private Text _medalvalue;

	[SerializeField]private GameObject _musictcomponentobj;
	[SerializeField]private Text _musicvalue;

	[SerializeField]private GameObject _voicecomponentobj;
	[SerializeField]private Text _voicevalue;

	[SerializeField]private GameObject _usecomponentobj;
	[SerializeField]private Text _usevalue;

	[SerializeField]private GameObject _eventcomponentobj;
	[SerializeField]private Text _eventvalue;

	[SerializeField]private GameObject _donationcomponentobj;
	[SerializeField]private Text _donationvalue;

	public static MUPresentBulkReceiveResultDialogContent GetContent()
	{
		return InstantiateAndGetComponent<MUPresentBulkReceiveResultDialogContent>("Dialog/MUPresentBulkReceiveResultDialogContent");
	}

	public void SetContent(MUPresentJWData.PresentReceiveResponceData itemInfos)
	{
		//受領エラーのものが存在しなければエラーメッセージを消す

		if(itemInfos.yetFlg == false)
		{
			// The error line keeps its prefab text only when yetFlg is set, meaning some presents
			// were not received.
			_errortext.text = string.Empty;
		}

		var item = 0;
		var ennu = 0;
		var takarattou = 0;
		var costume = 0;
		var ticket = 0;

		var medal = 0;
		var music = 0;
		var voice = 0;
		var use = 0;
		var eve = 0;
		var donation = 0;

		// Looked up before the loop and used after it; the scene must contain an
		// MUHomeUIUserStatus.
		var ui = UnityEngine.Object.FindObjectOfType<MUHomeUIUserStatus>();
		// Local item list whose entries are raised in place for Material and rMaterial.
		var mydata = MUGameManager.instance.ownUserData.items;

		foreach(var data in itemInfos.receiveInfoList.items.item)
		{
			switch (data.itemType)
			{
			// Material and rMaterial share the item row and one total, so 3 Material plus 2
			// rMaterial shows 5.
			case MUItemData.ItemType.Material:
				item = item + data.have;
				_itemcomponentobj.SetActive(true);
				_itemvalue.text = item.ToString();
				// Only items already in the local list get their have raised; an unknown itemId
				// still counts in the shown total.
				if(System.Linq.Enumerable.FirstOrDefault(mydata, t => t.itemId == data.itemId)!= null)
				{
					System.Linq.Enumerable.FirstOrDefault(mydata, t => t.itemId == data.itemId).have += data.have;
				}
				break;
			case MUItemData.ItemType.Money:
				ennu = ennu +  data.have;
				_ennucomponentobj.SetActive(true);
				_ennuvalue.text = ennu.ToString();
				// Money goes into the user's enne so the header refresh below shows the new
				// balance.
				MUGameManager.instance.ownUserData.enne += data.have;
				break;
			case MUItemData.ItemType.rMaterial:
				item = item + data.have;
				_itemcomponentobj.SetActive(true);
				_itemvalue.text = item.ToString();
				if(System.Linq.Enumerable.FirstOrDefault(mydata, t => t.itemId == data.itemId)!= null)
				{
					System.Linq.Enumerable.FirstOrDefault(mydata, t => t.itemId == data.itemId).have += data.have;
				}
				break;
			case MUItemData.ItemType.Takaratto:
				takarattou = takarattou + data.have;
				_takarattocomponentobj.SetActive(true);
				_takarattovalue.text = takarattou.ToString();
				MUGameManager.instance.ownUserData.freeTacarat += data.have;
				break;
			// From Ticket on, types are only displayed and local user data is left unchanged;
			// types with no case are skipped.
			case MUItemData.ItemType.Ticket:
				ticket = ticket + data.have;
				_tickektcomponentobj.SetActive(true);
				_ticketvalue.text = ticket.ToString();
				break;
			case MUItemData.ItemType.Medal:
				medal = medal + data.have;
				_medalcomponentobj.SetActive(true);
				_medalvalue.text = medal.ToString();
				break;
			case MUItemData.ItemType.Music:
				music = music + data.have;
				_musictcomponentobj.SetActive(true);
				_musicvalue.text = music.ToString();
				break;
			case MUItemData.ItemType.Voice:
				voice = voice + data.have;
				_voicecomponentobj.SetActive(true);
				_voicevalue.text = voice.ToString();
				break;
			case MUItemData.ItemType.Use:
				use = use + data.have;
				_usecomponentobj.SetActive(true);
				_usevalue.text = use.ToString();
				break;
			case MUItemData.ItemType.Event:
				eve = eve + data.have;
				_eventcomponentobj.SetActive(true);
				_eventvalue.text = eve.ToString();
				break;
			case MUItemData.ItemType.Donation:
				donation = donation + data.have;
				_donationcomponentobj.SetActive(true);
				_donationvalue.text = donation.ToString();
				break;
			}
		}

		// Costumes are counted by entry, not by amount, and their row appears only when at least
		// one arrived.
		foreach(var data in itemInfos.receiveInfoList.items.cos)
		{
			costume++;
		}
		if(costume > 0)
		{
			_costumecomponentobj.SetActive(true);
			_costumevalue.text = costume.ToString();
		}
		// Runs after all local totals change so the header reflects them.
		ui.UpdateStatus();
		var test = UnityEngine.GameObject.Find("Present");
		// Needs a GameObject named Present with an MUUIBadge child; the badge shows the count from
		// the response.
		test.GetComponentInChildren<MUUIBadge>().number = itemInfos.count;

	}
}
