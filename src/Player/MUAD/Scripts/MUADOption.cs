/// <summary>
/// アドベンチャーパートのオプション(SetupData の options に OR で渡す)
/// </summary>
public static class MUADOption
{
    /// <summary>スキップボタン</summary>
    public const int SkipMode = 1;
    /// <summary>オートボタン</summary>
    public const int AutoMode = 2;
    /// <summary>メニューに戻るボタン</summary>
    public const int ExtraMode = 4;
    /// <summary>ログボタン</summary>
    public const int LogMode = 8;
}
