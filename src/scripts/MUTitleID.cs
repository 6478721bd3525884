/// <summary>
/// タイトル画面のシーン.
/// </summary>
public static class MUTitleID
{
    public static MUSceneID value
    {
        get { return MUSceneID.Title; }
    }
}
