/*
 * Exposes MUGachaSceneTop's setup and state through this canvas. Every member forwards to _top, so
 * _top must be assigned before any member is used. The window setup passes the gacha callbacks and
 * series list through unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 衣装ガチャのトップメニュー. ガチャ窓の並び・ページ送りは MUGachaSceneTop が持つ
public class MUCostumeGachaTopMenu : MUBaseCanvas
{
    [SerializeField]
    private MUGachaSceneTop _top;

    /// <summary>
    /// Handlers attach directly to _top's event, so removing through this property detaches them
    /// from _top too.
    /// </summary>
    public event Action<List<int>> _changeActor
    {
        add { _top._changeActor += value; }
        remove { _top._changeActor -= value; }
    }

    public Toggle currentToggle
    {
        get { return _top.currentToggle; }
        set { _top.currentToggle = value; }
    }

    public int currentSeriesId
    {
        get { return _top.currentSeriesId; }
    }

    public void GachaWindowInit(Action<string, MUCostumeGachaJWData.GachaButtonData> gachaAction, List<MUCostumeGachaJWData.GachaSeriesData> gachaList, Action<int> updateMainCostume, int seriesId = 0)
    {
        // seriesId defaults to 0 and is passed on as given.
        _top.GachaWindowInit(gachaAction, gachaList, updateMainCostume, seriesId);
    }

    public List<int> GetCurrentCostumeList()
    {
        return _top.GetCurrentCostumeList();
    }
}
