/*
 * Panel for the event story screen. It shows a list view whose selected info callers read either
 * as an event entry or as a story entry. It also queues texture loads for the event logo and main
 * image. The AddResourceRequest methods only append to the caller's request list, so the images
 * change only after the caller runs those requests and a load succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class MUEventStorySubView : MonoBehaviour
{
	[SerializeField]
	MUUIListViewController _listview;

    [SerializeField]
    Image _eventMainImage;

    [SerializeField]
    Image _eventLogoImage;

	/// <summary>
	/// Null when nothing is selected or the selected info is of another type.
	/// </summary>
	public MUEventStoryListItem.EventStoryInfo SelectedTopItem
	{
		get { return _listview.selectedInfo as MUEventStoryListItem.EventStoryInfo; }
	}

	public MUEventStorySelectListItem.StoryDataInfo SelectedStoryItem
	{
		get { return _listview.selectedInfo as MUEventStorySelectListItem.StoryDataInfo; }
	}

	public void SetListViewItem(List<MUUIListItemView.Info> info)
	{
		_listview.RefreshItemInfos();
		_listview.SetItemInfos(info);
	}

	/// <summary>
	/// Toggles the whole GameObject, so the list and both images hide or show together.
	/// </summary>
	public void SetViewState(bool active)
	{
		this.gameObject.SetActive(active);
	}

    public void AddResourceRequestLogo(List<UUResources.IRequest> req, string path)
    {
        // The path is placed under the "event" folder with the platform separator, e.g. "logo"
        // becomes event/logo; a failed result leaves the current sprite in place.
        req.Add(new UUResources.Request<Texture2D>(Path.Combine("event", path), (UUResources.Result<Texture2D> result) =>
        {
            {
                if (result.code == UUResources.Result.Code.Success)
                {
                    var rect = new Vector2(result.asset.width, result.asset.height);
                    // The rect spans the whole texture and the pivot (0.5, 0.5) is its centre.
                    var spriteData = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2f);

                    _eventLogoImage.sprite = spriteData;
                }
            }
        }, null));
    }

    public void AddResourceRequestMainImage(List<UUResources.IRequest> req, string path)
    {
        req.Add(new UUResources.Request<Texture2D>(Path.Combine("event", path), (UUResources.Result<Texture2D> result) =>
        {
            {
                if (result.code == UUResources.Result.Code.Success)
                {

                    var rect = new Vector2(result.asset.width, result.asset.height);
                    var spriteData = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2f);

                    _eventMainImage.sprite = spriteData;

                }
            }
        }, null));
    }
}
