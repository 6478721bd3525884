/*
 * Fills a present-list dialog ten entries at a time. SetContent turns the first response into list
 * entries and queues an icon load for each one. It hands the entries to the list view only after
 * the whole load group has finished. The tenth entry carries an addItem callback that calls
 * AddItem, which asks the server for the next ten and appends them in the same way.
 * currentviewrange is the shared paging cursor: SetContent resets it to 10 and each AddItem call
 * moves it forward by 10.
 */
using UU;
using System;
using System.Collections.Generic;
using System.IO;
using static Weltavan.ServerApi.SApis;
using UnityEngine.UI;
using UnityEngine;

public class MUPresentListDialogContent : MUDialogContent
{
    [SerializeField]
    private MUUIListViewController _listViewController;

    [SerializeField]
    private Text _emptytext;

    static Action act;



    public static MUPresentListDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentListDialogContent>("Dialog/MUPresentListDialogContent");
    }


    [SerializeField]
    private List<MUTutorialSlideDialog.SlideInfo> _desList;
    /// <summary>
    /// Copies the serialized slides into a new list and shows them in a tutorial slide dialog; the
    /// given action runs from that dialog's button callback.
    /// </summary>
    public void Tutorial(Action action)
    {
        List<MUTutorialSlideDialog.SlideInfo> itemlist = new List<MUTutorialSlideDialog.SlideInfo>();
        foreach (var a in _desList)
        {
            itemlist.Add(a);
        }
        MUTutorialSlideDialog.GetContentDialog(false, true).ShowWithButton(itemlist, null,null,"閉じる",null, string.Empty ,() => { action(); });
    }

    /// <summary>
    /// Index of the last entry already requested; AddItem asks for the next block from
    /// currentviewrange+1 to currentviewrange+10.
    /// </summary>
    private int currentviewrange = 10;

    /// <summary>
    /// Entries that SetContent passes to the list view; the icon callbacks write into these same
    /// objects.
    /// </summary>
    private List<MUUIListItemView.Info> list = new List<MUUIListItemView.Info>();

    public void SetContent(MUPresentJWData.PresentListResponceDataList responce)
    {
        currentviewrange = 10;
        var requests = new List<UUResources.IRequest>();
       
        var owndata = MUGameManager.instance.ownUserData.items;
        
        #region アイテム情報取得
        // A non-empty response clears the empty-state label, and an empty one sets it to a fixed
        // message.
        if (responce.list.Count > 0)
        {
            _emptytext.text = string.Empty;
            int count = 0;

            foreach (var item in responce.list)
            {
                // The icon callback captures this entry, so its image is filled in later, when the
                // texture finishes loading.
                MUPresentBoxListView.ItemInfo data = new MUPresentBoxListView.ItemInfo();

                requests.Add(new UUResources.Request<Texture2D>(
                 Path.Combine("icon", item.resourceId), (result) =>
                 {
                     if (result.code == UUResources.ResultCode.Success)
                     {
                         var rect = new Vector2(result.asset.width, result.asset.height);
                         // The sprite covers the whole texture, with its pivot at the centre.
                         var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2.0f);
                         data.image = sprite;
                     }
                 }));

                // Only the tenth entry (count 9) gets the load-more hook; a first page with fewer
                // than ten entries gives no entry the hook.
                if (count == 9)
                {
                    data.addItem = () => { AddItem(); };
                    data.islast = true;
                }

               
                data.data = item;

                list.Add(data);

                count++;
            }

            // The list view is filled once every request in the group has completed, so an entry
            // whose icon failed to load is shown without an image.
            UUResources.RequestGroup.LoadGroup(requests.ToArray(), (s) =>
            {
                _listViewController.SetItemInfos(list);
            });
        }
        else
        {
            _emptytext.text = "プレゼントは届いていません";
        }
        #endregion
    }



    public void AddItem()
    {
        MUPresentJWData.PresentListSendData senddata = new MUPresentJWData.PresentListSendData();
        MUPresentJWData.PresentListResponceDataList responce = new MUPresentJWData.PresentListResponceDataList();
        List<UUResources.IRequest> requests = new List<UUResources.IRequest>();
        List<MUUIListItemView.Info> itemlist = new List<MUUIListItemView.Info>();

        // Example: with the cursor at 10 this sends "11-20", and the next line moves the cursor to
        // 20.
        senddata.range = (currentviewrange+1) + "-" + (currentviewrange + 10);


        // The cursor moves before the request returns, so a second call made meanwhile asks for
        // the following block.
        currentviewrange = currentviewrange + 10;

      
        MUServerApi.instance.InvokeWWW(new[]
        {
            new MUServerApisPresent.PresentList(senddata,
            (api, res) =>{
                // The completion lambda below reads this reassigned response after every API in
                // the batch has finished.
                responce = JWData.Create<MUPresentJWData.PresentListResponceDataList>(res.data);
            }),
        },
        () =>
        {
            int count = 0;
        #region アイテム情報取得
        if (responce.list.Count > 0)
            {
                foreach (var item in responce.list)
                {
                    
                    MUPresentBoxListView.ItemInfo data = new MUPresentBoxListView.ItemInfo();

                    requests.Add(new UUResources.Request<Texture2D>(
                     Path.Combine("icon", item.resourceId), (result) =>
                     {
                         if (result.code == UUResources.ResultCode.Success)
                         {
                             var rect = new Vector2(result.asset.width, result.asset.height);
                             var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2.0f);
                             data.image = sprite;
                         }
                     }));

                    // The last entry of each page gets the hook until the cursor reaches 100;
                    // after the "91-100" request, no further hook is added.
                    if (count == responce.list.Count - 1 && responce.list.Count != 0 && currentviewrange != 100)
                    {
                        data.addItem = () => { AddItem(); };
                        data.islast = true;
                    }
         
                    data.data = item;

                    itemlist.Add(data);

                    count++;
                }

                UUResources.RequestGroup.LoadGroup(requests.ToArray(), (s) =>
                {
                    // Appends to the list view instead of replacing it, so earlier pages stay
                    // visible.
                    _listViewController.AddItemInfos(itemlist);
                });
            }
        #endregion
        });
    }






    public void OnSelectedProduct()
    {
        var item = _listViewController.selectedInfo;

        // The as-cast yields null when the selected info is not an ItemInfo.
        var data = item as MUPresentBoxListView.ItemInfo;

    
            MUPresentDialog.ShowReceivePresentDialog(
                 "プレゼント受け取り",
                 data,
                () =>
                {
                    // This callback shows the present list dialog again.
                    MUPresentDialog.ShowPresentListDialog(null);
                }
                , "閉じる", null, null, null);
    }
}
