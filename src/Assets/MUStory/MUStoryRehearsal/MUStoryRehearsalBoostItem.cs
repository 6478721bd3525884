/*
 * Shows a dialog listing event boost items. SetContent first requests the item currently in use
 * and stores it in _usingItemData. Only then does it request the item list, so every list row is
 * built with that in-use data before the rows are handed to _lvc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan;
using UU;

public class MUEventStoryBoostItemDialogContent : MUDialogContent
{
	[SerializeField]
	private MUUIListViewController _lvc;
	public MUSelectPerformanceJWData.EventBoostItemData _itemData;
	private MUSelectPerformanceJWData.UsingEventBoostItemData _usingItemData;

	public static MUEventStoryBoostItemDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUEventStoryBoostItemDialogContent>("Dialog/MUEventStoryBoostItemDialogContent");
	}

	public void SetContent()
	{
		CallUseBoostItemDataApi(delegate
		{
			CallBoostItemDataApi(delegate
			{
			});
		});
	}

	private void CallBoostItemDataApi(System.Action completion)
	{
		UU.JWDataList<MUSelectPerformanceJWData.EventBoostItemData> itemList = null;

		MUServerApi.instance.InvokeWWW(
			new Weltavan.ServerApi.SApis.Play.Event.BoostItemList(
				delegate (UUServerApi.IApi api, UUServerApi.Response responce)
			{
				// Only code 0 rebuilds the list; on any other code _lvc keeps whatever rows it
				// already had.
				if (responce.code == 0)
				{
					itemList = JWData.Create<UU.JWDataList<MUSelectPerformanceJWData.EventBoostItemData>>(responce.data.AsDictionary(), "itemList");
					List<MUUIListItemView.Info> infos = new List<MUUIListItemView.Info>();

					foreach (MUSelectPerformanceJWData.EventBoostItemData item in itemList)
					{
						// Each row gets the same _usingItemData reference, which was filled by the
						// earlier used-item request.
						infos.Add(new MUStoryEventBoostListItem.BoostItemInfo(item, _usingItemData));
					}

					_lvc.SetItemInfos(infos);
				}
			}
			),
			delegate
			{
				// After the list request ends, the used-item data is fetched again before
				// completion runs; this replaces _usingItemData but does not rebuild rows already
				// passed to _lvc.
				CallUseBoostItemDataApi(delegate
				{

				});
				completion();
			}
			);
	}

	private void CallUseBoostItemDataApi(System.Action completion)
	{
		// Reset to a fresh instance before each request, so rows receive this default object
		// rather than null or stale data when the response code is not 0.
		_usingItemData = new MUSelectPerformanceJWData.UsingEventBoostItemData();

		MUServerApi.instance.InvokeWWW(
			new Weltavan.ServerApi.SApis.Play.Event.UsedBoostItem(
				delegate (UUServerApi.IApi api, UUServerApi.Response responce)
			{
				if (responce.code == 0)
				{
					_usingItemData = JWData.Create<MUSelectPerformanceJWData.UsingEventBoostItemData>(responce.data);
				}
				else if (responce.code == 1014) completion();
			}
			),
			delegate
			{
				completion();
			}
			);
	}
}
