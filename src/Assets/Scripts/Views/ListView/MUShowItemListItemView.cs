/*
 * A list row for one special-event item. UpdateStatus copies the item's name, summary text and
 * four numeric stats from the row's ShowItemInfo into its text fields, and sets the icon from the
 * resource id. The costume-detail button asks the server for the master entry of the item's
 * costume id. When that request completes, the costume is read from MUCostumeMasterData.cache and
 * shown in a detail dialog whose cancel handler is the info's cancelAction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUShowItemListItemView : MUUIListItemView
{
	[SerializeField]
	private MUItemIcon _icon = null;
	[SerializeField]
	private Image _categoryIcon = null;
	[SerializeField]
	private Text _rhythm = null;
	[SerializeField]
	private Text _technique = null;
	[SerializeField]
	private Text _physical = null;
	[SerializeField]
	private Text _performance = null;
	[SerializeField]
	private Text _summary = null;

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// The row must have been given a ShowItemInfo; any other Info type casts to null and the
		// next line throws.
		var info = base.info as ShowItemInfo;
		_label.text = info.data.name;
		_summary.text = info.data.spText;
		_rhythm.text = info.data.rhythm.ToString();
		_technique.text = info.data.technique.ToString();
		_physical.text = info.data.physical.ToString();
		_performance.text = info.data.perform.ToString();

		_icon.SetItemIconForResourceID(info.data.resourceId);
	}

	public void OnPushCostumeDetail()
	{
		var itemInfo = base.info as ShowItemInfo;

		// The response callback does nothing; the completion callback runs after the request and
		// looks the costume up in the cache by the same id.
		MUServerApi.instance.InvokeWWW(
			new Weltavan.ServerApi.SApis.Costume.MasterList(new List<int>{itemInfo.data.costumeId}, (api, responce) =>
		{
		}),
			() =>
		{
			MUCostumeMasterData c = MUCostumeMasterData.cache.AtId(itemInfo.data.costumeId);
			MUCommonCostumeInfoDialogContent commonCostumeInfoDialogContent = MUCommonCostumeInfoDialogContent.GetContent();
			commonCostumeInfoDialogContent.SetContentInMasterData(c);
			MUContentDialog contentDialog = MUContentDialog.GetContentDialog(false, true, null);
			contentDialog.ShowWithButton("衣装詳細", commonCostumeInfoDialogContent, itemInfo.cancelAction, "閉じる");
		});
	}

	public class ShowItemInfo : MUUIListItemView.Info
	{
		private MUSelectPerformanceJWData.EventRenditionData.EventSpecialData _data;
		private System.Action _cancelAction;

		/// <summary>
		/// cancelAction defaults to null, and then the costume-detail dialog gets a null cancel
		/// action.
		/// </summary>
		public ShowItemInfo(MUSelectPerformanceJWData.EventRenditionData.EventSpecialData special, System.Action cancelAction = null)
		{
			_data = special;
			_cancelAction = cancelAction;
		}

		public MUSelectPerformanceJWData.EventRenditionData.EventSpecialData data
		{
			get
			{
				return this._data;
			}
		}

		public System.Action cancelAction
		{
			get
			{
				return this._cancelAction;
			}
		}
	}
}
