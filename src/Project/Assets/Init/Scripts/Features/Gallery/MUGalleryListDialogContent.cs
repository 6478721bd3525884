/*
 * Wraps a list view controller in a dialog. GetContent instantiates the prefab at path, SetContent
 * fills the rows, Refresh redraws them, and OnPushItem forwards the list view's selected info to
 * onSelect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギャラリーの一覧ダイアログ (衣装・背景・スタンプ). 行を押すと onSelect に知らせる.
/// </summary>
public class MUGalleryListDialogContent : MUDialogContent
{
    [SerializeField] private MUUIListViewController _lvc;

    public System.Action<MUUIListItemView.Info> onSelect;

    public static MUGalleryListDialogContent GetContent(string path)
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUGalleryListDialogContent>(path);
    }

    public void SetContent(List<MUUIListItemView.Info> infos)
    {
        _lvc.SetItemInfos(infos);
    }

    public void Refresh()
    {
        _lvc.RefreshItemInfos();
    }

    /// <summary>
    /// [EVENT] 行を押した
    /// </summary>
    public void OnPushItem()
    {
        // Nothing fires while no handler is set or no row is selected, so a press before any
        // selection is ignored.
        if (onSelect != null && _lvc.selectedInfo != null)
        {
            onSelect(_lvc.selectedInfo);
        }
    }
}
