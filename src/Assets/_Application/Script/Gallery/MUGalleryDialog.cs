/*
 * Gallery dialogs that edit a GallerySceneData and hand it to ok or cancel callbacks. Each list
 * dialog builds its rows from a function over the current data, then rebuilds them after every
 * selection so the highlights follow the new state. A costume choice stays local until confirmed,
 * while a background choice is written to the data and shown at once. Stamp choices change on the
 * data itself and are restored from a snapshot on cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UU;

/// <summary>
/// ギャラリーのダイアログ. 編集したシーンデータ (GallerySceneData) を OK / キャンセルに渡す.
/// </summary>
public class MUGalleryDialog : MUDialogs
{
    const string ListContent = "Dialog/MUGalleryListDialogContent";
    const string StampListContent = "Dialog/MUGalleryStampListDialogContent";

    /// <summary>
    /// キャスト選択. キャストを押すとその衣装選択へ進む.
    /// </summary>
    public static void EditCast(MUGalleryScene.GallerySceneData data, Action<MUGalleryScene.GallerySceneData> ok, Action<MUGalleryScene.GallerySceneData> cancel)
    {
        // Both cast entry points share this content and differ only in how they set it up from
        // data.
        var content = MUGalleryCastDialogContent.GetContent();
        content.SetContent(data);
        ShowCast(content, ok, cancel);
    }

    /// <summary>
    /// 衣装選択から戻ったキャスト選択. 選択は元のキャストに戻る.
    /// </summary>
    public static void EditCastCancell(MUGalleryScene.GallerySceneData data, Action<MUGalleryScene.GallerySceneData> ok, Action<MUGalleryScene.GallerySceneData> cancel)
    {
        var content = MUGalleryCastDialogContent.GetContent();
        content.SetContentCancell(data);
        ShowCast(content, ok, cancel);
    }

    static void ShowCast(MUGalleryCastDialogContent content, Action<MUGalleryScene.GallerySceneData> ok, Action<MUGalleryScene.GallerySceneData> cancel)
    {
        // Both buttons pass on content.setupdata, the data as the content holds it, not the data
        // given to the method.
        MUContentDialog.GetContentDialog().ShowWithButton("キャスト選択", content,
            () => ok(content.setupdata), "決定",
            () => cancel(content.setupdata), "閉じる");
    }

    /// <summary>
    /// キャストの衣装選択
    /// </summary>
    public static void SelectCostume(MUGalleryScene.GallerySceneData data, int actorId, Action<MUGalleryScene.GallerySceneData> ok, Action<MUGalleryScene.GallerySceneData> cancel)
    {
        // First throws if no actor in data has this actorId.
        var chara = data.actorspine.First(t => t.actorId == actorId);
        // A working copy of the selection, so taps leave chara unchanged until confirm.
        int selectIndex = chara.selectIndex;

        var content = MUGalleryListDialogContent.GetContent(ListContent);
        Func<List<MUUIListItemView.Info>> infos = () => chara.costumes.costumedatas.Select((costume, i) =>
            (MUUIListItemView.Info)new MUGalleryListItem.ListInfo { text = costume.displayName, actorid = actorId, isSelecting = i == selectIndex }).ToList();
        content.SetContent(infos());
        content.onSelect = info => {
            // Matched by display name, so the first costume with that name wins.
            selectIndex = chara.costumes.costumedatas.FindIndex(c => c.displayName == info.text);
            content.SetContent(infos());
        };

        MUContentDialog.GetContentDialog().ShowWithButton("衣装選択", content,
            () => {
                // Only confirm writes the choice back and selects that costume's resource; back
                // leaves chara as it was.
                chara.selectIndex = selectIndex;
                chara.costumes.Select(chara.costumes.costumedatas[selectIndex].resourceId);
                ok(data);
            }, "決定",
            () => cancel(data), "戻る");
    }

    /// <summary>
    /// 背景選択. 選ぶとすぐ背景が変わり, キャンセルで元に戻る.
    /// </summary>
    public static void SelectBackGround(MUGalleryScene.GallerySceneData data, Action<MUGalleryScene.GallerySceneData> ok, Action<MUGalleryScene.GallerySceneData> cancel)
    {
        var bg = data.backGroundInfo;
        var content = MUGalleryListDialogContent.GetContent(ListContent);
        Func<List<MUUIListItemView.Info>> infos = () => bg.infos.Select(b =>
            (MUUIListItemView.Info)new MUGalleryListItem.ListInfoBg { text = b.displayName, displayName = b.displayName, resourceId = b.resourceId, isSelecting = b.resourceId == bg.currentBgId }).ToList();
        content.SetContent(infos());
        content.onSelect = info => {
            var selected = (MUGalleryListItem.ListInfoBg)info;
            // The choice is written to the data and shown on the scene straight away, before any
            // confirm.
            bg.currentBgId = selected.resourceId;
            UnityEngine.Object.FindObjectOfType<MUGalleryScene>().ChangeBG(selected.resourceId);
            content.SetContent(infos());
        };

        MUContentDialog.GetContentDialog().ShowWithButton("背景選択", content,
            () => ok(data), "決定",
            () => cancel(data), "キャンセル");
    }

    /// <summary>
    /// スタンプの種類 (ロゴ / エモート) 選択
    /// </summary>
    public static void SelectStampKind(MUGalleryScene.GallerySceneData data, Action<MUGalleryScene.GallerySceneData> ok)
    {
        var content = MUDCLabel.GetContent();
        // Shows the count of stamps placed out of the limit, e.g. 3/5.
        content.text = string.Format("貼るスタンプの種類を選んでください（{0}/{1}）", data.stampInfo.currentCount(), data.stampInfo.limit);
        var scene = UnityEngine.Object.FindObjectOfType<MUGalleryScene>();
        MUContentDialog.GetContentDialog().Show("スタンプ", content, new[] {
            new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Cancel, "閉じる", MUDialogButton.ColorType.Red, null),
            new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, "ロゴ", MUDialogButton.ColorType.Yellow, () => scene.ShowLogoSelect(data)),
            new MUDialog.ButtonInfo(MUDialog.ButtonInfo.Type.Ok, "エモート", MUDialogButton.ColorType.Yellow, () => scene.ShowEmoteSelect(data)),
        });
    }

    /// <summary>
    /// スタンプ選択 (logo: ロゴ, それ以外はエモート)
    /// </summary>
    public static void SelectStamp(MUGalleryScene.GallerySceneData data, bool logo, Action<MUGalleryScene.GallerySceneData> ok)
    {
        // logo picks the logo list, otherwise the emote list. Both count against the same
        // stampInfo limit.
        ShowStamps(logo ? "ロゴ選択" : "エモート選択", data, logo ? data.stampInfo.logoStamp : data.stampInfo.emoteStamp, ok);
    }

    /// <summary>
    /// スタンプ (アイコン) 選択 (logo: ロゴ, それ以外はエモート)
    /// </summary>
    public static void SelectStampIcon(MUGalleryScene.GallerySceneData data, bool logo, Action<MUGalleryScene.GallerySceneData> ok)
    {
        SelectStamp(data, logo, ok);
    }

    // 押すたびに貼る / 外すを切り替える (上限まで). 決定で反映し, キャンセルで元に戻す.
    static void ShowStamps(string title, MUGalleryScene.GallerySceneData data, List<MUGalleryScene.GallerySceneData.StampData> stamps, Action<MUGalleryScene.GallerySceneData> ok)
    {
        var stampInfo = data.stampInfo;
        // Snapshot of every stamp's selection, indexed over allStamps, so cancel can restore both
        // kinds.
        var before = stampInfo.allStamps.Select(s => s.isSelecting).ToList();
        var content = MUGalleryListDialogContent.GetContent(StampListContent);
        Func<List<MUUIListItemView.Info>> infos = () => stamps.Select(s =>
            (MUUIListItemView.Info)new MUGalleryStampListItem.StampInfo {
                text = s.displayName, displayname = s.displayName, stampImage = s.image, isSelect = s.isSelecting,
                isMax = !s.isSelecting && stampInfo.currentCount() >= stampInfo.limit }).ToList();
        content.SetContent(infos());
        content.onSelect = info => {
            // Found by display name within this kind's list.
            var stamp = stamps.First(s => s.displayName == ((MUGalleryStampListItem.StampInfo)info).displayname);
            // Removing a stamp is always allowed, but adding one only below the limit; e.g. at 5
            // of 5, a tap on an unselected stamp changes nothing.
            if (stamp.isSelecting || stampInfo.currentCount() < stampInfo.limit)
            {
                stamp.SelectItem(!stamp.isSelecting);
            }
            content.SetContent(infos());
        };

        MUContentDialog.GetContentDialog().ShowWithButton(title, content,
            () => ok(data), "決定",
            () => {
                for (int i = 0; i < before.Count; i++)
                {
                    // Cancel restores the snapshot and calls no callback.
                    stampInfo.allStamps[i].isSelecting = before[i];
                }
            }, "キャンセル");
    }
}
