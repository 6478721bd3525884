/*
 * A creator turns placement data into runtime data. That runtime data reports its type, size and
 * control layer, and builds the stage element within given bounds at a given height.
 */
using UnityEngine;

namespace Weltavan.ActionPart.Stage {

/// <summary>
/// 配置データ (ElementData) から作った実行時のデータ. ステージに置く要素を作る.
/// </summary>
public interface IElementRuntimeData {
    ElementType elementType { get; }
    float width { get; }
    float height { get; }
    string controlLayer { get; }
    void SetData(ElementManager elementManager, ElementData data);
    MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y);
}

/// <summary>
/// 配置データから実行時のデータを作るもの.
/// </summary>
public interface IElementRuntimeDataCreator {
    IElementRuntimeData CreateRuntimeData(ElementData data);
}

}
