/*
 * Loads action-part stage data as text assets through the inherited Load call, building each path
 * from a fixed root folder.
 */
using UnityEngine;

/// <summary>
/// アクション部のリソース管理クラスです。
/// </summary>
public class MUACResources : MUResources {
    // リソースのルートパスです
    private const string RootPath = "ActionPart/";

    /// <summary>
    /// ステージデータの読み込みを行います
    /// </summary>
    public static void LoadStageJson(string name, OnCompletion<TextAsset> completion) {
        // For example, the name "stage1" becomes "ActionPart/StageData/stage1".
        Load<TextAsset>(RootPath + "StageData/" + name, completion);
    }
}
