using System;
using UnityEngine;
using UU;

/// <summary>
/// イベントトップ（StoryEventTop）のシーン
/// ブーストアイテムの一覧で使うと、使用中のブーストアイテムを取り直す
/// </summary>
public class MUStoryEventTopManager : MUScene
{
  [SerializeField]
  private MUStoryEventBoostItemWindow _boostitemwindow;

  private MUSelectPerformanceJWData.UsingEventBoostItemData _usingItemData;

  // 使用中のブーストアイテム取得（使用中でない時は 1014）
  public void CallUseBoostItemDataApi(Action completion)
  {
    _usingItemData = new MUSelectPerformanceJWData.UsingEventBoostItemData();

    MUServerApi.instance.InvokeWWW(new UUServerApi.IApi[] {
      new Weltavan.ServerApi.SApis.Play.Event.UsedBoostItem((api, responce) =>
      {
        if(responce.code == 0)
        {
          _usingItemData = JWData.Create<MUSelectPerformanceJWData.UsingEventBoostItemData>(responce.data, null);
          _boostitemwindow.SetItemInfo(_usingItemData);
        }
        else if(responce.code == 1014)
        {
          completion();
        }
      }),
    },
    () =>
    {
      completion();
    });
  }
}
