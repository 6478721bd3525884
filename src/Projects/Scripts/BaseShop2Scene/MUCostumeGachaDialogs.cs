/*
 * Builds the costume gacha's confirmation and notice dialogs from game data. It composes the
 * message text and leaves display to Show, ShowDetailedConfirmation or the costume info dialog.
 */
using System;
using MUCostumeGachaJWData;

public class MUCostumeGachaDialogs : MUDialogs
{
    // ガチャを引く確認
    public static void ShowGacha(string title, GachaButtonData gachaData, Action okAction, Action cancelAction)
    {
        // A gacha paid with an item reads as the item name plus a count of sheets. Otherwise the
        // fixed currency text is used with no unit. For example, item name X with amount 3 gives
        // "Xを3枚".
        string cost = gachaData.itemData != null
            ? gachaData.itemData.name + "を" + gachaData.mainUseAmount + "枚"
            : "タカラットを" + gachaData.mainUseAmount;
        // The held amount follows the same branch as the cost: the item's have count, or the
        // user's tacarat when there is no item.
        ShowDetailedConfirmation(title, cost + "消費してガチャを引きますか？", "所持: " + (gachaData.itemData != null ? gachaData.itemData.have : MUGameManager.instance.ownUserData.tacarat), okAction, "引く", cancelAction, "やめる");
    }

    public static void ShowSingleGacha(int num, Action okAction, Action cancelAction)
    {
        Show("衣装作製", "衣装を" + num + "着作製しますか？", okAction, "はい", cancelAction, "いいえ");
    }

    public static void ShowMultiGacha(int num, Action okAction, Action cancelAction)
    {
        Show("衣装作製", "衣装を" + num + "着まとめて作製しますか？", okAction, "はい", cancelAction, "いいえ");
    }

    // 持っている衣装を引いたとき
    public static void ShowUpdateCostume(MUCostumeData costume, Action okAction)
    {
        MUCommonItemInfoDialog.ShowDefaultCDDialog(costume, "衣装更新", "OK", null, okAction);
    }

    public static void ShowCostumeMaterial(DrawCostumeData.ResultData result, Action okAction)
    {
        // For example, material M with a count of 2 reads "Mを2個獲得しました".
        Show("素材獲得", result.givedMaterial.name + "を" + result.givedCount + "個獲得しました", okAction, "OK");
    }

    public static void ShowExtraBonus(DrawCostumeData.ExtraBonus bonus, Action okAction)
    {
        Show("おまけ", bonus.description.name + "を" + bonus.num + "個獲得しました", okAction, "OK");
    }
}
