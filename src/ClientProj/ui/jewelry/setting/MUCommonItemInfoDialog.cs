/*
 * Dialog content that forwards costume data, a reinforcement result or master data to one costume
 * window view. The MUCommonItemInfoDialog helpers follow one pattern: get a content object, fill
 * it, then show it in a content dialog built with the same false, true, null arguments, along with
 * the title, button texts and callbacks. The sort and item-detail helpers use other content
 * classes but the same dialog path.
 */
using UnityEngine;
using System;

public class MUCommonCostumeInfoDialogContent : MUDialogContent {
	[SerializeField]
    private MUCostumeWindowInfo.CostumeWindow _view;
	[SerializeField]
	private GameObject _refinecostumetextobj;

	[SerializeField]
	private MUUICircleOutline[] _statustexteffect;

	/// <summary>
	/// Loads content with UUMonoBehaviour.InstantiateAndGetComponent using the prefab path below.
	/// Of the helpers, only ShowDefaultCDDialog, ShowRefineCDDialog and ShowHideLevelCDDialog call
	/// it.
	/// </summary>
	public static MUCommonCostumeInfoDialogContent GetContent()
	{
		return UUMonoBehaviour.InstantiateAndGetComponent<MUCommonCostumeInfoDialogContent> ("Dialog/MUCommonCostumeInfoDialogContent");
	}

	public void SetContent(MUCostumeData param)
    {
        _view.SetInfo(param);
    }

    /// <summary>
    /// Forwards the flag to the view; ShowHideLevelCDDialog passes false here.
    /// </summary>
    public void SetContent(MUCostumeData param,bool b)
    {
        _view.SetInfo(param,b);
    }

	/// <summary>
	/// Shows a CostumeStatus built by the reinforce window's OnPressDecide.
	/// </summary>
	public void SetContentCostumeRefineResult(MUCostumeReinforceMaterialListWindow.CostumeStatus st)
	{
        _view.SetInfo(st);
	}

    /// <summary>
    /// isProfile defaults to false and is passed straight to the view.
    /// </summary>
    public void SetContentInMasterData(MUCostumeMasterData param, bool isProfile = false)
    {
        _view.SetInfo(param, isProfile);
    }
}

public class MUCommonItemInfoDialog : MUDialogs{

    public static void ShowDefaultCDDialog(MUCostumeData param, string title, string oktext = null, string canceltext = null, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
    {
        var content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContent(param);
        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(title, content, okAction, oktext, cancelAction, canceltext, completion);
    }

    /// <summary>
    /// Same as ShowDefaultCDDialog but shows a reinforcement result instead of stored costume data.
    /// </summary>
    public static void ShowRefineCDDialog(MUCostumeReinforceMaterialListWindow.CostumeStatus st, string title, string oktext = null, string canceltext = null, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
	{
		var content = MUCommonCostumeInfoDialogContent.GetContent();
		content.SetContentCostumeRefineResult(st);
		MUContentDialog.GetContentDialog(false,true,null).ShowWithButton(title,content,okAction,oktext,cancelAction,canceltext,completion);
	}

    public static void ShowHideLevelCDDialog(MUCostumeData param, string title, string oktext = null, string canceltext = null, System.Action okAction = null, System.Action cancelAction = null, System.Action completion = null)
    {
        var content = MUCommonCostumeInfoDialogContent.GetContent();
        content.SetContent(param,false);
        MUContentDialog.GetContentDialog(false, true, null).ShowWithButton(title, content, okAction, oktext, cancelAction, canceltext, completion);
    }

	/// <summary>
	/// Uses sort-filter content and passes the data by ref to SetContent; the ref applies to this
	/// method's own parameter.
	/// </summary>
	public static void ShowCostumeSortDialog(MUCostumeSortFilter.SortData data ,string title, string oktext = null,string canceltext = null, System.Action okAction = null,  System.Action cancelAction = null, System.Action completion = null)
	{
		var content = MUDCCostumeSortFilter.GetContent();
		content.SetContent(ref data);
		MUContentDialog.GetContentDialog(false,true,null).ShowWithButton(title,content,okAction,oktext,cancelAction,canceltext,completion);
	}

    /// <summary>
    /// Unlike the costume helpers, okAction comes before canceltext in this parameter list, so
    /// positional callers must follow this order.
    /// </summary>
    public static void ShowItemDetailDialog(MUItemData param_, string title_, string oktext_ = null, System.Action okAction_ = null, string canceltext_ = null, System.Action cancelaction_ = null, System.Action completion_ = null)
    {
        //詳細ダイアログ表示用Prefab読み込み
        var content = MUCommonItemInfoDialogContent.GetContent();
	    //Prefabにデータを反映させる
	    content.SetContent(param_, true);
        //ダイアログを表示させる準備
	    var dialog = MUContentDialog.GetContentDialog(false, true, null);
        //ダイアログを表示
		dialog.ShowWithButton(title_, content, okAction_, oktext_, cancelaction_, canceltext_, completion_);
    }
    /// <summary>
    /// Same flow as ShowItemDetailDialog, with event donation reward data sent to the item content.
    /// </summary>
    public static void ShowIEventRewardtemDetailDialog(MUSelectPerformanceJWData.EventDonationRewardData param_, string title_, string oktext_ = null, System.Action okAction_ = null, string canceltext_ = null, System.Action cancelaction_ = null, System.Action completion_ = null)
    {
        //詳細ダイアログ表示用Prefab読み込み
        var content = MUCommonItemInfoDialogContent.GetContent();

        //Prefabにデータを反映させる
        content.SetContent(param_, true);

        //ダイアログを表示させる準備
        var dialog = MUContentDialog.GetContentDialog(false, true, null);

        //ダイアログを表示
        dialog.ShowWithButton(title_, content, okAction_, oktext_, cancelaction_, canceltext_, completion_);
    }
}
