/// <summary>
/// タイトル画面のシーン(GameSetting で選ぶ。サービス終了後は TitleEnd).
/// </summary>
public static class MUTitleID
{
    public static MUSceneID value
    {
        get { return MUGameSetting.instance.titleScene; }
    }
}
