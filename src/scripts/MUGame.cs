/// <summary>
/// ゲーム全体への簡易アクセス.
/// </summary>
public static class MUGame
{
    public static void ChangeScene(MUSceneID scene, MUSceneTransitionType transitionType)
    {
        // Passes null data, so the target scene receives none.
        MUGameManager.instance.ChangeScene(scene, null, transitionType);
    }

    /// <summary>
    /// Defaults to no data and a fade transition.
    /// </summary>
    public static void ChangeScene(MUSceneID scene, object data = null, MUSceneTransitionType transitionType = MUSceneTransitionType.Fade)
    {
        MUGameManager.instance.ChangeScene(scene, data, transitionType);
    }
}
