/*
 * Fills an event trade screen. The list view gets one entry per trade data row, with stock entries
 * ahead of non-stock ones. A fixed set of trade item slots shows the icon and count of each
 * non-donation item, with icons looked up in the shared icon list by sprite name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUStoryEventTradeTopMenu : MUBaseCanvas {
    [SerializeField]
    MUUIListViewController _lvc = null;

    [SerializeField]
    List<MUStoryEventTradeItem> _tradeItemList = null;

    public void Init(UU.JWDataList<MUTradeData.ItemData> dataList, UU.JWDataList<MUStoryEventTradeJWData.UseEventTradeItem> tradeItemList,List<MUStoryEventTradeManager.IconState> iconList) {
        var stockList = new List<MUUIListItemView.Info>();
        var notStockList = new List<MUUIListItemView.Info>();

        foreach (var data in dataList) {
            var info = new MUStoryEventTradeListItemView.EventTradeItemInfo(data,iconList);
            if (info.isStock) {
                stockList.Add(info);
            } else {
                notStockList.Add(info);
            }
        }

        var item = new List<MUUIListItemView.Info>();
        // In-stock entries come first, then the rest, and each group keeps its input order.
        item = stockList;
        foreach (MUUIListItemView.Info infop in notStockList) {
            item.Add(infop);
        }
        _lvc.SetItemInfos(item);
        // Every slot is hidden first, so slots not reached by the list below stay hidden.
        foreach (MUStoryEventTradeItem info in _tradeItemList) {
            info.SetActive(false);
        }
        foreach (var item2 in tradeItemList) {
            foreach (var icon in iconList) {
                // Only 'iconplain' sprites whose name equals the resource id are used, and if
                // several match, the last one wins.
                if (item2.resourceId == icon.sp.name && icon.categori == "iconplain") {
                    item2.itemIcon = icon.sp;
                }
            }
        }
        int index = 0;
        foreach (MUStoryEventTradeJWData.UseEventTradeItem info in tradeItemList) {
            // Donation items take no slot. For example, items [donation, B, C] fill slot 0 with B
            // and slot 1 with C.
            if (info.itemType != "donation") {
                _tradeItemList[index].SetActive(true);
                _tradeItemList[index].icon = info.itemIcon;
                _tradeItemList[index].value = info.num.ToString();
                index++;
            }
        }

    }
}
