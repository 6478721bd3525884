/*
 * Shows a single received present as an icon loaded in the background plus a name label. The item
 * overload also adds the received amount to the locally held user data, chosen by item type. The
 * costume overload only displays the costume name, a name from MUChara.Infos and an icon whose id
 * is built from appearanceId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using UU;

public class MUPresentReceiveDialogContent : MUDialogContent
{

    [SerializeField]
    private Image _itemicon;

    [SerializeField]
    private Text _itemname;


    public static MUPresentReceiveDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentReceiveDialogContent>("Dialog/MUPresentReceiveDialogContent");
    }

    public void SetContent(MUPresentJWData.PresentItemData data)
    {
        Debug.Log("Item!!!");
        // The sprite is assigned only on a successful load; on failure the icon keeps its previous
        // sprite.
        UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
            {
            
                new UUResources.Request<Texture2D>(
                 System.IO.Path.Combine("icon", data.resourceId), (result) =>
                 {
                     if (result.code == UUResources.ResultCode.Success)
                     {
                         var rect = new Vector2(result.asset.width, result.asset.height);
                         var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2.0f);
                          _itemicon.sprite=sprite;
                     }
                 }),

            }.ToArray());



       // Local balance update: Takaratto adds to freeTacarat, normalItem and rMaterial add to the
       // matching owned item's have, and Money adds to enne; any other type changes nothing.
       if(data.itemType == MUItemData.ItemType.Takaratto){
            MUGameManager.instance.ownUserData.freeTacarat = MUGameManager.instance.ownUserData.freeTacarat + data.have;
        }else if(data.itemType == MUItemData.ItemType.normalItem || data.itemType == MUItemData.ItemType.rMaterial){
            // Precondition: the user must already own an item with this itemId, because
            // FirstOrDefault returns null otherwise and the member access throws.
            MUGameManager.instance.ownUserData.items.FirstOrDefault(t => t.itemId == data.itemId).have += data.have;
        }else if(data.itemType == MUItemData.ItemType.Money){
            MUGameManager.instance.ownUserData.enne += data.have;
        }else{
            //Do nothing
        }




        
        // Example: name "Potion" with have 3 shows "Potion×3".
        _itemname.text = data.name+"×"+data.have;
    }

    public void SetContent(MUCostumeMasterData data)
    {
        Debug.Log("Costume!!!");
        _itemname.text =data.name+"\n"+ MUChara.Infos.GetName(data.actorId);
        UUResources.RequestGroup.LoadGroup(new List<UUResources.IRequest>
            {

                new UUResources.Request<Texture2D>(
                 System.IO.Path.Combine("icon", GetResourceid(data)), (result) =>
                 {
                     if (result.code == UUResources.ResultCode.Success)
                     {
                         var rect = new Vector2(result.asset.width, result.asset.height);
                         var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, rect), Vector2.one / 2.0f);
                          _itemicon.sprite=sprite;
                     }
                 }),

            }.ToArray());
    }


    private string GetResourceid(MUCostumeMasterData basedata)
    {
        // Example: appearanceId 42 is padded to "000000042", giving "ch000000042".
        string zero = string.Format("{0:D9}", basedata.appearanceId);          
        string backcount = "ch" + zero;

        return backcount;

    }


}
